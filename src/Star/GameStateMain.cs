/*
 * Runs one scene's states. SetNextState only records an ID. The next Update exits and disposes the
 * old state, builds the new one through ChangeState and enters it, then updates whichever state is
 * current.
 */
using UnityEngine;

namespace Star
{
	/// <summary>
	/// シーン毎のステートマシン本体
	/// </summary>
	public abstract class GameStateMain : MonoBehaviour
	{
		public const int STATE_FINAL = (int)eCommonState.Final;

		/// <summary>次に遷移するステートID (-1で遷移無し)</summary>
		protected int m_NextStateID = -1;

		private GameStateBase m_State;

		private SceneDefine.eSceneID m_NextTransitSceneID = SceneDefine.eSceneID.None;

		/// <summary>終了ステート後に遷移するシーン</summary>
		public SceneDefine.eSceneID NextTransitSceneID
		{
			get { return m_NextTransitSceneID; }
			set { m_NextTransitSceneID = value; }
		}

		public void SetNextState(int stateID)
		{
			m_NextStateID = stateID;
		}

		/// <summary>
		/// 遷移要求があれば現在のステートを終了して次のステートを作り、現在のステートを更新する
		/// </summary>
		protected virtual void Update()
		{
			if (m_NextStateID != -1)
			{
				if (m_State != null)
				{
					m_State.OnStateExit();
					m_State.OnDispose();
				}
				// A null result leaves no state to update until another ID is requested.
				m_State = ChangeState(m_NextStateID);
				// Cleared before OnStateEnter, so an ID requested during entry takes effect the
				// next frame.
				m_NextStateID = -1;
				if (m_State != null)
				{
					m_State.OnStateEnter();
				}
			}

			if (m_State != null)
			{
				int nextStateID = m_State.OnStateUpdate();
				if (nextStateID != -1)
				{
					// Applied at the start of the next Update, not this one.
					SetNextState(nextStateID);
				}
			}
		}

		/// <summary>m_NextStateIDに対応するステートを生成する</summary>
		public abstract GameStateBase ChangeState(int stateID);

		/// <summary>シーン終了時の破棄</summary>
		public virtual void Destroy()
		{
		}

		public virtual bool IsCompleteDestroy()
		{
			return true;
		}
	}
}
