using UnityEngine;

namespace Star
{
	/// <summary>
	/// タイトルシステムのステート基底
	/// </summary>
	public class TitleState : GameStateBase
	{
		/// <summary>
		/// Owner that gives states access to the title UI; set once in the constructor.
		/// </summary>
		protected TitleMain m_Owner = null;

		//=================================================================================
		// PUBLIC FUNCTIONS.
		//=================================================================================
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TitleState(TitleMain owner)
		{
			this.m_Owner = owner;
		}
		
		/// <summary>
		/// このステートのIDを取得
		/// </summary>
		public override int GetStateID()
		{
			// -1 marks the base as having no state ID of its own; derived states return their
			// TitleMain constant.
			return -1;
		}
		
		/// <summary>
		/// ステート開始時のコールバック
		/// </summary>
		public override void OnStateEnter()
		{
		
		}
		
		/// <summary>
		/// ステート終了時のコールバック
		/// </summary>
		public override void OnStateExit()
		{
		
		}

		/// <summary>
		/// 破棄のタイミングで呼ばれるコールバック
		/// </summary>
		public override void OnDispose()
		{
		}

		/// <summary>
		/// ステート毎の更新
		/// </summary>
		public override int OnStateUpdate()
		{
			// -1 means stay in the current state.
			return -1;
		}

		/// <summary>
		/// 戻るボタン押下時の処理
		/// ショートカット経由の場合は引数が true になる
		/// </summary>
		protected override void OnClickBackButton(bool isCallFromShortCut)
		{
		}
	}
}
