/*
 * Holds the mission popup base class, a player-info popup whose buttons all close it, and
 * MissionScroll, which keeps one mission category's list for a scroll view. SetupBoard reads the
 * category from MissionManager, orders it pre-complete, then open, then complete, fills the scroll
 * with rows pointing back to this MissionScroll, and shows the pre-complete count on a badge.
 * CheckAllComplete and CompleteMission report completions and adjust the counters step by step,
 * while ListRefresh merges a fresh read and recounts them. The two info methods write progress and
 * remaining-time texts found by name under the GameObjects given to SetupBoard, so SetupBoard
 * comes first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Mission
{
    /// <summary>
    /// ミッションポップアップウィンドウ.
    /// </summary>
    public class MissionPopUpWindow : UIGroup
    {
        /// <summary>
        /// コールバック.
        /// </summary>
        protected CallbackSelectResult m_CallbackResult;
    }

    /// <summary>
    /// プレイヤー情報ウィンドウ.
    /// </summary>
    public class MissionPopUpPlayerInfomation : MissionPopUpWindow
    {
        /// <summary>
        /// 閉じる.
        /// </summary>
        public void OnCloseButtonCallBack()
        {
            Close();
        }

        /// <summary>
        /// 採用ボタン押下時.
        /// </summary>
        public void OnAdoptButtonCallBack()
        {
            // Adopt, no-adopt and close all only close this popup.
            Close();
        }

        /// <summary>
        /// 不採用ボタン押下時.
        /// </summary>
        public void OnNoAdoptButtonCallBack()
        {
            Close();
        }
    }

    /// <summary>
    /// スクロールリスト.
    /// </summary>
    public class MissionScroll
    {
        //table listに乗ってるもの
        private List<IMissionUIData> m_ListUp;

        /// <summary>
        /// Set by SetupBoard; RefreshList and ListRefresh add rows to it later.
        /// </summary>
        private ScrollViewBase m_Scroll;

        //limit
        private GameObject m_ListInfo;
        private GameObject m_LimitInfo;

        private DateTime m_LimitTime;

        /// <summary>
        /// m_CompNum counts Comp entries and m_PreCompNum counts PreComp plus PreView entries; the
        /// badge always shows m_PreCompNum.
        /// </summary>
        private int m_CompNum;
        private int m_PreCompNum;

        private eMissionCategory m_Category;

        private Badge m_Badge;

        public int GetAllListNum()
        {
            return m_ListUp.Count;
        }

        public int GetCompListNum()
        {
            return m_CompNum;
        }
        public int GetPreCompNum()
        {
            return m_PreCompNum;
        }

        public DateTime GetLimitTime()
        {
            return m_LimitTime;
        }

        public void SetupBoard(ScrollViewBase pscroll,eMissionCategory category,GameObject plistinfo,GameObject plimitinfo,Badge badge)
        {
            MissionUIDataPack pUacore = MissionManager.Inst.GetCategoryToMissionUIData(category);

            m_ListUp = new List<IMissionUIData>();
            m_ListInfo = plistinfo;
            m_LimitInfo = plimitinfo;

            m_Scroll = pscroll;
            m_Category = category;

            // The limit time comes from the first entry only. With an empty table m_LimitTime
            // keeps its previous value, which is DateTime's default on a new instance.
            if (pUacore.m_Table.Length != 0)
            {
                m_LimitTime = pUacore.m_Table[0].m_LimitTime;
            }

            //事前呼び出しを先にリストへ
            for (int i = 0; i < pUacore.GetListNum(); i++)
            {
                // Three passes build the order: PreComp and PreView, then Non, then Comp, each
                // pass keeping table order. For example, states [Comp, Non, PreView] become
                // [PreView, Non, Comp], with one pre-complete and one complete entry. Entries in
                // any other state are left out.
                if (pUacore.m_Table[i].m_State == eMissionState.PreComp || pUacore.m_Table[i].m_State == eMissionState.PreView)
                {
                    m_ListUp.Add( pUacore.m_Table[i]);
                    m_PreCompNum++;
                }
            }

            //次に事前以外
            for (int i = 0; i < pUacore.GetListNum(); i++)
            {
                if (pUacore.m_Table[i].m_State == eMissionState.Non)
                {
                    m_ListUp.Add(pUacore.m_Table[i]);
                }
            }

            //終了
            for (int i = 0; i < pUacore.GetListNum(); i++)
            {
                if (pUacore.m_Table[i].m_State == eMissionState.Comp)
                {
                    m_ListUp.Add(pUacore.m_Table[i]);
                    m_CompNum++;
                }
            }

            // Existing rows are removed first so the scroll matches m_ListUp; each row keeps a
            // reference to this list in m_RootList.
            pscroll.RemoveAll();

            for (int i = 0; i < m_ListUp.Count; i++)
            {
                MissionScrollItemData data = new MissionScrollItemData();
                data.m_UIData = m_ListUp[i];
                data.m_RootList = this;

                pscroll.AddItem(data);
            }

            // The badge is stored here, and every later method that changes the counters applies
            // the new count to it.
            m_Badge = badge;
            m_Badge.Apply(GetPreCompNum());
        }

        public void ReleaseUp()
        {
        }

        //事前消化すべて完了
        public int CheckAllComplete()
        {
            //m_ListUpにあるものを完了させる
            int fvalue = 0;

            for (int i = 0; i < m_ListUp.Count; i++)
            {
                // Each pending entry is reported to MissionManager and set to Comp in place, so
                // the list order stays the same. With three pending entries this returns 3 and
                // moves 3 from m_PreCompNum to m_CompNum. The scroll rows and the footer text are
                // not rebuilt here.
                if (m_ListUp[i].m_State == eMissionState.PreComp || m_ListUp[i].m_State == eMissionState.PreView)
                {
                    //事後のために整理
                    MissionManager.CompleteMission(m_ListUp[i].m_ManageID);
                    m_ListUp[i].m_State = eMissionState.Comp;
                    m_PreCompNum--;
                    m_CompNum++;

                    fvalue++;
                }
            }
            m_Badge.Apply(GetPreCompNum());

            return fvalue;
        }

        //事前消化単体
        public void CompleteMission(long fmanageid)
        {
            // The manager is told first. Then only the first entry with that id is marked Comp,
            // and the counters move by one whether or not an entry matched. The footer text is
            // updated at the end.
            MissionManager.CompleteMission(fmanageid);
            for (int i = 0; i < m_ListUp.Count; i++)
            {
                if (m_ListUp[i].m_ManageID == fmanageid)
                {
                    m_ListUp[i].m_State = eMissionState.Comp;
                    break;
                }
            }
            m_PreCompNum--;
            m_CompNum++;
            m_Badge.Apply(GetPreCompNum());

            SetUMissionListInfo();
        }



        /// <summary>
        /// 同手順でリストをクリア.
        /// </summary>
        public void RefreshList()
        {
            // Rebuilds the rows from m_ListUp as it stands, without re-sorting, so an entry
            // completed in place keeps its position.
            m_Scroll.RemoveAll();

            for (int i = 0; i < m_ListUp.Count; i++)
            {
                MissionScrollItemData data = new MissionScrollItemData();
                data.m_UIData = m_ListUp[i];
                data.m_RootList = this;

                m_Scroll.AddItem(data);
            }
        }

        /// <summary>
        /// 新規ミッション追加
        /// 対象のミッションリストをさしてくる
        /// </summary>
        public void ListRefresh(bool factivemenu)
        {
            // Existing entries get their new state. Unseen missions are added at the end of the
            // list and the scroll. m_CompNum and m_PreCompNum are then recounted from the list.
            MissionUIDataPack pUacore = MissionManager.Inst.GetCategoryToMissionUIData(m_Category);

            // Matching is by m_ManageID with a linear scan of m_ListUp, so n missions checked
            // against a list of m entries cost up to n×m comparisons. Entries that no longer
            // appear in the pack stay in the list with their last state.
            for (int i = 0; i < pUacore.GetListNum(); i++)
            {
                int num;
                bool flag = false;

                for (num = 0; num < m_ListUp.Count; num++)
                {
                    if (m_ListUp[num].m_ManageID == pUacore.m_Table[i].m_ManageID)
                    {
                        m_ListUp[num].m_State = pUacore.m_Table[i].m_State;
                        flag = true;
                        break;
                    }
                }

                if (flag == false)
                {
                    m_ListUp.Add(pUacore.m_Table[i]);

                    MissionScrollItemData data = new MissionScrollItemData();
                    data.m_UIData = pUacore.m_Table[i];
                    data.m_RootList = this;

                    m_Scroll.AddItem(data);
                }
            }

            // For example, states [PreView, Comp, Non, Comp] give m_PreCompNum 1 and m_CompNum 2;
            // a Non entry counts toward neither.
            m_CompNum = 0;
            m_PreCompNum = 0;
            for (int i = 0; i < m_ListUp.Count; i++)
            {
                if (m_ListUp[i].m_State == eMissionState.PreComp || m_ListUp[i].m_State == eMissionState.PreView)
                {
                    m_PreCompNum++;
                }
                else if (m_ListUp[i].m_State == eMissionState.Comp)
                {
                    m_CompNum++;
                }
            }
            // The badge is updated on every call, but the footer only when factivemenu is true.
            m_Badge.Apply(GetPreCompNum());

            //フッター情報の方も上書きしておいて
            if (factivemenu)
            {
                //フッターの情報を再度上書き
                SetUMissionListInfo();
            }
        }

        //数値表示
        public void SetUMissionListInfo()
        {
            //進捗
            //現在値理　＼　総数
            Text TxtTimeUp = UIUtility.FindHrcObject(m_ListInfo.transform, "ListUp", typeof(Text)) as Text;
            
            if (TxtTimeUp != null)
            {
                // Fills the progress text with the completed count and the total; for 2 complete
                // out of 5, the format receives 2 and 5. If no Text named ListUp is found, nothing
                // changes.
                TxtTimeUp.text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionSegMsgHaveFix), GetCompListNum(), GetAllListNum());
            }
        }

        //制限時間
        public void SetUMissionLimitInfo()
        {
            Text TxtTimeUp = UIUtility.FindHrcObject(m_LimitInfo.transform, "TimeUp", typeof(Text)) as Text;

            // If no Text named TimeUp exists, the visibility of m_LimitInfo is not changed either.
            if (TxtTimeUp != null)
            {
                // Day and Week always show the limit, Unlock always hides it, and Event shows it
                // only when the list has entries. Any other category leaves the display untouched.
                switch (m_Category)
                {
                    case eMissionCategory.Day:
                    case eMissionCategory.Week:
                        //基本は期限あり
                        m_LimitInfo.SetActive(true);
                        SetItemTime(TxtTimeUp, m_LimitTime, false);
                        break;
                    case eMissionCategory.Unlock:
                        //開放はなし
                        m_LimitInfo.SetActive(false);
                        break;
                    case eMissionCategory.Event:
                        if (GetAllListNum() == 0)
                        {
                            m_LimitInfo.SetActive(false);
                        }
                        else
                        {
                            //いるときだけ
                            m_LimitInfo.SetActive(true);
                            SetItemTime(TxtTimeUp, m_LimitTime, false);
                        }
                        break;
                }

            }
        }

        //日数表示ではなくするときとか
        private void GetTimeTickToTimes(
            out int fday,
            out int fhour,
            out int fminute,
            out int fsec,
            long ftimes)
        {
            // Ticks are 100 ns, so dividing by 10,000,000 gives seconds. For example,
            // 900,610,000,000 ticks is 90,061 s, which splits into 1 day, 1 hour, 1 minute and 1
            // second.
            ftimes /= 10000000;
            fday = (int)(ftimes / 86400);
            ftimes %= 86400;
            fhour = (int)(ftimes / 3600);
            ftimes %= 3600;
            fminute = (int)(ftimes / 60);
            fsec = (int)(ftimes % 60);
        }

        /// <summary>
        /// 制限時間表示するよ
        /// </summary>
        protected void SetItemTime(Text ptarget,System.DateTime fsettime,bool fdebugs)
        {
            System.Int64 fgettime = 0;

            // fdebugs picks the clock: true uses ScheduleTimeUtil's managed universal time, and
            // false uses GameSystem's server time. Both callers in this class pass false.
            if (fdebugs)
            {
                fgettime = ScheduleTimeUtil.GetManageUniversalTime().Ticks;
            }
            else
            {
                fgettime = SingletonMonoBehaviour<GameSystem>.Inst.ServerTime.Ticks;
            }

            // Only a limit strictly later than now shows the remaining span; a limit equal to or
            // before now shows the time-over text.
            if (fsettime.Ticks > fgettime)
            {
                ptarget.text = UIUtility.GetMissionLimitSpanString(fsettime - new System.DateTime(fgettime));
            }
            else
            {
                ptarget.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionLimitTimeOver);
            }
        }

    }
}
