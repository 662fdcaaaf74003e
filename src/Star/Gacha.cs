/*
 * Keeps the client's gacha catalogue, the rewards of the last draw, the latest draw log and one
 * box's character lists, each rebuilt from a server reply. Each public Request_ method stores a
 * single caller callback, queues a request through Galvitia.NetworkQueueManager and opens the
 * connecting icon unless told not to. The matching private OnResponse_ handler parses the reply,
 * rebuilds its list on success and then calls the stored callback. The draw requests record the
 * gacha ID and play type so Request_GachaRePlay can repeat them. The current tutorial step changes
 * which gachas are fetched, how a draw is flagged and which characters are kept afterward.
 */
namespace Star {
    public sealed class Gacha {
        /// <summary>
        /// Fields shared by normal and step gachas; OnResponse_GachaGetAll copies them from the
        /// reply's gacha or gachaStep record.
        /// </summary>
        public class GachaDataBase {
            public int m_ID;

            public string m_Name;

            public string m_BannerID;

            public string m_WebViewUrl;

            public System.DateTime m_StartAt;

            public System.DateTime m_EndAt;
        }

        /// <summary>
        /// One normal gacha, holding its costs per play type and the player's play counts, filled
        /// field by field in OnResponse_GachaGetAll.
        /// </summary>
        public class GachaData : GachaDataBase {
            public eGachaType m_Type;

            /// <summary>
            /// Copied from box2Limit in the reply.
            /// </summary>
            public int m_WonLimit;

            /// <summary>
            /// True only when the reply's box2Type is 1; any other value gives false.
            /// </summary>
            public bool m_WonIsReset;

            public int m_Cost_Gem1;

            public int m_Cost_Gem10;

            public int m_Cost_First10;

            public int m_Cost_UnlimitedGem1;

            public int m_Cost_ItemID;

            public int m_Cost_ItemAmount;

            /// <summary>
            /// The play counts come from the list entry itself, not from its nested gacha record as
            /// the costs above do.
            /// </summary>
            public int m_PlayNum_Gem1Total;

            public int m_PlayNum_Gem1Daily;

            public int m_PlayNum_Gem10Total;

            public int m_PlayNum_Gem10Daily;

            public int m_PlayNum_UnlimitedGem1Total;

            public int m_PlayNum_UnlimitedGem1Daily;

            public int m_PlayNum_Item1Total;

            public int m_PlayNum_Item1Daily;
        }

        public class StepGachaData : GachaDataBase {
            /// <summary>
            /// Cost and play count of one step, copied from the entry at the same index in
            /// gachaStep.gachaSteps.
            /// </summary>
            public class StepPerOne {
                public int m_Cost_LimitedGem;

                public int m_Cost_UnlimitedGem;

                public int m_PlayNum;
            }

            /// <summary>
            /// Taken from the reply's step value, but set to 0 when the gacha resets and the value
            /// equals m_StepMax, so a finished resettable gacha reads as starting over; for example
            /// step 3 of 3 with reset 1 becomes 0, while step 2 of 3 stays 2.
            /// </summary>
            public int m_StepCurrent;

            public int m_StepMax;

            /// <summary>
            /// Its length always equals m_StepMax, and entry j describes step j counted from zero.
            /// </summary>
            public StepPerOne[] m_Steps;
        }

        /// <summary>
        /// One reward as reported by the server, a character ID and an item ID with its amount;
        /// used both for the latest draw and for the draw log.
        /// </summary>
        public class Result {
            public int m_CharaID = -1;

            public int m_ItemID = -1;

            public int m_ItemNum;

            public Result(int charaID, int itemID, int itemNum) {
                m_CharaID = charaID;
                m_ItemID = itemID;
                m_ItemNum = itemNum;
            }
        }

        /// <summary>
        /// Returns the live list held by this object; each successful GetAll reply clears and
        /// refills it in place, so a caller keeping the reference sees the new contents.
        /// </summary>
        public System.Collections.Generic.List<GachaData> GetGachaList() {
            return m_GachaList;
        }

        /// <summary>
        /// Linear search by ID that returns the first match, or null when the ID is absent, which
        /// is also the case before any GetAll reply has arrived.
        /// </summary>
        public GachaData GetGachaData(int gachaID) {
            for (int i = 0; i < m_GachaList.Count; i++) {
                if (m_GachaList[i].m_ID == gachaID) {
                    return m_GachaList[i];
                }
            }
            return null;
        }

        public System.Collections.Generic.List<StepGachaData> GetStepGachaList() {
            return m_StepGachaList;
        }

        /// <summary>
        /// Same search over the step gachas; returns null when no step gacha has this ID.
        /// </summary>
        public StepGachaData GetStepGachaData(int gachaID) {
            for (int i = 0; i < m_StepGachaList.Count; i++) {
                if (m_StepGachaList[i].m_ID == gachaID) {
                    return m_StepGachaList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 0 when the list is missing; before the first successful draw the list exists but
        /// is empty, which also gives 0.
        /// </summary>
        public int GetResultNum() {
            return (m_Results != null) ? m_Results.Count : 0;
        }

        /// <summary>
        /// Returns null for a negative or too-large index instead of throwing; with 10 results,
        /// index 10 gives null and index 9 the last result.
        /// </summary>
        public Result GetResultAt(int index) {
            return (m_Results != null && index >= 0 && index < m_Results.Count) ? m_Results[index] : null;
        }

        /// <summary>
        /// Live list, replaced in place by each successful normal or step draw.
        /// </summary>
        public System.Collections.Generic.List<Result> GetResults() {
            return m_Results;
        }

        public System.Collections.Generic.List<Result> GetGachaLog() {
            return m_Log;
        }

        /// <summary>
        /// Live list, sorted by SortComp after each successful box reply.
        /// </summary>
        public System.Collections.Generic.List<int> GetBoxCharaIDs() {
            return m_BoxCharaIDs;
        }

        public System.Collections.Generic.List<int> GetBoxPickupCharaIDs() {
            return m_BoxPickupCharaIDs;
        }

        /// <summary>
        /// Holds one handler at a time: each request assigns it with = and replaces the previous
        /// callback, so if two GetAll requests are in flight both replies report to the later
        /// caller.
        /// </summary>
        private event System.Action<Galvitia.MeigewwwParam, GachaResponseTypes.GetAll> m_OnResponse_GachaGetAll;

        private System.Collections.Generic.List<GachaData> m_GachaList = new System.Collections.Generic.List<GachaData>();

        private System.Collections.Generic.List<StepGachaData> m_StepGachaList = new System.Collections.Generic.List<StepGachaData>();

        /// <summary>
        /// Always returns true; the outcome arrives only through onResponse.
        /// </summary>
        public bool Request_GachaGetAll(System.Action<Galvitia.MeigewwwParam, GachaResponseTypes.GetAll> onResponse, bool isOpenConnectionIcon = true) {
            m_OnResponse_GachaGetAll = onResponse;
            GachaRequestTypes.GetAll param = new GachaRequestTypes.GetAll();
            eTutorialSeq tutoSeq = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq();
            // During this tutorial step the request names gacha ID 1 alone; in every other step
            // gachaIds is left empty.
            if (tutoSeq == eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay) {
                param.gachaIds = 1.ToString();
            } else {
                param.gachaIds = string.Empty;
            }
            // OnResponse_GachaGetAll is given as the reply handler, and it forwards to the stored
            // callback once the lists are rebuilt.
            var wwwParam = GachaRequest.GetAll(param, OnResponse_GachaGetAll);
            Galvitia.NetworkQueueManager.Request(wwwParam);
            if (isOpenConnectionIcon) {
                SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
            }
            return true;
        }

        /// <summary>
        /// Unlike the other handlers, this one calls the callback in every case: with a null param
        /// when parsing fails, and with the parsed reply even when the result code is not SUCCESS,
        /// in which case both lists keep their old contents.
        /// </summary>
        private void OnResponse_GachaGetAll(Galvitia.MeigewwwParam wwwParam) {
            GachaResponseTypes.GetAll param = GachaResponse.GetAll(wwwParam, ResponseCommon.DialogType.None, null);
            if (param == null) {
                Action_Ext.Call(m_OnResponse_GachaGetAll, wwwParam, param);
                return;
            }
            WWWTypes.ResultCode rc = param.GetResult();
            switch (rc) {
                case WWWTypes.ResultCode.SUCCESS: {
                        // Clearing before refilling means a gacha missing from the new reply
                        // disappears; list order follows the reply's gachas array.
                        m_GachaList.Clear();
                        for (int i = 0; i < param.gachas.Length; i++) {
                            GachaData data = new GachaData();
                            WWWTypes.GachaList src = param.gachas[i];
                            data.m_ID = src.gacha.id;
                            data.m_Name = src.gacha.name;
                            data.m_BannerID = src.gacha.bannerId;
                            data.m_Type = (eGachaType)src.gacha.type;
                            data.m_WebViewUrl = src.gacha.webViewUrl;
                            data.m_StartAt = src.gacha.startAt;
                            data.m_EndAt = src.gacha.endAt;
                            data.m_WonLimit = src.gacha.box2Limit;
                            data.m_WonIsReset = src.gacha.box2Type == 1;
                            data.m_Cost_Gem1 = src.gacha.gem1;
                            data.m_Cost_Gem10 = src.gacha.gem10;
                            data.m_Cost_First10 = src.gacha.first10;
                            data.m_Cost_UnlimitedGem1 = src.gacha.unlimitedGem;
                            data.m_Cost_ItemID = src.gacha.itemId;
                            data.m_Cost_ItemAmount = src.gacha.itemAmount;
                            data.m_PlayNum_Gem1Total = src.gem1Total;
                            data.m_PlayNum_Gem1Daily = src.gem1Daily;
                            data.m_PlayNum_Gem10Total = src.gem10Total;
                            data.m_PlayNum_Gem10Daily = src.gem10Daily;
                            data.m_PlayNum_UnlimitedGem1Total = src.uGem1Total;
                            data.m_PlayNum_UnlimitedGem1Daily = src.uGem1Daily;
                            data.m_PlayNum_Item1Total = src.itemTotal;
                            data.m_PlayNum_Item1Daily = src.itemDaily;
                            m_GachaList.Add(data);
                        }
                        // Step gachas are rebuilt the same way, in the order of the reply's
                        // gachaSteps array.
                        m_StepGachaList.Clear();
                        for (int i = 0; i < param.gachaSteps.Length; i++) {
                            StepGachaData data = new StepGachaData();
                            WWWTypes.GachaStepList src = param.gachaSteps[i];
                            data.m_ID = src.gachaStep.id;
                            data.m_Name = src.gachaStep.name;
                            data.m_BannerID = src.gachaStep.bannerId;
                            data.m_WebViewUrl = src.gachaStep.webViewUrl;
                            data.m_StartAt = src.gachaStep.startAt;
                            data.m_EndAt = src.gachaStep.endAt;
                            data.m_StepCurrent = src.step;
                            data.m_StepMax = src.gachaStep.steps;
                            if (src.gachaStep.reset == 1 && data.m_StepCurrent == data.m_StepMax) {
                                data.m_StepCurrent = 0;
                            }
                            // The array is sized from the step count, and each element is read
                            // from gachaSteps at the same index.
                            data.m_Steps = new StepGachaData.StepPerOne[data.m_StepMax];
                            for (int j = 0; j < data.m_StepMax; j++) {
                                WWWTypes.GachaOneStep src_oneStep = src.gachaStep.gachaSteps[j];
                                data.m_Steps[j] = new StepGachaData.StepPerOne();
                                data.m_Steps[j].m_Cost_LimitedGem = src_oneStep.limitedGem;
                                data.m_Steps[j].m_Cost_UnlimitedGem = src_oneStep.unlimitedGem;
                                data.m_Steps[j].m_PlayNum = src_oneStep.count;
                            }
                            m_StepGachaList.Add(data);
                        }
                    }
                    break;
                default: {
                    }
                    break;
            }
            // Reached after the success branch and after any other result code, so the callback
            // sees both.
            Action_Ext.Call(m_OnResponse_GachaGetAll, wwwParam, param);
        }

        /// <summary>
        /// Rewards of the most recent successful draw, normal or step; replaced whole on success
        /// and left as they were on any failure.
        /// </summary>
        private System.Collections.Generic.List<Result> m_Results = new System.Collections.Generic.List<Result>();

        /// <summary>
        /// Rewards from the latest GetLatest reply, rebuilt only on success.
        /// </summary>
        private System.Collections.Generic.List<Result> m_Log = new System.Collections.Generic.List<Result>();

        private System.Collections.Generic.List<int> m_BoxCharaIDs = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Pickup character IDs of the last box requested, sorted like m_BoxCharaIDs.
        /// </summary>
        private System.Collections.Generic.List<int> m_BoxPickupCharaIDs = new System.Collections.Generic.List<int>();

        /// <summary>
        /// -1 until a draw request is made; Request_GachaRePlay sends this value back.
        /// </summary>
        private int m_PlayedGachaID = -1;

        private GachaDefine.ePlayType m_PlayedType = GachaDefine.ePlayType.Gem1;

        private event System.Action<GachaDefine.eReturnGachaPlay, string> m_OnResponse_GachaPlay;

        /// <summary>
        /// The ID and play type are recorded before sending, so a later replay repeats them even if
        /// this request fails. Always returns true and always opens the connecting icon.
        /// </summary>
        public bool Request_GachaPlay(int gachaID, GachaDefine.ePlayType playType, System.Action<GachaDefine.eReturnGachaPlay, string> onResponse) {
            m_OnResponse_GachaPlay = onResponse;
            m_PlayedGachaID = gachaID;
            m_PlayedType = playType;
            GachaRequestTypes.Draw param = new GachaRequestTypes.Draw();
            param.gachaId = gachaID;
            param.drawType = (int)playType;
            param.reDraw = false;
            eTutorialSeq tutoSeq = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq();
            // The two tutorial checks compare against different steps, so at most one applies;
            // reDraw is set only in the decide step, which pairs with the character pruning in
            // OnResponse_GachaPlay.
            if (tutoSeq == eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay) {
                param.stepCode = 4;
            }
            if (tutoSeq == eTutorialSeq.GachaPlayed_NextIsGachaDecide) {
                param.reDraw = true;
            }
            var wwwParam = GachaRequest.Draw(param, OnResponse_GachaPlay);
            Galvitia.NetworkQueueManager.Request(wwwParam);
            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// Outside the decide tutorial step it repeats the last recorded gacha and play type; in
        /// that step it forces gacha 1 with Gem10. With no earlier draw it sends ID -1 with Gem1.
        /// </summary>
        public bool Request_GachaRePlay(System.Action<GachaDefine.eReturnGachaPlay, string> onResponse) {
            eTutorialSeq tutoSeq = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq();
            if (tutoSeq == eTutorialSeq.GachaPlayed_NextIsGachaDecide) {
                m_PlayedGachaID = 1;
                m_PlayedType = GachaDefine.ePlayType.Gem10;
            }
            return Request_GachaPlay(m_PlayedGachaID, m_PlayedType, onResponse);
        }

        /// <summary>
        /// If parsing fails it returns without calling the callback. Known failure codes reach the
        /// callback with a message, and any other code opens a retry error window without calling
        /// it.
        /// </summary>
        private void OnResponse_GachaPlay(Galvitia.MeigewwwParam wwwParam) {
            GachaResponseTypes.Draw param = GachaResponse.Draw(wwwParam, ResponseCommon.DialogType.None, null);
            if (param == null) {
                return;
            }
            WWWTypes.ResultCode rc = param.GetResult();
            switch (rc) {
                case WWWTypes.ResultCode.SUCCESS: {
                        // The results list is rebuilt in the reply's order before the user data is
                        // updated and before the callback runs.
                        m_Results.Clear();
                        for (int i = 0; i < param.gachaResults.Length; i++) {
                            Result tmp = new Result(param.gachaResults[i].characterId, param.gachaResults[i].itemId, param.gachaResults[i].itemAmount);
                            m_Results.Add(tmp);
                        }
                        // The reply's player, item, character and named-type sections are written
                        // into the user data manager here, so callers see updated balances and
                        // collections when the callback fires.
                        UserDataManager udm = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
                        APIUtility.wwwToUserData(param.player, udm.UserData);
                        APIUtility.wwwToUserData(param.itemSummary, udm.UserItemDatas);
                        APIUtility.wwwToUserData(param.managedCharacters, udm.UserCharaDatas);
                        APIUtility.wwwToUserData(param.managedNamedTypes, udm.UserNamedDatas);
                        // The tutorial step is read only after the characters are merged, because
                        // the pruning below works on the merged list.
                        eTutorialSeq tutoSeq = SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.GetTutoarialSeq();
                        // A redraw's reply holds every character, without the replaced draw's.
                        if (tutoSeq == eTutorialSeq.GachaPlayed_NextIsGachaDecide) {
                            // Keeps only local characters whose MngID appears in the reply's
                            // managedCharacters; with reply IDs 1, 2 and 3 and local IDs 1, 2, 3
                            // and 9, character 9 is removed.
                            udm.UserCharaDatas.RemoveAll(c => !System.Array.Exists(param.managedCharacters, m => m.managedCharacterId == c.MngID));
                        }
                        // The tutorial advances before the callback, so the callback already sees
                        // the next step.
                        if (tutoSeq == eTutorialSeq.ADVGachaPrevPlayed_NextIsGachaPlay) {
                            SingletonMonoBehaviour<GameSystem>.Inst.TutorialMng.ApplyNextTutorialSeq();
                        }
                        Action_Ext.Call(m_OnResponse_GachaPlay, GachaDefine.eReturnGachaPlay.Success, null);
                    }
                    break;
                // Each known limit or shortage code maps to the matching eReturnGachaPlay value
                // together with rc's message text.
                case WWWTypes.ResultCode.GACHA_DRAW_LIMIT: {
                        Action_Ext.Call(m_OnResponse_GachaPlay, GachaDefine.eReturnGachaPlay.GachaDrawLimit, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.GACHA_OUT_OF_PERIOD: {
                        Action_Ext.Call(m_OnResponse_GachaPlay, GachaDefine.eReturnGachaPlay.GachaOutOfPeriod, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.UNLIMITED_GEM_IS_SHORT: {
                        Action_Ext.Call(m_OnResponse_GachaPlay, GachaDefine.eReturnGachaPlay.UnlimitedGemIsShort, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.GEM_IS_SHORT: {
                        Action_Ext.Call(m_OnResponse_GachaPlay, GachaDefine.eReturnGachaPlay.GemIsShort, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.ITEM_IS_SHORT: {
                        Action_Ext.Call(m_OnResponse_GachaPlay, GachaDefine.eReturnGachaPlay.ItemIsShort, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.GACHA_STEP_DRAW_LIMIT: {
                        Action_Ext.Call(m_OnResponse_GachaPlay, GachaDefine.eReturnGachaPlay.GachaStepDrawLimit, rc.ToMessageString());
                    }
                    break;
                // Unlisted codes never reach the callback; APIUtility.ShowErrorWindowRetry
                // receives the original wwwParam and the message.
                default: {
                        APIUtility.ShowErrorWindowRetry(wwwParam, rc.ToMessageString());
                    }
                    break;
            }
        }

        private event System.Action<GachaDefine.eReturnGachaPlay, string> m_OnResponse_StepGachaPlay;

        /// <summary>
        /// Records the ID with play type Gem1, so a later Request_GachaRePlay sends a normal Gem1
        /// draw for this ID, not a step draw.
        /// </summary>
        public bool Request_StepGachaPlay(int gachaID, System.Action<GachaDefine.eReturnGachaPlay, string> onResponse) {
            m_OnResponse_StepGachaPlay = onResponse;
            m_PlayedGachaID = gachaID;
            m_PlayedType = GachaDefine.ePlayType.Gem1;
            var wwwParam = GachaRequest.Stepdraw(new GachaRequestTypes.Stepdraw() {
                gachaId = gachaID
            }, OnResponse_StepGachaPlay);
            Galvitia.NetworkQueueManager.Request(wwwParam);
            SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
            return true;
        }

        /// <summary>
        /// Same flow as OnResponse_GachaPlay without the tutorial handling; m_StepGachaList is not
        /// touched here, so its step values stay as of the last GetAll reply.
        /// </summary>
        private void OnResponse_StepGachaPlay(Galvitia.MeigewwwParam wwwParam) {
            GachaResponseTypes.Stepdraw param = GachaResponse.Stepdraw(wwwParam, ResponseCommon.DialogType.None, null);
            if (param == null) {
                return;
            }
            WWWTypes.ResultCode rc = param.GetResult();
            switch (rc) {
                case WWWTypes.ResultCode.SUCCESS: {
                        m_Results.Clear();
                        for (int i = 0; i < param.gachaResults.Length; i++) {
                            Result tmp = new Result(param.gachaResults[i].characterId, param.gachaResults[i].itemId, param.gachaResults[i].itemAmount);
                            m_Results.Add(tmp);
                        }
                        UserDataManager udm = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
                        APIUtility.wwwToUserData(param.player, udm.UserData);
                        APIUtility.wwwToUserData(param.itemSummary, udm.UserItemDatas);
                        APIUtility.wwwToUserData(param.managedCharacters, udm.UserCharaDatas);
                        APIUtility.wwwToUserData(param.managedNamedTypes, udm.UserNamedDatas);
                        Action_Ext.Call(m_OnResponse_StepGachaPlay, GachaDefine.eReturnGachaPlay.Success, null);
                    }
                    break;
                case WWWTypes.ResultCode.GACHA_DRAW_LIMIT: {
                        Action_Ext.Call(m_OnResponse_StepGachaPlay, GachaDefine.eReturnGachaPlay.GachaDrawLimit, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.GACHA_OUT_OF_PERIOD: {
                        Action_Ext.Call(m_OnResponse_StepGachaPlay, GachaDefine.eReturnGachaPlay.GachaOutOfPeriod, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.UNLIMITED_GEM_IS_SHORT: {
                        Action_Ext.Call(m_OnResponse_StepGachaPlay, GachaDefine.eReturnGachaPlay.UnlimitedGemIsShort, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.GEM_IS_SHORT: {
                        Action_Ext.Call(m_OnResponse_StepGachaPlay, GachaDefine.eReturnGachaPlay.GemIsShort, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.ITEM_IS_SHORT: {
                        Action_Ext.Call(m_OnResponse_StepGachaPlay, GachaDefine.eReturnGachaPlay.ItemIsShort, rc.ToMessageString());
                    }
                    break;
                case WWWTypes.ResultCode.GACHA_STEP_DRAW_LIMIT: {
                        Action_Ext.Call(m_OnResponse_StepGachaPlay, GachaDefine.eReturnGachaPlay.GachaStepDrawLimit, rc.ToMessageString());
                    }
                    break;
                default: {
                        APIUtility.ShowErrorWindowRetry(wwwParam, rc.ToMessageString());
                    }
                    break;
            }
        }

        private event System.Action m_OnResponse_GachaLogGetLatest;

        /// <summary>
        /// Always returns true; the callback takes no arguments and fires only on success.
        /// </summary>
        public bool Request_GachaLogGetLatest(System.Action onResponse, bool isOpenConnectionIcon = true) {
            m_OnResponse_GachaLogGetLatest = onResponse;
            GachaLogRequestTypes.GetLatest param = new GachaLogRequestTypes.GetLatest();
            var wwwParam = GachaLogRequest.GetLatest(param, OnResponse_GachaLogGetLatest);
            Galvitia.NetworkQueueManager.Request(wwwParam);
            if (isOpenConnectionIcon) {
                SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
            }
            return true;
        }

        /// <summary>
        /// A null parse returns silently. On failure the retry window gets rc.ToString(), the enum
        /// name, rather than the ToMessageString text the draw handlers use.
        /// </summary>
        private void OnResponse_GachaLogGetLatest(Galvitia.MeigewwwParam wwwParam) {
            GachaLogResponseTypes.GetLatest param = GachaLogResponse.GetLatest(wwwParam, ResponseCommon.DialogType.None, null);
            if (param == null) {
                return;
            }
            WWWTypes.ResultCode rc = param.GetResult();
            switch (rc) {
                case WWWTypes.ResultCode.SUCCESS: {
                        // The log is replaced whole, in the reply's order.
                        m_Log.Clear();
                        for (int i = 0; i < param.gachaResults.Length; i++) {
                            Result tmp = new Result(param.gachaResults[i].characterId, param.gachaResults[i].itemId, param.gachaResults[i].itemAmount);
                            m_Log.Add(tmp);
                        }
                        Action_Ext.Call(m_OnResponse_GachaLogGetLatest);
                    }
                    break;
                default: {
                        APIUtility.ShowErrorWindowRetry(wwwParam, rc.ToString());
                    }
                    break;
            }
        }

        private event System.Action m_OnResponse_GachaBox;

        /// <summary>
        /// Results land in m_BoxCharaIDs and m_BoxPickupCharaIDs; the callback takes no arguments
        /// and fires only on success.
        /// </summary>
        public bool Request_GachaBox(int gachaID, System.Action onResponse, bool isOpenConnectionIcon = true) {
            m_OnResponse_GachaBox = onResponse;
            var wwwParam = GachaRequest.GetBox(new GachaRequestTypes.GetBox() {
                gachaId = gachaID
            }, OnResponse_GachaBox);
            Galvitia.NetworkQueueManager.Request(wwwParam);
            if (isOpenConnectionIcon) {
                SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
            }
            return true;
        }

        /// <summary>
        /// A null parse returns silently; on failure the lists keep their old contents and a retry
        /// window opens.
        /// </summary>
        private void OnResponse_GachaBox(Galvitia.MeigewwwParam wwwParam) {
            GachaResponseTypes.GetBox param = GachaResponse.GetBox(wwwParam, ResponseCommon.DialogType.None, null);
            if (param == null) {
                return;
            }
            WWWTypes.ResultCode rc = param.GetResult();
            switch (rc) {
                case WWWTypes.ResultCode.SUCCESS: {
                        m_BoxCharaIDs.Clear();
                        // Either array may be null, and a null array leaves its list empty rather
                        // than throwing.
                        if (param.characters != null) {
                            for (int i = 0; i < param.characters.Length; i++) {
                                m_BoxCharaIDs.Add(param.characters[i]);
                            }
                        }
                        m_BoxPickupCharaIDs.Clear();
                        if (param.pickups != null) {
                            for (int i = 0; i < param.pickups.Length; i++) {
                                m_BoxPickupCharaIDs.Add(param.pickups[i]);
                            }
                        }
                        // Both lists are sorted only after they are fully filled, each with the
                        // same rarity-then-ID order.
                        m_BoxCharaIDs.Sort(SortComp);
                        m_BoxPickupCharaIDs.Sort(SortComp);
                        Action_Ext.Call(m_OnResponse_GachaBox);
                    }
                    break;
                default: {
                        APIUtility.ShowErrorWindowRetry(wwwParam, rc.ToString());
                    }
                    break;
            }
        }

        /// <summary>
        /// Orders by m_Rare descending, then by character ID ascending, looking up both IDs in
        /// CharaListDB on every comparison; for example (ID 20, rare 5), (ID 10, rare 5), (ID 5,
        /// rare 3) sort to 10, 20, 5. It returns 0 only when both IDs are equal.
        /// </summary>
        private static int SortComp(int x, int y) {
            CharacterListDB_Param x_param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(x);
            CharacterListDB_Param y_param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(y);
            if (x_param.m_Rare > y_param.m_Rare) {
                return -1;
            } else if (x_param.m_Rare < y_param.m_Rare) {
                return 1;
            }
            if (x < y) {
                return -1;
            } else if (x > y) {
                return 1;
            }
            return 0;
        }
    }
}
