/*
 * Debug input for an emotion effect: the typed emotion ID plus a public position field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.ADV
{
	/// <summary>
	/// 立ち絵ビューアの感情エフェクト選択欄.
	/// </summary>
	public class ADVDebugEmotionPanel : MonoBehaviour
	{
		[SerializeField]
		private InputField m_EmoIDInput;

		public eADVEmotionPosition m_EmoPosition = eADVEmotionPosition.CharaFace;

		public string GetEmoID()
		{
			return m_EmoIDInput.text;
		}

		public eADVEmotionPosition GetEmoPosition()
		{
			return m_EmoPosition;
		}
	}
}
