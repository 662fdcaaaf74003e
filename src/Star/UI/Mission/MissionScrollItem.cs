/*
 * Fills one row of a mission scroll list from its IMissionUIData and keeps the row's completion
 * visuals in step with the mission state. ApplyData casts the row's data to MissionScrollItemData
 * and passes its UI data to SetUIData. SetUIData sets the category, manage ID, completion state,
 * target text and reward label. SetComplete chooses which of the named child objects Rate,
 * PreComp, Comp and GetReady are shown, and creates a BlinkUIImage that Update advances each frame
 * while a reward is waiting. Pressing the complete button switches the row to the completed look
 * and asks the owning list to complete the mission by its manage ID.
 */
using Star.UI.Mission;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Mission
{
    public class MissionScrollItem : ScrollItemIcon
    {
        /// <summary>
        /// Last state passed to SetComplete; the complete button's input and the visible child
        /// objects follow it.
        /// </summary>
        private eMissionState m_State;
        private eMissionCategory m_Category;

        [SerializeField]
        private CustomButton m_CompleteButton;
        [SerializeField]
        private Text m_TargetTextObj;
        [SerializeField]
        private Text m_RewardTextObj;
        [SerializeField]
        private Text m_RateValueTextObj;
        /// <summary>
        /// Stays -1 until SetUIData assigns the mission's manage ID; this is the ID sent to
        /// CompleteMission on click.
        /// </summary>
        private long m_MissionManageID = -1;

        /// <summary>
        /// Non-null only while the state is PreComp or PreView; Update skips the blink while it is
        /// null.
        /// </summary>
        private BlinkUIImage m_Blink = null;
        /// <summary>
        /// Fades an image in and out on a two-second cycle.
        /// </summary>
        public class BlinkUIImage
        {
            public Image m_Image;
            public float m_Time;
            public void SetGameObject(GameObject pobj)
            {
                // Takes the first Image found on the object or its children; if there is none,
                // UpdateFunc does nothing.
                m_Image = pobj.GetComponentInChildren<Image>();
            }
            public void UpdateFunc()
            {
                if (m_Image != null)
                {
                    m_Time += Time.deltaTime;
                    // Wraps the timer into the 0 to 2 second range, and subtracting instead of
                    // resetting keeps the leftover, e.g. 2.1 becomes 0.1.
                    if (m_Time >= 2.0f) m_Time -= 2.0f;

                    // One full sine period spans the two seconds, and alpha = 0.5 + 0.5 × sin maps
                    // it to 0..1, e.g. t = 0.5 gives alpha 1, t = 1.5 gives 0 and t = 0 gives 0.5.
                    float scolor = Mathf.Sin(m_Time * Mathf.PI);
                    Color scol = Color.white;
                    scol.a = scolor * 0.5f + 0.5f;
                    m_Image.color = scol;
                }
            }
        }
        public eMissionCategory GetCategory() { return m_Category; }


        /// <summary>
        /// データ設定のあとに呼ばれたい場合はoverrideして継承先で記述してください
        /// </summary>
        protected override void ApplyData()
        {
            base.ApplyData();
            // This is a hard cast, so data of any other type throws InvalidCastException here.
            MissionScrollItemData sdata = (MissionScrollItemData)m_Data;

            SetUIData(sdata.m_UIData);
        }
        /// <summary>
        /// 比較するデータに値を設定
        /// </summary>
        /// <param name="uiData"></param>
        public virtual void SetUIData(IMissionUIData uiData)
        {
            // Subclasses such as MissionScrollItemMission call this first and then fill their own
            // widgets from the same data.
            m_Category = uiData.m_Type;
            SetID(uiData.m_ManageID);
            SetComplete(uiData.m_Rate, uiData.m_RateMax,uiData.m_State);
            SetTarget(uiData.m_TargetMessage);
            SetReward(uiData.m_RewardType, uiData.m_RewardID);
        }
        private void SetID(long fmanageid)
        {
            m_MissionManageID = fmanageid;
        }

        /// <summary>
        /// The rate values are used only for the progress text; the state decides both the button's
        /// input and which children are shown.
        /// </summary>
        private void SetComplete(int rateValue, int rateMax,eMissionState fstate)
        {
            m_State = fstate;
            // Non and Comp lock the button, and PreComp and PreView unlock it; any other value
            // leaves its input as it was.
            switch (m_State)
            {
                case eMissionState.Non:
                case eMissionState.Comp:
                    if(m_CompleteButton)m_CompleteButton.IsEnableInput = false;
                    break;
                case eMissionState.PreComp:
                case eMissionState.PreView:
                    if (m_CompleteButton) m_CompleteButton.IsEnableInput = true;
                    break;
            }

            // Children are looked up by these names on every call, so the row prefab must contain
            // all four.
            var pNon = UIUtility.FindHrcTransform(this.transform, "Rate");
            var pPreComp = UIUtility.FindHrcTransform(this.transform, "PreComp");
            var pComp = UIUtility.FindHrcTransform(this.transform, "Comp");
            var pGetReady = UIUtility.FindHrcTransform(this.transform, "GetReady");

            // Unlike the button switch above, an unlisted state falls to the default and shows the
            // plain progress view.
            switch(m_State)
            {
                case eMissionState.Non:
                default:
                    pNon.gameObject.SetActive(true);
                    pGetReady.gameObject.SetActive(false);
                    pComp.gameObject.SetActive(false);
                    pPreComp.gameObject.SetActive(false);
                    m_Blink = null;
                    break;
                case eMissionState.PreComp:
                case eMissionState.PreView:
                    pNon.gameObject.SetActive(false);
                    pPreComp.gameObject.SetActive(true);
                    pGetReady.gameObject.SetActive(true);
                    pComp.gameObject.SetActive(false);
                    // A new blinker is created on every call, so the fade restarts from time zero
                    // whenever the state is applied again.
                    m_Blink = new BlinkUIImage();
                    m_Blink.SetGameObject(pGetReady.gameObject);
                    break;
                case eMissionState.Comp:
                    pNon.gameObject.SetActive(false);
                    pPreComp.gameObject.SetActive(true);
                    pGetReady.gameObject.SetActive(false);
                    pComp.gameObject.SetActive(true);
                    m_Blink = null;
                    break;
            }
            
            
            if(m_RateValueTextObj)
            {
                // The common text is a format string that takes the current value and then the
                // maximum.
                m_RateValueTextObj.text = string.Format(
                    GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionSegMsgHaveFix),
                    rateValue,rateMax);
            }
        }

        private void SetTarget(string targetText)
        {
            if(m_TargetTextObj)
            {
                m_TargetTextObj.text = targetText;
            }
        }
        
        private void SetReward(eMissionRewardCategory rewardType,int rewardID)
        {
            // Only the five listed categories change the label; any other value leaves the
            // previous text in place.
            switch (rewardType)
            {
                case eMissionRewardCategory.Non:
                    m_RewardTextObj.text = "non";
                    break;
                case eMissionRewardCategory.Money:
                    m_RewardTextObj.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonType_Gold);
                    break;
                case eMissionRewardCategory.Gem:
                    m_RewardTextObj.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonType_Gem);
                    break;
                case eMissionRewardCategory.Item:
                    // Item rewards show the item's name looked up by rewardID; the other
                    // categories ignore rewardID.
                    ItemListDB_Param pitem = GameSystem.Inst.DbMng.ItemListDB.GetParam(rewardID);
                    m_RewardTextObj.text = pitem.m_Name;
                    break;
                case eMissionRewardCategory.KRRPoint:
                    m_RewardTextObj.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonType_Dorrivik);
                    break;
            }
        }


        public void OnClickCompleteButtonCallBack()
        {
            MissionScrollItemData sdata = m_Data as MissionScrollItemData;
            // Shows the completed look at once, reusing the stored rate values, before the list is
            // told to complete the mission.
            SetComplete(sdata.m_UIData.m_Rate,sdata.m_UIData.m_RateMax,eMissionState.Comp); 


            // m_MissionManageID comes from the last SetUIData call.
            sdata.m_RootList.CompleteMission(m_MissionManageID);

            UIUtility.PlayVoiceScheduleChara(eSoundVoiceListDB.voice_013);
        }


        protected void SetChara(CharaIcon pcharicon, Text pcharaname, long charaMngID)
        {
            // -1 stands for no character, and the first entry of the user's character data is
            // shown instead.
            if (charaMngID == -1)
            {
                //主人公にするか無だったトキに表示する
                charaMngID = GameSystem.Inst.UserDataMng.UserCharaDatas[0].MngID;
            }


            // The manage ID is resolved to a character ID, which drives both the icon and the name
            // taken from CharaListDB.
            int scharaid = GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID).Param.CharaID;
            pcharicon.Apply(scharaid);
            pcharaname.text = GameSystem.Inst.DbMng.CharaListDB.GetParam(scharaid).m_Name;
        }
        /// <summary>
        /// Unlike SetChara, this takes the character ID directly and leaves the name text
        /// untouched.
        /// </summary>
        protected void SetCharaIcon(CharaIcon pcharicon, Text pcharaname, int charaID)
        {
            pcharicon.Apply(charaID);
        }

        //100ns
        private void GetTimeTickToTimes(out int fhour, out int fminute, out int fsec, long ftimes)
        {
            // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds.
            ftimes /= 10000000;
            fhour = (int)(ftimes / 3600);
            fminute = (int)(ftimes / 60);
            fsec = (int)ftimes;
        }
        protected void SetItemTime(Text ptarget, System.DateTime fsettime,bool fdebugs)
        {

            int shour, sminute, ssec;
            long sDebugTime = 0;
            // fdebugs picks the reference clock: ScheduleTimeUtil's managed universal time when
            // true, the server time otherwise.
            if (fdebugs == true)
            {
                sDebugTime = ScheduleTimeUtil.GetManageUniversalTime().Ticks;
            }
            else
            {
                sDebugTime = GameSystem.Inst.ServerTime.Ticks;
            }

            // The remaining time is shown in the largest nonzero unit, hours first, then minutes,
            // then seconds, e.g. 5,400 s left gives an hour count of 1 and 90 s gives a minute
            // count of 1; a deadline at or before the reference time shows the expired text.
            if (fsettime.Ticks > sDebugTime)
            {
                //まだ達してない
                GetTimeTickToTimes(out shour, out sminute, out ssec, fsettime.Ticks - sDebugTime);
                if (shour != 0)
                {
                    ptarget.text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionLimitTimeHour), shour);
                }
                else
                if (sminute != 0)
                {
                    ptarget.text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionLimitTimeMinute), sminute);
                }
                else
                {
                    ptarget.text = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionLimitTimeSec), ssec);
                }
            }
            else
            {
                //きえる
                ptarget.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.MissionLimitTimeOver);
            }

        }

       private void Update()
       {
            // The blink runs only while a reward is waiting to be claimed.
            if (m_Blink!=null)
            {
                m_Blink.UpdateFunc();
            }
       }
    }


}
