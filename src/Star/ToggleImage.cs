/*
 * Switches an Image between an off sprite and an on sprite to match a bool. Setting Enable does
 * this at runtime, and OnValidate does it when the field is edited in the Inspector, which
 * ExecuteInEditMode lets appear in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		[ExecuteInEditMode]
		public class ToggleImage : MonoBehaviour
		{
			[SerializeField]
			private bool m_Enable = false;
			public bool Enable
			{
				get
				{
					return m_Enable;
				}
				set
				{
					// The sprite is reassigned even if the value did not change.
					m_Enable = value;
                    if (m_Enable)
                        m_TargetImage.sprite = m_SpriteOn;
                    else
                        m_TargetImage.sprite = m_SpriteOff;

                }
			}

			[SerializeField] private Image	m_TargetImage = null;
			[SerializeField] private Sprite	m_SpriteOff = null;
			[SerializeField] private Sprite	m_SpriteOn = null;

            private void OnValidate()
            {
                // Keeps the preview in sync with the serialized flag when the Inspector edits it.
                if (m_Enable)
                    m_TargetImage.sprite = m_SpriteOn;
                else
                    m_TargetImage.sprite = m_SpriteOff;
            }
        }
	}
}
