/*
 * Shows one room's members as rows on a 24-hour timeline and lets the player pick a member to
 * replace. Setup builds the hour labels and wires the member slots and the chara list.
 * Open(roomIdx, ids) copies the IDs into a fixed ten-entry array, takes over the back button, and
 * calls Open(), which fills each row from that array through Apply. Clicking a slot stores a
 * global member index and closes this window; OnFinishFinalize then opens the chara list, whose
 * end callback writes the choice back and reopens the window. A member index of -1 marks a real
 * close, and only then does Close restore the background, back button and scene info.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Star.UI.CharaList;
using Star.UI.Global;
using Star.UI.BackGround;

namespace Star.UI.Schedule
{
    public class ScheduleWindow : UIGroup
	{
		//================================================================================
		// 定数
        //================================================================================
        private enum eStep
        {
            /// <summary>
            /// Schedule is the normal view. CharaList is set while the chara list is open, and
            /// Update returns to Schedule with input enabled once that list has finished playing
            /// out.
            /// </summary>
            Schedule,
            CharaList,
        }

        //================================================================================
        // メンバ変数
        //================================================================================
        private eStep m_Step;

        [SerializeField] private CustomButton m_SubRoomButton;

        /// <summary>
        /// One cloner per member slot. Setup fills m_ScheduleCharas from them in the same order, so
        /// slot i of the room uses m_ScheduleCharas[i] and the row m_Scrolls[i].
        /// </summary>
        [SerializeField] private PrefabCloner[] m_CharaCloners;
        private ScheduleChara[] m_ScheduleCharas;

        /// <summary>
        /// Width of one hour on the timeline in layout units. Content width is 24 times this, and
        /// schedule minutes are converted with it, so 100 gives a 2400-wide day and a 150-wide bar
        /// for 90 minutes.
        /// </summary>
        [SerializeField] private float m_LengthHour;

        /// <summary>
        /// Rows follow m_HndleScroll, the scroll the player drags: OnScrollValueChanged copies its
        /// content offset into every row and into the hour strip.
        /// </summary>
        [SerializeField] private ScrollRect[] m_Scrolls;
        [SerializeField] private ScrollRect m_HndleScroll;

		private RectTransform m_ViewPort;
        private RectTransform m_Content;

        [SerializeField] private ScrollRect m_TimeScroll;
        [SerializeField] private Text m_TimeTextPrefab;

        [SerializeField] private CharaListWindow m_CharaListWindow;

        [SerializeField] private ScheduleCharaSwapGroup m_SwapGroup;

        [SerializeField] private ScheduleItem m_ScheduleItemPrefab;
        [SerializeField] private Sprite[] m_BaseSprites;

		private System.Action<bool> m_SavedBackButtonCallBack;
        private GlobalUI.SceneInfoStack m_InfoStack;

        /// <summary>
        /// Always ten entries once Open has run, with -1 for an empty slot. A room's slot i sits at
        /// i plus roomIdx times the slot count.
        /// </summary>
        private long[] m_CharaMngIDs;		// 表示用
        public int m_RoomIdx;		// 表示用ルームインデックス

        /// <summary>
        /// Pool of schedule bars. ScoopInst moves items from the empty list to the active list, and
        /// SinkAll moves them all back hidden, so redraws reuse instances rather than creating new
        /// ones.
        /// </summary>
        private List<ScheduleItem> m_EmptyInstList = new List<ScheduleItem>();
        private List<ScheduleItem> m_ActiveInstList = new List<ScheduleItem>();

        /// <summary>
        /// Set by Apply so that LateUpdate turns the rows back on and syncs their scroll position
        /// once, at the end of the frame.
        /// </summary>
        private bool m_IsDirty;
        
		/// <summary>
		/// Global index of the slot being edited (room offset included), or -1 when none. Close and
		/// OnFinishFinalize branch on it.
		/// </summary>
		private int m_MemberIdx = -1;

        //================================================================================
        // プロパティ
        //================================================================================
        public long[] LiveCharaMngIDs { get { return m_CharaMngIDs; } }

		public int MemberIdx { get { return m_MemberIdx; } }

		public event System.Action OnChangeChara;

        //================================================================================
        // 関数(Public)
        //================================================================================
        public void Setup()
        {
            m_Content = m_HndleScroll.content;
            m_ViewPort = m_HndleScroll.viewport;
            // The content spans the whole day, one m_LengthHour per hour.
            m_Content.sizeDelta = new Vector2(m_LengthHour * 24.0f, m_Content.sizeDelta.y);

            // One label per hour, 0:00 through 23:00, added in order under the hour strip's
            // content.
            for (int i = 0; i < 24; i++)
            {
                Text txt = Object.Instantiate<Text>(m_TimeTextPrefab, m_TimeScroll.content);
                txt.text = i.ToString() + ":00";
            }

            m_CharaListWindow.OnEnd += this.OnEndCharaListCallBack;
            m_CharaListWindow.OnSelect += this.OnSelectCallBack;

            // Each slot's click reports its index within the room to OpenCharaList.
            m_ScheduleCharas = new ScheduleChara[m_CharaCloners.Length];
            for(int i=0;i<m_CharaCloners.Length; i++)
            {
                m_ScheduleCharas[i] = m_CharaCloners[i].GetInst<ScheduleChara>();
                m_ScheduleCharas[i].OnClickScheduleChara += this.OpenCharaList;
            }

            ApplyRoomChangeButton();

            // Not shown until Open: it stays active in Hide for its child chara list, so it is
            // switched off here and again on a real close (OnFinishFinalize).
            GameObject.SetActive(false);
        }

        //================================================================================
        // 関数(オーバーライド)(Private)
        //================================================================================
        public override void Update()
        {
            base.Update();

            // While the window is in the In state, the timeline is pinned to the current managed
            // hour every frame, and the rows and hour strip follow it.
            if (this.State == eState.In)
            {
                System.DateTime date = ScheduleTimeUtil.GetManageUnixTime();

                // maxPos is the number of hours the viewport shows, and dividing the hour by the
                // remaining hours gives the normalized position. With a 600-wide viewport and 100
                // per hour, 6 hours show: 9:00 gives 9/18 = 0.5, and 20:00 gives 1.11, clamped to
                // 1.
                float maxPos = m_ViewPort.rect.width / m_LengthHour;

                float settingPos = date.Hour / (24.0f - maxPos);
                m_HndleScroll.horizontalNormalizedPosition = Mathf.Clamp(settingPos, 0.0f, 1.0f);

                OnScrollValueChanged();
            }

            switch (m_Step)
            {
                case eStep.CharaList:
                    // Input stays off from OpenCharaList until the chara list has fully played
                    // out.
                    if(m_CharaListWindow.IsDonePlayOut)
                    {
                        m_Step = eStep.Schedule;
                        SetEnableInput(true);
                    }
                    break;
            }
        }

        public override void LateUpdate()
        {
            base.LateUpdate();

            if (m_IsDirty)
            {
                // Every row's scroll view is switched on again after Apply hid it, then moved to
                // match the drag scroll. Clearing the flag keeps this to once per Apply.
                for (int i = 0; i < m_Scrolls.Length; i++)
                {
                    m_Scrolls[i].gameObject.SetActive(true);
                }

                OnScrollValueChanged();
                m_IsDirty = false;
            }
        }

        public void OnScrollValueChanged()
        {
            // m_Content is null until Setup has run, so scroll events before then do nothing.
            if (m_Content != null)
            {
                // anchoredPosition.x goes negative as the content is dragged left, hence the
                // negation. The hour strip divides by a range half an hour shorter than the rows:
                // with content 2400, viewport 600, 100 per hour and x = -900, the rows get
                // 900/1800 = 0.5 and the strip 900/1750, about 0.514.
                m_TimeScroll.horizontalNormalizedPosition = 0.0f - m_Content.anchoredPosition.x / (m_Content.sizeDelta.x - m_ViewPort.rect.width - m_LengthHour * 0.5f);

                for(int i=0; i<m_Scrolls.Length; i++)
                {
                    m_Scrolls[i].horizontalNormalizedPosition = 0.0f - m_Content.anchoredPosition.x / (m_Content.sizeDelta.x - m_ViewPort.rect.width);
                }
            }
        }

        /// <summary>
        /// Rebuilds every row for the current room. All bars go back to the pool, each slot gets
        /// its ID (or -1 past the array end), and each filled slot's schedule is laid out as bars
        /// whose widths are proportional to their minutes.
        /// </summary>
        private void Apply(long[] charaMngIDs)
        {
            SinkAll();

            for(int i=0; i<m_ScheduleCharas.Length ; i++)
            {
                // Maps the room slot to the shared array: with five slots, slot 2 of room 1 reads
                // index 7.
                int idx = i + m_RoomIdx * m_ScheduleCharas.Length;

                if( idx >= charaMngIDs.Length)
                {
                    m_ScheduleCharas[i].Apply(i, -1);
                }
                else
                {
                    m_ScheduleCharas[i].Apply(i, charaMngIDs[idx]);
                }
            }

            for(int i=0; i< m_ScheduleCharas.Length; i++)
            {
                int idx = i + m_RoomIdx * m_ScheduleCharas.Length;

                if( idx >= charaMngIDs.Length)
                {
                    m_Scrolls[i].gameObject.SetActive(false);
                    continue;
                }

                ScheduleUIDataPack data = FieldMapManager.GetCharaManageIDToScheduleUIData(charaMngIDs[idx]);

                Debug.LogWarning("CharaMngID = " + charaMngIDs[idx]);

                if(data != null)
                {
                    int linkRehersalIdx = 0;

                    // Consecutive entries with the same name tag merge into the first of the run.
                    // Its time takes the sum and the rest drop to 0, so A30, A60, B30 becomes A90,
                    // A0, B30 and draws two bars. The edit is made on the returned pack's table.
                    for (int j = 1; j < data.m_Table.Length; j++)
                    {
                        Debug.LogWarning("Schedule nameTagID = " + data.m_Table[j].m_NameTagID + " Time = " + data.m_Table[j].m_Time);

                        if (data.m_Table[linkRehersalIdx].m_NameTagID == data.m_Table[j].m_NameTagID)
                        {
                            // リハーサルリンク
                            data.m_Table[linkRehersalIdx].m_Time += data.m_Table[j].m_Time;
                            data.m_Table[j].m_Time = 0;
                            Debug.LogWarning("↑Schedule UI Link! NameTagID = " + data.m_Table[linkRehersalIdx].m_NameTagID);
                        }
                        else
                        {
                            linkRehersalIdx = j;
                        }
                    }

                    for (int j = 0; j < data.m_Table.Length; j++)
                    {
                        // Zero-time entries, including those merged above, get no bar.
                        if (data.m_Table[j].m_Time > 0)
                        {
                            ScheduleNameDB_Param param = ScheduleNameUtil.GetScheduleNameTag(data.m_Table[j].m_NameTagID);

                            ScheduleItem inst = ScoopInst(m_Scrolls[i].content);

                            // The sprite is picked by the name entry's display color index into
                            // m_BaseSprites. The width converts minutes to layout units: 90
                            // minutes at 100 per hour is 150.
                            inst.SetSchedule(param.m_DisplayName, m_BaseSprites[param.m_DisplayColor], data.m_Table[j].m_Time * m_LengthHour / 60.0f);
                            // Re-parenting with worldPositionStays false and moving to the end
                            // keeps the bars in table order under this row.
                            inst.RectTransform.SetParent(m_Scrolls[i].content, false);
                            inst.RectTransform.SetAsLastSibling();
                        }
                    }
                }

                // Rows stay hidden until LateUpdate, which the dirty flag below triggers.
                m_Scrolls[i].gameObject.SetActive(false);
            }

            m_IsDirty = true;
        }

        /// <summary>
        /// Takes a pooled bar when one exists, otherwise instantiates the prefab under parent.
        /// Either way the result is active and recorded in the active list.
        /// </summary>
        private ScheduleItem ScoopInst(RectTransform parent)
        {
            ScheduleItem inst;

            if(m_EmptyInstList.Count <= 0)
            {
                inst = Object.Instantiate<ScheduleItem>(m_ScheduleItemPrefab, parent, false);
                inst.RectTransform.SetAsLastSibling();
            }
            else
            {
                inst = m_EmptyInstList[0];
                m_EmptyInstList.RemoveAt(0);
                inst.RectTransform.SetParent(parent);
            }

            if(inst.GameObject.activeSelf == false)
            {
                inst.GameObject.SetActive(true);
            }

            m_ActiveInstList.Add(inst);
            return inst;
        }

        /// <summary>
        /// Hides every active bar and moves it to the pool, leaving its parent as it is; ScoopInst
        /// reparents it on reuse.
        /// </summary>
        private void SinkAll()
        {
            while(m_ActiveInstList.Count > 0)
            {
                if(m_ActiveInstList[0].GameObject.activeSelf == true)
                {
                    m_ActiveInstList[0].GameObject.SetActive(false);
                }

                m_EmptyInstList.Add(m_ActiveInstList[0]);
                m_ActiveInstList.RemoveAt(0);
            }
        }

		public void Open(int roomIdx, long[] charaMngIDs)
		{
            // メインとサブの配列の要素数は同じにしておかないと、各種計算がうまくいかないので
            // 常に10要素の配列になるようにする
            m_CharaMngIDs = new long[10];

            // Missing entries become -1, and entries past the tenth are dropped.
            for (int i = 0; i < m_CharaMngIDs.Length; i++)
            {
                if (i < charaMngIDs.Length)
                {
                    m_CharaMngIDs[i] = charaMngIDs[i];
                }
                else
                {
                    m_CharaMngIDs[i] = -1;
                }
            }

            // The previous back button handler is kept so that Close can restore it and, after a
            // shortcut, call it.
            m_SavedBackButtonCallBack = GameSystem.Inst.GlobalUI.GetBackButtonCallBack();
			GameSystem.Inst.GlobalUI.SetBackButtonCallBack(OnCancelButtonCallBack);

            m_InfoStack = GameSystem.Inst.GlobalUI.AddSceneInfoStack(GlobalSceneInfoWindow.eBackButtonIconType.Back, eSceneInfo.Schedule);

            Open();

			GameSystem.Inst.BackGroundManager.Open(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Common, true);
		}

        /// <summary>
        /// Called on every reopen, including after the chara list ends, so the rows always reflect
        /// the current array and room.
        /// </summary>
        public override void Open()
        {
            m_Step = eStep.Schedule;
            Apply(m_CharaMngIDs);

            base.Open();
        }

        /// <summary>
        /// After base.Close, teardown runs only when no member is selected. OpenCharaList closes
        /// with a member set, so the back button, background and scene info stay in place for the
        /// return.
        /// </summary>
        public override void Close()
        {
            base.Close();

			if (m_MemberIdx == -1)
			{
				GameSystem.Inst.BackGroundManager.Close(UIBackGroundManager.eBackGroundOrderID.Low);
				GameSystem.Inst.GlobalUI.SetBackButtonCallBack(m_SavedBackButtonCallBack);

            	GameSystem.Inst.GlobalUI.RemoveSceneInfoStack(m_InfoStack);

            	// ショートカットメニューから戻っていた場合は通知する
            	if (GameSystem.Inst.GlobalUI.IsSelectedShortCut)
            	{
                	m_SavedBackButtonCallBack(true);
            	}
			}
        }

        public void OnCancelButtonCallBack(bool isCallFromShortCut)
        {
            // お世話から出たならメンバーIDを初期化して終了
            m_MemberIdx = -1;

            Close();
        }

        /// <summary>
        /// Runs once the close has finished. With a member selected, the chara list opens on the
        /// full ten-entry array; otherwise the window is switched off.
        /// </summary>
        public override void OnFinishFinalize()
        {
            base.OnFinishFinalize();

            if (m_MemberIdx != -1)
            {
                m_CharaListWindow.Open(m_CharaMngIDs, m_MemberIdx);
            }
            else
            {
                GameObject.SetActive(false);
            }
        }

        public void Destroy()
        {
            for (int i = 0; i < m_ScheduleCharas.Length; i++)
            {
                m_ScheduleCharas[i].Destroy();
            }
        }

        /// <summary>
        /// memberIdx is the slot within the room, and the stored index adds the room offset: slot 2
        /// in room 1 with five slots gives 7.
        /// </summary>
        public void OpenCharaList(int memberIdx)
        {
            GameSystem.Inst.GlobalUI.CloseSceneInfo();

            // 外部に公表するのは全員ID扱い
            m_MemberIdx = m_RoomIdx * m_ScheduleCharas.Length + memberIdx;

            m_Step = eStep.CharaList;
            SetEnableInput(false);

            Close();
        }

        /// <summary>
        /// Called by the chara list with the chosen ID. Each path reaches DecideChara, either at
        /// once, after the removal prompt, or after the swap group confirms.
        /// </summary>
        public void OnSelectCallBack(long mngID)
        {
            // mngIDが-1の場合は「移動しない」という意味
            if (mngID == -1)
            {
                GameSystem.Inst.CmnMsgWindow.Open(CommonMessageWindow.eType.YES_NO, eText_MessageDB.ScheduleSwapTitle, eText_MessageDB.ScheduleRemove, this.OnConfirmRemove);

                return;
            }

            // 選択キャラが今いるキャラと同じか、今いるキャラが空なら何もしない
            if (m_CharaMngIDs[m_MemberIdx] == -1 || m_CharaMngIDs[m_MemberIdx] == mngID)
            {
                m_CharaListWindow.DecideChara();
                return;
            }

            m_SwapGroup.Open(m_CharaMngIDs[m_MemberIdx], mngID, this.OnDecideSwap);
        }

        void OnConfirmRemove(int btn)
        {
            // Only button 0 of the yes/no dialog goes on to decide.
            if (btn == 0)
            {
                OnDecideSwap();
            }
        }

        void OnDecideSwap()
        {
            m_CharaListWindow.DecideChara();
        }

		public void OnEndCharaListCallBack()
		{
			// A canceled list leaves the array unchanged and raises no event. In both cases the
			// window reopens and every slot refreshes.
			if (!m_CharaListWindow.IsCanceled)
			{
				m_CharaMngIDs[m_MemberIdx] = m_CharaListWindow.SelectCharaMngID;

                Action_Ext.Call(OnChangeChara);
			}

            Open();

            for(int i=0; i<m_ScheduleCharas.Length; i++)
            {
                int idx = i + m_RoomIdx * m_ScheduleCharas.Length;

                if(idx >= m_CharaMngIDs.Length)
                {
                    m_ScheduleCharas[i].Refresh();
                }
                else
                {
                    m_ScheduleCharas[i].Refresh();
                }
            }
		}

        public void OnClickRoomToggleButtonCallBack()
        {
            // Flips between room 0 and room 1 and redraws from the same array.
            m_RoomIdx = 1 - m_RoomIdx;

            Apply(m_CharaMngIDs);

            ApplyRoomChangeButton();
        }

        private void ApplyRoomChangeButton()
        {
            // In room 0 the button leads to the sub room and can be pressed only if the user has
            // one. In room 1 it leads back to the main room and can always be pressed.
            if(m_RoomIdx == 0)
            {
                m_SubRoomButton.Interactable = UserRoomUtil.IsHaveSubRoom(SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.ID);
                m_SubRoomButton.GetComponentInChildren<Text>().text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomSubRoom);
            }
            else
            {
                m_SubRoomButton.Interactable = true;
                m_SubRoomButton.GetComponentInChildren<Text>().text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.RoomMainRoom);
            }
        }
    }
}
