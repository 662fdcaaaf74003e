/*
 * Turns two lists of character IDs into newline-joined lists of names for the pickup text and the
 * full lineup text, looking each name up in the character database.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.GachaSelect
{
	/// <summary>
	/// ガチャの提供キャラ一覧. ピックアップと全提供キャラの名前を並べる.
	/// </summary>
	public class GachaDetailGroup : UIGroup
	{
		[SerializeField]
		private Text m_PickupText;

		[SerializeField]
		private Text m_LineUpText;

		public void Setup()
		{
			m_PickupText.text = string.Empty;
			m_LineUpText.text = string.Empty;
		}

		public void SetLineUpCharacterIds(List<int> pickupCharaIDs, List<int> charaIDs)
		{
			m_PickupText.text = GetNames(pickupCharaIDs);
			m_LineUpText.text = GetNames(charaIDs);
		}

		private static string GetNames(List<int> charaIDs)
		{
			CharacterListDB charaListDB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < charaIDs.Count; i++)
			{
				// A newline goes only between names: IDs for A, B and C give "A\nB\nC" with no
				// trailing break, and an empty list gives an empty string.
				if (i > 0)
				{
					sb.Append('\n');
				}
				sb.Append(charaListDB.GetParam(charaIDs[i]).m_Name);
			}
			return sb.ToString();
		}
	}
}
