/*
 * Lists the area objects that can be placed and records which one the player picked, or whether
 * they went back or cancelled. Open fills the title and message for normal or swap mode, starts an
 * area-category TownBuildList and resets the prepared flag. Update then polls the list every frame
 * until it is available, fills the scroll view once and opens the group again. Each button
 * callback stores its result in the selection fields before calling Close. The scroll contents are
 * destroyed when the close animation ends.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Town
{
    /// <summary>
    /// 店舗設置窓
    /// </summary>
    public class ContentAreaListWindow : UIGroup
    {

		/// <summary>
		/// 選択したボタンの種別
		/// </summary>
		public enum eButton
        {
            Build = 0,  // 設置
            Cancel = 1, // 閉じる
            Back,       // ひとつ前のメニューに戻る
        }
        public eButton SelectButton
        {
            get { return m_SelectButton; }
        }

        /// <summary>
        /// 選択した設置物の Object ID
        /// </summary>
        public int SelectObjID
        {
            get { return m_SelectObjID; }
        }

        /// <summary>
        /// 選択した設置物の Object 管理 ID
        /// </summary>
        public long SelectObjMngID
        {
            get { return m_SelectObjMngID; }
        }

        /// <summary>
        /// 交換モードか
        /// </summary>
        public bool IsSwapMode
        {
            get { return m_IsSwapMode; }
        }

        [SerializeField] ScrollViewBase m_Scroll;
        [SerializeField] private Text m_TitleText;
        [SerializeField] private Text m_MessageText;
        [SerializeField] private CustomButton m_CancelButton;

        /// <summary>
        /// False until the scroll view has been filled for the current Open. Update keeps polling
        /// the list while it is false.
        /// </summary>
        private bool m_IsDonePrepare = false;

        private bool m_IsSwapMode = false;

        /// <summary>
        /// The default result is Cancel with ids of -1, the same values the back and cancel
        /// callbacks set.
        /// </summary>
        private eButton m_SelectButton = eButton.Cancel;
        private int m_SelectObjID = -1;
        private long m_SelectObjMngID = -1;

        private TownBuildList m_TownBuildList = new TownBuildList();

        public void Setup()
        {
            if (m_Scroll != null)
            {
                m_Scroll.Setup();
            }
        }

        public void Open(bool swapMode)
        {
            base.Open();

            m_IsSwapMode = swapMode;

            if (swapMode)
            {
                m_TitleText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuildContentSwapTitle);
                m_MessageText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuildContentSwapQuestion);
            }
            else
            {
                m_TitleText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuildContentTitle);
                m_MessageText.text = GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.TownBuildContentQuestion);
            }

            m_TownBuildList.Open(TownBuildList.eCategory.Area);

            this.gameObject.SetActive(true);

            PrepareStart();

            // Reset after PrepareStart so the list is filled again on every Open. The cancel
            // button is disabled during the town tutorial.
            m_IsDonePrepare = false;
            if (GameSystem.Inst.TutorialMng.IsTownTutorial())
                m_CancelButton.Interactable = false;
            else
                m_CancelButton.Interactable = true;
        }

        public override void Open()
        {
            Open(false);
        }

        public override void Update()
        {
            base.Update();

            // The list becomes available inside UpdateOpen, so filling happens one frame later. On
            // frame 1 UpdateOpen builds the list; on frame 2 IsAvailable is true and Apply runs.
            if (m_IsDonePrepare == false)
            {
                if (m_TownBuildList.IsAvailable)
                {
                    Apply();

					base.Open();

					m_IsDonePrepare = true;
                }
                else
                {
                    m_TownBuildList.UpdateOpen();
                }
            }
        }

        public override void OnFinishPlayOut()
        {
            base.OnFinishPlayOut();

            m_Scroll.Destroy();
        }

        /// <summary>
        /// 設置物ボタンが押された時のコールバック.
        /// </summary>
        public void OnClickItemCallBack(int objID, long objMngID)
        {
            m_SelectButton = eButton.Build;
            m_SelectObjID = objID;
            m_SelectObjMngID = objMngID;

            Close();
        }

        /// <summary>
        /// 戻るボタンが押された時のコールバック.
        /// </summary>
        public void OnBackButtonCallBack()
        {
            m_SelectButton = eButton.Back;
            m_SelectObjID = -1;
            m_SelectObjMngID = -1;

            Close();
        }

        /// <summary>
        /// 閉じるボタンが押された時のコールバック.
        /// </summary>
        public void OnCancelButtonCallBack()
        {
            m_SelectButton = eButton.Cancel;
            m_SelectObjID = -1;
            m_SelectObjMngID = -1;

            Close();
        }

        private void Apply()
        {
            // Old rows are removed first, so reopening does not duplicate them. Each row carries
            // the object id, manage id and placed count, and calls OnClickItemCallBack when
            // clicked.
            m_Scroll.RemoveAll();

            for (int i = 0; i < m_TownBuildList.GetItemNum(); i++)
            {
                ContentAreaListItemData itemData = new ContentAreaListItemData();
                // ContentAreaListItemDataにセット
                itemData.m_ObjID = m_TownBuildList.GetItem(i).objID;
                itemData.m_ObjMngID = m_TownBuildList.GetItem(i).mngID;
                itemData.m_PlaceNum = m_TownBuildList.GetItem(i).buildNum;

                itemData.OnClick += OnClickItemCallBack;
                m_Scroll.AddItem(itemData);
            }
        }
    }
}
