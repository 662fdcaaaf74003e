/*
 * Represents one displayed ADV image: its UI Image, the IDs that link it to the manager's image
 * record, and whether a sprite has been applied. Initialize assigns the IDs and clears
 * availability. SetSprite applies a loaded sprite, hides it and marks the sprite available. Move,
 * Scale and SetColor either apply a change at once or start an iTween on the image's object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Star.ADV
{
	/// <summary>
	/// ADV表示用Component
	/// </summary>
	public class ADVSprite : MonoBehaviour
	{
		public int m_ImageID = 0;	// ImageInfoのid

		private Image m_Image = null;	// イメージ本体
		private bool m_IsAvailable = false;	// 表示可能かどうか
		public int m_InstID = -1;	// ユニークなインスタンスID
		public Color m_ColorTweenStart = new Color();
		public Color m_ColorTweenEnd = new Color();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ADVSprite()
		{
			// 常にこの値からスタートする
			m_InstID = -1;
		}

		/// <summary>
		/// 初期化.
		/// ADVSprite以外のComponentを再利用する場合等にも使う
		/// </summary>
		/// <param name="instId"></param>
		/// <param name="imageId"></param>
		/// <param name="image"></param>
		/// <returns></returns>
		public bool Initialize(int instId, int imageId, Image image = null)
		{
			m_InstID = instId;
			m_ImageID = imageId;
			// Passing no image keeps the existing one, so reused instances keep their Image.
			// Availability is reset, so a new sprite must be set before display.
			if (m_Image != null && image == null)
			{
				image = m_Image;
			}
			m_Image = image;
			m_IsAvailable = false;

			return true;
		}

		public void Destroy()
		{
			if (m_Image != null)
			{
				MonoBehaviour.Destroy(m_Image.gameObject);
			}
			m_Image = null;
		}

		public void SetSprite(Sprite sprite, RectTransform rectTransform)
		{
			if (m_Image == null)
			{
				m_Image = gameObject.GetComponent<Image>();
			}
			if (m_Image == null)
			{
				m_Image = gameObject.AddComponent<Image>();
			}
			if (m_Image == null)
			{
				return;
			}

			// The image is centred and left hidden, and SetImageEnabled decides when it shows.
			m_Image.sprite = sprite;
			m_Image.rectTransform.pivot = new Vector2(0.5f, 0.5f);
			m_Image.rectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);
			SetImageEnabled(false);
			m_IsAvailable = true;
		}

		public bool IsAvailable()
		{
			return m_IsAvailable;
		}

		public void SetImageEnabled(bool enabled)
		{
			if (m_Image != null)
			{
				m_Image.enabled = enabled;
			}
		}

		public void Move(Vector2 pos, float sec = 0.0f)
		{
			// m_Image must already be set by Initialize or SetSprite.
			GameObject go = m_Image.gameObject;
			RectTransform rect = m_Image.rectTransform;

			// A zero or negative duration applies the change immediately. Otherwise any running
			// move tween is replaced, and the new one starts after 0.1 s.
			if (sec <= 0.0f)
			{
				rect.localPosition = pos;
			}
			else
			{
				iTween.Stop(go, "move");
				Hashtable ht = new Hashtable();
				ht.Add("isLocal", true);
				ht.Add("x", pos.x);
				ht.Add("y", pos.y);
				ht.Add("time", sec);
				ht.Add("easeType", iTween.EaseType.linear);
				ht.Add("delay", 0.1f);
				iTween.MoveTo(go, ht);
			}
		}

		public void Scale(Vector2 scale, float sec = 0.0f)
		{
			GameObject go = m_Image.gameObject;
			RectTransform rect = m_Image.rectTransform;

			if (sec <= 0.0f)
			{
				rect.localScale = scale;
			}
			else
			{
				// Only the previous scale tween is stopped, so a move tween on the same object
				// keeps running.
				iTween.Stop(go, "scale");
				Hashtable ht = new Hashtable();
				ht.Add("isLocal", true);
				ht.Add("x", scale.x);
				ht.Add("y", scale.y);
				ht.Add("time", sec);
				ht.Add("easeType", iTween.EaseType.linear);
				ht.Add("delay", 0.1f);
				iTween.ScaleTo(go, ht);
			}
		}

		public void SetColor(Color color, float sec = 0.0f)
		{
			GameObject go = m_Image.gameObject;
			RectTransform rect = m_Image.rectTransform;

			if (sec <= 0.0f)
			{
				m_Image.color = color;
			}
			else
			{
				// The start and end colours are stored on the ADVSprite of the image's object,
				// because the onupdate message goes there and OnUpdateColor reads its own fields.
				ADVSprite advSprite = m_Image.GetComponent<ADVSprite>();
				if (advSprite == null)
				{
					advSprite = m_Image.gameObject.AddComponent<ADVSprite>();
				}

				advSprite.m_ColorTweenStart = m_Image.color;
				advSprite.m_ColorTweenEnd = color;
				iTween.Stop(go, "value");
				Hashtable ht = new Hashtable();
				ht.Add("from", 0f);
				ht.Add("to", 1f);
				ht.Add("time", sec);
				ht.Add("easeType", iTween.EaseType.linear);
				ht.Add("onupdate", "OnUpdateColor");
				ht.Add("onupdatetarget", go);
				ht.Add("delay", 0.1f);
				iTween.ValueTo(go, ht);
			}
		}

		public void OnUpdateColor(float value)
		{
			// Receives the tween value from 0 to 1. At 0.5 the colour is halfway between the start
			// and end colours.
			Image image = GetComponent<Image>();
			image.color = Color.Lerp(m_ColorTweenStart, m_ColorTweenEnd, value);
		}
	}
}
