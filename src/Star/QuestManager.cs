/*
 * Holds the player's quest, chapter and event-group lists built from server responses, answers
 * progress queries over them, and drives the start, finish, retry, save and reset calls for one
 * quest run. OnResponse_QuestGetAll fills m_QuestList and m_EventGroupDatas, and
 * OnResponse_QuestChapterGetAll fills m_ChapterDatas. Progress queries and next-quest selection
 * read these lists together, matching chapter and event entries to QuestData by quest ID. A run
 * keeps its state in the Work* fields, SaveResponse and m_Result. Request_QuestLogAdd or
 * Request_QuestLogAddAdvOnly must come first, because they set WorkQuestID and create m_Result and
 * the later finish, retry and save requests send the WorkRecvID they receive. The finish and
 * delete responses clear that state through ResetOnQuestLogSet.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Galvitia;

namespace Star
{
	/// <summary>
	/// MainGame中のクエストを管理するクラス.
	/// </summary>
	public sealed class QuestManager
	{
		//============================================================
		// public.
		//============================================================
		public Town.TownBuff WorkTBuff;
		/// <summary>
		/// WorkEnemies and WorkScheduleItems are filled by CreateResult, copied into the saved
		/// battle data by Request_QuestLogAdd, and set back to null by ResetOnQuestLogSet or by an
		/// ADV-only start.
		/// </summary>
		public BattleOccurEnemy WorkEnemies;
		public List<BattleDropItems> WorkScheduleItems;
		/// <summary>
		/// Serialized battle data for the current run. Request_QuestLogAdd and Request_SaveBSD
		/// write it, Request_QuestRetry sends it, and IsExistSaveResponse checks whether it can
		/// still be resumed.
		/// </summary>
		public string SaveResponse;

		public QuestManager()
		{
		}

		/// <summary>
		/// Clears the run state before the selection, so nothing from an unfinished quest remains
		/// when the game goes back to the title screen.
		/// </summary>
		public void ForceResetOnReturnTitle()
		{
			this.ResetOnQuestLogSet();
			this.m_SelectQuest.Reset();
		}

		//============================================================
		// クエストリスト.
		//============================================================
		private List<QuestData> m_QuestList = new List<QuestData>();

		/// <summary>
		/// Empties only the quest list. Chapters and event groups are kept, so lookups from them to
		/// quests return null until the list is filled again.
		/// </summary>
		public void ClearQuestList()
		{
			this.m_QuestList.Clear();
		}

		/// <summary>
		/// Appends without a duplicate check. GetQuestData returns the first entry with a given ID,
		/// so a later duplicate is never found by ID.
		/// </summary>
		public void AddQuestListParam(QuestData data)
		{
			this.m_QuestList.Add(data);
		}

		public int GetQuestListNum()
		{
			return this.m_QuestList.Count;
		}

		/// <summary>
		/// An index out of range, negative included, gives null rather than an exception.
		/// </summary>
		public QuestData GetQuestDataAt(int index)
		{
			if (0 <= index && index < this.m_QuestList.Count)
			{
				return this.m_QuestList[index];
			}
			return null;
		}

		/// <summary>
		/// Linear search in list order. OnResponse_QuestGetAll adds normal quests before event
		/// quests, so when both share an ID the normal entry is returned.
		/// </summary>
		public QuestData GetQuestData(int questID)
		{
			for (int i = 0; i < this.m_QuestList.Count; i++)
			{
				if (this.m_QuestList[i].m_Param.m_ID == questID)
				{
					return this.m_QuestList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// An unknown quest ID counts as not cleared.
		/// </summary>
		public bool IsClearQuest(int questID)
		{
			QuestData data = this.GetQuestData(questID);
			if (data != null)
			{
				return data.IsCleared();
			}
			return false;
		}

		/// <summary>
		/// Builds a six-slot flag array marking each element value that some enemy in the quest's
		/// waves can have. The wave, random-wave and enemy tables come from the database manager.
		/// Null means either an unknown quest or a quest whose elements are hidden, so callers must
		/// handle null separately from all-false.
		/// </summary>
		public bool[] GetEnemyTypes(int questID)
		{
			QuestManager.QuestData data = this.GetQuestData(questID);
			if (data == null)
			{
				return null;
			}
			// For a hidden-element quest the method returns null instead of an all-false array.
			if (data.m_Param.m_IsHideElement == 1U)
			{
				return null;
			}
			QuestWaveListDB waveListDB = GameSystem.Inst.DbMng.QuestWaveListDB;
			QuestWaveRandomListDB waveRandomListDB = GameSystem.Inst.DbMng.QuestWaveRandomListDB;
			QuestEnemyListDB enemyListDB = GameSystem.Inst.DbMng.QuestEnemyListDB;
			// Each enemy's m_Element is used directly as the index. -1 is skipped, and any other
			// value must fall in 0 to 5.
			bool[] types = new bool[6];
			for (int i = 0; i < data.m_Param.m_WaveIDs.Length; i++)
			{
				int waveID = data.m_Param.m_WaveIDs[i];
				QuestWaveListDB_Param waveParam = waveListDB.GetParam(waveID);
				// Each wave is read as three slots. A slot with a random-group ID other than -1
				// takes precedence and adds every enemy in that group; otherwise the slot's fixed
				// enemy ID is used. Slots past the end of either array, or holding -1, add
				// nothing.
				for (int j = 0; j < 3; j++)
				{
					if (waveParam.m_QuestRandomIDs != null &&
						j < waveParam.m_QuestRandomIDs.Length &&
						waveParam.m_QuestRandomIDs[j] != -1)
					{
						QuestWaveRandomListDB_Param ramdomParam = waveRandomListDB.GetParam(waveParam.m_QuestRandomIDs[j]);
						// m_Num sets how many entries of the random group's enemy array are read,
						// so it must not be larger than that array.
						for (int k = 0; k < ramdomParam.m_Num; k++)
						{
							int enemyID = ramdomParam.m_QuestEnemyIDs[k];
							if (enemyID == -1)
							{
								continue;
							}
							QuestEnemyListDB_Param enemyParam = enemyListDB.GetParam(enemyID);
							if (enemyParam.m_Element != -1)
							{
								types[enemyParam.m_Element] = true;
							}
						}
					}
					else if (
						waveParam.m_QuestEnemyIDs != null &&
						j < waveParam.m_QuestEnemyIDs.Length &&
						waveParam.m_QuestEnemyIDs[j] != -1)
					{
						int enemyID = waveParam.m_QuestEnemyIDs[j];
						QuestEnemyListDB_Param enemyParam = enemyListDB.GetParam(enemyID);
						if (enemyParam.m_Element != -1)
						{
							types[enemyParam.m_Element] = true;
						}
					}
				}
			}
			return types;
		}

		/// <summary>
		/// Collects the distinct drop item IDs reachable from the quest's waves, walking the same
		/// three slots per wave as GetEnemyTypes. Each drop ID leads to a drop-table row, and that
		/// row lists item IDs. An unknown quest gives null; a quest with no drops gives an empty
		/// list.
		/// </summary>
		public List<int> GetDropItemIDs(int questID)
		{
			QuestManager.QuestData data = this.GetQuestData(questID);
			if (data == null)
			{
				return null;
			}
			QuestWaveListDB waveListDB = GameSystem.Inst.DbMng.QuestWaveListDB;
			QuestWaveRandomListDB waveRandomListDB = GameSystem.Inst.DbMng.QuestWaveRandomListDB;
			QuestWaveDropItemDB dropItemDB = GameSystem.Inst.DbMng.QuestWaveDropItemDB;
			List<int> itemIDs = new List<int>();
			for (int i = 0; i < data.m_Param.m_WaveIDs.Length; i++)
			{
				int waveID = data.m_Param.m_WaveIDs[i];
				QuestWaveListDB_Param waveParam = waveListDB.GetParam(waveID);
				for (int j = 0; j < 3; j++)
				{
					if (waveParam.m_QuestRandomIDs != null &&
						j < waveParam.m_QuestRandomIDs.Length &&
						waveParam.m_QuestRandomIDs[j] != -1)
					{
						QuestWaveRandomListDB_Param ramdomParam = waveRandomListDB.GetParam(waveParam.m_QuestRandomIDs[j]);
						for (int k = 0; k < ramdomParam.m_Num; k++)
						{
							int dropID = ramdomParam.m_DropIDs[k];
							if (dropID == -1)
							{
								continue;
							}
							QuestWaveDropItemDB_Param dropItemParam = dropItemDB.GetParam(dropID);
							for (int l = 0; l < dropItemParam.m_DropItemIDs.Length; l++)
							{
								int itemID = dropItemParam.m_DropItemIDs[l];
								// Contains keeps the list free of duplicates and in first-seen
								// order. For example, drop rows {7, -1} and {7, 9} give [7, 9].
								if (itemID != -1 && itemIDs.Contains(itemID) == false)
								{
									itemIDs.Add(itemID);
								}
							}
						}
					}
					else if (
						waveParam.m_QuestEnemyIDs != null &&
						j < waveParam.m_QuestEnemyIDs.Length &&
						waveParam.m_QuestEnemyIDs[j] != -1)
					{
						// For a fixed-enemy slot, the enemy ID array decides whether the slot is
						// in use, but the drop ID is read from the parallel m_DropIDs array at the
						// same slot index.
						int dropID = waveParam.m_DropIDs[j];
						if (dropID == -1)
						{
							continue;
						}
						QuestWaveDropItemDB_Param dropItemParam = dropItemDB.GetParam(dropID);
						for (int l = 0; l < dropItemParam.m_DropItemIDs.Length; l++)
						{
							int itemID = dropItemParam.m_DropItemIDs[l];
							if (itemID != -1 && itemIDs.Contains(itemID) == false)
							{
								itemIDs.Add(itemID);
							}
						}
					}
				}
			}
			return itemIDs;
		}

		//============================================================
		// クエストチャプターリスト.
		//============================================================
		private List<ChapterData[]> m_ChapterDatas = new List<ChapterData[]>();

		/// <summary>
		/// Rebuilds m_ChapterDatas from the server rows. Rows that share a chapter ID go into one
		/// three-element array, and the index in that array is the row's difficulty. Arrays are
		/// kept in the order their chapter ID first appears, and that order is the chapter index
		/// used throughout this class.
		/// </summary>
		private void CreateChapterDatas(WWWTypes.QuestChapterArray[] srcs)
		{
			this.m_ChapterDatas.Clear();

			for (int src_i = 0; src_i < srcs.Length; src_i++)
			{
				WWWTypes.QuestChapterArray src = srcs[src_i];
				ChapterData data = new ChapterData();
				wwwConvert(src, data);

				int chapterIdx = -1;
				for (int dest_i = 0; dest_i < this.m_ChapterDatas.Count; dest_i++)
				{
					// A match against any difficulty slot counts, so the normal and
					// higher-difficulty rows of one chapter ID end up together.
					if (Array.Exists(this.m_ChapterDatas[dest_i], c => c != null && c.m_ChapterID == src.id)) // 同じIDのチャプター.
					{
						chapterIdx = dest_i;
						break;
					}
				}

				if (chapterIdx == -1)
				{
					chapterIdx = this.m_ChapterDatas.Count;
					// There are three slots, one per difficulty value 0 to 2. A difficulty with no
					// row stays null, and every reader below checks for that.
					ChapterData[] arrayData = new ChapterData[3];
					this.m_ChapterDatas.Add(arrayData);
				}

				// Example: rows (id 5, difficulty 0), (id 8, difficulty 0), (id 5, difficulty 2)
				// give two arrays, [row5d0, null, row5d2] and [row8d0, null, null]. A second row
				// with the same ID and difficulty replaces the first.
				this.m_ChapterDatas[chapterIdx][src.difficulty] = data;
			}
		}

		public int GetChapterNum()
		{
			return this.m_ChapterDatas.Count;
		}

		/// <summary>
		/// Returns the shared array itself, not a copy. Writing into it changes the manager's
		/// chapter data.
		/// </summary>
		public ChapterData[] GetChapterDataAt(int index)
		{
			if (0 <= index && index < this.m_ChapterDatas.Count)
			{
				return this.m_ChapterDatas[index];
			}
			return null;
		}

		/// <summary>
		/// The difficulty is cast straight to an array index, so it must be 0 to 2. The returned
		/// slot can be null.
		/// </summary>
		public ChapterData GetChapterDataAt(int index, QuestDefine.eDifficulty difficulty)
		{
			if (0 <= index && index < this.m_ChapterDatas.Count)
			{
				return this.m_ChapterDatas[index][(int)difficulty];
			}
			return null;
		}

		/// <summary>
		/// Returns the first chapter with this ID that has a row at the given difficulty, or null.
		/// </summary>
		public ChapterData GetChapterData(int chapterID, QuestDefine.eDifficulty difficulty)
		{
			for (int i = 0; i < this.m_ChapterDatas.Count; i++)
			{
				if (this.m_ChapterDatas[i][(int)difficulty] != null
					&& this.m_ChapterDatas[i][(int)difficulty].m_ChapterID == chapterID)
				{
					return this.m_ChapterDatas[i][(int)difficulty];
				}
			}
			return null;
		}

		/// <summary>
		/// Searches every chapter and difficulty, in index order, for the first chapter whose quest
		/// ID list contains the quest, so a quest listed under several difficulties resolves to the
		/// lowest one.
		/// </summary>
		public ChapterData GetChapterDataFromQuestID(int questID)
		{
			for (int arrayIdx = 0; arrayIdx < this.m_ChapterDatas.Count; arrayIdx++)
			{
				for (int diffIdx = 0; diffIdx < 3; diffIdx++)
				{
					if (this.m_ChapterDatas[arrayIdx][diffIdx] == null)
					{
						continue;
					}
					for (int questIdx = 0; questIdx < this.m_ChapterDatas[arrayIdx][diffIdx].m_QuestIDs.Length; questIdx++)
					{
						if (this.m_ChapterDatas[arrayIdx][diffIdx].m_QuestIDs[questIdx] == questID)
						{
							return this.m_ChapterDatas[arrayIdx][diffIdx];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Maps a chapter ID to its chapter index, the position in m_ChapterDatas, whatever its
		/// difficulty; -1 if the ID is not loaded.
		/// </summary>
		public int ChapterIDToIdx(int chapterID)
		{
			for (int arrayIdx = 0; arrayIdx < this.m_ChapterDatas.Count; arrayIdx++)
			{
				for (int diffIdx = 0; diffIdx < 3; diffIdx++)
				{
					if (this.m_ChapterDatas[arrayIdx][diffIdx] != null
						&& this.m_ChapterDatas[arrayIdx][diffIdx].m_ChapterID == chapterID)
					{
						return arrayIdx;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns a whole-number percentage of clear-rank points earned out of three per quest.
		/// Each quest adds its rank cast to int, and quests with no QuestData add nothing. A
		/// chapter that is not found gives 0.
		/// </summary>
		public int CalcChapterClearRatio(int chapterID, QuestDefine.eDifficulty difficulty)
		{
			ChapterData chapter = null;
			for (int i = 0; i < this.m_ChapterDatas.Count; i++)
			{
				if (this.m_ChapterDatas[i][(int)difficulty] != null
					&& this.m_ChapterDatas[i][(int)difficulty].m_ChapterID == chapterID)
				{
					chapter = this.m_ChapterDatas[i][(int)difficulty];
					break;
				}
			}
			if (chapter == null)
			{
				return 0;
			}
			int clearPoints = 0;
			for (int i = 0; i < chapter.m_QuestIDs.Length; i++)
			{
				QuestData quest = this.GetQuestData(chapter.m_QuestIDs[i]);
				if (quest != null)
				{
					clearPoints += (int)quest.m_ClearRank;
				}
			}
			// Worked example: four quests whose ranks convert to 3, 2, 0 and 0 give 5 / 12 * 100 =
			// 41.67, and the cast to int truncates this to 41.
			int maxPoints = chapter.m_QuestIDs.Length * 3;
			float fRatio = (float)clearPoints / (float)maxPoints * 100f;
			return (int)fRatio;
		}

		/// <summary>
		/// Finds the first chapter index that IsClearChapterAt does not report as cleared. If every
		/// chapter is cleared it returns the last index, and with no chapters loaded it returns -1.
		/// </summary>
		public int GetLastChapterIndex()
		{
			for (int i = 0; i < this.m_ChapterDatas.Count; i++)
			{
				if (this.IsClearChapterAt(i) == false)
				{
					return i;
				}
			}
			return this.m_ChapterDatas.Count - 1;
		}

		/// <summary>
		/// Reads the normal-difficulty slot [0] of that chapter. It returns 0, not -1, when there
		/// is no chapter or no normal row.
		/// </summary>
		public int GetLastChapterID()
		{
			int index = this.GetLastChapterIndex();
			if (0 <= index && index < this.m_ChapterDatas.Count)
			{
				ChapterData chapterData = this.m_ChapterDatas[index][0];
				if (chapterData != null)
				{
					return chapterData.m_ChapterID;
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns the first quest in the chapter's normal-difficulty list that is known and not
		/// yet cleared. The result is -1 when there are no chapters, when the normal row is null,
		/// or when every known quest in it is cleared.
		/// </summary>
		public int GetLastChapterQuestID()
		{
			int index = this.GetLastChapterIndex();
			if (0 <= index && index < this.m_ChapterDatas.Count)
			{
				ChapterData chapterData = this.m_ChapterDatas[index][0];
				if (chapterData == null)
				{
					return -1;
				}
				for (int i = 0; i < chapterData.m_QuestIDs.Length; i++)
				{
					QuestData questData = GetQuestData(chapterData.m_QuestIDs[i]);
					if(questData != null && questData.IsCleared() == false)
					{
						return questData.m_Param.m_ID;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// A chapter counts as cleared when at least one of its difficulties has every listed quest
		/// cleared. A null difficulty, or a quest with no QuestData, makes that difficulty
		/// uncleared. A difficulty with an empty quest list counts as cleared.
		/// </summary>
		public bool IsClearChapterAt(int index)
		{
			if (0 <= index && index < this.m_ChapterDatas.Count)
			{
				ChapterData[] chapterArray = this.m_ChapterDatas[index];
				bool[] bClears = new bool[chapterArray.Length];
				for (int i = 0; i < bClears.Length; i++)
				{
					bClears[i] = true;
					if (chapterArray[i] == null)
					{
						bClears[i] = false;
					}
					else
					{
						for (int j = 0; j < chapterArray[i].m_QuestIDs.Length; j++)
						{
							QuestData questData = this.GetQuestData(chapterArray[i].m_QuestIDs[j]);
							if (questData != null)
							{
								if (questData.m_ClearRank == QuestDefine.eClearRank.None)
								{
									bClears[i] = false;
									break;
								}
							}
							else
							{
								bClears[i] = false;
								break;
							}
						}
					}
				}
				for (int i = 0; i < bClears.Length; i++)
				{
					if (bClears[i] == true)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Unlike IsClearChapterAt, a quest ID with no QuestData is skipped here rather than
		/// counted as uncleared. An unknown chapter, or a missing difficulty, gives false.
		/// </summary>
		public bool IsClearChapterDifficulty(int chapterID, QuestDefine.eDifficulty difficulty)
		{
			QuestManager.ChapterData chapterData = this.GetChapterData(chapterID, difficulty);
			if (chapterData != null)
			{
				for (int i = 0; i < chapterData.m_QuestIDs.Length; i++)
				{
					QuestManager.QuestData questData = this.GetQuestData(chapterData.m_QuestIDs[i]);
					if (questData != null)
					{
						if (questData.m_ClearRank == QuestDefine.eClearRank.None)
						{
							return false;
						}
					}
				}
				return true;
			}
			return false;
		}

		//============================================================
		// イベントグループリスト.
		//============================================================
		private List<EventGroupData> m_EventGroupDatas = new List<EventGroupData>();

		/// <summary>
		/// Rebuilds m_EventGroupDatas from the player's event quests. Each entry becomes an
		/// EventData with its total and daily order counts, and entries are grouped by groupId.
		/// Groups and the events inside them keep the order in which they arrive.
		/// </summary>
		private void CreateEventGroupDatas(WWWTypes.PlayerEventQuest[] srcs)
		{
			this.m_EventGroupDatas.Clear();

			for (int src_i = 0; src_i < srcs.Length; src_i++)
			{
				WWWTypes.EventQuest src = srcs[src_i].eventQuest;
				EventData eventData = new EventData();
				wwwConvert(src, eventData);
				// The order counts come from the wrapper, not from the event quest itself, so
				// wwwConvert does not set them.
				eventData.m_OrderTotal = srcs[src_i].orderTotal;
				eventData.m_OrderDaily = srcs[src_i].orderDaily;
				int eventGroupIdx = -1;
				for (int dest_i = 0; dest_i < this.m_EventGroupDatas.Count; dest_i++)
				{
					if (this.m_EventGroupDatas[dest_i].m_GroupID == src.groupId) // 同じグループ.
					{
						eventGroupIdx = dest_i;
						break;
					}
				}
				EventGroupData eventGroupData = null;
				// A new group takes its type, name and skip flag from the first event that names
				// the group. Later events in the same group do not change these values.
				if (eventGroupIdx == -1)
				{
					eventGroupIdx = this.m_EventGroupDatas.Count;
					eventGroupData = new EventGroupData();
					eventGroupData.m_EventQuestType = src.eventType;
					eventGroupData.m_GroupID = src.groupId;
					eventGroupData.m_GroupName = src.groupName;
					eventGroupData.m_IsGroupSkip = (src.groupSkip == 1);
					eventGroupData.m_EventDatas = new List<EventData>();
					this.m_EventGroupDatas.Add(eventGroupData);
				}
				else
				{
					eventGroupData = this.m_EventGroupDatas[eventGroupIdx];
				}
				eventGroupData.m_EventDatas.Add(eventData);
			}
		}

		/// <summary>
		/// Lists each event quest type once, in order of first appearance, skipping groups with no
		/// events. The dictionary is used only as a set of types already added.
		/// </summary>
		public List<int> GetAvailableEventQuestTypes()
		{
			List<int> eventQuestTypes = new List<int>();
			Dictionary<int, bool> bAddTypes = new Dictionary<int, bool>();
			for (int i = 0; i < this.m_EventGroupDatas.Count; i++)
			{
				if (bAddTypes.ContainsKey(this.m_EventGroupDatas[i].m_EventQuestType) == false
					&& this.m_EventGroupDatas[i].m_EventDatas.Count != 0)
				{
					eventQuestTypes.Add(this.m_EventGroupDatas[i].m_EventQuestType);
					bAddTypes.Add(this.m_EventGroupDatas[i].m_EventQuestType, true);
				}
			}
			return eventQuestTypes;
		}

		public int GetEventGroupDataNum()
		{
			return this.m_EventGroupDatas.Count;
		}

		public EventGroupData GetEventGroupDataAt(int index)
		{
			if (0 <= index && index < this.m_EventGroupDatas.Count)
			{
				return this.m_EventGroupDatas[index];
			}
			return null;
		}

		/// <summary>
		/// Returns the first group with this ID, or null. CalcNextQuestEvent reads m_EventQuestType
		/// from the result without a null check.
		/// </summary>
		public EventGroupData GetEventGroupData(int groupID)
		{
			for (int i = 0; i < this.m_EventGroupDatas.Count; i++)
			{
				if (this.m_EventGroupDatas[i].m_GroupID == groupID)
				{
					return this.m_EventGroupDatas[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the group that contains the event, found by scanning every group's events; null
		/// if no group has it.
		/// </summary>
		public EventGroupData GetEventGroupDataFromEventID(int eventID)
		{
			for (int i = 0; i < this.m_EventGroupDatas.Count; i++)
			{
				for (int j = 0; j < this.m_EventGroupDatas[i].m_EventDatas.Count; j++)
				{
					if (this.m_EventGroupDatas[i].m_EventDatas[j].m_EventID == eventID)
					{
						return this.m_EventGroupDatas[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Despite the GroupID in the name, this filters by m_EventQuestType and returns a new list
		/// with every group of that type.
		/// </summary>
		public List<EventGroupData> GetEventGroupDatasFromGroupID(int eventQuestType)
		{
			List<EventGroupData> eventGroupDatas = new List<EventGroupData>();
			for (int i = 0; i < this.m_EventGroupDatas.Count; i++)
			{
				if (this.m_EventGroupDatas[i].m_EventQuestType == eventQuestType)
				{
					eventGroupDatas.Add(this.m_EventGroupDatas[i]);
				}
			}
			return eventGroupDatas;
		}

		/// <summary>
		/// Counts the same groups that GetEventGroupDatasFromGroupID returns, without building a
		/// list.
		/// </summary>
		public int GetEventGroupDataNumFromGroupID(int eventQuestType)
		{
			int result = 0;
			for (int i = 0; i < this.m_EventGroupDatas.Count; i++)
			{
				if (this.m_EventGroupDatas[i].m_EventQuestType == eventQuestType)
				{
					result += 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the first EventData with this event ID across all groups, or null.
		/// </summary>
		public EventData GetEventData(int eventID)
		{
			for (int i = 0; i < this.m_EventGroupDatas.Count; i++)
			{
				for (int j = 0; j < this.m_EventGroupDatas[i].m_EventDatas.Count; j++)
				{
					if (this.m_EventGroupDatas[i].m_EventDatas[j].m_EventID == eventID)
					{
						return this.m_EventGroupDatas[i].m_EventDatas[j];
					}
				}
			}
			return null;
		}

		//============================================================
		// リトライシステムで使用するセーブ情報.
		//============================================================
		public long WorkRecvID = -1;
		/// <summary>
		/// Set by both quest-start requests. Request_QuestSuccess uses it to find reward values,
		/// and -1 means no run is in progress.
		/// </summary>
		public int WorkQuestID = -1;
		/// <summary>
		/// Party management ID recorded by Request_QuestSuccess, so its response can read the party
		/// members' level and experience from before the rewards were applied.
		/// </summary>
		private long m_WorkBattlePartyMngID = -1L;

		/// <summary>
		/// SaveResponseが存在するかチェックする.
		/// </summary>
		public bool IsExistSaveResponse()
		{
			// SaveResponse、レシートIDが不正.
			if (string.IsNullOrEmpty(this.SaveResponse) == true)
			{
				// The checks run in order: SaveResponse, WorkRecvID and WorkQuestID must all be
				// set before the string is parsed back into battle data.
				UnityEngine.Debug.Log("IsExistSaveResponse() false. >>> SaveResponse is null.");
				return false;
			}
			if (this.WorkRecvID == -1)
			{
				UnityEngine.Debug.Log("IsExistSaveResponse() false. >>> WorkRecvID is disable.");
				return false;
			}
			if (this.WorkQuestID == -1)
			{
				UnityEngine.Debug.Log("IsExistSaveResponse() false. >>> WorkQuestID is disable.");
				return false;
			}

			// バージョンが違う場合は戦闘前からやり直し.
			BattleSystemData bsd = BattleUtility.SaveResponseToBSD(this.SaveResponse);
			// Saved data that can't be parsed back into battle data is rejected, and a new run
			// must start instead of resuming.
			if (bsd == null)
			{
				UnityEngine.Debug.Log("IsExistSaveResponse() false. >>> bsd is null.");
				return false;
			}
			// The version written by Request_QuestLogAdd must pass this check and the sub-version
			// below must also match. Otherwise the saved run is not resumed and the battle starts
			// again from the beginning.
			if (false == bsd.VersionCheck("1.0.3"))
			{
				UnityEngine.Debug.Log("IsExistSaveResponse() false. >>> version.");
				return false;
			}

			// サブバージョンが違う場合は戦闘前からやり直し.
			if (bsd.SubVer != "4")
			{
				UnityEngine.Debug.Log("IsExistSaveResponse() false. >>> subversion.");
				return false;
			}
			// バージョン情報を追加するたびにSubVerを加算.
			// BattleSystemDataのVerを上げた際はSubVerを0に戻す.
			// 例.
			// bsd.Ver == "1.0.0" && bsd.SubVer == "0"
			// のときに、GameGlobalParameterにブースト倍率情報（m_BoostBonus）を追加した場合は
			// bsd.Ver == "1.0.0" && bsd.SubVer == "1"
			// として、セーブ情報のバージョンを更新する.
			// その後、BattleSystemDataにrank情報を追加した場合は
			// bsd.Ver == "1.0.0" && bsd.SubVer == "2"
			// として、セーブ情報のバージョンを更新する.
			// セーブ情報に影響するパラメータを修正する場合には、そのタイミングで更新する.

			return true;
		}

		//============================================================
		// 選んだクエストの情報.
		//============================================================
		private BattleResult m_Result = null;

		/// <summary>
		/// Replaces m_Result with a new BattleResult each time, so any earlier result is lost. For
		/// a battle quest it also computes the town buff, the enemies that will appear and the
		/// scheduled drops; for an ADV-only quest it clears those three fields. An unknown quest ID
		/// still sets the town buff but leaves the enemy and drop fields from any earlier run.
		/// </summary>
		public BattleResult CreateResult(int questID, bool isAdvOnly, long partyMngID = -1)
		{
			// 前回の戦闘の情報はクリア.
			this.m_Result = new BattleResult();

			// 戦闘開始時の情報を作成.
			if (isAdvOnly == false)
			{
				// 建物のバフ値.
				this.WorkTBuff = Town.TownBuff.CalcTownBuff();

				// クエストで登場する敵キャラ情報.
				QuestData data = this.GetQuestData(questID);
				if (data != null)
				{
					// The enemy list must be built first, because CreateScheduleDropItems below
					// uses WorkEnemies to schedule drops, with the extra drop chance computed from
					// the party's characters.
					BattleUtility.CreateOccurEnemy(ref data.m_Param, out this.WorkEnemies);

					// ドロップアイテムを事前に計算.
					List<int> inBattleCharaIDs = this.CalcPlayerCharaIDs(ref data.m_Param, partyMngID);
					float dropItemProbAdd = BattleUtility.CalcDropItemProbAdd(inBattleCharaIDs, ref data.m_Param);
					BattleUtility.CreateScheduleDropItems(this.WorkEnemies, dropItemProbAdd, out this.WorkScheduleItems);
				}
			}
			else
			{
				this.WorkTBuff = null;
				this.WorkEnemies = null;
				this.WorkScheduleItems = null;
			}

			return this.m_Result;
		}

		/// <summary>
		/// Collects the character IDs taking part in the battle: each party member that resolves to
		/// character data, then at most one support character. With -1 the party comes from the
		/// locally selected party index; otherwise it is looked up by management ID.
		/// </summary>
		private List<int> CalcPlayerCharaIDs(ref QuestListDB_Param questParam, long partyMngID)
		{
			GameGlobalParameter globalParam = GameSystem.Inst.GlobalParam;
			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
			UserBattlePartyData party = null;
			if(partyMngID == -1)
			{
				party = userDataMng.UserBattlePartyDatas[LocalSaveData.Inst.SelectedPartyIndex];
			}
			else
			{
				party = userDataMng.GetUserBattlePartyData(partyMngID);
			}

			List<int> inBattleCharaIDs = new List<int>();

			// プレイヤーの編成.
			for (int i = 0; i < UserBattlePartyData.PARTY_MEMBER_NUM; i++)
			{
				// Empty or unknown member slots return no character data and are skipped, so the
				// list can be shorter than PARTY_MEMBER_NUM.
				long charaMngID = party.GetMemberAt(i);
				UserCharacterData userCharaData = userDataMng.GetUserCharaData(charaMngID);
				if (userCharaData != null)
				{
					int charaID = userCharaData.Param.CharaID;
					if (charaID != -1)
					{
						inBattleCharaIDs.Add(charaID);
					}
				}
			}

			// クエスト固有のCPU友情枠.
			if (questParam.m_CpuFriendCharaID != -1)
			{
				// A quest-defined CPU friend takes priority. The user's chosen support character
				// is added only when the quest has none and both friend globals are set.
				inBattleCharaIDs.Add(questParam.m_CpuFriendCharaID);
			}
			// 友情枠を設定していた場合は.
			else if (globalParam.QuestFriendData != null && globalParam.QuestUserSupportData != null)
			{
				inBattleCharaIDs.Add(globalParam.QuestUserSupportData.CharaID);
			}

			return inBattleCharaIDs;
		}

		public BattleResult GetResult()
		{
			return this.m_Result;
		}

		//============================================================
		// 選んだクエストの情報.
		//============================================================
		private SelectQuest m_SelectQuest = new SelectQuest();

		public SelectQuest GetSelectQuest()
		{
			return this.m_SelectQuest;
		}

		/// <summary>
		/// An m_EventType of -1 marks a chapter selection, so it goes to chapter logic; any other
		/// value uses the event logic. Both update and return the same m_SelectQuest object.
		/// </summary>
		public SelectQuest NextSelectQuest(out bool out_isParentNext)
		{
			if (this.m_SelectQuest.m_EventType == -1)
			{
				return this.CalcNextQuestChapter(this.m_SelectQuest.m_QuestID, out out_isParentNext);
			}
			else
			{
				return this.CalcNextQuestEvent(this.m_SelectQuest.m_EventID, out out_isParentNext);
			}
		}

		/// <summary>
		/// Finds the first chapter and difficulty whose list contains questID, then picks what
		/// comes next. That is the next quest in the same chapter; for Normal difficulty, the next
		/// chapter index with no quest chosen; otherwise the same quest again. out_isParentNext is
		/// true only when it moves to a new chapter.
		/// </summary>
		private SelectQuest CalcNextQuestChapter(int questID, out bool out_isParentNext)
		{
			out_isParentNext = false;
			int chapterNum = this.GetChapterNum();
			for (int arrayIdx = 0; arrayIdx < chapterNum; arrayIdx++)
			{
				for (int diffIdx = 0; diffIdx < 3; diffIdx++)
				{
					QuestDefine.eDifficulty difficulty = (QuestDefine.eDifficulty)diffIdx;
					ChapterData chapterData = this.GetChapterDataAt(arrayIdx, difficulty);
					if (chapterData == null)
					{
						continue;
					}
					int questIDsNum = chapterData.m_QuestIDs.Length;
					for (int questIdx = 0; questIdx < questIDsNum; questIdx++)
					{
						if (chapterData.m_QuestIDs[questIdx] == questID)
						{
							// 見つかったので続けてチェック.
							// 同じチャプター内の次のクエストあるかどうか?
							if (questIdx + 1 < questIDsNum)
							{
								// Example: quests [101, 102, 103] with questID 102 select 102's
								// chapter and difficulty with quest 103.
								this.m_SelectQuest.SetupChapter(chapterData.m_ChapterID, difficulty, chapterData.m_QuestIDs[questIdx + 1]);
								return this.m_SelectQuest;
							}
							// 同じチャプター内に次がなかったので、次のチャプターがあるかどうか?
							else if (chapterData.m_Difficulty == QuestDefine.eDifficulty.Normal
									 && arrayIdx + 1 < chapterNum)
							{
								// Only Normal difficulty moves on to the next chapter index. Hard
								// and the third difficulty fall through to reselecting the current
								// quest.
								ChapterData nextChapterData = this.GetChapterDataAt(arrayIdx + 1, difficulty);
								if (nextChapterData != null)
								{
									// A quest ID of -1 leaves the choice of quest open within the
									// new chapter. If the next chapter has no row at this
									// difficulty, the selection is not changed but the method
									// still returns here.
									this.m_SelectQuest.SetupChapter(nextChapterData.m_ChapterID, difficulty, -1);
									out_isParentNext = true;
								}
								return this.m_SelectQuest;
							}
							// チャプター自体がない状態になったので、リザルトで表示しているクエストを再表示させる.
							else
							{
								// The last quest of a chapter with no next chapter reselects
								// itself, so the result screen's quest stays selected.
								this.m_SelectQuest.SetupChapter(chapterData.m_ChapterID, difficulty, chapterData.m_QuestIDs[questIdx]);
								return this.m_SelectQuest;
							}
						}
					}
				}
			}
			// A quest ID not found in any chapter leaves the selection unchanged.
			return this.m_SelectQuest;
		}

		/// <summary>
		/// First finds the group that contains eventID. It then collects the events whose
		/// m_ExEventID equals eventID, meaning the events this one unlocks, and splits them by
		/// whether they are in that same group. A same-group event is preferred; otherwise the
		/// group chosen is another group with no event selected.
		/// </summary>
		private SelectQuest CalcNextQuestEvent(int eventID, out bool out_isParentNext)
		{
			out_isParentNext = false;
			int eventGroupDataNum = this.GetEventGroupDataNum();
			int workGroupID = -1;
			for (int arrayIdx = 0; arrayIdx < eventGroupDataNum; arrayIdx++)
			{
				EventGroupData eventGroupData = this.GetEventGroupDataAt(arrayIdx);
				for (int eventIdx = 0; eventIdx < eventGroupData.m_EventDatas.Count; eventIdx++)
				{
					if (eventGroupData.m_EventDatas[eventIdx].m_EventID == eventID)
					{
						workGroupID = eventGroupData.m_GroupID;
						break;
					}
				}
				if(workGroupID != -1)
				{
					break;
				}
			}

			List<EventData> nextUnlockEventDatas = new List<EventData>();
			List<EventGroupData> nextUnlockGroupDatas = new List<EventGroupData>();
			for (int groupIdx = 0; groupIdx < eventGroupDataNum; groupIdx++)
			{
				EventGroupData eventGroupData = this.GetEventGroupDataAt(groupIdx);
				for (int eventIdx = 0; eventIdx < eventGroupData.m_EventDatas.Count; eventIdx++)
				{
					// An event is a candidate only if its m_ExEventID names the event just played.
					if(eventGroupData.m_EventDatas[eventIdx].m_ExEventID != eventID)
					{
						continue;
					}
					if (eventGroupData.m_GroupID == workGroupID)
					{
						nextUnlockEventDatas.Add(eventGroupData.m_EventDatas[eventIdx]);
					}
					else
					{
						nextUnlockGroupDatas.Add(eventGroupData);
					}
				}
			}
			// 同じグループ連動の先頭のイベントID&クエストID取得.
			int firstIdxInGroupEvent = -1;
			int firstIdxInGroupQuest = -1;
			// Of the same-group candidates, the lowest event ID wins, together with its quest. For
			// example, candidates with event IDs 40 and 35 select 35.
			for (int i = 0; i < nextUnlockEventDatas.Count; i++)
			{
				if (firstIdxInGroupEvent == -1 || firstIdxInGroupEvent > nextUnlockEventDatas[i].m_EventID)
				{
					firstIdxInGroupEvent = nextUnlockEventDatas[i].m_EventID;
					firstIdxInGroupQuest = nextUnlockEventDatas[i].m_QuestID;
				}
			}
			// 同じグループ連動が見つかったので返却.
			if (firstIdxInGroupEvent != -1)
			{
				// workGroupID is the group found by the first loop, so it is the group that held
				// the played event.
				this.m_SelectQuest.SetupEvent(workGroupID, firstIdxInGroupEvent, firstIdxInGroupQuest, this.GetEventGroupData(workGroupID).m_EventQuestType);
				return this.m_SelectQuest;
			}
			// 違うグループ連動の先頭のイベントID取得.
			int firstIdxUnlock = -1;
			// If there is no candidate in the same group, the lowest group ID among the other
			// groups is chosen. A group is added once for each matching event, which does not
			// change the minimum.
			for (int i = 0; i < nextUnlockGroupDatas.Count; i++)
			{
				if (firstIdxUnlock == -1 || firstIdxUnlock > nextUnlockGroupDatas[i].m_GroupID)
				{
					firstIdxUnlock = nextUnlockGroupDatas[i].m_GroupID;
				}
			}
			// 違うグループ連動が見つかったので返却.
			if (firstIdxUnlock != -1)
			{
				// Event and quest are both -1, so the player chooses inside the newly unlocked
				// group, as with a chapter change.
				this.m_SelectQuest.SetupEvent(firstIdxUnlock, -1, -1, this.GetEventGroupData(firstIdxUnlock).m_EventQuestType);
				return this.m_SelectQuest;
			}
			// With no candidates, the selection stays as it was and out_isParentNext stays false.
			return this.m_SelectQuest;
		}

		//============================================================
		// API.
		//============================================================
		private Action m_OnResponse_QuestGetAll = null;

		/// <summary>
		/// クエスト一覧テーブル取得
		/// 通常、イベントを含むすべてのクエストが取得される.
		/// </summary>
		public bool QuestGetAllApiTypeIsDebugFullOpen()
		{
			// Always returns false.
			bool debugFullOpen = false;
			return debugFullOpen;
		}

		/// <summary>
		/// クエスト一覧テーブル取得(APIリクエスト).
		/// </summary>
		/// <param name="onResponse">受信後コールバック.</param>
		public bool Request_QuestGetAll(Action onResponse, bool isOpenConnectingIcon=true)
		{
			// レスポンスコールバックを保存.
			this.m_OnResponse_QuestGetAll = onResponse;

			PlayerRequestTypes.Questgetall param = new PlayerRequestTypes.Questgetall();

			// The response handler is a method of this manager and reads the callback stored just
			// above, so a second request before the first response replaces that callback.
			MeigewwwParam www = PlayerRequest.Questgetall(param, this.OnResponse_QuestGetAll);
			NetworkQueueManager.Request(www);

			if (isOpenConnectingIcon)
			{
				GameSystem.Inst.ConnectingIcon.Open();
			}

			return true;
		}

		/// <summary>
		/// クエスト一覧テーブル取得(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestGetAll(MeigewwwParam wwwParam)
		{
			// A null parse result returns early, without calling the stored callback or showing an
			// error here.
			PlayerResponseTypes.Questgetall response = PlayerResponse.Questgetall(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				return;
			}

			WWWTypes.PlayerQuest[] quests = response.quests;
			WWWTypes.PlayerEventQuest[] eventQuests = response.eventQuests;
			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						{
							// The list is rebuilt from scratch. Normal quests are stored with
							// event ID -1, and event quests after them with their event ID, which
							// is how IsChapterQuest and IsEventQuest tell them apart.
							this.m_QuestList.Clear();
							if (quests != null)
							{
								for (int i = 0; i < quests.Length; i++)
								{
									if (quests[i].quest != null)
									{
										QuestListDB_Param param = new QuestListDB_Param();
										wwwConvert(quests[i].quest, ref param);
										QuestData questData = new QuestData(param, (QuestDefine.eClearRank)quests[i].clearRank, -1);
										this.m_QuestList.Add(questData);
									}
								}
							}
							if (eventQuests != null)
							{
								for (int i = 0; i < eventQuests.Length; i++)
								{
									if (eventQuests[i].eventQuest.quest != null)
									{
										QuestListDB_Param param = new QuestListDB_Param();
										wwwConvert(eventQuests[i].eventQuest.quest, ref param);
										QuestData questData = new QuestData(param, (QuestDefine.eClearRank)eventQuests[i].clearRank, eventQuests[i].eventQuest.id);
										this.m_QuestList.Add(questData);
									}
								}
								// Every event entry becomes an EventData, including those whose
								// quest is null; those get m_QuestID -1 in wwwConvert.
								this.CreateEventGroupDatas(eventQuests);
							}
							else
							{
								// With no event array, the groups are cleared so that no stale
								// events from an earlier response remain.
								this.m_EventGroupDatas.Clear();
							}
							// Runs only on success, after both lists are rebuilt, so the callback
							// sees consistent data.
							this.m_OnResponse_QuestGetAll.Call();
						}
						break;
					}
				default:
					{
						// On a failure result an error window with retry is shown, and the stored
						// callback is not invoked.
						APIUtility.ShowErrorWindowRetry(wwwParam, resultCode.ToMessageString());
					}
					break;
			}
		}

		private Action m_OnResponse_QuestChapterGetAll = null;

		/// <summary>
		/// クエストチャプター一覧テーブル取得(APIリクエスト).
		/// </summary>
		/// <param name="onResponse">受信後コールバック.</param>
		public bool Request_QuestChapterGetAll(Action onResponse, bool isOpenConnectingIcon=true)
		{
			// レスポンスコールバックを保存.
			this.m_OnResponse_QuestChapterGetAll = onResponse;

			QuestChapterRequestTypes.GetAll param = new QuestChapterRequestTypes.GetAll();

			MeigewwwParam www = QuestChapterRequest.GetAll(param, this.OnResponse_QuestChapterGetAll);
			NetworkQueueManager.Request(www);

			if (isOpenConnectingIcon)
			{
				GameSystem.Inst.ConnectingIcon.Open();
			}

			return true;
		}

		/// <summary>
		/// クエストチャプター一覧テーブル取得(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestChapterGetAll(MeigewwwParam wwwParam)
		{
			QuestChapterResponseTypes.GetAll response = QuestChapterResponse.GetAll(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						{
							// Chapters are rebuilt before the fallback selection below, because
							// GetLastChapterID and GetLastChapterQuestID read the new data.
							this.CreateChapterDatas(response.chapters);
							if (this.m_SelectQuest.IsInvalid())
							{
								this.m_SelectQuest.Reset();
								// Only a selection with no quest is replaced. It becomes the first
								// chapter not yet cleared, at Normal difficulty, with its first
								// known uncleared quest.
								this.m_SelectQuest.SetupChapter(this.GetLastChapterID(), QuestDefine.eDifficulty.Normal, this.GetLastChapterQuestID());
							}

							this.m_OnResponse_QuestChapterGetAll.Call();
						}
						break;
					}
				default:
					{
						APIUtility.ShowErrorWindowRetry(wwwParam, resultCode.ToMessageString());
					}
					break;
			}
		}

		/// <summary>
		/// Shared by both quest-start requests. Their response handlers call it with a result kind
		/// and, for failures, a message string.
		/// </summary>
		private Action<QuestDefine.eReturnLogAdd, string> m_OnResponse_QuestLogAdd = null;

		/// <summary>
		/// クエスト開始(APIリクエスト).
		/// </summary>
		/// <param name="questID">クエストID.</param>
		/// <param name="battlePartyMngId">バトルパーティ管理ID（置き土産用）.</param>
		/// <param name="friendCharaMngID">キャラクター管理ID（置き土産用）.</param>
		/// <param name="onResponse">受信後コールバック.</param>
		public bool Request_QuestLogAdd(bool isEventQuest, int questID, int eventID, long battlePartyMngId, long friendCharaMngID, Action<QuestDefine.eReturnLogAdd, string> onResponse)
		{
			// レスポンスコールバックを保存.
			this.m_OnResponse_QuestLogAdd = onResponse;

			// 今回の戦闘情報をセーブ.
			this.WorkQuestID = questID;
			// SaveResponse is cleared before CreateResult, so a failure in between never leaves
			// the previous run's save data paired with the new quest ID.
			this.SaveResponse = null;
			this.CreateResult(questID, false, battlePartyMngId);

			PlayerRequestTypes.Questlogadd param = new PlayerRequestTypes.Questlogadd();
			// Event starts send the event ID with one type value, and normal starts send the quest
			// ID with another. The ADV-only request uses a different pair of type values.
			param.type = ((isEventQuest == true) ? 2 : 1);
			param.questId = ((isEventQuest == true) ? eventID : this.WorkQuestID);
			param.managedBattlePartyId = battlePartyMngId;
			param.supportCharacterId = friendCharaMngID;

			// The battle data built here collects the enemies, drops and buff just computed by
			// CreateResult, the support character's stats and the party ID. It is then serialized
			// both as SaveResponse and as the request's questData.
			BattleSystemData workBsd = new BattleSystemData();
			workBsd.Ver = "1.0.3"; // 標準バージョンはstringが型になっているのでダブルクウォートで囲む.
			workBsd.QuestID = this.WorkQuestID;
			workBsd.TBuff = this.WorkTBuff;
			workBsd.Enemies = this.WorkEnemies;
			workBsd.ScheduleItems = this.WorkScheduleItems;

			GameGlobalParameter globalParam = GameSystem.Inst.GlobalParam;
			if (globalParam.QuestFriendData != null && globalParam.QuestUserSupportData != null)
			{
				// The support-character fields are filled only when both friend globals are set.
				// FrdType is 0 for a friend and 1 for anyone else.
				workBsd.FrdType = ((globalParam.QuestFriendData.m_Type == FriendDefine.eType.Friend) ? 0 : 1);
				workBsd.FrdCharaID = globalParam.QuestUserSupportData.CharaID;
				workBsd.FrdCharaLv = globalParam.QuestUserSupportData.Lv;
				workBsd.FrdLB = globalParam.QuestUserSupportData.LimitBreak;
				workBsd.FrdUSLv = globalParam.QuestUserSupportData.UniqueSkillLv;
				workBsd.FrdCSLvs = globalParam.QuestUserSupportData.ClassSkillLvs;
				workBsd.FrdWpID = globalParam.QuestUserSupportData.WeaponID;
				workBsd.FrdWpLv = globalParam.QuestUserSupportData.WeaponLv;
				workBsd.FrdWpSLv = globalParam.QuestUserSupportData.WeaponSkillLv;
				workBsd.Frdship = globalParam.QuestUserSupportData.FriendShip;
			}
			workBsd.PtyMngID = battlePartyMngId;
			this.SaveResponse = BattleUtility.BSDToSaveResponse(workBsd);
			param.questData = this.SaveResponse;

			Debug.LogFormat("Request_QuestLogAdd() bsd:{0}", workBsd);
			Debug.LogFormat("Request_QuestLogAdd() SaveResponse:{0}", this.SaveResponse);
			MeigewwwParam www = PlayerRequest.Questlogadd(param, this.OnResponse_QuestLogAdd);
			NetworkQueueManager.Request(www);

			GameSystem.Inst.ConnectingIcon.Open();
			return true;
		}

		/// <summary>
		/// クエスト開始(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestLogAdd(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Questlogadd response = PlayerResponse.Questlogadd(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
						APIUtility.wwwToUserData(response.player, userDataMng.UserData);
						APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
						// The server's receive ID identifies this run. The finish, retry and save
						// requests all send it, and IsExistSaveResponse requires it to be set.
						this.WorkRecvID = response.orderReceiveId;
						this.m_OnResponse_QuestLogAdd.Call(QuestDefine.eReturnLogAdd.Success, null);
					}
					break;
				// Each known refusal goes back to the caller as a distinct eReturnLogAdd value
				// with its message. No error window is shown, so the caller decides how to
				// respond.
				case WWWTypes.ResultCode.STAMINA_IS_SHORT: // スタミナ不足
					{
						this.m_OnResponse_QuestLogAdd.Call(QuestDefine.eReturnLogAdd.StaminaIsShort, resultCode.ToMessageString());
					}
					break;
				case WWWTypes.ResultCode.QUEST_OUT_OF_PERIOD: // 開催期間外
					{
						this.m_OnResponse_QuestLogAdd.Call(QuestDefine.eReturnLogAdd.QuestOutOfPerod, resultCode.ToMessageString());
					}
					break;
				case WWWTypes.ResultCode.QUEST_ORDER_LIMIT:
					{
						this.m_OnResponse_QuestLogAdd.Call(QuestDefine.eReturnLogAdd.QuestOrderLimit, resultCode.ToMessageString());
					}
					break;
				case WWWTypes.ResultCode.ITEM_IS_SHORT:
					{
						this.m_OnResponse_QuestLogAdd.Call(QuestDefine.eReturnLogAdd.ItemIsShort, resultCode.ToMessageString());
					}
					break;
				default:
					{
						APIUtility.ShowErrorWindowRetry(wwwParam, resultCode.ToMessageString());
					}
					break;
			}
		}

		/// <summary>
		/// クエスト開始(APIリクエスト).
		/// </summary>
		/// <param name="questID">クエストID.</param>
		/// <param name="onResponse">受信後コールバック.</param>
		public bool Request_QuestLogAddAdvOnly(bool isEventQuest, int questID, int eventID, Action<QuestDefine.eReturnLogAdd, string> onResponse)
		{
			// レスポンスコールバックを保存.
			this.m_OnResponse_QuestLogAdd = onResponse;

			// 今回の戦闘情報をセーブ.
			this.WorkQuestID = questID;
			this.SaveResponse = null;
			// CreateResult with isAdvOnly true makes a new m_Result and nulls the enemy, drop and
			// buff fields, so no battle data or SaveResponse is sent.
			this.CreateResult(questID, true, -1L);

			PlayerRequestTypes.Questlogadd param = new PlayerRequestTypes.Questlogadd();
			param.type = ((isEventQuest == true) ? 4 : 3);
			param.questId = ((isEventQuest == true) ? eventID : questID);
			param.managedBattlePartyId = -1L;
			param.supportCharacterId = -1L;

			MeigewwwParam www = PlayerRequest.Questlogadd(param, this.OnResponse_QuestLogAddAdvOnly);
			NetworkQueueManager.Request(www);

			GameSystem.Inst.ConnectingIcon.Open();
			return true;
		}

		/// <summary>
		/// クエスト開始(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestLogAddAdvOnly(MeigewwwParam wwwParam)
		{
			// Only success and the generic error window are handled here. Refusals such as short
			// stamina still show the retry window rather than reaching the callback.
			PlayerResponseTypes.Questlogadd response = PlayerResponse.Questlogadd(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
						APIUtility.wwwToUserData(response.player, userDataMng.UserData);
						APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
						this.WorkRecvID = response.orderReceiveId;
						this.m_OnResponse_QuestLogAdd.Call(QuestDefine.eReturnLogAdd.Success, null);
					}
					break;
				default:
					{
						APIUtility.ShowErrorWindowRetry(wwwParam, resultCode.ToMessageString());
					}
					break;
			}
		}

		private Action<MeigewwwParam, PlayerResponseTypes.Questlogset> m_OnResponse_QuestLogSet = null;

		/// <summary>
		/// クエスト終了(APIリクエスト).
		/// </summary>
		/// <param name="battlePartyData">実際に戦ったパーティ.</param>
		/// <param name="onResponse">受信後コールバック.</param>
		public bool Request_QuestSuccess(BattlePartyData battlePartyData, Action<MeigewwwParam, PlayerResponseTypes.Questlogset> onResponse)
		{
			// レスポンスコールバックを保存.
			this.m_OnResponse_QuestLogSet = onResponse;
			// Stored so OnResponse_QuestSuccess can look up the party. CreateResult and
			// Request_QuestLogAdd do not set it.
			this.m_WorkBattlePartyMngID = battlePartyData.PartyMngID;

			UserDataManager userDataMng = GameSystem.Inst.UserDataMng;

			PlayerRequestTypes.Questlogset param = new PlayerRequestTypes.Questlogset();
			param.orderReceiveId = this.WorkRecvID;
			param.state = 2; // 成功.
			// m_Result must already hold the battle's final clear rank, drops, kills and usage
			// counts; they are read here and sent as they are.
			param.clearRank = (int)this.m_Result.m_ClearRank;

			// 使った術技.
			this.m_sb.Length = 0;
			// Friend characters and null slots are skipped in the skill and weapon-skill strings.
			// The unique-skill total below counts friend characters.
			List<CharacterHandler> availableMembers = battlePartyData.GetAvailableMembers();
			for (int i = 0; i < availableMembers.Count; i++)
			{
				CharacterHandler ch = availableMembers[i];
				if (ch == null) { continue; }
				if (ch.IsFriendChara) { continue; }

				// Three counts per character: slot 0 is the unique skill, slots 1 and 2 are the
				// first two Skill-type commands. Missing ones stay 0. One character then writes as
				// mngID:unique:skillA:skillB, for example 55:1:4:0.
				long[] workUseNums = new long[3];
				int workIndex = 0;

				BattleCommandData commandData = null;
				commandData = availableMembers[i].CharaBattle.GetUniqueSkillCommandData();
				if (commandData != null)
				{
					workUseNums[workIndex] = commandData.UseNum;
				}
				workIndex = 1;
				for (int j = 0; j < availableMembers[i].CharaBattle.CommandNum; j++)
				{
					commandData = availableMembers[i].CharaBattle.GetCommandDataAt(j);
					if (commandData != null && commandData.CommandType == BattleCommandData.eCommandType.Skill)
					{
						workUseNums[workIndex] = commandData.UseNum;
						workIndex++;
					}
					// The loop stops once both skill slots are filled, so skills after the second
					// are not reported.
					if (workIndex >= workUseNums.Length)
					{
						break;
					}
				}

				// Entries are separated by commas, with no leading comma, because the separator is
				// added only when the builder already has text.
				if (this.m_sb.Length > 0)
				{
					this.m_sb.Append(",");
				}
				this.m_sb.Append(ch.CharaParam.MngID);
				for (int j = 0; j < workUseNums.Length; j++)
				{
					this.m_sb.Append(":");
					this.m_sb.Append(workUseNums[j].ToString());
				}
			}
			param.skillExps = this.m_sb.ToString();

			// 使ったウェポンスキル.
			this.m_sb.Length = 0;
			for (int i = 0; i < availableMembers.Count; i++)
			{
				CharacterHandler ch = availableMembers[i];
				if (ch == null) { continue; }
				if (ch.IsFriendChara) { continue; }
				if (ch.WeaponParam == null) { continue; }

				UserWeaponData userWpnData = userDataMng.GetUserWpnData(ch.WeaponParam.MngID);
				if (userWpnData == null) { continue; }

				// Only the first WeaponSkill command's use count is sent, as weaponMngID:count.
				// Members with no weapon, or whose weapon is not in user data, are left out.
				int workNum = 0;
				for (int j = 0; j < availableMembers[i].CharaBattle.CommandNum; j++)
				{
					BattleCommandData commandData = availableMembers[i].CharaBattle.GetCommandDataAt(j);
					if (commandData != null && commandData.CommandType == BattleCommandData.eCommandType.WeaponSkill)
					{
						workNum = commandData.UseNum;
						break;
					}
				}

				if (this.m_sb.Length > 0)
				{
					this.m_sb.Append(",");
				}
				this.m_sb.Append((long)userWpnData.MngID);
				this.m_sb.Append(":");
				this.m_sb.Append(workNum);
			}
			param.weaponSkillExps = this.m_sb.ToString();

			// ドロップ情報.
			this.m_sb.Length = 0;
			// Every drop from every drop group is flattened into itemID:num pairs. The same item
			// can appear more than once.
			for (int i = 0; i < this.m_Result.m_DropItems.Count; i++)
			{
				for (int j = 0; j < this.m_Result.m_DropItems[i].GetDropDataNum(); j++)
				{
					BattleDropItem.DropData drop = this.m_Result.m_DropItems[i].GetDropDataAt(j);
					if (this.m_sb.Length > 0)
					{
						this.m_sb.Append(",");
					}
					this.m_sb.Append(drop.ID);
					this.m_sb.Append(":");
					this.m_sb.Append(drop.Num);
				}
			}
			param.dropItems = this.m_sb.ToString();

			// 倒した敵.
			this.m_sb.Length = 0;
			// Each killed-enemy entry is written as enemyID:count, in the order the dictionary
			// enumerates its keys.
			foreach (int enemyID in this.m_Result.m_KilledEnemies.Keys)
			{
				if (this.m_sb.Length > 0)
				{
					this.m_sb.Append(",");
				}
				this.m_sb.Append(enemyID);
				this.m_sb.Append(":");
				this.m_sb.Append(this.m_Result.m_KilledEnemies[enemyID]);
			}
			param.killedEnemies = this.m_sb.ToString();

			// 友情枠を呼んだ回数.
			param.friendUseNum = this.m_Result.m_InterruptFriendUseNum;

			// マスタースキルを使った数.
			param.masterSkillUseNum = this.m_Result.m_MasterSkillUseNum;

			// 固有スキルを使った数.
			param.uniqueSkillUseNum = 0;
			// Sums unique-skill use counts for available commands across all members, friend
			// characters included.
			for (int i = 0; i < availableMembers.Count; i++)
			{
				CharacterHandler ch = availableMembers[i];
				if (ch == null) { continue; }
				BattleCommandData commandData = ch.CharaBattle.GetUniqueSkillCommandData();
				if (commandData == null) { continue; }
				if (!commandData.IsAvailable()) { continue; }
				param.uniqueSkillUseNum += commandData.UseNum;
			}

			// チュートリアルのステップ.
			eTutorialSeq tutorialSeq = GameSystem.Inst.TutorialMng.GetTutoarialSeq();
			// The step code is set only at this tutorial step; at any other step the field keeps
			// its default.
			if (tutorialSeq == eTutorialSeq.ADVPrologueIntro2Played_NextIsQuestLogSet)
			{
				param.stepCode = 9;
			}

			// Unlike the start requests, this finish request sends no questData, only results
			// keyed by WorkRecvID.
			MeigewwwParam www = PlayerRequest.Questlogset(param, this.OnResponse_QuestSuccess);
			NetworkQueueManager.Request(www);

			GameSystem.Inst.ConnectingIcon.Open();
			return true;
		}

		/// <summary>
		/// クエスト終了(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestSuccess(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Questlogset response = PlayerResponse.Questlogset(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				// Here a null parse still reaches the callback, with a null response, so the
				// result flow can continue.
				if (this.m_OnResponse_QuestLogSet != null) { this.m_OnResponse_QuestLogSet(wwwParam, response); }
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
						DatabaseManager dbMng = GameSystem.Inst.DbMng;

						// 事前の情報を取得.
						UserBattlePartyData partyData = userDataMng.GetUserBattlePartyData(this.m_WorkBattlePartyMngID);
						UserMasterOrbData userMasterOrbData = null;
						if (response.managedMasterOrb != null)
						{
							userMasterOrbData = userDataMng.GetUserMasterOrbData(response.managedMasterOrb.managedMasterOrbId);
						}

						// The quest must still be in m_QuestList, since questData is used without
						// a null check. Reward amounts come from the quest's parameters, not from
						// the response.
						QuestData questData = this.GetQuestData(this.WorkQuestID);
						this.m_Result.m_RewardUserExp = questData.m_Param.m_RewardUserExp;
						this.m_Result.m_RewardCharaExp = questData.m_Param.m_RewardCharaExp;
						this.m_Result.m_RewardFriendshipExp = questData.m_Param.m_RewardFriendshipExp;
						this.m_Result.m_RewardMasterOrbExp = questData.m_Param.m_RewardMasterOrbExp;
						this.m_Result.m_RewardGold = questData.m_Param.m_RewardMoney;

						// マスターオーブの情報.
						if (userMasterOrbData != null)
						{
							this.m_Result.m_BeforeMasterOrbLv = userMasterOrbData.Lv;
							this.m_Result.m_BeforeMasterOrbExp = userMasterOrbData.Exp;
						}

						// ユーザーの情報.
						this.m_Result.m_BeforeUserLv = userDataMng.UserData.Lv;
						this.m_Result.m_BeforeUserExp = userDataMng.UserData.Exp;
						this.m_Result.m_BeforeGold = userDataMng.UserData.Gold;

						// キャラクターの情報.
						this.m_Result.m_CharaDatas = new BattleResult.CharaData[UserBattlePartyData.PARTY_MEMBER_NUM];
						if (partyData != null)
						{
							for (int i = 0; i < UserBattlePartyData.PARTY_MEMBER_NUM; i++)
							{
								long charaMngID = partyData.GetMemberAt(i);
								if (charaMngID != -1)
								{
									UserCharacterData userCharaData = userDataMng.GetUserCharaData(charaMngID);
									if (userCharaData == null)
									{
										continue;
									}
									UserNamedData userNamedData = userDataMng.GetUserNamedData(userCharaData.Param.NamedType);
									if (userNamedData == null)
									{
										continue;
									}
									this.m_Result.m_CharaDatas[i].m_IsAvailable = true;
									this.m_Result.m_CharaDatas[i].m_MngID = charaMngID;
									this.m_Result.m_CharaDatas[i].m_BeforeLv = userCharaData.Param.Lv;
									this.m_Result.m_CharaDatas[i].m_BeforeExp = userCharaData.Param.Exp;
									this.m_Result.m_CharaDatas[i].m_BeforeFriendship = userNamedData.FriendShip;
									this.m_Result.m_CharaDatas[i].m_BeforeFriendshipExp = userNamedData.FriendShipExp;
								}
							}
						}

						// ユーザー情報を保存.
						APIUtility.wwwToUserData(response.player, userDataMng.UserData);
						// Only characters already in user data are updated. Unknown IDs in the
						// response are ignored.
						if (response.managedCharacters != null)
						{
							for (int i = 0; i < response.managedCharacters.Length; i++)
							{
								UserCharacterData userCharaData = userDataMng.GetUserCharaData(response.managedCharacters[i].managedCharacterId);
								if (userCharaData != null)
								{
									APIUtility.wwwToUserData(response.managedCharacters[i], userCharaData);
								}
							}
						}
						if (response.managedNamedTypes != null)
						{
							for (int i = 0; i < response.managedNamedTypes.Length; i++)
							{
								UserNamedData userNamedData = userDataMng.GetUserNamedData((eCharaNamedType)response.managedNamedTypes[i].namedType);
								if (userNamedData != null)
								{
									APIUtility.wwwToUserData(response.managedNamedTypes[i], userNamedData);
								}
							}
						}
						// The master orb is updated only if it was found before the update.
						// Otherwise both before and after orb values stay unset in the result.
						if (response.managedMasterOrb != null && userMasterOrbData != null)
						{
							APIUtility.wwwToUserData(response.managedMasterOrb, userMasterOrbData);
						}
						APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);

						// リザルト用の報酬情報.
						this.m_Result.m_RewardFirst = response.rewardFirst;
						this.m_Result.m_RewardGroup = response.rewardGroup;
						this.m_Result.m_RewardComp = response.rewardComp;
						// 初回クリアならクエスト画面に戻ったときに報酬を見せる.
						GameSystem.Inst.GlobalParam.QuestFirstCleared = response.rewardFirst != null;
						// クリア状況が変わったのでクエスト画面に戻ったときに取り直す.
						GameSystem.Inst.GlobalParam.IsRequestAPIWhenEnterQuestScene = true;

						// ユーザーの情報.
						this.m_Result.m_AfterUserLv = userDataMng.UserData.Lv;
						this.m_Result.m_AfterUserExp = userDataMng.UserData.Exp;
						// The gold after the quest is computed as gold before plus the quest's
						// reward money, not read back from the updated user data.
						this.m_Result.m_AfterGold = this.m_Result.m_BeforeGold + questData.m_Param.m_RewardMoney;
						// Passes the level before and after to the rank table to get the
						// experience thresholds the result screen needs, including across
						// level-ups.
						this.m_Result.m_UserNextExps = MasterRankDB_Ext.GetNextMaxExps(
							dbMng.MasterRankDB,
							this.m_Result.m_BeforeUserLv,
							this.m_Result.m_AfterUserLv);

						// マスターオーブの情報.
						if (userMasterOrbData != null)
						{
							this.m_Result.m_AfterMasterOrbLv = userMasterOrbData.Lv;
							this.m_Result.m_AfterMasterOrbExp = userMasterOrbData.Exp;
							MasterOrbListDB_Param masterOrbParam = MasterOrbListDB_Ext.GetParam(dbMng.MasterOrbListDB, userMasterOrbData.OrbID);
							this.m_Result.m_MasterOrbNextExps = MasterOrbExpDB_Ext.GetNextMaxExps(
								dbMng.MasterOrbExpDB,
								this.m_Result.m_BeforeMasterOrbLv,
								this.m_Result.m_AfterMasterOrbLv,
								masterOrbParam.m_ExpTableID);
						}

						// キャラクター情報.
						for (int i = 0; i < this.m_Result.m_CharaDatas.Length; i++)
						{
							if (this.m_Result.m_CharaDatas[i].m_IsAvailable)
							{
								UserCharacterData userCharaData = userDataMng.GetUserCharaData(this.m_Result.m_CharaDatas[i].m_MngID);
								if (userCharaData == null)
								{
									continue;
								}
								UserNamedData userNamedData = userDataMng.GetUserNamedData(userCharaData.Param.NamedType);
								if (userNamedData == null)
								{
									continue;
								}
								NamedListDB_Param namedParam = dbMng.NamedListDB.GetParam(userNamedData.NamedType);

								this.m_Result.m_CharaDatas[i].m_AfterLv = userCharaData.Param.Lv;
								this.m_Result.m_CharaDatas[i].m_AfterExp = userCharaData.Param.Exp;
								// Gained experience is after minus before, for example 1200 - 950
								// = 250.
								this.m_Result.m_CharaDatas[i].m_AddExp = (this.m_Result.m_CharaDatas[i].m_AfterExp - this.m_Result.m_CharaDatas[i].m_BeforeExp);
								this.m_Result.m_CharaDatas[i].m_NextExps = CharacterExpDB_Ext.GetNextMaxExps(
									dbMng.CharaExpDB,
									this.m_Result.m_CharaDatas[i].m_BeforeLv,
									this.m_Result.m_CharaDatas[i].m_AfterLv);
								this.m_Result.m_CharaDatas[i].m_AfterFriendship = userNamedData.FriendShip;
								this.m_Result.m_CharaDatas[i].m_AfterFriendshipExp = userNamedData.FriendShipExp;
								this.m_Result.m_CharaDatas[i].m_AddFriendshipExp = (this.m_Result.m_CharaDatas[i].m_AfterFriendshipExp - this.m_Result.m_CharaDatas[i].m_BeforeFriendshipExp);
								// Friendship thresholds use the friendship table named by the
								// character's named-type row.
								this.m_Result.m_CharaDatas[i].m_FriendshipNextExps = NamedFriendshipExpDB_Ext.GetNextMaxExps(
									dbMng.NamedFriendshipExpDB,
									this.m_Result.m_CharaDatas[i].m_BeforeFriendship,
									this.m_Result.m_CharaDatas[i].m_AfterFriendship,
									namedParam.m_FriendshipTableID);
							}
						}

						// プロローグのステップ変更.
						// サーバーにはクエスト開始前にステップ変更する旨を送っている.
						// クエスト終了しないとクエスト開始しているか分からないので、通信の出来る内部の流れのクエストクリア1回目について判定している.
						eTutorialSeq tutorialSeq = GameSystem.Inst.TutorialMng.GetTutoarialSeq();
						// The tutorial is advanced only for this one quest ID, and only when the
						// tutorial is at the step that Request_QuestSuccess reported with its step
						// code.
						if (this.WorkQuestID == 1100010 && tutorialSeq == eTutorialSeq.ADVPrologueIntro2Played_NextIsQuestLogSet)
						{
							GameSystem.Inst.TutorialMng.ApplyNextTutorialSeq();
						}

						// The run state is cleared only after m_Result is complete; m_Result
						// itself is kept for GetResult and the result screen.
						this.ResetOnQuestLogSet();
					}

					// Placed inside the SUCCESS case, so a mission unlock happens only for a
					// successful response.
					MissionManager.UnlockAction(eXlsMissionSeg.Battle, eXlsMissionBattleFuncType.QuestClear);

					break;
				default:
					{
					}
					break;
			}

			// The callback runs for every parsed result, success or not, so the caller always gets
			// control back.
			if (this.m_OnResponse_QuestLogSet != null) { this.m_OnResponse_QuestLogSet(wwwParam, response); }
		}

		/// <summary>
		/// クエスト終了(APIリクエスト).
		/// </summary>
		/// <param name="battlePartyData">実際に戦ったパーティ.</param>
		/// <param name="onResponse">受信後コールバック.</param>
		public bool Request_QuestFailed(BattlePartyData battlePartyData, Action<MeigewwwParam, PlayerResponseTypes.Questlogset> onResponse)
		{
			// レスポンスコールバックを保存.
			this.m_OnResponse_QuestLogSet = onResponse;

			// A failed run sends state 1 and rank None with empty usage data. weaponSkillExps is
			// not set here, unlike the ADV-only success request.
			PlayerRequestTypes.Questlogset param = new PlayerRequestTypes.Questlogset();
			param.orderReceiveId = this.WorkRecvID;
			param.state = 1; // 失敗.
			param.clearRank = (int)QuestDefine.eClearRank.None;
			param.skillExps = string.Empty;
			param.dropItems = string.Empty;
			param.killedEnemies = string.Empty;
			param.friendUseNum = 0;
			param.masterSkillUseNum = 0;
			param.uniqueSkillUseNum = 0;

			MeigewwwParam www = PlayerRequest.Questlogset(param, this.OnResponse_QuestFailed);
			NetworkQueueManager.Request(www);

			GameSystem.Inst.ConnectingIcon.Open();

			return true;
		}

		/// <summary>
		/// クエスト終了(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestFailed(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Questlogset response = PlayerResponse.Questlogset(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				if (this.m_OnResponse_QuestLogSet != null){ this.m_OnResponse_QuestLogSet(wwwParam, response); }
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
						APIUtility.wwwToUserData(response.player, userDataMng.UserData);
						APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
						// The run state is cleared only on success. After any other result,
						// WorkRecvID and SaveResponse stay set.
						this.ResetOnQuestLogSet();
					}
					break;
				default:
					{
						// ここでエラー出したらリザルトに帰ってこれないので出さない.
					}
					break;
			}

			if (this.m_OnResponse_QuestLogSet != null) { this.m_OnResponse_QuestLogSet(wwwParam, response); }
		}

		/// <summary>
		/// クエスト終了(APIリクエスト).
		/// </summary>
		/// <param name="onResponse">受信後コールバック.</param>
		public bool Request_QuestSuccessAdvOnly(Action<MeigewwwParam, PlayerResponseTypes.Questlogset> onResponse)
		{
			// レスポンスコールバックを保存.
			this.m_OnResponse_QuestLogSet = onResponse;

			// Whether this is a first clear is read from the rank stored before the request. The
			// quest must be in m_QuestList, since it is used without a null check.
			QuestData beforeQuestData = this.GetQuestData(this.WorkQuestID);
			if (beforeQuestData.m_ClearRank == QuestDefine.eClearRank.None)
			{
				this.m_Result.m_IsFirstClear = true;
			}
			else
			{
				this.m_Result.m_IsFirstClear = false;
			}

			this.m_Result.m_QuestID = this.WorkQuestID;

			PlayerRequestTypes.Questlogset param = new PlayerRequestTypes.Questlogset();
			param.orderReceiveId = this.WorkRecvID;
			param.state = 2; // 成功.
			// An ADV-only success always reports the top rank, Three, with all usage and drop
			// fields empty.
			param.clearRank = (int)QuestDefine.eClearRank.Three;
			param.skillExps = string.Empty;
			param.weaponSkillExps = string.Empty;
			param.dropItems = string.Empty;
			param.killedEnemies = string.Empty;
			param.friendUseNum = 0;
			param.masterSkillUseNum = 0;
			param.uniqueSkillUseNum = 0;

			MeigewwwParam www = PlayerRequest.Questlogset(param, this.OnResponse_QuestSuccessAdvOnly);
			NetworkQueueManager.Request(www);

			GameSystem.Inst.ConnectingIcon.Open();
			return true;
		}

		/// <summary>
		/// クエスト終了(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestSuccessAdvOnly(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Questlogset response = PlayerResponse.Questlogset(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				if (this.m_OnResponse_QuestLogSet != null) { this.m_OnResponse_QuestLogSet(wwwParam, response); }
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
						APIUtility.wwwToUserData(response.player, userDataMng.UserData);
						APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);

						// リザルト用の報酬情報.
						this.m_Result.m_RewardFirst = response.rewardFirst;
						this.m_Result.m_RewardGroup = response.rewardGroup;
						this.m_Result.m_RewardComp = response.rewardComp;
						// 初回クリアならクエスト画面に戻ったときに報酬を見せる.
						GameSystem.Inst.GlobalParam.QuestFirstCleared = response.rewardFirst != null;
						// クリア状況が変わったのでクエスト画面に戻ったときに取り直す.
						GameSystem.Inst.GlobalParam.IsRequestAPIWhenEnterQuestScene = true;

						this.ResetOnQuestLogSet();
					}
					break;
				default:
					{
						// ここでエラー出したらリザルトに帰ってこれないので出さない.
					}
					break;
			}

			// As in the other finish handlers, the callback runs for every result, so the ADV flow
			// always continues.
			if (this.m_OnResponse_QuestLogSet != null) { this.m_OnResponse_QuestLogSet(wwwParam, response); }
		}

		/// <summary>
		/// クエスト情報をクリア.
		/// </summary>
		public void ResetOnQuestLogSet()
		{
			// Sets every run field back to its empty value, so IsExistSaveResponse returns false
			// afterwards. m_Result and the selection are not touched.
			this.WorkRecvID = -1L;
			this.WorkQuestID = -1;
			this.m_WorkBattlePartyMngID = -1L;

			this.WorkTBuff = null;
			this.WorkEnemies = null;
			this.WorkScheduleItems = null;
			this.SaveResponse = null;
		}

		private Action<MeigewwwParam, PlayerResponseTypes.Questlogretry> m_OnResponse_QuestRetry = null;

		/// <summary>
		/// リトライ(APIリクエスト).
		/// </summary>
		public bool Request_QuestRetry(Action<MeigewwwParam, PlayerResponseTypes.Questlogretry> onResponse)
		{
			// The retry sends the current receive ID together with the stored SaveResponse; the
			// server then issues a new receive ID for the resumed run.
			this.m_OnResponse_QuestRetry = onResponse;

			PlayerRequestTypes.Questlogretry param = new PlayerRequestTypes.Questlogretry();
			param.orderReceiveId = this.WorkRecvID;
			param.questData = this.SaveResponse;

			MeigewwwParam www = PlayerRequest.Questlogretry(param, this.OnResponse_QuestRetry);
			NetworkQueueManager.Request(www);

			GameSystem.Inst.ConnectingIcon.Open();
			return true;
		}

		/// <summary>
		/// リトライ(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_QuestRetry(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Questlogretry response = PlayerResponse.Questlogretry(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
						APIUtility.wwwToUserData(response.player, userDataMng.UserData);
						// After a successful retry the new receive ID replaces the old one, so
						// later saves and the finish request use it.
						this.WorkRecvID = response.orderReceiveId;
					}
					break;
				// Short-currency results change no state. Every result, parsed or not, reaches the
				// callback below, and the caller handles the shortfall.
				case WWWTypes.ResultCode.UNLIMITED_GEM_IS_SHORT:	// 交換用通常ジェム消費数が足りない
				case WWWTypes.ResultCode.GEM_IS_SHORT:			// 交換用有償ジェム消費数が足りない
					{
					}
					break;
				default:
					{
					}
					break;
			}

			// エラーでも必ずコールバックを読んで処理を返す.
			this.m_OnResponse_QuestRetry.Call(wwwParam, response);
		}

		/// <summary>
		/// BSDを保存中かどうか.
		/// </summary>
		public bool IsRequestingSaveBSD
		{
			// True from the moment Request_SaveBSD sends until its response arrives;
			// Request_SaveBSD checks this before retrying.
			get { return this.m_IsRequestingSaveBSD; }
		}

		private bool m_IsRequestingSaveBSD = false;
		/// <summary>
		/// Remaining attempts. Each response lowers it by one, and a successful save sets it to 0.
		/// </summary>
		private int m_SaveBSDRetryCount = 0;

		/// <summary>
		/// クエストセーブ(APIリクエスト).
		/// </summary>
		public bool Request_SaveBSD(BattleSystemData bsd, int retryCount)
		{
			// No save request is made during the tutorial, and the method returns false so the
			// caller knows nothing was sent.
			if (!GameSystem.Inst.TutorialMng.IsFinishedTutorialSeq())
			{
				return false; // チュートリアル中はリクエストしない.
			}

			bool isRequestable = false;

			// 初回リクエスト.
			if (retryCount != -1)
			{
				// Any value other than -1 starts a new save and sets the attempt budget. -1 asks
				// to retry the last save, which is allowed only while attempts remain and no save
				// is in flight.
				isRequestable = true;
				this.m_SaveBSDRetryCount = retryCount;
			}
			// リトライ.
			// 通信中にリトライ確定しないように, 通信中の場合はリトライしない.
			else if (this.m_SaveBSDRetryCount > 0 && !this.m_IsRequestingSaveBSD)
			{
				isRequestable = true;
			}

			// リクエストしない.
			if (!isRequestable)
			{
				return false;
			}

			// リクエスト.
			this.m_IsRequestingSaveBSD = true;
			// Example: Request_SaveBSD(bsd, 3) sends now. Up to two later Request_SaveBSD(null,
			// -1) calls resend the same SaveResponse after failed responses, and a success stops
			// any further retries.
			PlayerRequestTypes.Questlogsave param = new PlayerRequestTypes.Questlogsave();
			param.orderReceiveId = this.WorkRecvID;
			// A null bsd resends the existing SaveResponse unchanged. A non-null one replaces it
			// first, so a later retry sends the latest battle state.
			if (bsd != null)
			{
				this.SaveResponse = BattleUtility.BSDToSaveResponse(bsd);
			}
			param.questData = this.SaveResponse;

			MeigewwwParam www = PlayerRequest.Questlogsave(param, this.OnResponse_SaveBSD);
			NetworkQueueManager.Request(www);

			// Unlike the other requests, no connecting icon is opened and no callback is taken, so
			// saving happens in the background.
			return true;
		}

		/// <summary>
		/// クエストセーブ(APIレスポンス).
		/// </summary>
		private void OnResponse_SaveBSD(MeigewwwParam wwwParam)
		{
			// The in-flight flag is cleared and the count lowered before any check, so every
			// response, failed or not, uses up one attempt.
			this.m_IsRequestingSaveBSD = false;
			this.m_SaveBSDRetryCount--;

			// No response, a system error, a JSON parse failure and a non-success result all leave
			// the remaining count as it is, so Request_SaveBSD with -1 can still retry while it is
			// above zero.
			if (!wwwParam.IsDone())
			{
				return; // レスポンスなし.
			}
			if (wwwParam.IsSystemError())
			{
				return; // 異常終了（リトライも厳しいのでリトライしない）
			}

			string json = wwwParam.GetResponseJson();
			PlayerResponseTypes.Questlogsave response = ResponseCommon.Deserialize<PlayerResponseTypes.Questlogsave>(json);
			if (response == null)
			{
				return; // json parse error.
			}

			WWWTypes.ResultCode result = response.GetResult();
			if (result != WWWTypes.ResultCode.SUCCESS)
			{
				return; // invalid result.
			}

			// After a confirmed save, retries stop.
			this.m_SaveBSDRetryCount = 0; // 以後リトライしない.
		}

		private Action m_OnResponse_DeleteBSD = null;

		/// <summary>
		/// セーブ情報を削除(APIリクエスト).
		/// </summary>
		public bool Request_DeleteBSD(Action onResponse)
		{
			// レスポンスコールバック保存.
			this.m_OnResponse_DeleteBSD = onResponse;

			PlayerRequestTypes.Questlogreset param = new PlayerRequestTypes.Questlogreset();

			MeigewwwParam www = PlayerRequest.Questlogreset(param, this.OnResponse_DeleteBSD);
			NetworkQueueManager.Request(www);

			GameSystem.Inst.ConnectingIcon.Open();
			return true;
		}

		/// <summary>
		/// セーブ情報を削除(APIレスポンス).
		/// </summary>
		/// <param name="wwwParam">WWW パラメータ.</param>
		private void OnResponse_DeleteBSD(MeigewwwParam wwwParam)
		{
			PlayerResponseTypes.Questlogreset response = PlayerResponse.Questlogreset(wwwParam, ResponseCommon.DialogType.None);
			if (response == null)
			{
				return;
			}

			WWWTypes.ResultCode resultCode = response.GetResult();
			switch (resultCode)
			{
				case WWWTypes.ResultCode.SUCCESS:
					{
						// On success the run state is cleared before the callback, so the caller
						// sees no pending save data.
						this.ResetOnQuestLogSet();
						this.m_OnResponse_DeleteBSD.Call();
					}
					break;
				default:
					{
						APIUtility.ShowErrorWindowRetry(wwwParam, resultCode.ToMessageString());
					}
					break;
			}
		}

		/// <summary>
		/// One builder is shared by the four string sections of Request_QuestSuccess. Each section
		/// sets Length to 0 before writing.
		/// </summary>
		private StringBuilder m_sb = new StringBuilder();

		//============================================================
		// コンバート.
		//============================================================
		private static void wwwConvert(WWWTypes.QuestChapterArray src, ChapterData dest)
		{
			// Copies the chapter fields. The quest IDs are cut at the first -1.
			dest.m_ChapterID = src.id;
			dest.m_Difficulty = (QuestDefine.eDifficulty)src.difficulty;
			dest.m_ChapterName = src.name;

			int num = 0;
			// Example: questIds [11, 12, -1, 14] gives num 2 and m_QuestIDs [11, 12]. Entries
			// after the first -1 are dropped.
			for (num = 0; num < src.questIds.Length; num++)
			{
				if (src.questIds[num] == -1)
				{
					break;
				}
			}
			dest.m_QuestIDs = new int[num];
			Array.Copy(src.questIds, dest.m_QuestIDs, num);
		}

		/// <summary>
		/// Public and static, so other code can turn a server quest into the parameter struct used
		/// elsewhere in this class. The struct is passed by ref and every listed field is
		/// overwritten.
		/// </summary>
		public static void wwwConvert(WWWTypes.Quest src, ref QuestListDB_Param ref_dest)
		{
			ref_dest.m_ID = src.id;
			ref_dest.m_QuestName = src.name;
			ref_dest.m_BgID = src.bgId;
			ref_dest.m_BGMCueName = src.bgmCue;
			ref_dest.m_LastWaveBGMCueName = src.lastBgmCue;
			// Server flags are stored as byte 1 only when the value is exactly 1; any other value
			// becomes 0.
			ref_dest.m_IsHideElement = (src.isHideElement == 1) ? (byte)1 : (byte)0;
			ref_dest.m_IsWarning = (src.warn == 1) ? (byte)1 : (byte)0;
			ref_dest.m_Stamina = src.stamina;
			ref_dest.m_RewardMoney = src.rewardMoney;
			ref_dest.m_RewardUserExp = src.rewardUserExp;
			ref_dest.m_RewardMasterOrbExp = src.rewardMasterOrbExp;
			ref_dest.m_RewardCharaExp = src.rewardCharacterExp;
			ref_dest.m_RewardFriendshipExp = src.rewardFriendshipExp;
			ref_dest.m_IsRetryLimit = (src.retryLimit == 1) ? (byte)1 : (byte)0;
			ref_dest.m_IsLoserBattle = (src.loserBattle == 1) ? (byte)1 : (byte)0;
			// The five wave fields always make a five-element array. Unused waves keep whatever ID
			// the server sends; no entries are removed here.
			ref_dest.m_WaveIDs = new int[] { src.waveId1, src.waveId2, src.waveId3, src.waveId4, src.waveId5 };
			ref_dest.m_IsAdvOnly = (src.advOnly == 1) ? (byte)1 : (byte)0;
			ref_dest.m_AdvID_Prev = src.advId1;
			ref_dest.m_AdvID_After = src.advId2;
			ref_dest.m_AdvID_AfterBranch = src.advId3;
			ref_dest.m_CpuFriendCharaID = src.cpuId;
			ref_dest.m_CpuFriendCharaLv = src.cpuLevel;
			ref_dest.m_CpuFriendLimitBreak = src.cpuLimitBreak;
 			ref_dest.m_CpuFriendSkillLv = src.cpuSkillLevel;
			ref_dest.m_CpuFriendWeaponID = src.cpuWeaponId;
			ref_dest.m_CpuFriendWeaponLv = src.cpuWeaponLevel;
			ref_dest.m_ItemDropCorrectCharaIDs = src.itemDropCharacters;
			ref_dest.m_ItemDropProbabilityAdd = src.itemDropAdd;
			ref_dest.m_StoreReview = src.storeReview;
		}

		private static void wwwConvert(WWWTypes.EventQuest src, EventData dest)
		{
			dest.m_EventID = src.id;
			// An event with no quest gets quest ID -1.
			dest.m_QuestID = (src.quest != null) ? src.quest.id : -1;
			dest.m_FreqType = (eEventQuestFreqType)src.freq;
			dest.m_StartAt = src.startAt;
			dest.m_EndAt = src.endAt;
			// フィルタ情報.
			dest.m_ExEventID = src.exId1;
			dest.m_ExKeyItemID = src.exId2;
			dest.m_ExKeyItemNum = src.ex2Amount;
			// exId3 is a semicolon-separated list of item IDs. An empty value, or the text "-1",
			// gives null.
			if (string.IsNullOrEmpty(src.exId3) == true || src.exId3 == (-1).ToString())
			{
				dest.m_ExItemIDs = null;
			}
			else
			{
				// Entries that fail to parse become -1 while keeping their position. For example,
				// "10;x;12" becomes [10, -1, 12].
				string[] exItemIDsStr = src.exId3.Split(';');
				dest.m_ExItemIDs = new int[exItemIDsStr.Length];
				for (int i = 0; i < exItemIDsStr.Length; i++)
				{
					if (!int.TryParse(exItemIDsStr[i], out dest.m_ExItemIDs[i]))
					{
						dest.m_ExItemIDs[i] = -1;
					}
				}
			}
			dest.m_ExTitleType = (eTitleType)src.exTitle;
			dest.m_ExNamedType = (eCharaNamedType)src.exName;
			dest.m_ExRare = (eRare)src.exRarity;
			dest.m_ExCost = src.exCost;
			// The element filter is null when all six flags are 0. Otherwise each slot is true
			// when its source value is nonzero, in the order fire, water, earth, wind, moon, sun.
			if (
				src.exFire != 0 ||
				src.exWater != 0 ||
				src.exEarth != 0 ||
				src.exWind != 0 ||
				src.exMoon != 0 ||
				src.exSun != 0)
			{
				dest.m_ExElements = new bool[6];
				dest.m_ExElements[0] = (src.exFire == 0) ? false : true;
				dest.m_ExElements[1] = (src.exWater == 0) ? false : true;
				dest.m_ExElements[2] = (src.exEarth == 0) ? false : true;
				dest.m_ExElements[3] = (src.exWind == 0) ? false : true;
				dest.m_ExElements[4] = (src.exMoon == 0) ? false : true;
				dest.m_ExElements[5] = (src.exSun == 0) ? false : true;
			}
			else
			{
				dest.m_ExElements = null;
			}
			// The class filter ends up null when all five class flags are 0; otherwise it holds
			// one bool per class in the order written below.
			dest.m_ExClasses = new bool[5];
			if (
				src.exFighter != 0 ||
				src.exMagician != 0 ||
				src.exPriest != 0 ||
				src.exKnight != 0 ||
				src.exAlchemist != 0)
			{
				dest.m_ExClasses = new bool[5];
				dest.m_ExClasses[0] = (src.exFighter == 0) ? false : true;
				dest.m_ExClasses[1] = (src.exMagician == 0) ? false : true;
				dest.m_ExClasses[2] = (src.exPriest == 0) ? false : true;
				dest.m_ExClasses[3] = (src.exKnight == 0) ? false : true;
				dest.m_ExClasses[4] = (src.exAlchemist == 0) ? false : true;
			}
			else
			{
				dest.m_ExClasses = null;
			}
		}

		//============================================================
		// クエスト情報.
		//============================================================
		public class QuestData
		{
			/// <summary>
			/// One quest's parameters, its clear rank and its event ID. An event ID of -1 marks a
			/// normal chapter quest.
			/// </summary>
			public QuestListDB_Param m_Param;
			public QuestDefine.eClearRank m_ClearRank;
			public int m_EventID = -1;

			public QuestData(QuestListDB_Param param, QuestDefine.eClearRank rank, int eventID)
			{
				this.m_Param = param;
				this.m_ClearRank = rank;
				this.m_EventID = eventID;
			}

			/// <summary>
			/// Any rank other than None counts as cleared.
			/// </summary>
			public bool IsCleared()
			{
				if (this.m_ClearRank == QuestDefine.eClearRank.None)
				{
					return false;
				}
				return true;
			}

			public bool IsChapterQuest()
			{
				// EventIDが-1のとき通常クエスト.
				if (this.m_EventID == -1)
				{
					return true;
				}
				return false;
			}

			public bool IsEventQuest()
			{
				// EventIDが-1以外のときイベントクエスト.
				if (this.m_EventID != -1)
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// True when every ADV ID set on the quest, before, after and after-branch, has already
			/// played for the user. An ID of -1 is not checked, so a quest with none returns true.
			/// </summary>
			public bool IsOccurredADV()
			{
				int advID0 = this.m_Param.m_AdvID_Prev;
				if (advID0 != -1)
				{
					if (GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(advID0) == false)
					{
						return false;
					}
				}
				int advID1 = this.m_Param.m_AdvID_After;
				if (advID1 != -1)
				{
					if (GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(advID1) == false)
					{
						return false;
					}
				}
				int advID2 = this.m_Param.m_AdvID_AfterBranch;
				if (advID2 != -1)
				{
					if (GameSystem.Inst.UserDataMng.UserAdvData.IsOccurredAdv(advID2) == false)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// One chapter at one difficulty. m_QuestIDs stops at the first -1 from the server.
		/// </summary>
		public class ChapterData
		{
			public int m_ChapterID;
			public QuestDefine.eDifficulty m_Difficulty;
			public string m_ChapterName;
			public int[] m_QuestIDs;
		}

		/// <summary>
		/// Event quests that share a group ID. The type, name and skip flag come from the group's
		/// first event.
		/// </summary>
		public class EventGroupData
		{
			public int m_EventQuestType;
			public int m_GroupID;
			public string m_GroupName;
			public bool m_IsGroupSkip;
			public List<EventData> m_EventDatas;
		}

		/// <summary>
		/// One event entry. The m_Ex fields hold its requirements: a prerequisite event, a key item
		/// with its amount, item IDs, and title, name, rarity, cost, element and class filters.
		/// Null arrays mean no filter of that kind.
		/// </summary>
		public class EventData
		{
			public int m_EventID;
			public int m_QuestID;
			public eEventQuestFreqType m_FreqType;
			public DateTime m_StartAt;
			public DateTime m_EndAt;
			public int m_OrderTotal;
			public int m_OrderDaily;
			public int m_ExEventID;
			public int m_ExKeyItemID;
			public int m_ExKeyItemNum;
			public int[] m_ExItemIDs;
			public eTitleType m_ExTitleType;
			public eCharaNamedType m_ExNamedType;
			public eRare m_ExRare;
			public int m_ExCost;
			public bool[] m_ExElements;
			public bool[] m_ExClasses;
		}

		//============================================================
		// 選択しているクエスト情報.
		//============================================================
		public class SelectQuest
		{
			/// <summary>
			/// The current quest selection, shared through GetSelectQuest. An m_EventType of -1
			/// marks a chapter selection and any other value an event one, and m_QuestID -1 means
			/// no quest is chosen.
			/// </summary>
			public int m_ChapterID;
			public QuestDefine.eDifficulty m_Difficulty;
			public int m_GroupID;
			public int m_EventID;
			public int m_QuestID;
			public int m_EventType;

			public SelectQuest()
			{
				this.Reset();
			}

			/// <summary>
			/// Only the quest ID decides this; a chapter or group without a chosen quest still
			/// counts as invalid.
			/// </summary>
			public bool IsInvalid()
			{
				if (this.m_QuestID == -1)
				{
					return true;
				}
				return false;
			}

			public void Reset()
			{
				this.m_ChapterID = -1;
				this.m_Difficulty = QuestDefine.eDifficulty.Normal;
				this.m_GroupID = -1;
				this.m_EventID = -1;
				this.m_QuestID = -1;
				this.m_EventType = -1;
			}

			/// <summary>
			/// Sets only the chapter-side fields and marks the selection as a chapter. The group
			/// and event IDs keep their old values.
			/// </summary>
			public void SetupChapter(int chapterID, QuestDefine.eDifficulty difficulty, int questID)
			{
				this.m_ChapterID = chapterID;
				this.m_Difficulty = difficulty;
				this.m_QuestID = questID;
				this.m_EventType = -1;
			}

			/// <summary>
			/// Sets only the event-side fields. Chapter ID and difficulty keep their old values, so
			/// switching back to a chapter selection can reuse them.
			/// </summary>
			public void SetupEvent(int groupID, int eventID, int questID, int eventType)
			{
				this.m_GroupID = groupID;
				this.m_EventID = eventID;
				this.m_QuestID = questID;
				this.m_EventType = eventType;
			}
		}
	}
}
