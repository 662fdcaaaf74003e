/*
 * One row of the stage list. SetStageData writes the name, the stamina cost and the clear-rank
 * stars, and it remembers the row's index, which the decide button reports through OnClickButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Quest
{
	// ステージ(クエスト)選択パネル.
	public class StageSelectPanel : MonoBehaviour
	{
		public class StageData
		{
			public int m_StageID;		// クエストID.
			public string m_StageName;
			public int m_Stamina;
			public QuestDefine.eClearRank m_ClearRank;
		}

		[SerializeField]
		private Text m_NameText = null;
		[SerializeField]
		private Text m_StaminaText = null;
		// クリアランクの星(1..3).
		[SerializeField]
		private GameObject[] m_Stars = null;

		private int m_Index;
		private GameObject m_GameObject;
		private RectTransform m_RectTransform;

		// パネル内の決定ボタン. 引数は並び順.
		public event Action<int> OnClickButton;
		// パネル自体(選択).
		public event Action<int> OnClickPanel;

		public GameObject GameObject
		{
			get
			{
				// The value is cached on first access so the lookup is not repeated.
				if (m_GameObject == null)
				{
					m_GameObject = gameObject;
				}
				return m_GameObject;
			}
		}

		public RectTransform RectTransform
		{
			get
			{
				if (m_RectTransform == null)
				{
					m_RectTransform = GetComponent<RectTransform>();
				}
				return m_RectTransform;
			}
		}

		public void SetStageData(int index, StageData data)
		{
			m_Index = index;
			m_NameText.text = data.m_StageName;
			m_StaminaText.text = data.m_Stamina.ToString();
			for (int i = 0; i < m_Stars.Length; i++)
			{
				// Stars below the rank value are shown; for example, a rank that casts to 2 lights
				// stars 0 and 1 and hides the rest.
				m_Stars[i].SetActive(i < (int)data.m_ClearRank);
			}
		}

		public void OnClickButtonCallBack()
		{
			// This passes the stored index, not m_StageID.
			OnClickButton.Call(m_Index);
		}
	}
}
