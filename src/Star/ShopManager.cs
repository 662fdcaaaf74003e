/*
 * Keeps the client's list of trade recipes and sends the shop-related server requests: recipe
 * fetch, trades, item sales, weapon crafting, upgrade and sale, and storage-limit extensions for
 * weapons, room objects and facilities. Each Request_ method stores the caller's callback in a
 * per-kind event field, builds a request whose completion handler is the matching private
 * OnResponse_ method, queues it through NetworkQueueManager, and opens the connecting icon when a
 * GameSystem instance exists. Each handler parses the reply and changes local state only on
 * SUCCESS, either the trade list or GameSystem.Inst.UserDataMng. It then hands the parsed reply,
 * or null, to the stored callback. Trades rely on the recipe list having been loaded by
 * Request_GetTradeRecipe, because the trade reply updates the recipe whose ID Request_Trade
 * remembered.
 */
using Galvitia;
using System;
using System.Collections.Generic;
using Star.UI;

namespace Star
{
    /// <summary>
    /// 購入や取引などのショップに関わるデータを管理
    /// </summary>
    public sealed class ShopManager
    {
        /// <summary>
        /// One trade recipe, rebuilt from the server reply in OnResponse_GetTradeRecipe. It holds
        /// the Dst and Alt type/ID/amount triples, up to two source costs kept as parallel arrays,
        /// the period it is offered in, and its trade counters. After the list is built, only the
        /// two counters are changed, by OnResponse_Trade.
        /// </summary>
        public class TradeData
        {
            public Int32 m_ID;

            /// <summary>
            /// True only when the server's limitedFlag was exactly 1; any other value counts as not
            /// limited. GetTradeList splits the list on this value.
            /// </summary>
            public bool m_IsLimited;

            public ePresentType m_DstType;
            public Int32 m_DstID;
            public Int32 m_DstAmount;

            public ePresentType m_AltType;
            public Int32 m_AltID;
            public Int32 m_AltAmount;

            /// <summary>
            /// Parallel two-element arrays. Index 0 holds the recipe's first source slot and index
            /// 1 its second, so m_SrcTypes[i], m_SrcIDs[i] and m_SrcAmounts[i] describe the same
            /// source.
            /// </summary>
            public ePresentType[] m_SrcTypes;
            public Int32[] m_SrcIDs;
            public Int32[] m_SrcAmounts;

            public DateTime m_StartAt;
            public DateTime m_EndAt;

            /// <summary>
            /// Cap that RemainNum measures m_TotalTradeCount against.
            /// </summary>
            public Int32 m_LimitCount;

            /// <summary>
            /// Any non-zero value makes DeadLineSpan also cap the remaining time at the end of the
            /// current month.
            /// </summary>
            public Int32 m_ResetFlag;
            /// <summary>
            /// Both counters come from the recipe fetch and are overwritten with the server's
            /// values after each successful trade of this recipe.
            /// </summary>
            public Int32 m_TotalTradeCount;
            public Int32 m_MonthlyTradeCount;

            //! 残り取引可能数
            public Int32 RemainNum
            {
                // Plain difference with no clamping. With m_LimitCount 5 and m_TotalTradeCount 3
                // it gives 2, and it goes negative if the total ever exceeds the cap.
                get
                {
                    return m_LimitCount - m_TotalTradeCount;
                }
            }

            //! 取引可能期間の残時間
            public TimeSpan DeadLineSpan
            {
                get
                {
                    // Starts from the time left until m_EndAt by the server clock; the span is
                    // already negative once m_EndAt has passed.
                    TimeSpan span = m_EndAt.Subtract(GameSystem.Inst.ServerTime);

                    //! 制限値が存在するならそっちを見る
                    if (m_ResetFlag != 0)
                    {
                        DateTime now = GameSystem.Inst.ServerTime;
                        // Day 1 of this month at 23:59:59 is moved one month forward and one day
                        // back, which lands on the last day of the current month at 23:59:59. For
                        // example, a date of 10 March gives 1 March, then 1 April, then 31 March
                        // 23:59:59. Starting from day 1 makes this correct for months of any
                        // length.
                        DateTime next = new DateTime(now.Year, now.Month, 1, 23, 59, 59);
                        next = next.AddMonths(1);
                        next = next.AddDays(-1);    //! 次月末
                        TimeSpan next_span = next - now;
                        // Keeps the smaller of the two spans, so a recipe whose period runs past
                        // this month's end reports only the time left until month end.
                        if (span > next_span)
                            span = next_span;
                    }

                    return span;
                }
            }
        }

        /// <summary>
        /// Value from the most recent successful weapon upgrade reply. It is 0 before any upgrade
        /// and is left unchanged by failed upgrades.
        /// </summary>
        public Int32 WeaponUpgradeSuccessType { get { return m_WeaponUpgradeSuccessType; } }

        public ShopManager()
        {
        }

        public Int32 GetTradeListNum()
        {
            return m_TradeList.Count;
        }

        /// <summary>
        /// Returns null instead of throwing for an index outside 0 to count-1.
        /// </summary>
        public TradeData GetTradeDataAt(Int32 index)
        {
            if (index >= 0 && index < m_TradeList.Count)
                return m_TradeList[index];
            return null;
        }

        /// <summary>
        /// Linear search by recipe ID. The long argument is compared with the Int32 m_ID, and the
        /// first match or null is returned.
        /// </summary>
        public TradeData GetTradeData(long id)
        {
            for (Int32 i = 0; i < m_TradeList.Count; ++i)
                if (m_TradeList[i].m_ID == id)
                    return m_TradeList[i];
            return null;
        }

        /// <summary>
        /// Builds a new list on each call, holding the recipes whose m_IsLimited equals the
        /// argument, in stored order. The TradeData objects themselves are shared with m_TradeList,
        /// so changing them changes the stored recipes.
        /// </summary>
        public List<TradeData> GetTradeList(bool isLimited)
        {
            List<TradeData> result = new List<TradeData>();

            for (Int32 i = 0; i < m_TradeList.Count; ++i)
            {
                if (m_TradeList[i].m_IsLimited == isLimited)
                    result.Add(m_TradeList[i]);
            }

            return result;
        }

        private Int32 m_WeaponUpgradeSuccessType;

        /// <summary>
        /// Replaced wholesale on each successful recipe fetch; it stays empty until the first one.
        /// </summary>
        private List<TradeData> m_TradeList = new List<TradeData>();

        /// <summary>
        /// Recipe ID of the last Request_Trade call, or -1 before any. OnResponse_Trade uses it to
        /// find which TradeData receives the new counters.
        /// </summary>
        private Int32 m_SelectedRecipeID = -1;

        /// <summary>
        /// One callback slot per request kind. Each Request_ method assigns rather than adds, so
        /// only the callback from the latest request of that kind is called.
        /// </summary>
        private event Action<MeigewwwParam, ItemTradeResponseTypes.Getrecipe> m_OnResponse_GetTradeRecipe;
        private event Action<MeigewwwParam, ItemTradeResponseTypes.Trade> m_OnResponse_Trade;
        
        private event Action<MeigewwwParam, PlayerResponseTypes.Itemsale> m_OnResponse_ItemSale;
        private event Action<MeigewwwParam, PlayerResponseTypes.Weaponmake> m_OnResponse_WeaponMake;
        private event Action<MeigewwwParam, PlayerResponseTypes.Weaponupgrade> m_OnResponse_WeaponUpgrade;
        private event Action<MeigewwwParam, PlayerResponseTypes.Weaponsale> m_OnResponse_WeaponSale;
        private event Action<MeigewwwParam, PlayerResponseTypes.Weaponlimitadd> m_OnResponse_WeaponLimitAdd;

        private event Action<MeigewwwParam, RoomObjectResponseTypes.Limitadd> m_OnResponse_RoomObjectLimitAdd;

        private event Action<MeigewwwParam, TownFacilityResponseTypes.Limitadd> m_OnResponse_TownFacilityLimitAdd;

        /// <summary>
        /// Queues the recipe fetch, which takes no parameters; always returns true.
        /// </summary>
        public bool Request_GetTradeRecipe(Action<MeigewwwParam, ItemTradeResponseTypes.Getrecipe> onResponse)
        {
            m_OnResponse_GetTradeRecipe = onResponse;

            ItemTradeRequestTypes.Getrecipe param = new ItemTradeRequestTypes.Getrecipe();
            // The request completes into OnResponse_GetTradeRecipe, which then forwards to the
            // stored callback.
            MeigewwwParam wwwParam = ItemTradeRequest.Getrecipe(param, OnResponse_GetTradeRecipe);
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }

        private void OnResponse_GetTradeRecipe(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            ItemTradeResponseTypes.Getrecipe response = ItemTradeResponse.Getrecipe(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is passed straight to the caller's callback, and the trade list is left
            // untouched.
            if (response == null)
            {
                if (m_OnResponse_GetTradeRecipe != null)
                {
                    m_OnResponse_GetTradeRecipe(wwwParam, response);
                }
                return;
            }


            WWWTypes.ResultCode result = response.GetResult();
            // Result codes other than SUCCESS leave the list as it was and still reach the
            // callback.
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        // The list is cleared before rebuilding, so recipes missing from the new
                        // reply disappear. A reply with zero recipes empties the list.
                        m_TradeList.Clear();

                        for(Int32 i = 0; i < response.itemTradeRecipes.Length; ++i)
                        {
                            WWWTypes.ItemTradeRecipe recipeData = response.itemTradeRecipes[i];
                            TradeData data = new TradeData();
                            data.m_ID = recipeData.id;
                            data.m_IsLimited = (recipeData.limitedFlag == 1);
                            data.m_DstType = (ePresentType)recipeData.dstType;
                            data.m_DstID = recipeData.dstId;
                            data.m_DstAmount = recipeData.dstAmount;
                            data.m_AltType = (ePresentType)recipeData.altType;
                            data.m_AltID = recipeData.altId;
                            data.m_AltAmount = recipeData.altAmount;
                            // The server's numbered source fields 1 and 2 become indexes 0 and 1
                            // of the three parallel arrays.
                            data.m_SrcTypes = new ePresentType[] { (ePresentType)recipeData.srcType1, (ePresentType)recipeData.srcType2 };
                            data.m_SrcIDs = new Int32[] { recipeData.srcId1, recipeData.srcId2 };
                            data.m_SrcAmounts = new Int32[] { recipeData.srcAmount1, recipeData.srcAmount2 };
                            data.m_StartAt = recipeData.startAt;
                            data.m_EndAt = recipeData.endAt;
                            data.m_LimitCount = recipeData.limitCount;
                            data.m_ResetFlag = recipeData.resetFlag;
                            data.m_TotalTradeCount = recipeData.totalTradeCount;
                            data.m_MonthlyTradeCount = recipeData.monthlyTradeCount;
                            m_TradeList.Add(data);
                        }
                    }
                    break;
            }

            // Called after the list has been rebuilt, so the callback already sees the new data.
            if (m_OnResponse_GetTradeRecipe != null)
            {
                m_OnResponse_GetTradeRecipe(wwwParam, response);
            }
        }

        /// <summary>
        /// Sends the recipe ID and an index number; the index is passed to the server unchanged.
        /// Always returns true.
        /// </summary>
        public bool Request_Trade(Int32 recipeID, Int32 index, Action<MeigewwwParam, ItemTradeResponseTypes.Trade> onResponse)
        {
            m_OnResponse_Trade = onResponse;

            ItemTradeRequestTypes.Trade param = new ItemTradeRequestTypes.Trade();
            param.recipeId = recipeID;
            param.indexNo = index;
            MeigewwwParam wwwParam = ItemTradeRequest.Trade(param, OnResponse_Trade);
            NetworkQueueManager.Request(wwwParam);

            // Remembered for OnResponse_Trade, which only receives the reply and needs this ID to
            // find the recipe.
            m_SelectedRecipeID = recipeID;

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();

            return true;
        }

        private void OnResponse_Trade(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            ItemTradeResponseTypes.Trade response = ItemTradeResponse.Trade(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply goes straight to the callback; no user data or counters are touched.
            if (response == null)
            {
                if (m_OnResponse_Trade != null)
                {
                    m_OnResponse_Trade(wwwParam, response);
                }
                return;
            }


            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        // On success, five sections of the reply are copied into the matching
                        // UserDataManager collections before the trade list is touched.
                        APIUtility.wwwToUserData(response.player, userDataMng.UserData);
                        APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
                        APIUtility.wwwToUserData(response.managedWeapons, userDataMng.UserWeaponDatas);
                        APIUtility.wwwToUserData(response.managedCharacters, userDataMng.UserCharaDatas);
                        APIUtility.wwwToUserData(response.managedNamedTypes, userDataMng.UserNamedDatas);

                        // Looks up the recipe by the ID saved in Request_Trade and overwrites its
                        // counters with the server's values, so RemainNum and the monthly count
                        // reflect this trade. This depends on m_TradeList still holding that
                        // recipe from the last fetch.
                        TradeData tradeData = GetTradeData(m_SelectedRecipeID);
                        tradeData.m_TotalTradeCount = response.totalTradeCount;
                        tradeData.m_MonthlyTradeCount = response.monthlyTradeCount;
                    }
                    break;

                //! 限定品で購入可能上限
                case WWWTypes.ResultCode.WEAPON_LIMIT:
                    break;

                //! 回数制限で購入不可
                case WWWTypes.ResultCode.BUY_OUT_OF_PERIOD:
                    break;
            }

            // Reached for every non-null reply, whatever its result code.
            if (m_OnResponse_Trade != null)
            {
                m_OnResponse_Trade(wwwParam, response);
            }
        }

        /// <summary>
        /// 売却リクエスト
        /// </summary>
        public bool Request_ItemSale(Int32 itemID, Int32 amount, Action<MeigewwwParam, PlayerResponseTypes.Itemsale> onResponse)
        {
            List<Int32> itemIDList = new List<int>();
            itemIDList.Add(itemID);

            List<Int32> amountList = new List<int>();
            amountList.Add(amount);
            return Request_ItemSale(itemIDList, amountList, onResponse);
        }
        //複数アイテムを売却するリクエストを呼び出す
        public bool Request_ItemSale(List<int> itemIDs, List<int>amounts,Action<MeigewwwParam, PlayerResponseTypes.Itemsale> onResponse)
        {
            // Item IDs and amounts are each serialized by APIUtility.ArrayToStr on their own,
            // keeping each list's order. Always returns true.
            m_OnResponse_ItemSale = onResponse;

            PlayerRequestTypes.Itemsale param = new PlayerRequestTypes.Itemsale();
            param.itemId = APIUtility.ArrayToStr(itemIDs.ToArray());
            param.amount = APIUtility.ArrayToStr(amounts.ToArray());

            MeigewwwParam wwwParam = PlayerRequest.Itemsale(param, OnResponse_ItemSale);
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// 売却レスポンス
        /// </summary>
        private void OnResponse_ItemSale(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            PlayerResponseTypes.Itemsale response = PlayerResponse.Itemsale(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is forwarded to the callback without touching user data.
            if(response == null)
            {
                if(m_OnResponse_ItemSale != null)
                {
                    m_OnResponse_ItemSale(wwwParam, response);
                }
                return;
            }


            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        // Success refreshes the player data and the item summary from the reply.
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        APIUtility.wwwToUserData(response.player, userDataMng.UserData);
                        APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
                    }
                    break;
            }

            if(m_OnResponse_ItemSale != null)
            {
                m_OnResponse_ItemSale(wwwParam, response);
            }
        }

        /// <summary>
        /// 武器作成リクエスト
        /// </summary>
        public bool Request_WeaponMake(Int32 recipeID, Action<MeigewwwParam, PlayerResponseTypes.Weaponmake> onResponse)
        {
            // Sends only the recipe ID; the stored callback is replaced by this one. Always
            // returns true.
            m_OnResponse_WeaponMake = onResponse;

            PlayerRequestTypes.Weaponmake param = new PlayerRequestTypes.Weaponmake();
            param.recipeId = recipeID;

            MeigewwwParam wwwParam = PlayerRequest.Weaponmake(param, OnResponse_WeaponMake);
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// 武器作成レスポンス
        /// </summary>
        private void OnResponse_WeaponMake(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            PlayerResponseTypes.Weaponmake response = PlayerResponse.Weaponmake(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is forwarded to the callback without touching user data.
            if (response == null)
            {
                if (m_OnResponse_WeaponMake != null)
                {
                    m_OnResponse_WeaponMake(wwwParam, response);
                }
                return;
            }


            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        // Success refreshes player, weapon and item data from the reply.
                        APIUtility.wwwToUserData(response.player, userDataMng.UserData);
                        APIUtility.wwwToUserData(response.managedWeapons, userDataMng.UserWeaponDatas);
                        APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
                    }
                    break;

                //! 武器ボックス上限エラー
                case WWWTypes.ResultCode.WEAPON_LIMIT:
                    break;

                //! GOLD不足
                case WWWTypes.ResultCode.GOLD_IS_SHORT:
                    break;

                //! アイテム不足
                case WWWTypes.ResultCode.ITEM_IS_SHORT:
                    break;
            }

            if (m_OnResponse_WeaponMake != null)
            {
                m_OnResponse_WeaponMake(wwwParam, response);
            }
        }

        /// <summary>
        /// 武器の強化リクエスト
        /// </summary>
        public bool Request_WeaponUpgrade(Int64 weaponMngID, List<int> itemIDs, List<int> amounts, Action<MeigewwwParam, PlayerResponseTypes.Weaponupgrade> onResponse)
        {
            // Sends the managed weapon ID together with the items and amounts to use, each list
            // serialized by APIUtility.ArrayToStr. Always returns true.
            m_OnResponse_WeaponUpgrade = onResponse;
			
			PlayerRequestTypes.Weaponupgrade param = new PlayerRequestTypes.Weaponupgrade();
            param.managedWeaponId = weaponMngID;
			param.itemId = APIUtility.ArrayToStr(itemIDs.ToArray());
            param.amount = APIUtility.ArrayToStr(amounts.ToArray());
			
            // リクエスト作成
            MeigewwwParam wwwParam = PlayerRequest.Weaponupgrade(param, OnResponse_WeaponUpgrade);
            // リクエスト送信
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// 武器の強化レスポンス
        /// </summary>
        private void OnResponse_WeaponUpgrade(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            PlayerResponseTypes.Weaponupgrade response = PlayerResponse.Weaponupgrade(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is forwarded to the callback without touching user data.
            if (response == null)
            {
                if (m_OnResponse_WeaponUpgrade != null)
                {
                    m_OnResponse_WeaponUpgrade(wwwParam, response);
                }
                return;
            }


            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        //! ユーザデータの更新
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;

                        // Only the gold value is taken into UserData from this reply; the rest of
                        // UserData is left as it was.
                        userDataMng.UserData.Gold = response.gold;

                        // The upgraded weapon is updated in place only if the local data already
                        // has that managed ID. Otherwise that part of the reply is skipped, but
                        // items and the success type are still applied.
                        UserWeaponData weaponData = userDataMng.GetUserWpnData(response.managedWeapon.managedWeaponId);
                        if (weaponData != null)
                        {
                            APIUtility.wwwToUserData(response.managedWeapon, weaponData);
                        }
                        APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
                      
                        // Stored for the WeaponUpgradeSuccessType property and kept until the next
                        // successful upgrade.
                        m_WeaponUpgradeSuccessType = response.successType;
                    }
                    break;

                //! GOLD不足
                case WWWTypes.ResultCode.GOLD_IS_SHORT:
                    // GOLD_IS_SHORT and ITEM_IS_SHORT leave state unchanged and only reach the
                    // callback.
                    break;

                //! アイテム不足
                case WWWTypes.ResultCode.ITEM_IS_SHORT:
                    break;
            }
			
            if(m_OnResponse_WeaponUpgrade != null)
            {
                m_OnResponse_WeaponUpgrade(wwwParam, response);
            }
		}

        /// <summary>
        /// 武器売却リクエスト
        /// </summary>
        public bool Request_WeaponSale(List<Int64> weaponMngIDs, Action<MeigewwwParam, PlayerResponseTypes.Weaponsale> onResponse)
        {
            // All listed managed weapon IDs are serialized into one parameter, so one request
            // sells them together. Always returns true.
            m_OnResponse_WeaponSale = onResponse;

            PlayerRequestTypes.Weaponsale param = new PlayerRequestTypes.Weaponsale();
            param.managedWeaponId = APIUtility.ArrayToStr(weaponMngIDs.ToArray());

            MeigewwwParam wwwParam = PlayerRequest.Weaponsale(param, OnResponse_WeaponSale);
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }


        /// <summary>
        /// 武器売却レスポンス
        /// </summary>
        private void OnResponse_WeaponSale(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            PlayerResponseTypes.Weaponsale response = PlayerResponse.Weaponsale(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is forwarded to the callback without touching user data.
            if (response == null)
            {
                if (m_OnResponse_WeaponSale != null)
                {
                    m_OnResponse_WeaponSale(wwwParam, response);
                }
                return;
            }

            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        //! ユーザデータの更新
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        // Success refreshes player data and the weapon collection from the reply.
                        APIUtility.wwwToUserData(response.player, userDataMng.UserData);
                        APIUtility.wwwToUserData(response.managedWeapons, userDataMng.UserWeaponDatas);
                    }
                    break;
            }

            if (m_OnResponse_WeaponSale != null)
            {
                m_OnResponse_WeaponSale(wwwParam, response);
            }
        }


        /// <summary>
        /// 追加武器保存領域購入リクエスト
        /// </summary>
        public bool Request_WeaponLimitAdd(Action<MeigewwwParam, PlayerResponseTypes.Weaponlimitadd> onResponse)
        {
            // Each call asks for a single extension step, since num is fixed at 1. Always returns
            // true.
            m_OnResponse_WeaponLimitAdd = onResponse;

            PlayerRequestTypes.Weaponlimitadd param = new PlayerRequestTypes.Weaponlimitadd();
            param.num = 1;

            MeigewwwParam wwwParam = PlayerRequest.Weaponlimitadd(param, OnResponse_WeaponLimitAdd);
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// 追加武器保存領域購入レスポンス
        /// </summary>
        private void OnResponse_WeaponLimitAdd(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            PlayerResponseTypes.Weaponlimitadd response = PlayerResponse.Weaponlimitadd(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is forwarded to the callback with no message shown.
            if (response == null)
            {
                if (m_OnResponse_WeaponLimitAdd != null)
                {
                    m_OnResponse_WeaponLimitAdd(wwwParam, response);
                }
                return;
            }

            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        // ユーザデータの更新
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        // On success the player data is updated and the extension message is shown
                        // here, before the caller's callback runs.
                        APIUtility.wwwToUserData(response.player, userDataMng.UserData);
                        GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.WeaponLimitExtendTitle, eText_MessageDB.WeaponLimitExtendResult, null);
                    }
                    break;

                //! ジェム不足
                case WWWTypes.ResultCode.GEM_IS_SHORT:
                    // GEM_IS_SHORT shows nothing here; the reply only reaches the callback.
                    break;

                //! 上限に達している
                case WWWTypes.ResultCode.WEAPON_EXT_LIMIT:
                    // Reaching the cap shows its own error message here, and the callback is still
                    // called afterwards.
                    GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.WeaponLimitExtendTitle, eText_MessageDB.WeaponLimitExtendErr, null);
                    break;
            }

            if (m_OnResponse_WeaponLimitAdd != null)
            {
                m_OnResponse_WeaponLimitAdd(wwwParam, response);
            }
        }

        /// <summary>
        /// 追加ルーム家具保存領域購入リクエスト
        /// </summary>
        public bool Request_RoomObjectLimitAdd(Action<MeigewwwParam, RoomObjectResponseTypes.Limitadd> onResponse)
        {
            // Same single-step request as the weapon extension, for room objects. Always returns
            // true.
            m_OnResponse_RoomObjectLimitAdd = onResponse;

            RoomObjectRequestTypes.Limitadd param = new RoomObjectRequestTypes.Limitadd();
            param.num = 1;

            MeigewwwParam wwwParam = RoomObjectRequest.Limitadd(param, OnResponse_RoomObjectLimitAdd);
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// 追加ルーム家具保存領域購入レスポンス
        /// </summary>
        private void OnResponse_RoomObjectLimitAdd(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            RoomObjectResponseTypes.Limitadd response = RoomObjectResponse.Limitadd(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is forwarded to the callback with no message shown.
            if (response == null)
            {
                if (m_OnResponse_RoomObjectLimitAdd != null)
                {
                    m_OnResponse_RoomObjectLimitAdd(wwwParam, response);
                }
                return;
            }

            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        // ユーザデータの更新
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        // On success the player data is updated and the room extension message is
                        // shown before the callback runs.
                        APIUtility.wwwToUserData(response.player, userDataMng.UserData);
                        GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.RoomLimitExtendTitle, eText_MessageDB.RoomLimitExtendResult, null);
                    }
                    break;

                //! ジェム不足
                case WWWTypes.ResultCode.GEM_IS_SHORT:
                    // GEM_IS_SHORT shows nothing here; the reply only reaches the callback.
                    break;

                //! 上限に達している
                case WWWTypes.ResultCode.ROOM_OBJECT_EXT_LIMIT:
                    // Reaching the room object cap shows its error message here, and the callback
                    // still follows.
                    GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.RoomLimitExtendTitle, eText_MessageDB.RoomLimitExtendErr, null);
                    break;
            }

            if (m_OnResponse_RoomObjectLimitAdd != null)
            {
                m_OnResponse_RoomObjectLimitAdd(wwwParam, response);
            }
        }

        /// <summary>
        /// 追加施設保存領域購入リクエスト
        /// </summary>
        public bool Request_TownFacilityLimitAdd(Action<MeigewwwParam, TownFacilityResponseTypes.Limitadd> onResponse)
        {
            // Same single-step request, for town facilities. Always returns true.
            m_OnResponse_TownFacilityLimitAdd = onResponse;

            TownFacilityRequestTypes.Limitadd param = new TownFacilityRequestTypes.Limitadd();
            param.num = 1;

            MeigewwwParam wwwParam = TownFacilityRequest.Limitadd(param, OnResponse_TownFacilityLimitAdd);
            NetworkQueueManager.Request(wwwParam);

            if (GameSystem.Inst != null)
                GameSystem.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// 追加施設保存領域購入レスポンス
        /// </summary>
        private void OnResponse_TownFacilityLimitAdd(MeigewwwParam wwwParam)
        {
            // レスポンス取得
            TownFacilityResponseTypes.Limitadd response = TownFacilityResponse.Limitadd(wwwParam, ResponseCommon.DialogType.None, null);
            // A null reply is forwarded to the callback with no message shown.
            if (response == null)
            {
                if (m_OnResponse_TownFacilityLimitAdd != null)
                {
                    m_OnResponse_TownFacilityLimitAdd(wwwParam, response);
                }
                return;
            }

            WWWTypes.ResultCode result = response.GetResult();
            switch (result)
            {
                // リクエスト成功
                case WWWTypes.ResultCode.SUCCESS:
                    {
                        // ユーザデータの更新
                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        // On success the player data is updated and the facility extension message
                        // is shown before the callback runs.
                        APIUtility.wwwToUserData(response.player, userDataMng.UserData);
                        GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.FacilityLimitExtendTitle, eText_MessageDB.FacilityLimitExtendResult, null);
                    }
                    break;

                //! ジェム不足
                case WWWTypes.ResultCode.GEM_IS_SHORT:
                    // GEM_IS_SHORT shows nothing here; the reply only reaches the callback.
                    break;

                //! 上限に達している
                case WWWTypes.ResultCode.FACILITY_EXT_LIMIT:
                    // Reaching the facility cap shows its error message here, and the callback
                    // still follows.
                    GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.OK, eText_MessageDB.FacilityLimitExtendTitle, eText_MessageDB.FacilityLimitExtendErr, null);
                    break;
            }

            if (m_OnResponse_TownFacilityLimitAdd != null)
            {
                m_OnResponse_TownFacilityLimitAdd(wwwParam, response);
            }
        }
    }
}
