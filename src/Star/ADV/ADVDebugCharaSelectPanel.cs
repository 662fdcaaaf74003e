/*
 * Debug input for one character: the typed character ID, plus public face and stand position
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.ADV
{
	/// <summary>
	/// 立ち絵ビューアの1キャラ分の選択欄: キャラID, 表情, 立ち位置.
	/// </summary>
	public class ADVDebugCharaSelectPanel : MonoBehaviour
	{
		[SerializeField]
		private InputField m_ADVCharaIDInput;

		public string m_Face = "Default";
		public eADVStandPosition m_StandPosition = eADVStandPosition.Five_3;

		public string GetADVCharaID()
		{
			return m_ADVCharaIDInput.text;
		}
	}
}
