/*
 * Builds the list of town objects offered for placement. The entries come either from the shop
 * list filtered by category or from the player's owned objects that are not currently placed. Open
 * only records the category and marks the list unbuilt. UpdateOpen must then be called until it
 * returns true: it waits for GameSystem to become available and builds the whole list in one call.
 * GetItem and GetItemNum report nothing until the list is built.
 */
using System.Collections.Generic;
using Star.UI;

namespace Star.UI.Town
{
    /// <summary>
    /// 店舗設置リスト
    /// </summary>
    public class TownBuildList
    {
        /// <summary>
        /// リストのカテゴリ
        /// </summary>
        public enum eCategory
        {
            Area = 0,
            Product,
            Buff,
            Have,
        }

        public class TownObj
        {
			//設置物のデータIDです
            public int objID;
			//設置物の管理IDです
            public long mngID;
			//建設費用
			public int cost;
			//建設費用(キラメキポイント)
			public int costKP;
			//設置物のレベル
			public int lv;
            //建設個数
            public int buildNum;
        }

        /// <summary>
        /// Set by UpdateOpen after building. Open clears it so the new category gets rebuilt.
        /// </summary>
        private bool m_IsAvailable = false;
        private bool m_IsOpen = false;

        private List<TownObj> m_ObjList;

        private TownShopListDB m_ShopListDB;

        private eCategory m_Category;

        public bool IsAvailable
        {
            get { return m_IsAvailable; }
        }

        /// <summary>
        /// Does no building itself; UpdateOpen has to be polled afterwards.
        /// </summary>
        public void Open(eCategory category)
        {
            m_Category = category;
            m_IsOpen = true;
            m_IsAvailable = false;
        }

        /// <summary>
        /// Returns false when Open was not called or GameSystem is not ready, and true once the
        /// list is built. Later calls return true without rebuilding.
        /// </summary>
        public bool UpdateOpen()
        {
            if (!m_IsOpen)
            {
                return false;
            }
            if (m_IsAvailable)
            {
                return true;
            }

            // system.instanceがなかったら待機
            if (
                SingletonMonoBehaviour<GameSystem>.Inst == null
                || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable()
            )
            {
                return false;
            }

            // A fresh list is made on each build, so earlier entries are dropped.
            m_ObjList = new List<TownObj>();

            // Have skips the shop list entirely and reads the player's owned objects instead.
            if (m_Category != eCategory.Have)
            {
                m_ShopListDB = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownShopListDB;
                for (int i = 0; i < m_ShopListDB.m_Params.Length; i++)
                {
                    TownObj townObj = new TownObj();
                    int objID = m_ShopListDB.m_Params[i].m_ID;
                    TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(
                        SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB,
                        objID
                    );

                    // A shop entry passes when its object category matches: Area keeps area
                    // objects, Product keeps gold and ore, and Buff keeps buff objects. For
                    // example, an ore object is kept for Product but dropped for Area.
                    bool is_filtered = false;
                    // 絞込み
                    switch (m_Category)
                    {
                        case eCategory.Area:
                            if (param.m_Category != (int)TownObjectType.Area)
                            {
                                is_filtered = true;
                            }

                            break;
                        case eCategory.Product:
                            if (
                                param.m_Category != (int)TownObjectType.Gold
                                && param.m_Category != (int)TownObjectType.Ore
                            )
                            {
                                is_filtered = true;
                            }

                            break;
                        case eCategory.Buff:
                            if (param.m_Category != (int)TownObjectType.Buff)
                            {
                                is_filtered = true;
                            }
                            break;
                    }

                    // In the BuildMoney tutorial step only gold objects with a nonzero tutorial
                    // flag remain, whatever the category. BuildWeapon does the same for ore.
                    if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTownTutorialStep() == TutorialManager.eTownTutorialStep.BuildMoney)
                    {
                        if (param.m_Category != (int)TownObjectType.Gold || param.m_Tutorial == 0)
                        {
                            is_filtered = true;
                            // Skips at once, so the BuildWeapon check is not reached for this
                            // entry.
                            continue;
                        }
                    }
                    if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTownTutorialStep() == TutorialManager.eTownTutorialStep.BuildWeapon)
                    {
                        if (param.m_Category != (int)TownObjectType.Ore || param.m_Tutorial == 0)
                        {
                            is_filtered = true;
                        }
                    }

                    if (is_filtered)
                    {
                        continue;
                    }

                    townObj.objID = m_ShopListDB.m_Params[i].m_ID;
                    // Only area entries get a manage id, taken from stored objects. The rest use
                    // -1.
                    if (m_Category == eCategory.Area)
                    {
                        townObj.mngID = UserTownUtil.GetStoreTownObj(townObj.objID);
                    }
                    else
                    {
                        townObj.mngID = -1;
                    }
                    //BUILD必要Goldの取得&代入
					townObj.cost = TownUtility.GetTownObjectLevelUpConfirm(
                            townObj.objID,
                            1,
                            TownDefine.eTownLevelUpConditionCategory.Gold
                            );
					townObj.costKP = TownUtility.GetTownObjectLevelUpConfirm(
                            townObj.objID,
                            1,
                            TownDefine.eTownLevelUpConditionCategory.Dorrivik
                            );
                    // Costs are the level-1 confirm values in gold and in Dorrivik points. During
                    // the town tutorial both are set to zero.
                    if (SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.IsTownTutorial())
                    {
                        townObj.cost = 0;
                        townObj.costKP = 0;
                    }
					// Shop entries start at level 1.
					townObj.lv = 1;
                    // buildNum comes from the town data's GetStoreDataNum for the object id.
                    townObj.buildNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.GetStoreDataNum(townObj.objID);
                    m_ObjList.Add(townObj);
                }
            }
            else
            {
                // Have lists owned objects except castles and areas. It skips any object whose
                // manage id matches a building placed in the current town, and each remaining
                // entry has zero cost and keeps its own level.
                UserTownData userTownData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData;
                List<UserTownObjectData> userTownObjData = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownObjDatas;
                for (int i = 0; i < userTownObjData.Count; i++)
                {
                    UserTownObjectData uData = userTownObjData[i];
                    //自分の持つ物件のオブジェクトを読みます
                    int objID = userTownObjData[i].ObjID;
                    //城と要塞エリアは除外
                    TownObjectListDB_Param param = TownObjectListDB_Ext.GetParam(
                        SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB,
                        objID
                    );
                    if (param.m_Category == (int)TownObjectType.Castle || param.m_Category == (int)TownObjectType.Area)
                    {
                        continue;
                    }

                    // Set when the manage id is found among the town's built objects; the scan
                    // stops at the first match.
                    bool isPlaced = false;
                    //自分のいるタウンにある物件リストを読みます
                    for (int j = 0; j < userTownData.GetBuildObjectDataNum(); j++)
                    {
                        //管理IDがかぶってたら出さないのです
                        if (userTownData.GetBuildObjectDataAt(j).m_ManageID == uData.m_ManageID)
                        {
                            isPlaced = true;
                            break;
                        }
                    }

                    if (isPlaced)
                    {
                        continue;
                    }

                    TownObj townObj = new TownObj();

                    townObj.objID = objID;
                    townObj.mngID = uData.m_ManageID;
                    townObj.cost = 0;
                    townObj.costKP = 0;
                    townObj.lv = uData.Lv;
                    townObj.buildNum = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserTownData.GetStoreDataNum(townObj.objID);

                    m_ObjList.Add(townObj);
                }
            }

            // The shop DB reference is only needed while building.
            m_ShopListDB = null;

            m_IsAvailable = true;

            return true;
        }

        /// <summary>
        /// Returns null while the list is not built or when idx is at or beyond the count.
        /// </summary>
        public TownObj GetItem(int idx)
        {
            if (m_IsAvailable && m_ObjList.Count > idx)
            {
                return m_ObjList[idx];
            }
            else
            {
                return null;
            }
        }

        public int GetItemNum()
        {
            if (m_IsAvailable)
            {
                return m_ObjList.Count;
            }
            else
            {
                return 0;
            }
        }
    }
}
