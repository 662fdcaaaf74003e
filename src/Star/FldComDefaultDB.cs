using UnityEngine;

namespace Star
{
	/// <summary>
	/// データベースのセットアップ処理用コンポーネント
	/// </summary>
	public class FldComDefaultDB : IFldNetComModule
	{
		/// <summary>
		/// Static, so it is shared by every instance and stays true for the rest of the run once it
		/// is set.
		/// </summary>
		static bool		m_SetUpChk=false;

		/// <summary>
		/// 初期化
		/// </summary>
		public FldComDefaultDB() : base( IFldNetComManager.Instance )
		{
			FldDefaultObjectUtil.DatabaseSetUp();		// コンポーネントにしてない
		}
		/// <summary>
		/// 更新
		/// </summary>
		public override bool UpFunc()
		{
			// 初期設定が終わったかどうか？？
			if( FldDefaultObjectUtil.IsSetUp() )
			{
				m_SetUpChk=true;
				return false;
			}
			return true;
		}
		/// <summary>
		/// 初期化が終わったかどうか
		/// </summary>
		public static	bool	IsSetUp()
		{
			return m_SetUpChk;
		}
	}
}
