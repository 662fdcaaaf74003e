/*
 * Shows a master skill's name and description and toggles whether its button can be pressed; both
 * setters write straight to the serialized components.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle
{
	/// <summary>
	/// マスタースキルパネル.
	/// </summary>
	public class MasterSkillPanel : MonoBehaviour
	{
		[SerializeField] private CustomButton m_CustomButton = null;
		[SerializeField] private Text m_NameTextObj;			// 名前
		[SerializeField] private Text m_DetailTextObj;          // 説明
		//==============================================================================
		/// <summary>
		/// データ設定
		/// </summary>
		public void SetData( string text, string detail)
		{
			this.m_NameTextObj.text = text;
			this.m_DetailTextObj.text = detail;
		}
		/// <summary>
		/// 有効設定設定
		/// </summary>
		public void SetInteractable(bool flg)
		{
			this.m_CustomButton.Interactable = flg;
		}
	}
}
