/*
 * Draws one character entry. After the base icon data is applied, the item looks up the user
 * character by its stored management ID and writes the database name, a space, "Lv" and the level,
 * so a level 5 character ends in "Lv5".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.CharaList
{
	/// <summary>
	/// キャラ一覧の項目. 名前とレベルを出す.
	/// </summary>
	public class CharaListScrollItem : ScrollItemIcon
	{
		[SerializeField]
		private Text m_Name;

		protected override void ApplyData()
		{
			base.ApplyData();

			UserCharacterData userChara = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetUserCharaData(((CharaListScrollItemData)m_Data).m_CharaMngID);
			m_Name.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(userChara.Param.CharaID).m_Name + " Lv" + userChara.Param.Lv;
		}
	}
}
