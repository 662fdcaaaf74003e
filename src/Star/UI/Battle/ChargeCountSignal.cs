/*
 * Shows one charge pip in one of four cumulative looks: hidden, empty frame, filled, and filled
 * with an effect image. Each state adds a layer to the one before it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	//!	チャージ表示.
	public class ChargeCountSignal: MonoBehaviour
	{
		//============================================================
		public enum eState
		{
			/// <summary>
			/// CharacterStatus.SetCharge picks the state from the pip's position compared with the
			/// charge and the max.
			/// </summary>
			None = 0,
			Empty = 1,
			Active = 2,
			Effect = 3,
		}

		//============================================================
		public void	Apply( eState state )
		{
			switch ( state )
			{
				case eState.None:
					// The activeSelf checks skip SetActive calls that would change nothing; the
					// effect is an Image component, switched through enabled rather than
					// activation.
					if (m_Empty.activeSelf) m_Empty.SetActive(false);
					if (m_Active.activeSelf) m_Active.SetActive(false);
					m_EffectImage.enabled = false;
					break;
				case eState.Empty:
					if (!m_Empty.activeSelf) m_Empty.SetActive(true);
					if (m_Active.activeSelf) m_Active.SetActive(false);
					m_EffectImage.enabled = false;
					break;
				case eState.Active:
					if (!m_Empty.activeSelf) m_Empty.SetActive(true);
					if (!m_Active.activeSelf) m_Active.SetActive(true);
					m_EffectImage.enabled = false;
					break;
				case eState.Effect:
					if (!m_Empty.activeSelf) m_Empty.SetActive(true);
					if (!m_Active.activeSelf) m_Active.SetActive(true);
					m_EffectImage.enabled = true;
					break;
			}
		}
		
		[SerializeField]
		private GameObject	m_Empty			= null;
		[SerializeField]
		private GameObject	m_Active		= null;
		[SerializeField]
		private Image		m_EffectImage	= null;
	}
}
