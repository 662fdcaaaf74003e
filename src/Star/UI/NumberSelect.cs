/*
 * Integer stepper with add and sub buttons, drawn through ImageNumbers and clamped to optional
 * bounds. A tap steps by one. A hold steps after 0.2 s and then every 0.05 s while held. Every
 * change goes through SetCurrentNum, which clamps the value, sets button interactability, ends a
 * hold at a bound, redraws, and raises OnChangeCurrentNum only if the value changed. SetRange and
 * the two interactable setters re-run SetCurrentNum so the buttons reflect new settings at once.
 */
using UnityEngine;

namespace Star.UI
{
    /// <summary>
    /// 数値選択
    /// 数値の増減が可能なUI
    /// </summary>
    public class NumberSelect : MonoBehaviour
    {
        private const float HOLD_START_WAIT = 0.2f;
        private const float HOLD_REPEAT_WAIT = 0.05f;
        public event System.Action OnChangeCurrentNum;

        [SerializeField]
        private CustomButton m_AddButton;
        [SerializeField]
        private CustomButton m_SubButton;
        [SerializeField]
        private ImageNumbers m_ImageNumbers;

        /// <summary>
        /// -1 means no bound: SetCurrentNum clamps only to bounds that are 0 or more.
        /// </summary>
        private int m_Min = -1;
        private int m_Max = -1;
        private bool m_AddInteractable = true;
        private bool m_SubInteractable = true;

        private int m_CurrentNum;
        private bool m_HoldSub;
        private bool m_HoldAdd;
        private float m_SubWait;
        private float m_AddWait;

        /// <summary>
        /// The setter goes through SetRange with the current bounds, so button states update
        /// immediately. The flag only matters while the value is off a bound, because a bound
        /// forces the button off.
        /// </summary>
        public bool AddInteractable { get { return m_AddInteractable; } set { m_AddInteractable = value; SetRange(m_Min, m_Max); } }
        public bool SubInteractable { get { return m_SubInteractable; } set { m_SubInteractable = value; SetRange(m_Min, m_Max); } }

        /// <summary>
        /// 現在の数を取得します
        /// </summary>
        public int GetCurrentNum() { return m_CurrentNum; }

        /// <summary>
        /// 現在の数を設定します
        /// </summary>
        public void SetCurrentNum(int value)
        {
            int old = m_CurrentNum;
            m_CurrentNum = value;

            // The comparisons use >= and <=, so a value equal to a bound is simply set again.
            // Example with min 1 and max 10: 0 becomes 1 and 12 becomes 10.
            if (m_Min >= 0 && m_Min >= m_CurrentNum)
            {
                m_CurrentNum = m_Min;
            }

            if (m_Max >= 0 && m_Max <= m_CurrentNum)
            {
                m_CurrentNum = m_Max;
            }

            if (m_Min >= m_CurrentNum)
            {
                m_SubButton.Interactable = false;
                // Ending the hold here stops Update from repeating steps into the bound.
                EndHoldSub();
            }
            else {
                m_SubButton.Interactable = m_SubInteractable;
            }

            // Unlike the clamp, this test has no >= 0 guard. With max left at -1 and a current
            // value of 0, -1 <= 0 holds, so add is disabled.
            if (m_Max <= m_CurrentNum)
            {
                m_AddButton.Interactable = false;
                EndHoldAdd();
            }
            else {
                m_AddButton.Interactable = m_AddInteractable;
            }

            m_ImageNumbers.SetValue(m_CurrentNum);

            // old is the value before clamping. Re-applying the same number, as SetRange does,
            // therefore raises no event.
            if (m_CurrentNum != old)
            {
                Action_Ext.Call(OnChangeCurrentNum);
            }
        }

        /// <summary>
        /// 数値の範囲を設定します
        /// </summary>
        public void SetRange(int min, int max)
        {
            m_Min = min;
            m_Max = max;
            // 再設定
            SetCurrentNum(m_CurrentNum);
        }

        /// <summary>
        /// このコールバックを設定
        /// </summary>
        /// <param name="callBack"></param>
        public void SetChangeCurrentNumCallBack(System.Action callBack)
        {
            // Plain assignment replaces any handlers added with += by callBack alone, and passing
            // null clears them all.
            OnChangeCurrentNum = callBack;
        }

        /// <summary>
        /// ボタンタップ
        /// </summary>
        public void OnClickSubButton()
        {
            // 数値を減らす
            SetCurrentNum(m_CurrentNum - 1);
        }

        /// <summary>
        /// ボタンタップ
        /// </summary>
        public void OnClickAddButton()
        {
            // 数値を増やす
            SetCurrentNum(m_CurrentNum + 1);
        }

        /// <summary>
        /// ボタンの長押し
        /// </summary>
        public void StartHoldSub()
        {
            m_HoldSub = true;
            // The first automatic step comes only after this wait, so a short press that also
            // fires the click handler does not step twice.
            m_SubWait = HOLD_START_WAIT;
        }

        /// <summary>
        /// ボタンの長押し
        /// </summary>
        public void StartHoldAdd()
        {
            m_HoldAdd = true;
            m_AddWait = HOLD_START_WAIT;
        }

        /// <summary>
        /// ボタンの長押し
        /// 押し終わり
        /// </summary>
        public void EndHoldSub()
        {
            m_HoldSub = false;
        }

        /// <summary>
        /// ボタンの長押し
        /// 押し終わり
        /// </summary>
        public void EndHoldAdd()
        {
            m_HoldAdd = false;
        }

        /// <summary>
        /// 毎フレーム呼び出し
        /// </summary>
        private void Update()
        {
            // The wait is reset rather than accumulated, so at most one step happens per frame.
            // After the 0.2 s start, steps come every 0.05 s, about 20 per second, but fewer when
            // frames are longer than 0.05 s.
            if(m_AddInteractable && m_HoldAdd)
            {
                m_AddWait -= Time.deltaTime;
                if(m_AddWait <= 0.0f)
                {
                    SetCurrentNum(m_CurrentNum + 1);
                    m_AddWait = HOLD_REPEAT_WAIT;
                }
            }
            // Turning SubInteractable off pauses the countdown without ending the hold, so
            // stepping resumes if it is turned back on while still held.
            if(m_SubInteractable && m_HoldSub)
            {
                m_SubWait -= Time.deltaTime;
                if (m_SubWait <= 0.0f)
                {
                    SetCurrentNum(m_CurrentNum - 1);
                    m_SubWait = HOLD_REPEAT_WAIT;
                }
            }
        }

    }
}
