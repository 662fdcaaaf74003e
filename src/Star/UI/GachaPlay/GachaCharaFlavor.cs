/*
 * Steps through an array of character IDs, showing each one's name and flavor text. Open restarts
 * at the first ID, GoNext moves on, and going past the end closes the panel and raises OnEnd.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.GachaPlay
{
	/// <summary>
	/// 引いたキャラの名前とフレーバーテキストを1人ずつ出す. 最後のキャラの次でOnEnd.
	/// </summary>
	public class GachaCharaFlavor : MonoBehaviour
	{
		[SerializeField]
		private Text m_NameText;

		[SerializeField]
		private Text m_FlavorText;

		private int[] m_CharaIDs;
		private int m_Index;

		public event Action OnEnd;

		public void SetCharaIDs(int[] charaIDs)
		{
			m_CharaIDs = charaIDs;
		}

		public void Open()
		{
			gameObject.SetActive(true);
			m_Index = 0;
			Apply();
		}

		public void Close()
		{
			gameObject.SetActive(false);
		}

		/// <summary>
		/// 次のキャラへ. 全員出し終えたら閉じてOnEnd.
		/// </summary>
		public void GoNext()
		{
			// The index goes up before the check, so with three IDs the third GoNext (index 3)
			// ends; a null array ends on the first call.
			m_Index++;
			if (m_CharaIDs == null || m_Index >= m_CharaIDs.Length)
			{
				Close();
				OnEnd.Call();
				return;
			}
			Apply();
		}

		public void Destroy()
		{
			m_CharaIDs = null;
		}

		private void Apply()
		{
			// Covers Open with a null or empty array; the texts then keep their previous contents.
			if (m_CharaIDs == null || m_Index >= m_CharaIDs.Length)
			{
				return;
			}
			DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
			m_NameText.text = dbMng.CharaListDB.GetParam(m_CharaIDs[m_Index]).m_Name;
			m_FlavorText.text = dbMng.CharaFlavorTextDB.GetFlavorText(m_CharaIDs[m_Index]);
		}
	}
}
