/*
 * Draws one upgrade-material row and lets the player change how many of that item to use, either
 * through a NumberSelect widget or with left and right buttons that repeat while held. Each count
 * change made through Increase, Decrease or the widget passes the count to the owning list's
 * Owner.SetSelectedItemNum and then calls ApplyData. ApplyData redraws the name, remaining count,
 * icon and limits from the row's UpgradeMaterialData. The NumberSelect is created lazily from a
 * prefab cloner. Its range and change callback are set once both the widget and the row data
 * exist, whichever arrives second.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
    //強化用素材用スクロールアイコン
    public class UpgradeMaterialIcon : ScrollItemIcon
    {
        private enum eButton
        {
            None = 0,
            Left,
            Right
        }

        /// <summary>
        /// Seconds a button must be held before auto-repeat starts.
        /// </summary>
        private const float BUTTON_REPEAT_THRESHOLD = 0.2f;
        /// <summary>
        /// Seconds between repeated steps: after 0.2 s of holding, a step comes about every 0.05 s,
        /// rounded to frame times.
        /// </summary>
        private const float BUTTON_REPEAT_WAIT = 0.05f;

        private UpgradeMaterialData m_UpgradeMaterialData;

        [SerializeField]
        private PrefabCloner m_ItemIconCloner;

        private ItemIconWithFrame m_ItemIcon;

        [SerializeField]
        private Text m_NameTextObj;

        [SerializeField]
        private Text m_HaveNumTextObj;

        [SerializeField]
        private PrefabCloner m_NumberSelectCloner;

        private NumberSelect m_NumberSelect;

        /// <summary>
        /// Lets InitializeNumberSelect set the range and callback only once per component.
        /// </summary>
        private bool m_IsNumberSelectInitialized;

        private eButton m_ButtonHold;

        private float m_ButtonHoldCount;
        private float m_ButtonRepeatCount;

        protected virtual void Start()
        {
            AcquireNumberSelect();
            m_IsNumberSelectInitialized = false;
        }

        protected override void ApplyData()
        {
            // Reloads from m_Data on every call, so a reused scroll icon picks up whatever row it
            // now shows.
            AcquireUpgradeMaterialDataIgnoreCache();
            AcquireNumberSelect();
            // Pushes UseNum into the widget with the callback detached, so setting the value does
            // not call OnChangeCurrentNum and recurse into ApplyData.
            RegisterNumberSelectLatestNumViaSetter();

            //情報反映
            m_NameTextObj.text = m_UpgradeMaterialData.ItemName;
            if (m_NumberSelect.GetCurrentNum() > 0)
            {
                // Shows what remains after use, in red: owning 10 and using 3 shows 7.
                m_HaveNumTextObj.text = "<color=red>" +UIUtility.ItemHaveNumToString( m_UpgradeMaterialData.HaveNum-m_NumberSelect.GetCurrentNum(), true ) + "</color>";
            }
            else
            {
                m_HaveNumTextObj.text = UIUtility.ItemHaveNumToString(m_UpgradeMaterialData.HaveNum, true);
            }
            //アイコンの設定
            if (m_ItemIcon == null)
            {
                m_ItemIconCloner.Setup(true);
                m_ItemIcon = m_ItemIconCloner.GetInst<ItemIconWithFrame>();
            }

            if (m_ItemIcon != null)
            {
                m_ItemIcon.Apply(m_UpgradeMaterialData.ItemID);
            }

            //使用可能最大設定
            int haveNoLimit = m_UpgradeMaterialData.HaveNum;
            // The widget's upper bound is the owned count capped at 99, the same as
            // SelectItemPanel.USE_MATERIAL_MAX: owning 150 gives a range of 0–99.
            if (haveNoLimit > 99) {
                haveNoLimit = 99 ;
            }

            
            m_NumberSelect.SetRange(0, haveNoLimit);
            // Add is disabled when the owner refuses more, for example when the cap is reached or
            // a new item has no free slot.
            if (!((UpgradeMaterialList)m_Scroll).Owner.CanAddUseItem(m_UpgradeMaterialData.ItemID))
            {
                m_NumberSelect.AddInteractable = false;
            }
            else
            {
                m_NumberSelect.AddInteractable = true;
            }
        }

        protected void Update()
        {
            AcquireNumberSelect();
            if (m_ButtonHold != eButton.None)
            {
                m_ButtonHoldCount += Time.deltaTime;
                // Below the threshold the repeat timer stays at zero, so the first repeat comes
                // one wait period after the threshold is passed.
                if (m_ButtonHoldCount < BUTTON_REPEAT_THRESHOLD)
                {
                    m_ButtonRepeatCount = 0f;
                    return;
                }

                m_ButtonRepeatCount += Time.deltaTime;
                if (m_ButtonRepeatCount > BUTTON_REPEAT_WAIT)
                {
                    if (m_ButtonHold == eButton.Left)
                    {
                        Decrease();
                    }
                    else
                    {
                        Increase();
                    }
                    m_ButtonRepeatCount = 0;
                }
            }
        }

        public void Increase()
        {
            if (m_UpgradeMaterialData == null)
            {
                return;
            }

            // Checked before incrementing, so a refused add leaves the count untouched.
            if (!((UpgradeMaterialList)m_Scroll).Owner.CanAddUseItem(m_UpgradeMaterialData.ItemID))
            {
                return;
            }

            m_UpgradeMaterialData.UseNum++;
            // The row is only redrawn when the value was not clamped. The new count is then passed
            // to the owner panel before the redraw.
            if (m_UpgradeMaterialData.UseNum > m_UpgradeMaterialData.HaveNum)
            {
                m_UpgradeMaterialData.UseNum = m_UpgradeMaterialData.HaveNum;
            }
            else if (m_UpgradeMaterialData.UseNum > 99)
            {
                m_UpgradeMaterialData.UseNum = 99;
            }
            else
            {
                ((UpgradeMaterialList)m_Scroll).Owner.SetSelectedItemNum(m_UpgradeMaterialData.ItemID, m_UpgradeMaterialData.UseNum);
                ApplyData();
            }
        }

        public void Decrease()
        {
            if (m_UpgradeMaterialData == null)
            {
                return;
            }

            // Dropping below 0 is clamped without notifying the owner; any other new count,
            // including 0, is passed on and redrawn.
            m_UpgradeMaterialData.UseNum--;
            if (m_UpgradeMaterialData.UseNum < 0)
            {
                m_UpgradeMaterialData.UseNum = 0;
            }
            else
            {
                ((UpgradeMaterialList)m_Scroll).Owner.SetSelectedItemNum(m_UpgradeMaterialData.ItemID, m_UpgradeMaterialData.UseNum);
                ApplyData();
            }
        }

        protected void InitializeNumberSelect()
        {
            if (m_IsNumberSelectInitialized)
            {
                return;
            }

            // Starting range of 0–99; ApplyData then narrows it to the owned count.
            m_NumberSelect.SetRange(0, 99);

            RegisterNumberSelectOnChangeCallback();
            m_IsNumberSelectInitialized = true;
        }

        protected void RegisterNumberSelectLatestNumViaSetter()
        {
            m_NumberSelect.SetChangeCurrentNumCallBack(null);
            m_NumberSelect.SetCurrentNum(m_UpgradeMaterialData.UseNum);
            RegisterNumberSelectOnChangeCallback();
        }

        protected void RegisterNumberSelectOnChangeCallback()
        {
			m_NumberSelect.SetChangeCurrentNumCallBack(this.OnChangeCurrentNum);
        }

        protected bool AcquireUpgradeMaterialData()
        {
            if (m_UpgradeMaterialData != null)
            {
                return true;
            }

            return AcquireUpgradeMaterialDataIgnoreCache();
        }

        protected bool AcquireUpgradeMaterialDataIgnoreCache()
        {
            // Casts the row data to UpgradeMaterialData; missing data makes this return false.
            m_UpgradeMaterialData = (UpgradeMaterialData)this.m_Data;
            if (m_NumberSelect != null)
            {
                InitializeNumberSelect();
            }
            return m_UpgradeMaterialData != null;
        }

        protected bool AcquireNumberSelect()
        {
            if (m_NumberSelect != null)
            {
                return true;
            }

            if (m_NumberSelectCloner != null)
            {
                // Instantiates the prefab, then takes the NumberSelect component from the
                // instance.
                m_NumberSelectCloner.Setup(true);

                m_NumberSelect = m_NumberSelectCloner.GetInst<NumberSelect>();
            }
            if (m_UpgradeMaterialData != null)
            {
                InitializeNumberSelect();
            }
            return m_NumberSelect != null;
        }

        public void OnButtonLeft()
        {
            // A press also steps once at once; Update repeats the step until OnReleaseButton
            // clears the hold.
            m_ButtonHold = eButton.Left;
            m_ButtonHoldCount = 0f;
            Decrease();
        }

        public void OnButtonRight()
        {
            m_ButtonHold = eButton.Right;
            m_ButtonHoldCount = 0f;
            Increase();
        }

        public void OnReleaseButton()
        {
            m_ButtonHold = eButton.None;
            m_ButtonHoldCount = 0f;
            m_ButtonRepeatCount = 0;
        }

        public void OnChangeCurrentNum()
        {
            if (m_UpgradeMaterialData == null)
            {
                return;
            }

            // The widget's value becomes the row's count and goes to the owner before the redraw,
            // and ApplyData then re-sets the widget with the callback detached.
            m_UpgradeMaterialData.UseNum = m_NumberSelect.GetCurrentNum();
            ((UpgradeMaterialList)m_Scroll).Owner.SetSelectedItemNum(m_UpgradeMaterialData.ItemID, m_UpgradeMaterialData.UseNum);
            ApplyData ();
        }
    }
}
