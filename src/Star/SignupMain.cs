/*
 * Drives the sign-up screen. Start sets up the serialized SignupUI and requests the main state.
 * ChangeState maps the requested id to a new SignupState_Main.
 */
using UnityEngine;

using Star.UI.Signup;

namespace Star
{
	/// <summary>
	/// サインアップ画面のメインクラス
	/// </summary>
	public class SignupMain : GameStateMain
	{
		//----------------------------------------------------------------------
		// Public Member.
		//----------------------------------------------------------------------
		public const int STATE_MAIN = 0;
		
		//----------------------------------------------------------------------
		// Public Property.
		//----------------------------------------------------------------------
		public SignupUI SignupUI { get{ return m_UI; } }
		
		//----------------------------------------------------------------------
		// Private Member.
		//----------------------------------------------------------------------
		/// <summary>サインアップUI</summary>
		[SerializeField]	private SignupUI									m_UI;

		//----------------------------------------------------------------------
		// Private Method.
		//----------------------------------------------------------------------

		/// <summary>
		/// 初期化.
		/// </summary>
		void Start()
		{
			m_UI.Setup();

			// The UI is set up before the first state is requested.
			SetNextState(STATE_MAIN);
		}

		/// <summary>
		/// 破棄.
		/// </summary>
		void OnDestroy()
		{
			// 参照を外す.
			m_UI = null;
		}

		/// <summary>
		/// 更新.
		/// </summary>
		override protected void Update()
		{
			base.Update();
		}

		/// <summary>
		/// 状態変更リクエスト.
		/// </summary>
		public override GameStateBase ChangeState(int stateID)
		{
			// The switch reads m_NextStateID, not the stateID argument. STATE_MAIN yields a new
			// SignupState_Main, and any other id yields null.
			switch( m_NextStateID )
			{
				case STATE_MAIN:
					return new SignupState_Main( this );
			}
			return null;
		}
	}
}
