/*
 * Drives the pen marker and its shadow as a pair, passing setup, visibility and screen taps to
 * both children. Setup must run first, because a child only toggles its object after its own Setup
 * has found its RectTransform.
 */
using UnityEngine;

namespace Star
{
	namespace UI
	{
		namespace ADV
		{
			public class ADVPenParent : MonoBehaviour
			{
				[SerializeField]
				private ADVPenParentChildPen       m_Pen       = null;
				[SerializeField]
				private ADVPenParentChildPenShadow m_PenShadow = null;
				
				private bool m_IsPenActive = true;

				public void Setup()
				{
					m_Pen.Setup();
					m_PenShadow.Setup();

					SetPenActive(true);
				}

				void Update()
				{
				
				}

				/// <summary>
				/// アクティブセット.
				/// </summary>
				/// <param name="active">If set to <c>true</c> active.</param>
				public void SetPenActive(bool active)
				{
					m_IsPenActive = active;
					if(m_Pen != null)
					{
						m_Pen.SetActive(m_IsPenActive);
					}
					if(m_PenShadow != null)
					{
						m_PenShadow.SetActive(m_IsPenActive);
					}
				}

				/// <summary>
				/// A tap sends both children into the Decided state, so the pen and its shadow
				/// restart their bounce together.
				/// </summary>
				public void OnClickScreen()
				{
					if(m_Pen != null)
					{
						m_Pen.OnClickScreen();
					}
					if(m_PenShadow != null)
					{
						m_PenShadow.OnClickScreen();
					}
				}
			}
		}
	}
}
