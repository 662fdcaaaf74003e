/*
 * Top menu of the training hall. PlayIn starts every AnimUIPlayer and the optional NPC, and
 * PlayOut reverses them. Update moves the step to End once no player is still in its out state,
 * and IsMenuEnd reports that to the caller.
 */
namespace Star.UI.Training
{
	using UnityEngine;

	/// <summary>
	/// 修行の館のトップ. 館のNPCを出し、閉じるボタンで終わる
	/// </summary>
	public class TrainingUI : MenuUIBase
	{
		private enum eStep
		{
			Hide = 0,
			Idle,
			Out,
			End,
		}

		[SerializeField] private AnimUIPlayer[] m_AnimUIPlayerArray;

		private eStep m_Step = eStep.Hide;
		private NPCCharaDisplayUI m_NpcUI;

		/// <summary>
		/// Must be called before PlayIn for the NPC to appear; a null npcUI just skips it.
		/// </summary>
		public void Setup(NPCCharaDisplayUI npcUI)
		{
			m_NpcUI = npcUI;
		}

		public override void PlayIn()
		{
			for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayIn();
			}
			if (m_NpcUI != null)
			{
				m_NpcUI.PlayInNpc(NpcIllust.eNpc.Training);
			}
			m_Step = eStep.Idle;
		}

		public override void PlayOut()
		{
			for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
			{
				m_AnimUIPlayerArray[i].PlayOut();
			}
			if (m_NpcUI != null)
			{
				m_NpcUI.PlayOut();
			}
			m_Step = eStep.Out;
		}

		private void Update()
		{
			// Only the AnimUIPlayers are waited on; the NPC's out animation is not checked.
			if (m_Step == eStep.Out)
			{
				for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
				{
					if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
					{
						return;
					}
				}
				m_Step = eStep.End;
			}
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		public void OnClickCloseButtonCallBack()
		{
			PlayOut();
		}
	}
}
