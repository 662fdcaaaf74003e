using UnityEngine;

using Star.UI;

namespace Star
{
	/// <summary>
	/// サインアップ画面のステート基底
	/// </summary>
	public class SignupState : GameStateBase
	{
		//----------------------------------------------------------------------
		// Protected Member.
		//----------------------------------------------------------------------
		/// <summary>親</summary>
		protected SignupMain m_Owner;
		
		//----------------------------------------------------------------------
		// Public Method.
		//----------------------------------------------------------------------
		/// <summary>
		/// 生成.
		/// サブクラスで呼びだすように.
		/// </summary>
		public SignupState( SignupMain owner )
		{
			this.m_Owner = owner;
		}
		
		/// <summary>
		/// ステートID.
		/// ハンドリングで使用
		/// </summary>
		public override int GetStateID()
		{
			// Subclasses must override this, since INVALID cannot be told apart from other states.
			return State.INVALID;
		}
		
		/// <summary>
		/// 開始.
		/// </summary>
		public override void OnStateEnter()
		{
		}
		
		/// <summary>
		/// 終了.
		/// </summary>
		public override void OnStateExit()
		{
		}
		
		/// <summary>
		/// 破棄.
		/// Viewを持つ場合は解放したい
		/// </summary>
		public override void OnDispose()
		{
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override int OnStateUpdate()
		{
			// Returning INVALID on every update means the base state never asks for a change.
			return State.INVALID;
		}

		//----------------------------------------------------------------------
		// Private Method.
		//----------------------------------------------------------------------
		protected override void OnClickBackButton( bool isCallFromShortCut )
		{
		}
	}
}
