/*
 * Loads a title logo sprite asynchronously through the GameSystem sprite manager and shows it on
 * an Image. Prepare releases any previous handler and starts a new load. Display puts the loaded
 * sprite on the image. AutoDisplay sets a flag, and Update then calls Display once the load is
 * ready. Destroy releases the handler and resets the title type, so a later Prepare loads again
 * even for the same type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
	namespace UI
	{
		public class TitleImage : MonoBehaviour
		{
			//=============================================
			// 変数
			//=============================================
			[SerializeField] private Image	m_TitleImage = null;
			private SpriteHandler	m_SpriteHandler;
			private bool	m_autoDisplay;
			private eTitleType m_TitleType = eTitleType.None;

			public void Setup()
			{
			}

			public void Destroy()
			{
				m_TitleImage.sprite = null;
				if (m_SpriteHandler != null)
				{
					SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandler);
				}
				m_SpriteHandler = null;
				m_TitleType = eTitleType.None;
			}

			private void Update()
			{
				// The flag is cleared before Display, so the image is shown only once per
				// AutoDisplay call.
				if (m_autoDisplay && IsTitleImageAvailable())
				{
					m_autoDisplay = false;
					Display();
				}
			}

			//=============================================
			// 制御
			//=============================================
			public void Prepare(eTitleType title)
			{
				// Preparing the current title again does nothing and keeps the loaded sprite.
				if (m_TitleType == title)
				{
					return;
				}

				m_TitleType = title;
				m_autoDisplay = false;
				// The old image stays hidden and empty while the new logo loads.
				SetTitleImageEnabled(false);
				m_TitleImage.sprite = null;
				if (m_SpriteHandler != null)
				{
					SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.Unload(m_SpriteHandler);
				}
				m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncContentTitleLogo(title);
			}

			public void Display()
			{
				// Reads the handler's object directly; Update calls this only after
				// IsTitleImageAvailable returns true.
				m_TitleImage.sprite = m_SpriteHandler.Obj;
				this.gameObject.SetActive(true);
				this.SetTitleImageEnabled(true);
			}

			public bool IsTitleImageAvailable()
			{
				// Requiring an empty sprite makes this false once the logo has been displayed.
				return m_TitleImage.sprite == null && m_SpriteHandler != null && m_SpriteHandler.IsAvailable();
			}

			public void SetTitleImageEnabled(bool enabled)
			{
				m_TitleImage.enabled = enabled;
			}

			public void AutoDisplay()
			{
				m_autoDisplay = true;
				// Activates the object so that its Update runs and can perform the deferred
				// Display.
				this.gameObject.SetActive(true);
			}
		}
	}
}
