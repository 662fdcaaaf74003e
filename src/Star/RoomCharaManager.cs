/*
 * Tracks the characters shown on one room floor in a growable table of RoomCharaPakage entries,
 * and holds a small model-loading state machine for a single room character. SetLinkManager reads
 * the current floor and the shared in/out rotation indexes from SystemScheduleLinkManager, and
 * BackLinkManager writes those indexes back. Characters arrive through SetUpRoomCharacter and the
 * CallbackCharaState callback, which add or remove table entries. Pending arrivals and departures
 * are counted in m_WaitUpChara and m_WaitDropChara and settled on the next Update. RoomCharaModels
 * moves from Non through SetUpWait to Update as its model is created, loaded and linked into the
 * builder, and returns to Non when it is released.
 */
using GameDatabase;
using GameDatabase.DBEnum;
using UnityEngine;
using System;
using System.Collections.Generic;
using Star.UI.Room;

namespace Star
{
	/// <summary>
	/// ルーム内で読んでいる人
	/// </summary>
	public class RoomCharaManager : IRoomCharaManager
	{
		/// <summary>
		/// Slots may be null. SetLinkManager starts the table empty, AddRoomCharaPakage grows it
		/// five slots at a time, and DeleteCharacter shifts later entries down over a slot it has
		/// nulled.
		/// </summary>
		[SerializeField]
		public RoomCharaPakage[] m_CharaTable;

		/// <summary>
		/// Count of filled slots; AddRoomCharaPakage appends at this index, so it relies on entries
		/// being packed at the front.
		/// </summary>
		public int m_EntryNum;             //出現数
		/// <summary>
		/// Slot capacity used to decide growth; the table and m_SleepManagerID are both grown to
		/// this size.
		/// </summary>
		public int m_EntryMax;             //容量数

		/// <summary>
		/// Both indexes are restored from SystemScheduleLinkManager on link and saved back on
		/// BackLinkManager, so they carry over between room visits.
		/// </summary>
		public int m_InSubMemberRothe;      //サブメンバー・イン時刻指針
		/// <summary>
		/// CheckSubMemberDropOut starts its round-robin search just after this slot and stores
		/// where it stopped.
		/// </summary>
		public int m_OutSubMemberRothe;     //サブメンバー・アウト時刻指針

		int m_MakeUID;                     //ユニークID生成用
		/// <summary>
		/// Pending arrivals; CheckSubMemberListUp consumes this and resets it to zero.
		/// </summary>
		short m_WaitUpChara;               //待機数
		/// <summary>
		/// Pending departures; CheckSubMemberDropOut consumes this and resets it to zero.
		/// </summary>
		short m_WaitDropChara;             //ドロップ数

		long m_StepTime;

		/// <summary>
		/// Only the first m_SleepCharaNum entries are valid.
		/// </summary>
		long[] m_SleepManagerID;               //寝入るキャラ
		int m_SleepCharaNum;            //寝入るキャラ数
		/// <summary>
		/// Set to 5 in SetLinkManager; SetSleepFloor compares the sleeper count against it.
		/// </summary>
		int m_SleepFloorBedNum;         //省スペースベッド数

		int m_PlayFloorID;
		/// <summary>
		/// Set by IsBuild once nothing is preparing; Update only runs the hourly greetings after
		/// that.
		/// </summary>
		bool m_BuildUp = false;

		public RoomCharaManager()
		{
		}

		/// <summary>
		/// Resets the table to zero length, so it must run before any character is added.
		/// </summary>
		public override void SetLinkManager(RoomBuilder pbuilder)
		{
			//キャラ数上限
			m_CharaTable = new RoomCharaPakage[0];

			//現フロアの番号
			m_PlayFloorID = pbuilder.GetFloorNO();

			// Restores the rotation indexes saved by an earlier BackLinkManager.
			var mng = SystemScheduleLinkManager.GetManager();

			//退出管理
			m_OutSubMemberRothe = mng.GetReserveSubIndex();
			//出現管理
			m_InSubMemberRothe = mng.GetReserveIndex();

			//寝床数
			m_SleepFloorBedNum = 5;

			base.SetLinkManager(pbuilder);
		}

		/// <summary>
		/// 退出
		/// </summary>
		public override void BackLinkManager()
		{
			// Persists both rotation indexes so the next SetLinkManager resumes from them.
			var mng = SystemScheduleLinkManager.GetManager();
			mng.SetReserveIndex(m_InSubMemberRothe, m_OutSubMemberRothe);
			base.BackLinkManager();
		}

		/// <summary>
		/// 完成していてるか？
		/// </summary>
		/// <returns></returns>
		public override bool IsBuild()
		{
			// Returns false while any entry is still preparing. Only a true result sets m_BuildUp,
			// so greetings begin after the first successful check.
			for (int i = 0; i < m_CharaTable.Length; i++)
			{
				if (m_CharaTable[i] != null)
				{
					if (m_CharaTable[i].IsPreparing() == true)
					{
						return false;
					}
				}
			}

			m_BuildUp = true;

			return true;
		}

		//　時間でルーム内挨拶
		void CheckHourEventAction(RoomGreet.eCategory fevent)
		{
			//起こり
			var work = SystemScheduleLinkManager.GetManager();
			// A category that already has a recorded character is skipped. Recording the pick
			// through SaveActionChara makes later Update calls in the same hour window skip too.
			if (work.IsActionChara((int)fevent) == false)
			{
				//起こるタイミング中のキャラ
				int i, mymax;
				var rndlist = new List<long>();
				for (mymax = m_CharaTable.Length, i = 0; i < mymax; i++)
				{
					if (m_CharaTable[i] != null && m_CharaTable[i].IsScheduleOfRoom() == true)
					{
						rndlist.Add(m_CharaTable[i].m_ManageID);
					}
				}

				if (rndlist.Count != 0)
				{
					//乱数抽選
					int rndvalue = UnityEngine.Random.Range(0, rndlist.Count - 1);

					//保存
					work.SaveActionChara(rndlist[rndvalue], (int)fevent);

					//時間挨拶準備
					CheckAction(fevent, rndlist[rndvalue]);
				}
			}
		}

		/// <summary>
		/// 登場情報
		/// </summary>
		/// <param name="fmngid"></param>
		/// <param name="froomid"></param>
		void AddRoomCharacter(long fmngid, int froomid)
		{
			// Returns the existing entry for this ID, or creates and stores a new one.
			RoomCharaPakage work = CheckEntryCharaManager(fmngid, froomid);
			// A character already past its schedule is placed at once; otherwise it is counted as
			// a pending arrival for CheckSubMemberListUp.
			if (work.IsScheduleOfRoom() == true)
			{
				//すでにシステムスケジュール終了している人
				work.SetUpInRoom(m_Builder.CacheTransform, true);
			}
			else
			{
				//システムスケジュール中の人
				m_WaitUpChara++;
			}
		}

		/// <summary>
		/// Updates every entry, settles pending arrivals and departures, then checks the greeting
		/// windows. Hours 6 to 8 give Morning and 21 to 23 give Night; for example, hour 22 runs
		/// the Night check and hour 12 runs none.
		/// </summary>
		void Update()
		{
			int i, mymax;
			for (mymax = m_CharaTable.Length, i = 0; i < mymax; i++)
			{
				if (m_CharaTable[i] != null)
				{
					m_CharaTable[i].UpdatePakage(m_Builder);
				}
			}

			if (m_WaitUpChara != 0)
			{
				CheckSubMemberListUp();
			}

			if (m_WaitDropChara != 0)
			{
				CheckSubMemberDropOut();
			}

			if (m_BuildUp == true)
			{
				var time = ScheduleTimeUtil.GetManageUnixTime();
				int hour = time.Hour;
				if (hour >= 6 && hour < 9)
				{
					CheckHourEventAction(RoomGreet.eCategory.Morning);
				}
				else if (hour >= 21 && hour < 24)
				{
					CheckHourEventAction(RoomGreet.eCategory.Night);
				}
			}
		}

		/// <summary>
		/// 削除
		/// </summary>
		public override void DeleteChara()
		{
			// Clears and nulls every entry; m_EntryNum and m_EntryMax are left as they were.
			for (int i = 0; i < m_CharaTable.Length; i++)
			{
				if (m_CharaTable[i] != null)
				{
					m_CharaTable[i].Clear(m_Builder);
					m_CharaTable[i] = null;
				}
			}
		}

		/// <summary>
		/// リコール呼び出し
		/// </summary>
		public override void RefreshCharaCall()
		{
			// Passes CallbackCharaState so refresh results come back as Add, Del or ChangeRoom
			// calls.
			FieldMapManager.RefreshManageChara(new CharaBuildState(CallbackCharaState));
		}

		/// <summary>
		/// 管理中のキャラ削除
		/// </summary>
		/// <param name="fmanageid"></param>
		public override void DeleteCharacter(long fmanageid, bool fcutout = false)
		{
			// Handles the first entry with a matching ID. A scheduled character with fcutout false
			// is cleared but keeps its slot and adds a pending arrival. Any other match nulls the
			// slot and triggers compaction.
			int i, j;
			bool fstep = false;

			for (i = 0; i < m_EntryMax; i++)
			{
				if (m_CharaTable[i] != null)
				{
					if (m_CharaTable[i].m_ManageID == fmanageid)
					{
						//登録データを削除
						m_CharaTable[i].Clear(m_Builder);

						if (m_CharaTable[i].IsScheduleChara() == true)
						{
							//スケジュール中のキャラはリストの更新タイミングがずれる
							if (fcutout == true)
							{
								m_CharaTable[i] = null;
								fstep = true;
							}
							else
							{
								m_WaitUpChara++;
							}
						}
						else
						{
							//削除
							m_CharaTable[i] = null;
							fstep = true;
						}
						break;
					}
				}
			}

			//リストの更新
			if (fstep == true)
			{
				//追加判定
				CheckMemberLimitCheck(fcutout);

				//数合わせ
				i = 0;
				// Example: [A, null, C] with m_EntryNum 3 becomes [A, C, null] with m_EntryNum 2.
				// When a null slot is found, i is not advanced, so the entry shifted into that
				// slot is checked next.
				while (i < m_EntryNum)
				{
					if (m_CharaTable[i] == null)
					{
						//シフト
						for (j = i + 1; j < m_EntryNum; j++)
						{
							m_CharaTable[j - 1] = m_CharaTable[j];
						}
						//数調整
						m_EntryNum--;
						m_CharaTable[m_EntryNum] = null;
					}
					else
					{
						i++;
					}
				}
			}
		}

		/// <summary>
		/// キャラ管理の系列チェック
		/// </summary>
		/// <param name="fmanageid"></param>
		void CheckRoomInManageChara(long fmanageid, int froomid, bool fcutout)
		{
			//自分の管理を探して
			for (int i = 0; i < m_EntryMax; i++)
			{
				// Acts only if this ID is already tracked and its room ID differs from froomid.
				if (m_CharaTable[i] != null)
				{
					if (m_CharaTable[i].m_ManageID == fmanageid)
					{
						//ルーム番号が違うか
						if (m_CharaTable[i].m_RoomID != froomid)
						{
							//ルーム管理が別
							if (froomid == m_PlayFloorID)
							{
								//現在表示のルーム（追加）
								AddRoomCharacter(fmanageid, froomid);
								// Queues one departure so that a scheduled member leaves to make
								// room for the character moving in.
								AddScheduleCharacter(fmanageid);
							}
							else
							{
								//削除（範囲外、グレース待ちの場合がある）
								DeleteCharacter(fmanageid, fcutout);
							}
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// ステータス状況リセット
		/// </summary>
		public override void ResetState()
		{
			// Pushes the floor-0 grid status into each character object and makes it recheck what
			// is under it.
			int i, mymax;
			for (mymax = m_CharaTable.Length, i = 0; i < mymax; i++)
			{
				if (m_CharaTable[i] != null && m_CharaTable[i].m_RoomObj != null)
				{
					//オブジェクトに落とす
					m_CharaTable[i].m_RoomObj.SetNewGridStatus(m_Builder.GetGridStatus(0));
					m_CharaTable[i].m_RoomObj.CheckExistAnyOnCurrent(0);
				}
			}
		}

		/// <summary>
		/// イベント動作中止
		/// </summary>
		/// <param name="fsetpos"></param>
		/// <param name="frect"></param>
		public override void AbortAllCharaObjEventMode(Vector2 fsetpos, Vector2 frect)
		{
			// Only characters on floor 0 are rechecked.
			int i, mymax;
			for (mymax = m_CharaTable.Length, i = 0; i < mymax; i++)
			{
				if (m_CharaTable[i] != null && m_CharaTable[i].m_RoomObj != null)
				{
					if (m_CharaTable[i].m_RoomObj.FloorID == 0)
					{
						m_CharaTable[i].m_RoomObj.CheckExistAnyOnCurrent(0);
					}
				}
			}
		}

		//　初期登録のキャラ
		public override void SetUpRoomCharacter()
		{
			// Adds each field character whose RoomID matches this floor, then fills any pending
			// arrivals from the wider roster.
			int i, max;
			max = UserDataUtil.FieldChara.GetRoomInCharaNum();
			for (i = 0; i < max; i++)
			{
				if (UserDataUtil.FieldChara.GetRoomInCharaAt(i).RoomID == m_PlayFloorID)
				{
					//ルーム本体にいるキャラ
					AddRoomCharacter(UserDataUtil.FieldChara.GetRoomInCharaAt(i).ManageID, m_PlayFloorID);
				}
			}

			CheckSubMemberListUp();
		}

		/// <summary>
		/// サブメンバー（スケジュールキャラ）入場チェック
		/// </summary>
		private void CheckSubMemberListUp()
		{
			// Draws roster indexes at random without repeats, using rndtable to mark drawn
			// indexes. After 10 failed random tries it scans forward with wraparound. The scan
			// always ends, because fewer than max indexes are marked while i < max. A drawn
			// character enters only if it is not entered in the field data and its named type is
			// not already in the room. It greets only on its first reserved entry.
			int i, rndnum, max;
			bool subft;
			long manid;
			UserDataManager work = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
			RoomCharaPakage pakage;
			SystemScheduleLinkManager actionMng = SystemScheduleLinkManager.GetManager();

			max = work.UserCharaDatas.Count;

			//ランダム比較テーブル
			var rndtable = new byte[max];

			int rndvalue = 0;

			i = 0;
			while (i < max && m_WaitUpChara != 0)
			{
				//乱数
				subft = false;
				for (rndnum = 0; rndnum < 10; rndnum++)
				{
					rndvalue = UnityEngine.Random.Range(0, max - 1);
					if (rndtable[rndvalue] == 0)
					{
						subft = true;
						break;
					}
				}

				//前後を探す
				if (subft == false)
				{
					//ランダムにしても引けなかった場合
					while (rndtable[rndvalue] != 0)
					{
						rndvalue += 1;
						if (rndvalue >= max)
						{
							rndvalue = 0;
						}
					}
				}
				rndtable[rndvalue] = 1;
				manid = work.UserCharaDatas[rndvalue].MngID;

				//枚数
				i++;

				//インが終わっている事が条件
				if (work.UserFieldChara.IsEntryFldChara(manid) == false)
				{
					//名前付きが同じ場合は登場しない
					if (IsRoomMateNamed(work.UserCharaDatas[rndvalue].Param.NamedType) == false)
					{
						if (m_WaitUpChara != 0)
						{
							//ルーム登場
							pakage = CheckEntryCharaManager(manid, -1);
							pakage.SetUpInRoom(m_Builder.CacheTransform, false);

							//挨拶
							if (actionMng.IsReserveChara(manid) == false)
							{
								CheckAction(RoomGreet.eCategory.Visit, manid);
							}

							//予約登場の登録
							actionMng.SaveReserveChara(manid);

							m_WaitUpChara--;
						}
					}
				}
			}
			// Any demand left after every roster index has been drawn is discarded.
			m_WaitUpChara = 0;
		}

		/// <summary>
		/// CS連動用－登録中の客と同じネームのキャラ
		/// </summary>
		/// <param name="fnametype"></param>
		/// <returns></returns>
		bool IsRoomMateNamed(eCharaNamedType fnametype)
		{
			// True if any table entry has the same named type.
			for (int i = 0; i < m_CharaTable.Length; i++)
			{
				if (m_CharaTable[i] != null)
				{
					if (m_CharaTable[i].m_Named == fnametype)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 寝床に入るキャラ
		/// </summary>
		/// <param name="fmanageid"></param>
		/// <returns></returns>
		public bool SetSleepFloor(long fmanageid, bool finit)
		{
			// Returns true only when the ID is newly recorded and the sleeper count is still
			// within the bed count. With 5 beds, a sixth new ID is still recorded but returns
			// false. An ID already present returns false.
			bool work = false;

			//オブジェクト宣言
			for (int i = 0; i < m_SleepCharaNum; i++)
			{
				if (m_SleepManagerID[i] == fmanageid)
				{
					work = true;
					break;
				}
			}

			//キャラ登録
			if (work == false)
			{
				//当たり判定へ寝るキャラの登録
				m_SleepManagerID[m_SleepCharaNum] = fmanageid;
				m_SleepCharaNum++;

				//寝床オーバー確認
				if (m_SleepCharaNum <= m_SleepFloorBedNum)
				{
					//寝床へ入れる
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// 寝床から出る
		/// </summary>
		/// <param name="fmanageid"></param>
		public void ClrSleepFloor(long fmanageid, bool fsleep)
		{
			// Removes the ID by shifting later entries down; does nothing if the ID is absent.
			for (int i = 0; i < m_SleepCharaNum; i++)
			{
				if (m_SleepManagerID[i] == fmanageid)
				{
					//シフトで解除削除
					for (int j = i + 1; j < m_SleepCharaNum; j++)
					{
						m_SleepManagerID[j - 1] = m_SleepManagerID[j];
					}
					m_SleepCharaNum--;
					break;
				}
			}
		}

		/// <summary>
		/// サブメンバー（スケジュールキャラ）追加管理
		/// </summary>
		/// <param name="fmanageid"></param>
		public void AddScheduleCharacter(long fmanageid)
		{
			// The ID is not used; this only adds one pending departure.
			m_WaitDropChara += 1;
		}

		/// <summary>
		/// メンバー数のオーバーチェック
		/// </summary>
		/// <param name="fchk"></param>
		private void CheckMemberLimitCheck(bool fchk)
		{
			// Only when fchk is set. For example, a database room count of 3 with m_EntryNum 5
			// sets pending departures to 2, replacing any earlier value.
			if (fchk == true)
			{
				//DBのルーム滞在数
				int checknum = UserDataUtil.FieldChara.GetRoomInCharaNum();
				if (checknum < m_EntryNum)
				{
					//ルーム
					m_WaitDropChara = (short)(m_EntryNum - checknum);
				}
			}
		}

		/// <summary>
		/// サブメンバー（スケジュールキャラ）のルーム終了
		/// </summary>
		private void CheckSubMemberDropOut()
		{
			// Clamps the restored index, which can exceed the current table.
			if (m_OutSubMemberRothe >= m_CharaTable.Length)
			{
				m_OutSubMemberRothe = m_CharaTable.Length - 1;
			}
			// Visits slots in a circle starting after the stored index. For example, with length 5
			// and index 2, the order is 3, 4, 0, 1, 2.
			int i = m_OutSubMemberRothe;

			do
			{
				i += 1;
				if (i >= m_CharaTable.Length)
				{
					i = 0;
				}

				if (m_CharaTable[i] != null)
				{
					RoomCharaPakage pakage = m_CharaTable[i];
					// Only non-scheduled characters that are in the room are sent out.
					if (pakage.IsScheduleChara() == false)
					{
						if (pakage.IsRoomIn())
						{
							if (m_WaitDropChara != 0)
							{
								pakage.DropOutRoom();
								m_WaitDropChara--;
							}
						}
					}
				}

			} while (i != m_OutSubMemberRothe && m_WaitDropChara != 0);

			m_OutSubMemberRothe = i;
			// Demand left after a full circle is discarded.
			m_WaitDropChara = 0;
		}

		/// <summary>
		/// 登録管理番号のチェック
		/// </summary>
		/// <param name="fmanageid"></param>
		/// <returns></returns>
		public RoomCharaPakage CheckEntryCharaManager(long fmanageid, int froomid)
		{
			//同じIDはリターン
			for (int i = 0; i < m_EntryMax; i++)
			{
				// An existing ID returns its entry, so no duplicates are created.
				if (m_CharaTable[i] != null)
				{
					if (m_CharaTable[i].m_ManageID == fmanageid)
					{
						return m_CharaTable[i];
					}
				}
			}

			//登録開始
			RoomCharaPakage work = new RoomCharaPakage(fmanageid, froomid, this);

			//空を探す
			for (int i = 0; i < m_EntryMax; i++)
			{
				// Reuses the first empty slot before growing the table.
				if (m_CharaTable[i] == null)
				{
					m_CharaTable[i] = work;
					m_EntryNum += 1;
					return work;
				}
			}

			//テーブル追加
			AddRoomCharaPakage(work);
			return work;
		}

		/// <summary>
		/// リスト調整
		/// </summary>
		/// <param name="pakage"></param>
		public void AddRoomCharaPakage(RoomCharaPakage pakage)
		{
			//テーブル追加
			if (m_EntryNum >= m_EntryMax)
			{
				int i;
				// Grows both the character table and the sleep ID table by five, copying the old
				// entries, so sleep capacity tracks m_EntryMax.
				var table = new RoomCharaPakage[m_EntryMax + 5];
				var sleepid = new long[m_EntryMax + 5];

				for (i = 0; i < m_EntryMax; i++)
				{
					table[i] = m_CharaTable[i];
					sleepid[i] = m_SleepManagerID[i];
				}

				m_CharaTable = null;
				m_CharaTable = table;

				m_SleepManagerID = null;
				m_SleepManagerID = sleepid;

				m_EntryMax += 5;
			}
			m_CharaTable[m_EntryNum] = pakage;

			m_EntryNum += 1;
		}

		/// <summary>
		/// 業務的な状況報告のコールバック
		/// </summary>
		/// <param name="ftype"></param>
		/// <param name="fmanageid"></param>
		/// <param name="froomid"></param>
		public void CallbackCharaState(eCharaBuildUp ftype, long fmanageid, int froomid)
		{
			// Add acts only when the target floor is the current one and the ID is in the database
			// room list. Del uses cutout mode.
			switch (ftype)
			{
				case eCharaBuildUp.Add:
					//追加
					if (froomid == m_PlayFloorID)
					{
						//現在表示のルーム（追加）
						int i, max;
						max = UserDataUtil.FieldChara.GetRoomInCharaNum();
						for (i = 0; i < max; i++)
						{
							if (UserDataUtil.FieldChara.GetRoomInCharaAt(i).ManageID == fmanageid)
							{
								AddRoomCharacter(fmanageid, froomid);
								AddScheduleCharacter(fmanageid);
								break;
							}
						}
					}
					break;

				case eCharaBuildUp.Del:
					//削除
					DeleteCharacter(fmanageid, true);
					break;

				case eCharaBuildUp.ChangeRoom:
					//ルーム変更（データ書き換え）
					CheckRoomInManageChara(fmanageid, froomid, true);
					break;
			}
		}

		/// <summary>
		/// 識別IDでパッケージ検索
		/// </summary>
		/// <param name="fhandle"></param>
		/// <returns></returns>
		public RoomCharaPakage GetCharaSetUp(int fhandle)
		{
			// Linear search by access key; returns null when no entry matches.
			int i, max;
			RoomCharaPakage pakage = null;

			for (max = m_CharaTable.Length, i = 0; i < max; i++)
			{
				if (m_CharaTable[i] != null)
				{
					if (m_CharaTable[i].m_AccessKey == fhandle)
					{
						pakage = m_CharaTable[i];
						break;
					}
				}
			}

			return pakage;
		}

		/// <summary>
		/// キャラセットアップ情報の数
		/// </summary>
		/// <returns></returns>
		public int GetCharaPakageMax()
		{
			// Includes empty slots, so GetCharaPakage results must be null-checked.
			return m_CharaTable.Length;
		}

		/// <summary>
		/// キャラセットアップ情報の取得
		/// </summary>
		/// <param name="findex"></param>
		/// <returns></returns>
		public RoomCharaPakage GetCharaPakage(int findex)
		{
			return m_CharaTable[findex];
		}
	}

	/// <summary>
	/// キャラクターモデル保持用
	/// </summary>
	public class RoomCharaModels
	{
		//キャラID
		public int m_CharaID;
		//ルームに登録してあるキャラID
		public int m_RoomID;
		/// <summary>
		/// m_FloorID stays 0 from the constructor and picks the grid used in BuildLink.
		/// </summary>
		public int m_AccessKey;
		int m_FloorID;

		//キャラハンドル
		public CharacterHandler m_Handle = null;
		//キャラオブジェクト
		public RoomObjectCtrlChara m_RoomObj = null;

		//管理
		IRoomCharaManager m_Manager = null;

		//生成状態
		eState m_State = eState.Non;

		/// <summary>
		/// Starts in Non with no handle or room object.
		/// </summary>
		public RoomCharaModels(int fcharaid, int froomid, IRoomCharaManager pmanager)
		{
			m_Manager = pmanager;
			m_Handle = null;
			m_CharaID = fcharaid;
			m_RoomID = froomid;
			m_RoomObj = null;
			m_State = eState.Non;
			m_FloorID = 0;
		}

		//ルームに入っているか？
		public bool IsRoomIn()
		{
			// Any state other than Non counts as in the room, including SetUpWait.
			return (m_State == eState.Non) ? false : true;
		}

		/// <summary>
		/// キャラ設置
		/// </summary>
		/// <param name="fhandle"></param>
		/// <param name="proomobj"></param>
		public void AttachObjectHandle(CharacterHandler fhandle, RoomObjectCtrlChara proomobj)
		{
			//オブジェクト作成
			m_Handle = fhandle;
			m_RoomObj = proomobj;

			// Moving to SetUpWait makes UpdatePakage poll loading.
			m_State = eState.SetUpWait;
		}

		public void SetUpRoomCharaObject(Transform parent)
		{
			//キャラ新規で
			CharacterListDB_Param param;
			// An ID of 0 falls back to a fixed database entry.
			if (m_CharaID != 0)
			{
				//データベース情報
				param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(m_CharaID);
			}
			else
			{
				//主人公キャラ
				param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(15000000);
			}

			//キャラ生成
			CharacterParam chara = new CharacterParam();
			chara.CharaID = param.m_CharaID;
			chara.NamedType = (eCharaNamedType)param.m_NamedType;
			chara.RareType = (eRare)param.m_Rare;
			chara.ClassType = (eClassType)param.m_Class;
			CharacterHandler handle = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.InstantiateCharacter(
				chara,
				null, null,
				eCharaResourceType.Player,
				param.m_ResourceID,
				CharacterDefine.eMode.Room,
				true,
				CharacterDefine.eFriendType.None,
				"CHARA_" + m_CharaID,
				parent);
			if (handle != null)
			{
				handle.Prepare();
				// Parked far away until BuildLink gives it a room position.
				handle.CacheTransform.localPosition = new Vector3(-10000.0f, -10000.0f, -10000.0f);

				RoomObjectCtrlChara roomobj = (RoomObjectCtrlChara)RoomObjectControllCreate.CreateCharaObject(handle.gameObject);
				roomobj.SetManageID((-1));

				//オブジェクト作成
				AttachObjectHandle(handle, roomobj);
			}
		}

		public bool IsPreparing()
		{
			bool work = false;
			if (m_Handle != null)
			{
				work = m_Handle.IsPreparing();
			}
			return work;
		}

		/// <summary>
		/// 動作アップデート
		/// </summary>
		/// <param name="pbuilder"></param>
		public void UpdatePakage(RoomBuilder pbuilder)
		{
			// Non and SetUp both create the model. If instantiation returns null, the state is
			// unchanged and the next call tries again. After Clear or End returns the state to
			// Non, the next call builds a new model.
			switch (m_State)
			{
				case eState.Non:
				case eState.SetUp:
					SetUpRoomCharaObject(pbuilder.CacheTransform);
					if (m_Handle != null)
					{
						m_State = eState.SetUpWait;
					}
					break;

				// Assumes m_Handle is set, since only a successful AttachObjectHandle reaches this
				// state.
				case eState.SetUpWait:
					// Waits for asset loading to finish before linking to the room.
					if (m_Handle.IsPreparing() == false)
						BuildLink(pbuilder);
					break;

				case eState.Update:
					//更新用
					break;

				case eState.End:
					// Unlinks and updates the object before releasing it, then returns to Non.
					if (m_RoomObj != null)
					{
						//削除処理
						m_RoomObj.SetObjectLinkCut();
						m_RoomObj.UpdateObj();
						m_RoomObj.ReleaseEntry();
					}
					m_RoomObj = null;
					m_State = eState.Non;
					break;
			}
		}

		/// <summary>
		/// キャラの破棄
		/// </summary>
		public void Clear(RoomBuilder pbuilder)
		{
			// Aborts any running event before releasing the object, destroys the model through
			// CharaMng, and resets to Non.
			if (m_RoomObj != null)
			{
				m_RoomObj.AbortObjEventMode();
				//オブジェクトを破棄
				m_RoomObj.ReleaseObj();
			}

			if (m_Handle != null)
			{
				//キャラモデルの破棄
				SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.DestroyChara(m_Handle);
			}

			m_Handle = null;
			m_RoomObj = null;
			m_State = eState.Non;
		}

		/// <summary>
		/// シーン枠へのリンク
		/// </summary>
		/// <param name="pbuilder"></param>
		public void BuildLink(RoomBuilder pbuilder)
		{
			// Does nothing without a room object, which leaves the state at SetUpWait. Linking and
			// Setup run before sorting, HUD attachment and placement, which use the linked object.
			if (m_RoomObj != null)
			{
				//リンクオブジェクト設定
				m_RoomObj.LinkManager(pbuilder, m_Manager);
				m_RoomObj.Setup(m_Handle);

				//ソートリストに保存をする
				pbuilder.AttachSortObject(m_RoomObj, m_CharaID);

				//キャラHUD用の設定
				AttachCharaHud(pbuilder.GetHUDObject());

				//配置は指定
				SetFreePosition(pbuilder.GetGridStatus(m_FloorID), pbuilder);

				//アップデートへ進行
				m_State = eState.Update;
			}
		}

		/// <summary>
		/// 地面の空いている箇所でキャラクター配置
		/// </summary>
		/// <param name="pgrid"></param>
		/// <param name="pbuilder"></param>
		private void SetFreePosition(RoomGridState pgrid, RoomBuilder pbuilder)
		{
			// Spawns at a free movable grid point, converted to a tile position, and starts
			// idling.
			if (m_RoomObj != null)
			{
				Vector2 grid;

				//登場場所を移動可能座標から決める
				grid = pgrid.CalcFreeMovePoint();
				//グリッド座標の取得
				m_RoomObj.Initialize((int)grid.x, (int)grid.y);

				//ワールド座標
				Vector2 worldpos = RoomUtility.GridToTilePos(grid.x, grid.y);

				//配置
				m_RoomObj.SetCurrentPos(new Vector3(worldpos.x, worldpos.y, 0.0f), (int)grid.x, (int)grid.y);
				m_RoomObj.RequestIdleMode(1.0f);
			}
		}

		/// <summary>
		/// キャラにHUDをアタッチ
		/// </summary>
		/// <param name="phudobj"></param>
		public void AttachCharaHud(GameObject phudobj)
		{
			// Clones the HUD template and activates the copy before handing its RoomCharaHud to
			// the room object.
			var hud_obj = UnityEngine.GameObject.Instantiate(phudobj);
			hud_obj.SetActive(true);

			RoomCharaHud work = hud_obj.GetComponent<RoomCharaHud>();

			m_RoomObj.AttachHud(work);
		}

		/// <summary>
		/// SetUp is handled exactly like Non; End releases the room object and returns to Non.
		/// </summary>
		private enum eState
		{
			Non,
			SetUp,
			SetUpWait,
			Update,
			End,
		}
	}
}
