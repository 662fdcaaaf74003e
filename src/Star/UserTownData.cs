/*
 * Holds the town layout as a list of buildings plus stored counts per object, and builds the flat
 * table sent to the server. Each BuildObjectData copies its position, build time, action time and
 * level into its linked object when one is set, so both views stay in step. Only position changes
 * set the pending-change flag. SetUpConnect records the server's town ID and marks the data as
 * received.
 */
using System.Collections.Generic;

namespace Star
{
	/// <summary>
	/// 街の配置 (WWWTypes.PlayerTown の gridData から). 建物1つが BuildObjectData.
	/// </summary>
	public class UserTownData
	{
		/// <summary>
		/// 建物1つ. m_Object は同じ管理IDの所持施設 (UserTownUtil.LinkTownBuildToObjectData がつなぐ).
		/// </summary>
		public class BuildObjectData
		{
			public int m_BuildPointIndex;
			public int m_ObjID;
			public bool m_IsOpen;
			public long m_BuildingMs;
			public long m_ManageID;
			public long m_ActionTime;
			public int m_Lv = 1;
			/// <summary>
			/// May be null, so every setter checks it before mirroring.
			/// </summary>
			public UserTownObjectData m_Object;
			// サーバに送っていない配置変更がある.
			private bool m_IsChangeState;

			public BuildObjectData(int buildPoint, int objID, bool open, long buildingMs, long manageID, long actionTime)
			{
				m_BuildPointIndex = buildPoint;
				m_ObjID = objID;
				m_IsOpen = open;
				m_BuildingMs = buildingMs;
				m_ManageID = manageID;
				m_ActionTime = actionTime;
			}

			public void ChangeBuildPoint(int buildPoint, bool isChange)
			{
				m_BuildPointIndex = buildPoint;
				if (m_Object != null)
				{
					m_Object.BuildPoint = buildPoint;
				}
				// OR-ing keeps a pending change flagged: true followed by false still leaves it
				// set until ClearChangeState.
				m_IsChangeState |= isChange;
			}

			// レベルアップの建設を始める.
			public void ChangeLevelUp(long buildingMs, bool open)
			{
				// Does not mark a pending change, unlike ChangeBuildPoint.
				m_BuildingMs = buildingMs;
				m_IsOpen = open;
				if (m_Object != null)
				{
					m_Object.BuildTime = buildingMs;
				}
			}

			public bool IsCheckStateChenge()
			{
				return m_IsChangeState;
			}

			public void ClearChangeState()
			{
				m_IsChangeState = false;
			}

			public void SetActionTime(long time)
			{
				m_ActionTime = time;
				if (m_Object != null)
				{
					m_Object.ActionTime = time;
				}
			}

			public void AddLevel(int add)
			{
				// Adds to the building's own level and then copies the result, so the object can't
				// drift: level 2 with add 1 sets both to 3.
				m_Lv += add;
				if (m_Object != null)
				{
					m_Object.Lv = m_Lv;
				}
			}

			// 建設中 (BuildWait) かレベルアップ待ち (OnWait) の建設が終わったところか.
			public bool IsNextLevelUpObj()
			{
				return m_Object != null && (m_Object.OpenState == UserTownObjectData.eOpenState.BuildWait || m_Object.OpenState == UserTownObjectData.eOpenState.OnWait);
			}

			// 次のレベルの行がレベルアップ表に無い.
			public bool isLimitLevelUp()
			{
				DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
				// Looks up the row for the next level. A row whose m_TargetLv differs means that
				// level isn't listed; for example, level 5 with a returned row targeting 6 is not
				// at the limit.
				int listID = dbMng.TownObjListDB.GetParam(m_ObjID).m_LevelUpListID;
				return dbMng.TownObjLvUpDB.GetParam(listID, m_Lv + 1).m_TargetLv != m_Lv + 1;
			}
		}

		/// <summary>
		/// gridData に入れる建物1つ.
		/// </summary>
		public class BuildObjectUp
		{
			public long m_ManageID;
			public int m_BuildPoint;
			public int m_ObjID;
			public bool m_IsOpen;
			public long m_BuildingMs;
			public long m_ActionTime;
		}

		public long MngID = -1;
		public long DebugMngID = -1;
		public int Level;

		private List<BuildObjectData> m_BuildObjectDatas = new List<BuildObjectData>();
		// 施設IDごとの所持数.
		private Dictionary<int, int> m_StoreDatas = new Dictionary<int, int>();
		private bool m_IsSetUpConnect;

		public bool IsSetUpConnect()
		{
			return m_IsSetUpConnect;
		}

		// サーバの街データを受け取った.
		public void SetUpConnect(long mngID)
		{
			MngID = mngID;
			m_IsSetUpConnect = true;
		}

		public void UpManageID(long mngID)
		{
			// Changes the ID without setting the connected flag.
			MngID = mngID;
		}

		public int GetBuildObjectDataNum()
		{
			return m_BuildObjectDatas.Count;
		}

		public BuildObjectData GetBuildObjectDataAt(int index)
		{
			return m_BuildObjectDatas[index];
		}

		public BuildObjectData GetBuildObjectDataAtBuildMngID(long mngID)
		{
			// First building with that manage ID, or null.
			return m_BuildObjectDatas.Find(b => b.m_ManageID == mngID);
		}

		public BuildObjectData GetBuildObjectDataAtBuildPointIndex(int buildPoint)
		{
			return m_BuildObjectDatas.Find(b => b.m_BuildPointIndex == buildPoint);
		}

		public void AddBuildObjectData(BuildObjectData data)
		{
			m_BuildObjectDatas.Add(data);
		}

		public void RemoveBuildObjectDataAtBuildPointIndex(int buildPoint)
		{
			// Removes every building at that point, not just the first.
			m_BuildObjectDatas.RemoveAll(b => b.m_BuildPointIndex == buildPoint);
		}

		public void ClearBuildObjectData()
		{
			m_BuildObjectDatas.Clear();
		}

		public int GetBuildNumByCategory(eTownObjectCategory category)
		{
			int num = 0;
			// エリアはその作品のコンテンツ施設として数える
			for (int i = 0; i < m_BuildObjectDatas.Count; i++)
			{
				// One master lookup per building, so the cost grows with the number of buildings.
				if (SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.GetParam(TownUtility.CalcAreaToContentID(m_BuildObjectDatas[i].m_ObjID)).m_Category == (int)category)
				{
					num++;
				}
			}
			return num;
		}

		// サーバに送る建物の一覧.
		public List<BuildObjectUp> CreateBuildTable()
		{
			List<BuildObjectUp> table = new List<BuildObjectUp>();
			for (int i = 0; i < m_BuildObjectDatas.Count; i++)
			{
				BuildObjectData b = m_BuildObjectDatas[i];
				// Only these six fields are sent; the level and the linked object stay local.
				table.Add(new BuildObjectUp
				{
					m_ManageID = b.m_ManageID,
					m_BuildPoint = b.m_BuildPointIndex,
					m_ObjID = b.m_ObjID,
					m_IsOpen = b.m_IsOpen,
					m_BuildingMs = b.m_BuildingMs,
					m_ActionTime = b.m_ActionTime,
				});
			}
			return table;
		}

		public Dictionary<int, int> GetStoreDatas()
		{
			// Returns the dictionary itself, so edits made by callers change the stored counts.
			return m_StoreDatas;
		}

		public int GetStoreDataNum(int objID)
		{
			int num;
			return m_StoreDatas.TryGetValue(objID, out num) ? num : 0;
		}

		public void AddStoreDataNum(int objID, int add)
		{
			// A missing ID starts from 0, so no entry plus 2 stores 2. A negative add lowers the
			// count, and no floor is applied.
			m_StoreDatas[objID] = GetStoreDataNum(objID) + add;
		}
	}
}
