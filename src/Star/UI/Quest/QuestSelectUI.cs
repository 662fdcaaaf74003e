/*
 * Lists the quests of the selected chapter and difficulty, or of an event group, in a stage
 * scroll, and records which quest the player picked. Setup reads the selection from the quest
 * manager and fills the scroll. The caller then drives PlayIn, PlayOut and IsMenuEnd, while Update
 * advances the In and Out steps once the main group's animation finishes. Choosing a stage stores
 * the quest ID and, for event quests, its event ID before raising OnClickQuestButton; the back
 * button raises OnClickChapterButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Quest
{
	/// <summary>
	/// クエスト選択UI. 選択中の章(難易度)またはイベントグループのクエストを並べる.
	/// </summary>
	public class QuestSelectUI : MenuUIBase
	{
		public enum eButton
		{
			None = -1,

			Chapter,	// 章選択へ戻る.
			Quest,		// クエスト決定.
		}

		enum eStep
		{
			Hide = 0,

			In,
			Idle,
			Out,
			End,
		}

		[SerializeField]
		StageSelectScroll m_Scroll;

		// 章名またはグループ名.
		[SerializeField]
		Text m_TitleText;

		[SerializeField]
		UIGroup m_MainGroup;

		eStep m_Step = eStep.Hide;

		eButton m_SelectButton = eButton.None;
		public eButton SelectButton { get { return m_SelectButton; } }

		QuestDefine.eDifficulty m_SelectDifficulty = QuestDefine.eDifficulty.Normal;
		public QuestDefine.eDifficulty SelectDifficulty { get { return m_SelectDifficulty; } }

		int m_SelectQuestID = -1;
		public int SelectQuestID { get { return m_SelectQuestID; } }

		int m_SelectEventID = -1;
		public int SelectEventID { get { return m_SelectEventID; } }

		// クエストID -> イベントID (イベントクエストのみ).
		Dictionary<int, int> m_EventIDs = new Dictionary<int, int>();

		public event Action OnClickQuestButton;
		public event Action OnClickChapterButton;

		public void Setup()
		{
			QuestManager questMng = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng;
			QuestManager.SelectQuest selectQuest = questMng.GetSelectQuest();

			m_Scroll.Setup();
			m_Scroll.OnDecideStage += OnDecideStageCallBack;

			// An event type of -1 marks a normal chapter quest; any other value takes the event
			// group path.
			if (selectQuest.m_EventType == -1)
			{
				m_SelectDifficulty = selectQuest.m_Difficulty;
				QuestManager.ChapterData chapterData = questMng.GetChapterData(selectQuest.m_ChapterID, selectQuest.m_Difficulty);
				// A missing chapter leaves the title and the list unchanged rather than failing.
				if (chapterData != null)
				{
					m_TitleText.text = chapterData.m_ChapterName;
					for (int i = 0; i < chapterData.m_QuestIDs.Length; i++)
					{
						AddStage(questMng, chapterData.m_QuestIDs[i]);
					}
				}
			}
			else
			{
				QuestManager.EventGroupData groupData = questMng.GetEventGroupData(selectQuest.m_GroupID);
				if (groupData != null)
				{
					m_TitleText.text = groupData.m_GroupName;
					for (int i = 0; i < groupData.m_EventDatas.Count; i++)
					{
						// The mapping is filled before AddStage, so it exists even when the quest
						// data is missing and the row is skipped.
						m_EventIDs[groupData.m_EventDatas[i].m_QuestID] = groupData.m_EventDatas[i].m_EventID;
						AddStage(questMng, groupData.m_EventDatas[i].m_QuestID);
					}
				}
			}
		}

		void AddStage(QuestManager questMng, int questID)
		{
			QuestManager.QuestData questData = questMng.GetQuestData(questID);
			// Quest IDs with no data are skipped, so the scroll may hold fewer rows than there are
			// IDs.
			if (questData == null)
			{
				return;
			}
			StageSelectPanel.StageData data = new StageSelectPanel.StageData();
			data.m_StageID = questID;
			data.m_StageName = questData.m_Param.m_QuestName;
			data.m_Stamina = questData.m_Param.m_Stamina;
			data.m_ClearRank = questData.m_ClearRank;
			m_Scroll.AddItem(data);
		}

		/// <summary>
		/// Input stays off during In, Out and End and is turned on only at Idle, so stage buttons
		/// cannot fire while the group animates.
		/// </summary>
		void ChangeStep(eStep step)
		{
			m_Step = step;
			switch (m_Step)
			{
				case eStep.In:
					gameObject.SetActive(true);
					SetEnableInput(false);
					m_MainGroup.Open();
					break;
				case eStep.Idle:
					SetEnableInput(true);
					break;
				case eStep.Out:
					SetEnableInput(false);
					m_MainGroup.Close();
					break;
				case eStep.End:
					SetEnableInput(false);
					break;
			}
		}

		void Update()
		{
			switch (m_Step)
			{
				case eStep.In:
					if (m_MainGroup.IsDonePlayIn)
					{
						ChangeStep(eStep.Idle);
					}
					break;
				case eStep.Out:
					if (m_MainGroup.IsDonePlayOut)
					{
						ChangeStep(eStep.End);
					}
					break;
			}
		}

		public override void PlayIn()
		{
			ChangeStep(eStep.In);
		}

		public override void PlayOut()
		{
			ChangeStep(eStep.Out);
		}

		public override bool IsMenuEnd()
		{
			return m_Step == eStep.End;
		}

		void OnDecideStageCallBack(int questID)
		{
			m_SelectButton = eButton.Quest;
			m_SelectQuestID = questID;
			int eventID;
			// A quest not found in m_EventIDs gets -1; for example, any chapter quest yields -1.
			m_SelectEventID = m_EventIDs.TryGetValue(questID, out eventID) ? eventID : -1;
			OnClickQuestButton.Call();
		}

		// 章選択へ戻るボタン.
		public void OnClickChapterButtonCallBack()
		{
			m_SelectButton = eButton.Chapter;
			OnClickChapterButton.Call();
		}
	}
}
