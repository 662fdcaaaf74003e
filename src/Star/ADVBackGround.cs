using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using System.Collections;

namespace Star
{
	namespace ADV
	{
		/// <summary>
		/// One background layer: an Image whose sprite, position, scale and colour are driven by
		/// iTween; an empty sprite marks the layer as free.
		/// </summary>
		public class ADVBackGround : MonoBehaviour
		{
			private const float ORIG_ASPECT_RATIO = 1.3333334f;

            [SerializeField]
            [Tooltip("表示の実体.")]
			private Image m_Image;

            private uint           m_ID;
			private Color          m_StartColor;
			private Color          m_EndColor;
			private GameObject     m_GameObject;
            private RectTransform  m_RectTransform;
            
            /// <summary>
            /// True when no sprite is set; the manager treats such a layer as free to reuse and
            /// skips it when ordering siblings.
            /// </summary>
            public bool IsEmpty
            {
                get
                {
                    return m_Image.sprite == null;
                }
            }

            public uint ID
            {
                get 
                {
                    return m_ID;
                }
                set
                {
                    m_ID = value;
                }
            }

            public RectTransform RectTransform
            {
                get
                {
                    return m_RectTransform;
                }
            }

			/// <summary>
			/// The filename argument is never read; the call only clears the sprite and caches the
			/// GameObject and RectTransform used by the tweens.
			/// </summary>
			public void Setup(string filename = null)
			{
                m_Image.sprite = null;

                m_GameObject = gameObject;
                m_RectTransform = GetComponent<RectTransform>();
            }

            /// <summary>
            /// Resets the layer to a free, hidden state at zero size and unit scale; Setup must run
            /// first so RectTransform is cached before it is used.
            /// </summary>
            public void Initialize()
            {
                Setup();
                SetEnableRender(false);
                RectTransform.localPosZ(0.0f);
                RectTransform.sizeDelta = new Vector2(0, 0);
                RectTransform.localScale = Vector2.one;
            }

			private void OnDestroy()
			{
			}

            public void Destroy()
            {
                m_Image.sprite = null;
            }
            
			/// <summary>
			/// The target combines pos, a fixed vertical offset of 375 and the offset of the anchor
			/// centre from the parent pivot. Example: anchors centred at 0.5 with parent pivot 0.5
			/// give an extra offset of zero, so pos (10, 20) moves to (10, 395).
			/// </summary>
			public void MoveTo(Vector2 pos, float sec, eADVCurveType curveType)
			{
				// これから動かす移動先を角が原点と仮定し計算する.
				RectTransform parentRect = m_RectTransform.parent.GetComponent<RectTransform>();

				// A non-zero anchor centre relative to the parent pivot shifts the target by that
				// fraction of the parent size, e.g. 0.25 of an 800-wide parent adds 200 in x.
				Vector3 moveToPosition = new Vector3(pos.x, 375.0f + pos.y, 0.0f) + new Vector3(((m_RectTransform.anchorMin.x + m_RectTransform.anchorMax.x) * 0.5f - parentRect.pivot.x) * parentRect.rect.width, ((m_RectTransform.anchorMin.y + m_RectTransform.anchorMax.y) * 0.5f - parentRect.pivot.y) * parentRect.rect.height);

				Hashtable arg = new Hashtable();
				arg.Add("isLocal", true);
				arg.Add("x", moveToPosition.x);
				arg.Add("y", moveToPosition.y);
				arg.Add("time", sec);
				// Every tween here starts after 0.1 s, so a caller checking the state right away
				// still sees the old values.
				arg.Add("delay", 0.1f);
				arg.Add("easeType", ADVUtility.GetEaseType(curveType));
                iTween.MoveTo(m_GameObject, arg);
            }

            public void ScaleTo(float scale, float sec, eADVCurveType curveType)
            {
                Hashtable arg = new Hashtable();
				arg.Add("isLocal", true);
				arg.Add("x", scale);
				arg.Add("y", scale);
                arg.Add("time", sec);
                arg.Add("delay", 0.1f);
                arg.Add("easeType", ADVUtility.GetEaseType(curveType));
                iTween.ScaleTo(m_GameObject, arg);
            }

            /// <summary>
            /// Scales the layer and moves it so the point (x, y), measured from the top-left of the
            /// rect, ends up at the centre. Both tweens share time, delay and ease so they stay in
            /// step.
            /// </summary>
            public void Zoom(float scale, float sec, float x, float y, eADVCurveType curveType)
            {
                Hashtable scaleTable = new Hashtable();
                scaleTable.Add("isLocal", true);
                scaleTable.Add("x", scale);
                scaleTable.Add("y", scale);
                scaleTable.Add("time", sec);
                scaleTable.Add("delay", 0.1f);
                scaleTable.Add("easeType", ADVUtility.GetEaseType(curveType));
                iTween.ScaleTo(m_GameObject, scaleTable);

                Hashtable positionTable = new Hashtable();
                positionTable.Add("isLocal", true);
                // Example: width 1000, x 700 and scale 2 give (500 - 700) * 2 = -400, moving the
                // layer left so that point is centred.
                positionTable.Add("x", (m_RectTransform.rect.width * 0.5f - x) * scale);
                // The sign is flipped because y is measured downward from the top while local y
                // grows upward.
                positionTable.Add("y", -(m_RectTransform.rect.height * 0.5f - y) * scale);
                positionTable.Add("time", sec);
                positionTable.Add("delay", 0.1f);
                positionTable.Add("easeType", ADVUtility.GetEaseType(curveType));
                iTween.MoveTo(m_GameObject, positionTable);
            }

			/// <summary>
			/// Tweens a factor from 0 to 1 and blends the two colours in OnUpdateColorChange; the
			/// start and end colours are held in fields because the callback only receives the
			/// factor.
			/// </summary>
			public void ChangeColor(Color startColor, Color endColor, float sec, eADVCurveType curveType)
			{
				m_StartColor = startColor;
				m_EndColor = endColor;

				Hashtable arg = new Hashtable();
				arg.Add("from", 0.0f);
				arg.Add("to", 1.0f);
				arg.Add("time", sec);
				arg.Add("delay", 0.001f);
				arg.Add("easeType", ADVUtility.GetEaseType(curveType));
				// iTween calls this by name on the onupdatetarget object, so renaming
				// OnUpdateColorChange breaks the fade without any compile error.
				arg.Add("onupdate", "OnUpdateColorChange");
				arg.Add("onupdatetarget", m_GameObject);
				iTween.ValueTo(m_GameObject, arg);
			}

			/// <summary>
			/// Re-centres the pivot and anchored position so each new sprite starts centred,
			/// whatever an earlier tween left behind.
			/// </summary>
			public void SetSprite(Sprite sprite)
			{
                m_Image.sprite               = sprite;
                m_RectTransform.pivot        = new Vector2(0.5f, 0.5f);
                m_RectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);                
			}

            public void SetEnableRender(bool flg)
            {
                gameObject.SetActive(flg);
            }

			/// <summary>
			/// Linear blend: at 0.5 the result is the average of start and end, alpha included.
			/// </summary>
			public void OnUpdateColorChange(float value)
			{
				m_Image.color = m_StartColor * (1 - value) + m_EndColor * value;
			}
		}
	}
}
