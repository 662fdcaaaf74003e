using UnityEngine;

namespace Star.UI.Edit
{
	/// <summary>
	/// キャラ画面UIのベースクラス
	/// </summary>
	public abstract class CharaEditSceneUIBase : MenuUIBase
	{
		public enum eStep
		{
			Hide = 0,
			/// <summary>
			/// Runs before In to refresh data from the previous upgrade result.
			/// </summary>
			InPrepare,	// 強化の結果からいろいろ更新する
			In,			// 演出
			Idle,		// 入力待ち
			CharaOut,	// 演出
			Out,		// 撤退演出
			End,		// 終了
		}

		public enum eButton
		{
			/// <summary>
			/// Decide is the only button raised by material panels.
			/// </summary>
			None = -1,
			Decide,
		}
	}
}
