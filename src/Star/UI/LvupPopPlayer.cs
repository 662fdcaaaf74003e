/*
 * Plays level-up pops in rotation, each with a level-up sound effect.
 */
using UnityEngine;

namespace Star.UI
{
	//	レベルアップポップ管理
	public class LvupPopPlayer : MonoBehaviour
	{
		//---------------------------
		private const int INST_NUM = 2;
		[SerializeField]
		private LevelUpPop[] m_Pops = null;
		private int			 m_Idx;

		//---------------------------
		private RectTransform	m_RectTransform = null;
		public RectTransform RectTransform
		{
			get
			{
				if(m_RectTransform == null)
				{
					m_RectTransform = GetComponent<RectTransform>();
				}
				return	m_RectTransform;
			}
		}
		//---------------------------
		public void Play()
		{
			// m_Idx wraps past the last pop. With two pops, calls play 0, 1, 0, 1, so a new pop
			// can start while the previous one is still animating.
			m_Pops[m_Idx].Play();
			m_Idx++;
			if (m_Idx >= m_Pops.Length)
			{
				m_Idx = 0;
			}

			SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_LV_UP);
		}

		public void HidePopUp()
		{
			for (int i = 0; i < m_Pops.Length; ++i)
			{
				m_Pops[i].gameObject.SetActive(false);
			}
		}
	}
}
