/*
 * Drives a child scene's UI through load, activation, setup, play-in, waiting for the menu to end,
 * and unloading, moving at most one step per Update call. Start must be called first. Until then,
 * and again after the result has been returned, Update does nothing and returns -1.
 */
using System;
using Star.UI;

namespace Star
{
	/// <summary>
	/// 子シーンを読み込んでUIを出し, UIが閉じたら子シーンを外す. ステートのOnStateUpdateから毎フレーム呼ぶ.
	/// </summary>
	public class ChildSceneUIStep<UIType> where UIType : MenuUIBase
	{
		private enum eStep
		{
			None = -1,
			First,
			LoadWait,
			PlayIn,
			Main,
			UnloadChildSceneWait,
		}
		private eStep m_Step = eStep.None;

		private SceneDefine.eChildSceneID m_ChildSceneID;

		private UIType m_UI;

		private int m_NextState = -1;

		public ChildSceneUIStep(SceneDefine.eChildSceneID childSceneID)
		{
			m_ChildSceneID = childSceneID;
		}

		public void Start()
		{
			m_Step = eStep.First;
		}

		/// <summary>
		/// UIが見つかるとsetupを呼んでPlayInし, UIが閉じるとonMenuEndから次のステートを受け取る.
		/// 子シーンを外し終えたらそれを返す. それまでは-1.
		/// </summary>
		public int Update(Action<UIType> setup, Func<int> onMenuEnd)
		{
			switch (m_Step)
			{
				case eStep.First:
					SingletonMonoBehaviour<SceneLoader>.Inst.AdditiveChildSceneAsync(m_ChildSceneID);
					m_Step = eStep.LoadWait;
					break;

				case eStep.LoadWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteAdditiveChildScene(m_ChildSceneID))
					{
						SingletonMonoBehaviour<SceneLoader>.Inst.ActivationChildScene(m_ChildSceneID);
						m_Step = eStep.PlayIn;
					}
					break;

				case eStep.PlayIn:
					// This is retried every frame until the menu component exists in the activated
					// child scene. setup runs once, before PlayIn.
					m_UI = UIUtility.GetMenuComponent<UIType>(SceneDefine.CHILD_SCENE_INFOS[m_ChildSceneID].m_SceneName);
					if (m_UI == null)
					{
						break;
					}
					setup(m_UI);
					m_UI.PlayIn();
					m_Step = eStep.Main;
					break;

				case eStep.Main:
					if (m_UI.IsMenuEnd())
					{
						// The result of onMenuEnd is stored and only returned once unloading
						// finishes. If onMenuEnd returns -1, the caller cannot tell it apart from
						// a step that is still running.
						m_NextState = onMenuEnd();
						SingletonMonoBehaviour<SceneLoader>.Inst.UnloadChildSceneAsync(m_ChildSceneID);
						m_Step = eStep.UnloadChildSceneWait;
					}
					break;

				case eStep.UnloadChildSceneWait:
					if (SingletonMonoBehaviour<SceneLoader>.Inst.IsCompleteUnloadChildScene(m_ChildSceneID))
					{
						m_Step = eStep.None;
						return m_NextState;
					}
					break;
			}
			return -1;
		}
	}
}
