/*
 * Holds two small UI helpers. One wraps an optional title text, title image, input field and edit
 * icon, and the other is a graphic that draws nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
	//================================================================
	/// <summary>
	/// InputFieldを扱いやすいようにしたもの.
	/// </summary>
	public class InputFieldController : MonoBehaviour
	{
		[SerializeField, Tooltip("null許容.")] private Text m_Title;							// ID説明文
		[SerializeField, Tooltip("null許容.")] private Image m_Image;						// IDタイトル画像
		[SerializeField, Tooltip("null許容.")] private InputField m_InputField;				// IDInputField
		
		[SerializeField, Tooltip("null許容.InputFieldが有効な場合に出すアイコン.")] private GameObject m_ActiveEditIcon;	// 編集アイコン.

		/// <summary>
		/// Stringを取得
		/// </summary>
		public string GetString()
		{
			// With no input field assigned this returns null, not an empty string.
			if(m_InputField != null)
			{
				return m_InputField.text;
			}
			return null;
		}

		/// <summary>
		/// タイトル文字列を設定する.
		/// </summary>
		public void SetTitleString(string title)
		{
			if(m_Title != null)
			{
				m_Title.text = title;
			}
		}

		/// <summary>
		/// タイトル Sprite を設定する.
		/// </summary>
		public void SetTitleSprite(Sprite sprite)
		{
			if(m_Image != null)
			{
				m_Image.sprite = sprite;
			}
		}

		/// <summary>
		/// InputFieldのActiveを指定する.
		/// </summary>
		public void SetInputFieldActive(bool active)
		{
			// Disabling the InputField component stops editing. The edit icon follows the same
			// flag, so it shows only while editing is possible.
			if(m_InputField != null)
			{
				m_InputField.enabled = active;
			}

			// 編集アイコンの表示も切り替え.
			if(m_ActiveEditIcon != null)
			{
				m_ActiveEditIcon.SetActive(active);
			}
		}

		/// <summary>
		/// InputFieldの中身のstring を設定する.
		/// </summary>
		public void SetInputFieldString(string text)
		{
			if(m_InputField != null)
			{
				m_InputField.text = text;
			}
		}
	}


	//================================================================
	/// <summary>
	/// 描画しないグラフィック.
	/// </summary>
	public class InvisibleGraphic : Graphic
	{
		protected override void OnPopulateMesh(VertexHelper vh)
		{
			base.OnPopulateMesh(vh);
            // Clearing the vertex helper after the base fill leaves an empty mesh, so nothing is
            // drawn. The object is still a Graphic, so it can take raycasts when raycast target is
            // on.
            vh.Clear();
		}
	}
}
