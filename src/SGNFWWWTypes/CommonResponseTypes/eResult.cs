using WWWTypes;

namespace SGNFWWWTypes.CommonResponseTypes
{
	/// <summary>
	/// GetResult() と比べる結果コード
	/// </summary>
	public static class eResult
	{
		public const ResultCode OK = ResultCode.SUCCESS;
	}
}
