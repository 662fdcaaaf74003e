/*
 * Keeps a client-side copy of the player's gift box and talks to the server to fill it and to
 * claim gifts from it. Request_GetPresentList and Request_Get each store a callback, queue a
 * network request and open the connecting icon. Their handlers check the result code, rebuild or
 * update three lists (pending gifts, received history and the batch just claimed), refresh the
 * notice counter and then invoke the stored callback. wwwConvert maps each server record to a
 * PresentData. GetPresentText builds a display label from a PresentData using the game's master
 * databases.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Star
{
    /// <summary>
    /// プレゼント管理
    /// </summary>
    public sealed class PresentManager
    {
        /// <summary>
        /// Pending, unclaimed gifts. It is replaced wholesale by the list response, and the claim
        /// response removes entries from it.
        /// </summary>
        private List<PresentData> m_PresentList = new List<PresentData>();
        /// <summary>
        /// Received history. The list response rebuilds it, and the claim response adds new entries
        /// at the front.
        /// </summary>
        private List<PresentData> m_HistoryList = new List<PresentData>();
        /// <summary>
        /// Only the entries from the latest successful claim response; it is cleared on each one.
        /// </summary>
        private List<PresentData> m_GotPresentList = new List<PresentData>();

        /// <summary>
        /// プレゼントリスト取得
        /// </summary>
        public List<PresentData> GetPresentList(ePresentType presentType = ePresentType.None)
        {
            // With None the live internal list is returned, so callers see later updates and can
            // change it. Any other type gets a fresh filtered copy.
            if (presentType == ePresentType.None)
            {
                return m_PresentList;
            }

            List<PresentData> list = new List<PresentData>();
            for (int i = 0; i < m_PresentList.Count; i++)
            {
                if (m_PresentList[i].m_Type != presentType)
                {
                    continue;
                }
                list.Add(m_PresentList[i]);
            }

            return list;
        }

        /// <summary>
        /// プレゼントの特定のデータを取得する
        /// </summary>
        public PresentData GetPresentData(long mngID)
        {
            // Linear search on m_MngID; returns the first match, or null if no pending gift has
            // that ID.
            for (int i = 0; i < m_PresentList.Count; i++)
            {
                var data = m_PresentList[i];
                if (data.m_MngID != mngID)
                {
                    continue;
                }
                return data;
            }
            return null;
        }

        /// <summary>
        /// 受け取り履歴リスト取得
        /// </summary>
        public List<PresentData> GetHistoryList()
        {
            return m_HistoryList;
        }

        /// <summary>
        /// 特定の受け取り履歴データ取得
        /// </summary>
        public PresentData GetHistoryData(long mngID)
        {
            for (int i = 0; i < m_HistoryList.Count; i++)
            {
                // Matches on m_MngID and returns the first hit or null.
                if (m_HistoryList[i].m_MngID != mngID)
                {
                    continue;
                }
                return m_HistoryList[i];
            }

            return null;
        }

        /// <summary>
        /// Holds the caller's callback; each Request_GetPresentList assigns over it, so only the
        /// most recent caller is notified.
        /// </summary>
        private event Action<bool> m_OnResponse_GetPresentList;

        /// <summary>
        /// Same single-slot rule as above, but for Request_Get.
        /// </summary>
        private event Action<bool> m_OnResponse_Get;

        /// <summary>
        /// 受け取ったばかりのプレゼントデータを取得
        /// </summary>
        public List<PresentData> GetGotList()
        {
            // Returns the live list, so its contents change on the next successful claim.
            return m_GotPresentList;
        }

        /// <summary>
        /// プレゼントリスト要求
        /// </summary>
        public bool Request_GetPresentList(Action<bool> onResponse)
        {
            // Stored before queuing so the response handler can find it. The method always returns
            // true; success or failure is reported only through the handler path.
            m_OnResponse_GetPresentList = onResponse;

            PlayerRequestTypes.Presentgetall param = new PlayerRequestTypes.Presentgetall();

            // 要求.
            Galvitia.MeigewwwParam wwwParam = PlayerRequest.Presentgetall(param, OnResponse_GetPresentList);
            Galvitia.NetworkQueueManager.Request(wwwParam);

            // The icon is opened only when the GameSystem singleton exists; the request is queued
            // either way.
            if (SingletonMonoBehaviour<GameSystem>.Inst != null)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
            }

            return true;
        }

        private void OnResponse_GetPresentList(Galvitia.MeigewwwParam wwwParam)
        {
            PlayerResponseTypes.Presentgetall response = PlayerResponse.Presentgetall(wwwParam, ResponseCommon.DialogType.None, null);

            // A null parsed response ends handling here: the lists stay as they are and the stored
            // callback is not invoked.
            if (response == null)
                return;

            // エラーコードによっては中断.
            WWWTypes.ResultCode result = response.GetResult();

            // On any result other than SUCCESS_OK, a retry window is shown and the method returns
            // without touching the lists or calling back.
            if (result != WWWTypes.ResultCode.SUCCESS_OK)
            {
                APIUtility.ShowErrorWindowRetry(wwwParam, result.ToMessageString());
                return;
            }

            // Both lists are cleared and rebuilt from the response. Pending entries are converted
            // with isHistory false, so m_Date holds the deadline; history entries use true, so
            // m_Date holds the received time.
            m_PresentList.Clear();
            for (int i = 0; i < response.presents.Length; i++)
            {
                PresentData present = new PresentData();
                wwwConvert(response.presents[i], present, false);
                m_PresentList.Add(present);
            }

            m_HistoryList.Clear();
            for (int i = 0; i < response.received.Length; i++)
            {
                PresentData present = new PresentData();
                wwwConvert(response.received[i], present, true);
                m_HistoryList.Add(present);
            }

            // Runs after the rebuild so the counter matches the new pending count.
            UpdateNoticePresentCount();

            // Passes false to the stored callback through the Call extension.
            m_OnResponse_GetPresentList.Call(false);
        }

        /// <summary>
        /// 指定したプレゼントIDのプレゼントを受け取ります。
        /// </summary>
        public bool Request_Get(List<long> presentMngIDs, Action<bool> onResponse)
        {
            m_OnResponse_Get = onResponse;

            PlayerRequestTypes.Presentget param = new PlayerRequestTypes.Presentget();
            // The selected management IDs are serialized into one request string by ArrayToStr.
            param.managedPresentId = APIUtility.ArrayToStr(presentMngIDs.ToArray());
            eTutorialSeq tutorialSeq = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq();
            // stepCode is set only while the tutorial is at SignupComplete_NextIsPresentGet, and
            // it is that step's value plus one.
            if (tutorialSeq == eTutorialSeq.SignupComplete_NextIsPresentGet)
            {
                param.stepCode = (int)tutorialSeq + 1;
            }

            // 要求.
            Galvitia.MeigewwwParam wwwParam = PlayerRequest.Presentget(param, OnResponse_Get);
            Galvitia.NetworkQueueManager.Request(wwwParam);

            if (SingletonMonoBehaviour<GameSystem>.Inst != null)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
            }

            return true;
        }

        private void OnResponse_Get(Galvitia.MeigewwwParam wwwParam)
        {
            PlayerResponseTypes.Presentget response = PlayerResponse.Presentget(wwwParam, ResponseCommon.DialogType.None, null);

            // A null response or an error result (next check) ends handling with no state change
            // and no callback, as in the list handler.
            if (response == null)
                return;

            // エラーコードによっては中断.
            WWWTypes.ResultCode result = response.GetResult();

            if (result != WWWTypes.ResultCode.SUCCESS_OK)
            {
                APIUtility.ShowErrorWindowRetry(wwwParam, result.ToMessageString());
                return;
            }

            // プレイヤーデータ反映.
            UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
            // The claim response carries the player's updated profile, characters, named types,
            // items, weapons and master orbs, which are copied into the user data manager before
            // the gift lists are touched.
            APIUtility.wwwToUserData(response.player, userDataMng.UserData);
            APIUtility.wwwToUserData(response.managedCharacters, userDataMng.UserCharaDatas);
            APIUtility.wwwToUserData(response.managedNamedTypes, userDataMng.UserNamedDatas);
            APIUtility.wwwToUserData(response.itemSummary, userDataMng.UserItemDatas);
            APIUtility.wwwToUserData(response.managedWeapons, userDataMng.UserWeaponDatas);
            APIUtility.wwwToUserData(response.managedMasterOrbs, userDataMng.UserMasterOrbDatas);

            // ローカルデータからも受け取り済みのものを消去
            for (int i = 0; i < response.received.Length; i++)
            {
                long id = response.received[i].managedPresentId;
                // For each claimed ID, only the first pending entry with that ID is removed
                // (break). IDs not found locally are skipped.
                for (int j = 0; j < m_PresentList.Count; j++)
                {
                    if (m_PresentList[j].m_MngID != id)
                    {
                        continue;
                    }
                    m_PresentList.RemoveAt(j);
                    break;
                }
            }

            m_GotPresentList.Clear();
            // Each claimed record is inserted at index 0 of history but appended to
            // m_GotPresentList. For received [A, B], history starts B, A, ... while the got list
            // stays A, B. Both lists hold the same PresentData instances.
            for (int i = 0; i < response.received.Length; i++)
            {
                PresentData historyData = new PresentData();
                wwwConvert(response.received[i], historyData, true);
                m_HistoryList.Insert(0, historyData);
                m_GotPresentList.Add(historyData);
            }

            // Recounts the pending list after the removals above.
            UpdateNoticePresentCount();

            eTutorialSeq tutorialSeq = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq();
            // The tutorial moves forward only if it is still at the step this request was tagged
            // for.
            if (tutorialSeq == eTutorialSeq.SignupComplete_NextIsPresentGet)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.ApplyNextTutorialSeq();
            }

            // 通知.
            m_OnResponse_Get.Call(false);
        }

        /// <summary>
        /// Copies one server record into dest. isHistory decides which timestamp ends up in m_Date.
        /// </summary>
        private static void wwwConvert(WWWTypes.PlayerPresent src, PresentData dest, bool isHistory)
        {
            dest.m_MngID = src.managedPresentId;
            dest.m_Title = src.title;
            dest.m_Message = src.message;
            dest.m_CreatedDate = src.createdAt;
            // Overwritten below by the isHistory branch; the raw values are also kept in
            // m_CreatedDate and m_ReceivedDate.
            dest.m_Date = src.deadlineAt;
            dest.m_ReceivedDate = src.receivedAt;
            dest.m_Type = (ePresentType)src.type;
            dest.m_ID = src.objectId;
            dest.m_Amount = src.amount;

            // 「あのプレゼントをデフォルトの物から変更する」を実装したため
            {
                // Reset first so a reused dest never keeps an old substitute. -1 means no
                // substitute item.
                dest.m_AltItemID = -1;
                dest.m_AltItemAmount = 0;
                if (!string.IsNullOrEmpty(src.options))
                {
                    // options is read as "id:amount". For "5:10", m_AltItemID is 5 and
                    // m_AltItemAmount is 10. Fewer than two parts leaves the defaults, extra parts
                    // are ignored, and int.Parse throws if either part is not an integer.
                    string[] ss = src.options.Split(':');
                    if (ss.Length >= 2)
                    {
                        dest.m_AltItemID = int.Parse(ss[0]);
                        dest.m_AltItemAmount = int.Parse(ss[1]);
                    }
                }
            }

            if (isHistory)
            {
                dest.m_Date = src.receivedAt;
            }
            else
            {
                dest.m_Date = src.deadlineAt;
            }

            // Copied as-is from deadlineFlag.
            dest.m_IsIndefinitePeriod = src.deadlineFlag;
        }

        private void UpdateNoticePresentCount()
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst != null)
            {
                // The counter covers every pending gift, whatever its type, because GetPresentList
                // is called with None.
                SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.NoticePresentCount = GetPresentList().Count;
            }
        }

        /// <summary>
        /// 渡されたプレゼントの内容、アイテムの種類と数を文字列で返す
        /// </summary>
        public string GetPresentText(PresentData data)
        {
            // Starts from the gift's own type, ID and amount; a substitute item set by wwwConvert
            // replaces all three below.
            ePresentType type = data.m_Type;
            int id = data.m_ID;
            int amount = data.m_Amount;
            // 「あのプレゼントをアイテムに変更する」を実装したため
            if (data.m_AltItemID != -1)
            {
                // With a substitute, the text is always built as an Item label from the
                // substitute's ID and amount, whatever the original type.
                type = ePresentType.Item;
                id = data.m_AltItemID;
                amount = data.m_AltItemAmount;
            }

            switch (type)
            {
                // キャラ
                case ePresentType.Chara:
                    {
                        StringBuilder sb = new StringBuilder();
                        // Character labels show only the name; the amount is not appended.
                        sb.Append(CharacterListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, id).m_Name);

                        return sb.ToString();
                    }

                // アイテム
                case ePresentType.Item:
                    {
                        StringBuilder sb = new StringBuilder();
                        // Item, weapon, facility, room object and master orb labels are name, "x",
                        // then the raw amount, e.g. "Name" with amount 3 gives "Namex3".
                        sb.Append(ItemListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.ItemListDB, id).m_Name);
                        sb.Append("x");
                        sb.Append(amount);

                        return sb.ToString();
                    }

                // 武器
                case ePresentType.Weapon:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(WeaponListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, id).m_WeaponName);
                        sb.Append("x");
                        sb.Append(amount);

                        return sb.ToString();
                    }
                // 施設
                case ePresentType.TownFacility:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(TownObjectListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB, id).m_ObjName);
                        sb.Append("x");
                        sb.Append(amount);

                        return sb.ToString();
                    }
                // アクセサリ
                case ePresentType.RoomObject:
                    {
                        StringBuilder sb = new StringBuilder();
                        // Room objects are looked up by access key through RoomObjectListUtil, not
                        // through a DbMng list.
                        sb.Append(RoomObjectListUtil.GetAccessKeyToObjectParam(id).m_Name);
                        sb.Append("x");
                        sb.Append(amount);

                        return sb.ToString();
                    }
                // マスターオーブ
                case ePresentType.MasterOrb:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(MasterOrbListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.MasterOrbListDB, id).m_Name);
                        sb.Append("x");
                        sb.Append(amount);

                        return sb.ToString();
                    }
                // KP
                case ePresentType.KRRPoint:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.DorrivikPoint));
                        sb.Append("x");
                        // Currency labels use a common text label and format the amount through
                        // the matching UIUtility formatter instead of appending the raw number.
                        sb.Append(UIUtility.KPValueToString(amount, false));

                        return sb.ToString();
                    }
                // ゴールド
                case ePresentType.Gold:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gold));
                        sb.Append("x");
                        sb.Append(UIUtility.GoldValueToString(amount, false));

                        return sb.ToString();
                    }
                // 無期限ジェム
                case ePresentType.UnlimitedGem:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gem));
                        sb.Append("x");
                        sb.Append(UIUtility.GemValueToString(amount, false));

                        return sb.ToString();
                    }
                // 期限付きジェム
                case ePresentType.LimitedGem:
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.Gem));
                        sb.Append("x");
                        sb.Append(UIUtility.GemValueToString(amount, false));

                        return sb.ToString();
                    }
            }

            // Returned for None and for any type without a case above.
            return string.Empty;
        }

        /// <summary>
        /// One gift or history entry. Fields are public and filled by wwwConvert; the comparer
        /// orders entries by creation time.
        /// </summary>
        public class PresentData : IComparable<PresentData>
        {
            public long m_MngID;
            public string m_Title;
            public string m_Message;
            /// <summary>
            /// Deadline for pending entries, received time for history entries, depending on the
            /// isHistory flag given to wwwConvert.
            /// </summary>
            public DateTime m_Date;
            public DateTime m_CreatedDate;
            public DateTime m_ReceivedDate;
            public ePresentType m_Type;
            public int m_ID;
            public int m_Amount;

            // 「あのプレゼントをデフォルトの物から変更する」を実装したため
            public int m_AltItemID = -1;
            public int m_AltItemAmount;

            public bool m_IsIndefinitePeriod;

            /// <summary>
            /// Orders by m_CreatedDate descending, so an ascending sort puts the newest gifts
            /// first. Equal dates return 0 and ties keep no defined order. A null argument returns
            /// 1, so this instance sorts after null.
            /// </summary>
            public int CompareTo(PresentData comparePart)
            {
                if (comparePart == null)
                {
                    return 1;
                }

                if (m_CreatedDate > comparePart.m_CreatedDate)
                {
                    return -1;
                }
                else if (m_CreatedDate < comparePart.m_CreatedDate)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
