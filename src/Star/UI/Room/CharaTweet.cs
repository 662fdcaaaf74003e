/*
 * Shows a character's speech text: Open writes the text and activates the object, and Close only
 * deactivates it, leaving the old text in place.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Room
{
	/// <summary>
	/// キャラクターのつぶやきWidget
	/// </summary>
	public class CharaTweet : MonoBehaviour
	{
		//===================================================================================
		// メンバ変数＆プロパティ
		//===================================================================================

		[SerializeField] Text	m_Text	= null;

		private RectTransform	m_Transform = null;

		//===================================================================================
		// 実装
		//===================================================================================
        
		public void Open(string text)
		{
			m_Text.text	= text;
			this.gameObject.SetActive(true);
		}

		public void Close()
		{
			this.gameObject.SetActive(false);
		}
	}
}
