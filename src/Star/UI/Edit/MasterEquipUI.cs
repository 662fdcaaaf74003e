/*
 * Runs the master equipment screen, where the player picks which owned master orb is shown as
 * equipped. Setup draws the illustration and fills a scroll list with one item per owned orb, each
 * wired to OnClickHaveCallBack, then applies the current equip. Picking a different orb updates
 * the tracked management ID and redraws the illustration, orb information, skill icons and the
 * equip flag on each list item. Separately, a step machine gates input: PlayIn and PlayOut start
 * the animations, Update polls them, Idle opens input, and IsMenuEnd turns true once the out
 * animation has finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Galvitia;

namespace Star.UI.Edit
{
    public class MasterEquipUI : MenuUIBase
    {
        /// <summary>
        /// Hide, In, Idle and Out each set input state on entry in ChangeStep. End only marks that
        /// the screen is finished.
        /// </summary>
        private enum eStep
        {
            Hide,
            In,
            Out,
            Idle,
            End,
            Num,
        }
        /// <summary>
        /// Starts at the enum default Hide, so Update does nothing until PlayIn is called.
        /// </summary>
        private eStep m_Step;

        [SerializeField]
        private AnimUIPlayer[]      m_AnimUIPlayerArray = null;
        [SerializeField]
        private UIGroup             m_MainGroup = null;

        [SerializeField]
        private MasterOrbInformation  m_OrbInformation = null;

        [SerializeField]
        private OrbSkillIcon[]        m_OrbSkillIcons = null;
        [SerializeField]
        private ScrollViewBase        m_HaveScroll = null;

        [SerializeField]
        private MasterIllust          m_MasterIllust = null;

        //参照操作により,ここで常に同期しています.
        private List<HaveOrbListItemData>   m_HaveOrbDataList = new List<HaveOrbListItemData>();

        /// <summary>
        /// -1 means no orb. Only OnClickHaveCallBack and Setup change this field; other code can
        /// read it through the property below.
        /// </summary>
        private long                        m_CurrentEquipMasterOrbMngID = -1;
        public long CurrentEquipMasterOrbMngID { get { return m_CurrentEquipMasterOrbMngID; } }

        //==============================================================================
        /*!
         *	@brief	Start.
         */
        //==============================================================================
        void Start ()
        {
        }

        //==============================================================================
        /*!
         *	@brief	セットアップ.現状1セットしかないため引数にセットを指定等はしない.
         */
        //==============================================================================
        public void Setup()
        {
            // The illustration is first drawn from the current equip, before any orb is picked on
            // this screen.
            m_MasterIllust.ApplyCurrentEquip();

            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Back);

            //まずスクロールビューのセットアップ
            m_HaveScroll.Setup();

            //現在の装備を表示
            m_CurrentEquipMasterOrbMngID = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.GetEquipUserMasterOrbMngID();

            //----
            //持ちオーブをスクロールビューに追加していく.
            List<UserMasterOrbData> userMasterOrbDatas = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserMasterOrbDatas;
            // Each owned orb becomes a list item. It is seeded with the user data's equip flag and
            // a callback that receives the orb's management ID when the item is clicked.
            for (int i0 = 0; i0 < userMasterOrbDatas.Count; i0++)
            {
                // The same item object is added to both the local list and the scroll view.
                HaveOrbListItemData itemData = new HaveOrbListItemData(userMasterOrbDatas[i0].MngID, userMasterOrbDatas[i0].IsEquip, OnClickHaveCallBack);
                m_HaveOrbDataList.Add(itemData);
                m_HaveScroll.AddItem(itemData);
            }

            //----
            //装備情報の適応
            ApplyCurrentEquip();
        }

        //==============================================================================
        /*!
         *	@brief	毎フレーム更新.
         */
        //==============================================================================
        void Update()
        {
            // Hide, Idle and End do nothing per frame; only external calls move the screen out of
            // them.
            switch (m_Step)
            {
            case eStep.Hide:
                break;
            // The in-animation is finished only when no player is in STATE_IN and the main group
            // has stopped its in/out animation. Only then does input open, through Idle.
            case eStep.In:
                bool isInEnd = true;
                for (int i0 = 0; i0 < m_AnimUIPlayerArray.Length; i0++)
                {
                    if (m_AnimUIPlayerArray[i0].State == AnimUIPlayer.STATE_IN)
                    {
                        isInEnd = false;
                        break;
                    }
                }
                if (m_MainGroup.IsPlayingInOut)
                {
                    isInEnd = false;
                }
                if (isInEnd)
                {
                    ChangeStep(eStep.Idle);
                }
                break;
            case eStep.Idle:
                break;
            // This mirrors the In case, but it waits for STATE_OUT. Reaching End is what makes
            // IsMenuEnd return true.
            case eStep.Out:
                bool isOutEnd = true;
                for (int i0 = 0; i0 < m_AnimUIPlayerArray.Length; i0++)
                {
                    if (m_AnimUIPlayerArray[i0].State == AnimUIPlayer.STATE_OUT)
                    {
                        isOutEnd = false;
                        break;
                    }
                }
                if (m_MainGroup.IsPlayingInOut)
                {
                    isOutEnd = false;
                }
                if (isOutEnd)
                {
                    ChangeStep(eStep.End);
                }
                break;
            case eStep.End:
                break;
            }
        }

        /// <summary>
        /// ステップの切り替え
        /// </summary>
        /// <param name="step">次のステップ</param>
        private void ChangeStep(eStep step)
        {
            // The step is stored before the switch. End has no entry action, and only Idle
            // re-enables input, on both this screen and the main group.
            m_Step = step;
            switch (m_Step)
            {
            case eStep.Hide:
                {
                    this.SetEnableInput(false);
                }
                break;
            case eStep.In:
                {
                    this.SetEnableInput(false);
                }
                break;
            case eStep.Idle:
                {
                    this.SetEnableInput(true);
                    m_MainGroup.SetEnableInput(true);
                }
                break;
            case eStep.Out:
                {
                    this.SetEnableInput(false);
                }
                break;
            }
        }

        /// <summary>
        /// INアニメーション開始
        /// </summary>
        public override void PlayIn()
        {
            // ChangeStep(In) disables input before any animation starts. All players and the main
            // group are then started in the same frame, and Update moves to Idle once none is
            // still in STATE_IN and the group's open has ended.
            ChangeStep(eStep.In);
            SetEnableInput(false);

            for (int i0 = 0; i0 < m_AnimUIPlayerArray.Length; i0++)
            {
                m_AnimUIPlayerArray[i0].PlayIn();
            }
            m_MainGroup.Open();
        }

        /// <summary>
        /// OUTアニメーション開始.
        /// </summary>
        public override void PlayOut()
        {
            // Input goes off first, then every player plays out and the group closes. Update
            // reaches End when none is still in STATE_OUT and the group's close has ended.
            ChangeStep(eStep.Out);
            SetEnableInput(false);

            for (int i0 = 0; i0 < m_AnimUIPlayerArray.Length; i0++)
            {
                m_AnimUIPlayerArray[i0].PlayOut();
            }
            m_MainGroup.Close();
        }

        /// <summary>
        /// UIが完全に停止中か.
        /// </summary>
        public override bool IsMenuEnd() { return m_Step == eStep.End; }

        //==============================================================================
        /*!
         *	@brief	持ちオーブ選択時のコールバック.
         */
        //==============================================================================
        private void OnClickHaveCallBack(long equipMasterOrbMngID)
        {
            //前に選択中だった物と同じだったら更新はしない.
            if (m_CurrentEquipMasterOrbMngID != equipMasterOrbMngID)
            {
                // This branch is skipped when the same orb is picked again, so repeated taps cause
                // no redraw.
                m_CurrentEquipMasterOrbMngID = equipMasterOrbMngID;

                //装備情報の適応
                ApplyCurrentEquip();
            }
        }

        //==============================================================================
        /*!
         *	@brief	現在装備しているオーブの情報を適応.
         */
        //==============================================================================
        private void ApplyCurrentEquip()
        {
            // When the ID is -1, the illustration, orb information and skill icons keep what they
            // last showed; only the list flags below are updated.
            UserDataManager userDataMng = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng;
            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

            //オーブ情報の適応
            if (m_CurrentEquipMasterOrbMngID != -1)
            {
                // The orb's master data supplies the skill IDs and the level at which each skill
                // becomes available.
                UserMasterOrbData userMasterOrbData = userDataMng.GetUserMasterOrbData(m_CurrentEquipMasterOrbMngID);
                MasterOrbListDB_Param orbParam = dbMng.MasterOrbListDB.GetParam(userMasterOrbData.OrbID);

                m_MasterIllust.Apply(userMasterOrbData.OrbID);

                m_OrbInformation.ApplyCurrentEquip(m_CurrentEquipMasterOrbMngID);
                
                //スキルデータの適応
                int[] skillIDArray = orbParam.m_SkillIDs;
                // A null skill array hides every skill slot.
                if (skillIDArray != null)
                {
                    for (int i0 = 0; i0 < m_OrbSkillIcons.Length; i0++)
                    {
                        //表示する
                        if (i0 < skillIDArray.Length && skillIDArray[ i0 ] != -1)
                        {
                            m_OrbSkillIcons[i0].Display(true);
                            // Slot i shows skill i when the array reaches index i and the ID is
                            // not -1. The skill counts as learned once the orb level reaches its
                            // unlock level: at Lv 5, an unlock level of 3 is learned and an unlock
                            // level of 8 is not.
                            m_OrbSkillIcons[i0].Apply(skillIDArray[i0], userMasterOrbData.Lv >= orbParam.m_SkillAavailableLvs[i0], orbParam.m_SkillAavailableLvs[i0]);
                        }
                        //表示しない
                        else
                        {
                            m_OrbSkillIcons[i0].Display(false);
                        }
                    }
                }
                else
                {
                    // With no skill IDs, every icon slot is hidden.
                    for (int i0 = 0; i0 < m_OrbSkillIcons.Length; i0++)
                    {
                        m_OrbSkillIcons[i0].Display(false);
                    }
                }
            }


            //持ちオーブ情報を一覧分回して装備情報を更新する.必要な時だけ更新する.
            for (int i0 = 0; i0 < m_HaveOrbDataList.Count; i0++)
            {
                //対象オーブの装備状態がtrueでない場合trueにする. 且つ,表示の更新.
                if (m_HaveOrbDataList[i0].m_OrbMngID == m_CurrentEquipMasterOrbMngID)
                {
                    // The chosen orb's flag is always set and its item redrawn, even if it was
                    // already flagged.
                    m_HaveOrbDataList[i0].m_IsEquip = true;
                    m_HaveOrbDataList[i0].RefreshItem();
                }
                //対象オーブの装備状態を統べてfalseにする. 且つ,表示の更新.
                else if (m_HaveOrbDataList[i0].m_IsEquip)
                {
                    // Other items are redrawn only when they were flagged before, so only items
                    // whose state changes are refreshed.
                    m_HaveOrbDataList[i0].m_IsEquip = false;
                    m_HaveOrbDataList[i0].RefreshItem();
                }
            }
        }
    }
}
