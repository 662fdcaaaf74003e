/*
 * Shows one chapter entry and reports clicks on it. Setup caches the game object and RectTransform
 * behind the two properties, so it must run before they are read. SetData stores the data index
 * and fills the title sprite, a NEW marker, one icon per available difficulty and right-aligned
 * clear-rate texts. A click raises OnClickPanel with that stored index.
 */
using AssetBundles;
using Galvitia;
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Star.UI.Quest
{
	/// <summary>
	/// 章表示パネル.
	/// </summary>
	public class ChapterPanel : MonoBehaviour
	{
		/// <summary>
		/// m_ClearPercents must hold at least as many entries as there are clear-rate texts.
		/// </summary>
		public struct ChapterData
		{
			public int m_ChapterID;         // 章ID
			public bool m_IsClear;			// 章クリアしたか？
			public int[] m_ClearPercents;   // 難易度ごとのクリア率
			public SpriteHandler m_SpriteHandler;
		}

		[SerializeField]
		UnityEngine.UI.Image m_ChapterTitleImage;

		/// <summary>
		/// NEWアイコン.
		/// </summary>
		[SerializeField]
		private UnityEngine.GameObject m_NewIcon;

		/// <summary>
		/// 難易度.
		/// </summary>
		[SerializeField]
		private UnityEngine.GameObject[] m_DifficultyObj;

		/// <summary>
		/// クリア率.
		/// </summary>
		[SerializeField]
		private UnityEngine.UI.Text[] m_ClearPerText;


		/// <summary>
		/// Idx.
		/// </summary>
		private int m_Idx;
		/// <summary>
		/// Null until Setup runs.
		/// </summary>
		private UnityEngine.GameObject m_GameObject;
		private UnityEngine.RectTransform m_RectTransform;

		public event System.Action<int> OnClickPanel;

		public UnityEngine.GameObject GameObject
		{
			get
			{
				return m_GameObject;
			}
		}

		public UnityEngine.RectTransform RectTransform
		{
			get
			{
				return m_RectTransform;
			}
		}

		public void Setup()
		{
			m_GameObject = this.gameObject;
			m_RectTransform = this.GetComponent<RectTransform>();
		}

		public void SetData(int idx, ChapterData data)
		{
			m_Idx = idx;

			m_ChapterTitleImage.sprite = data.m_SpriteHandler.Obj;
			// The NEW marker shows while the chapter is not cleared.
			m_NewIcon.SetActive(data.m_IsClear == false);

			// 有効な難易度アイコンを表示する
			for (int i = 0; i < m_DifficultyObj.Length; i++)
			{
				// The array position is cast to eDifficulty, so icon order must follow the enum;
				// an icon shows when QuestMng has data for that chapter and difficulty.
				m_DifficultyObj[i].SetActive(SingletonMonoBehaviour<GameSystem>.Inst.QuestMng.GetChapterData(data.m_ChapterID, (QuestDefine.eDifficulty)i) != null);
			}

			//	クリア率の表示
			var wk_sb = new System.Text.StringBuilder();
			for(int i = 0; i < m_ClearPerText.Length; i++)
			{
				wk_sb.Length = 0;
				// PadLeft(3) right-aligns the number: 5 gives "  5%", 100 gives "100%"; the
				// builder is reused by resetting its length.
				wk_sb.Append(data.m_ClearPercents[i].ToString().PadLeft(3));
				wk_sb.Append("%");
				m_ClearPerText[i].text = wk_sb.ToString();
			}

		}

		public int GetIdx()
		{
			return m_Idx;
		}

		public void OnClickButtonCallBack()
		{
			// Sends the data index last given to SetData, not a position in the scroll.
			Action_Ext.Call( OnClickPanel, m_Idx );
		}

		public UnityEngine.UI.Image GetImage()
		{
			return m_ChapterTitleImage;
		}
	}
}
