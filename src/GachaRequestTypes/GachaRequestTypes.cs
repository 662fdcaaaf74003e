namespace GachaRequestTypes
{

	/// <summary>
	/// GetAll用引数
	/// </summary>
	public class GetAll
	{
		/// <summary>
		/// ガチャIDリスト(カンマ区切り)
		/// </summary>
		public string gachaIds;
	}

	/// <summary>
	/// Draw用引数
	/// </summary>
	public class Draw
	{
		/// <summary>
		/// ガチャID
		/// </summary>
		public int gachaId;

		/// <summary>
		/// ガチャ引き方法(0:異常、1:1連、2:2連、3:10連)
		/// </summary>
		public int drawType;

		/// <summary>
		/// step番号/ガチャ引き方法(0:異常、1:1連、2:2連、3:10連)
		/// </summary>
		public int stepCode;

		/// <summary>
		/// 再抽選フラグ
		/// </summary>
		public bool reDraw;
	}

	/// <summary>
	/// Stepdraw用引数
	/// </summary>
	public class Stepdraw
	{
		/// <summary>
		/// ガチャID
		/// </summary>
		public int gachaId;
	}

	/// <summary>
	/// GetBox用引数
	/// </summary>
	public class GetBox
	{
		/// <summary>
		/// ガチャID
		/// </summary>
		public int gachaId;
	}
}
