/*
 * Builds and tracks one row of filter option buttons for a single category. Setup spawns one
 * button per name, plus a leading all button with index -1 when the mode is not Filter. In those
 * modes m_ButtonList[0] is the all button and option i sits at i + 1. Button clicks come back
 * through OnClickFilterButtonCallBack, which updates m_All and m_Flags and repaints the buttons
 * through SetFilter or SetAll. Filter mode acts as a radio group driven by Choice,
 * FilterSingleSelect allows one option at a time, and any other mode toggles options
 * independently. Callers read the result with GetFilterFlagsWithAll, GetFilterFlagAll or
 * GetFilterFlags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Filter
{
    public class FilterTypeCell : MonoBehaviour
    {
        public const int ALLBUTTON_IDX = -1;
        /// <summary>
        /// Fixed width of the all button outside title mode. The option buttons share whatever
        /// remains of the parent's width.
        /// </summary>
        public const float ALLBUTTON_WIDTH = 203;

        [SerializeField]
        private FilterButton m_HeadButtonPrefab;
        [SerializeField]
        private FilterButton m_BodyButtonPrefab;
        [SerializeField]
        private FilterButton m_TailButtonPrefab;
        [SerializeField]
        private RectTransform m_ButtonParent;
        [SerializeField]
        private RectTransform m_TitleButtonAllParent;
        [SerializeField]
        private RectTransform m_TitleButtonParent;
        [SerializeField]
        private Text m_TitleText;

        private List<FilterButton> m_ButtonList = new List<FilterButton>();
        private eText_CommonDB m_eTextCommon;
        private FilterWindow.eCellMode m_CellMode = FilterWindow.eCellMode.Filter;
        public FilterWindow.eCellMode CellMode { get { return m_CellMode; } }
        /// <summary>
        /// Number of options, not counting the all button.
        /// </summary>
        private int m_ButtonNum;

        /// <summary>
        /// True while the all button is selected. SetAll clears every option flag when it sets
        /// this.
        /// </summary>
        private bool m_All;
        private bool[] m_Flags;

        private bool m_TitleMode;
        public void Setup(FilterWindow.eCellMode cellMode, eText_CommonDB eTextCommon, string[] buttonNames, bool contentTitle)
        {
            m_CellMode = cellMode;
            m_TitleMode = contentTitle;

            m_eTextCommon = eTextCommon;
            m_TitleText.text = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eTextCommon);
            // One flag per option; the all button has no entry.
            m_Flags = new bool[buttonNames.Length];

            m_ButtonList.Clear();

            m_ButtonNum = buttonNames.Length;
            if (m_CellMode != FilterWindow.eCellMode.Filter)
            {
                m_ButtonList.Add(CreateButton(ALLBUTTON_IDX, SingletonMonoBehaviour<GameSystem>.Inst.DbMng.GetTextCommon(eText_CommonDB.CommonAll)));
            }
            for (int i = 0; i < buttonNames.Length; i++)
            {
                m_ButtonList.Add(CreateButton(i, buttonNames[i]));
            }

            if (m_CellMode != FilterWindow.eCellMode.Filter)
            {
                SetAll(true);
            }
            else
            {
                // Filter mode starts with the first option chosen; the other modes start with all
                // selected.
                Choice(0);
            }
        }
        public void Choice(int idx)
        {
            // One-hot: Choice(2) over four options gives false, false, true, false.
            for (int i = 0; i < m_Flags.Length; i++)
            {
                m_Flags[i] = (i == idx);
            }
            SetFilter(m_Flags);
        }

        public void SetFilter(bool[] flags)
        {
            int num = 0;
            for (int i = 0; i < flags.Length; i++)
            {
                if (flags[i])
                {
                    num++;
                }
            }

            // When nothing is chosen, the row falls back to the all state.
            if (num == 0)
            {
                SetAll(true);
                return;
            }


            m_All = false;
            // Keeps the caller's array itself, not a copy, so the cell and the caller share it
            // from then on.
            m_Flags = flags;

            int index = 0;
            // Skips the all button, so option i repaints button i + 1.
            if (m_CellMode != FilterWindow.eCellMode.Filter)
            {
                m_ButtonList[0].SetDecided(false);
                index++;
            }
            for (int i = 0; i < flags.Length; i++)
            {
                m_ButtonList[index + i].SetDecided(flags[i]);
            }

        }

        public void SetAll(bool flag)
        {
            // Filter mode has no all button, so only the flag is cleared.
            if (m_CellMode == FilterWindow.eCellMode.Filter)
            {
                m_All = false;
                return;
            }

            m_All = flag;
            m_ButtonList[0].SetDecided(flag);
            // m_ButtonList.Count - 1 equals the option count, so every option flag and option
            // button is cleared.
            for (int i = 0; i < m_ButtonList.Count - 1; i++)
            {
                m_Flags[i] = false;
                m_ButtonList[i + 1].SetDecided(false);
            }
        }

        public void SetForceApply(bool all, bool[] flags)
        {
            // Non-Filter modes apply both values exactly as given, even all together with chosen
            // options.
            if (m_CellMode != FilterWindow.eCellMode.Filter)
            {
                m_All = all;
                m_Flags = flags;

                m_ButtonList[0].SetDecided(all);
                for (int i = 0; i < m_ButtonList.Count - 1; i++)
                {
                    m_ButtonList[i + 1].SetDecided(flags[i]);
                }
            }
            else
            {
                m_Flags = flags;

                int num = 0;
                for (int i = 0; i < m_Flags.Length; i++)
                {
                    if (flags[i])
                    {
                        num++;
                    }
                }
                // In Filter mode at least one option must be chosen, so the first is forced on.
                // This writes into the caller's array.
                if (num == 0)
                {
                    m_Flags[0] = true;
                }

                // This mode has no all button, so button i matches flags[i].
                for (int i = 0; i < m_ButtonList.Count; i++)
                {
                    m_ButtonList[i].SetDecided(flags[i]);
                }
            }
        }

        private FilterButton CreateButton(int idx, string name)
        {
            RectTransform parent = m_ButtonParent;
            if (m_TitleMode && idx == ALLBUTTON_IDX)
            {
                parent = m_TitleButtonAllParent;
            }
            FilterButton buttonPrefab = m_BodyButtonPrefab;
            // The first button created takes the head prefab (the all button, or option 0 in
            // Filter mode). The option whose index is m_ButtonNum - 1 takes the tail prefab, and
            // the rest take the body prefab.
            if (m_ButtonList.Count == 0)
            {
                buttonPrefab = m_HeadButtonPrefab;
            }
            else if (idx == m_ButtonNum - 1)
            {
                buttonPrefab = m_TailButtonPrefab;
            }

            FilterButton button = GameObject.Instantiate(buttonPrefab, parent, false);
            RectTransform bRect = button.GetComponent<RectTransform>();
            if (idx == ALLBUTTON_IDX && m_CellMode != FilterWindow.eCellMode.Filter)
            {
                if (m_TitleMode)
                {
                    // Anchoring to both corners with a zero size delta makes the button fill its
                    // own parent.
                    bRect.anchorMin = new Vector2(0, 0);
                    bRect.anchorMax = new Vector2(1, 1);
                    bRect.sizeDelta = new Vector2(0, 0);
                }
                else
                {
                    bRect.sizeDelta = new Vector2(ALLBUTTON_WIDTH, bRect.sizeDelta.y);
                }
            }
            else if (m_CellMode == FilterWindow.eCellMode.Filter)
            {
                // Widths are split from the parent's rect as it is at creation time. In Filter
                // mode the width is divided evenly; otherwise the all button's width is taken off
                // first, so a parent 803 wide with 3 options gives (803 - 203) / 3 = 200 each.
                bRect.sizeDelta = new Vector2(parent.rect.width / m_ButtonNum, bRect.sizeDelta.y);
            }
            else
            {
                bRect.sizeDelta = new Vector2((parent.rect.width - ALLBUTTON_WIDTH) / m_ButtonNum, bRect.sizeDelta.y);
            }


            button.Idx = idx;

            Text text = button.GetComponentInChildren<Text>();
            text.text = name;

            // Every button reports its Idx to this handler; the all button reports -1.
            button.OnClick += OnClickFilterButtonCallBack;

            return button;
        }

        public void RebuildLayoutImmdiate()
        {
            if (m_TitleButtonParent != null)
            {
                // Forces the layout so the title buttons' height is current before it is read,
                // then sizes the cell to that height plus 84.
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_TitleButtonParent);

                RectTransform rTransform = this.GetComponent<RectTransform>();
                rTransform.sizeDelta = new Vector2(rTransform.sizeDelta.x, m_TitleButtonParent.rect.height + 84);
            }
        }

        private void OnClickFilterButtonCallBack(int idx)
        {
            if (m_CellMode == FilterWindow.eCellMode.Filter)
            {
                Choice(idx);
            }
            else
            {
                if (idx == ALLBUTTON_IDX)
                {
                    SetAll(!m_All);
                }
                else
                {
                    // Single select clears the other options first. Clicking the option that is
                    // already chosen therefore leaves none chosen, and SetFilter falls back to
                    // all.
                    if (m_CellMode == FilterWindow.eCellMode.FilterSingleSelect)
                    {
                        for (int i = 0; i < m_Flags.Length; i++)
                        {
                            m_Flags[i] = false;
                        }
                    }
                    // In the other multi modes the clicked option is simply toggled.
                    m_Flags[idx] = !m_Flags[idx];
                    SetFilter(m_Flags);
                }
            }
        }

        public bool[] GetFilterFlagsWithAll()
        {
            // Returns a new array: every entry is true while all is selected, otherwise it is a
            // copy of the flags.
            bool[] flags = new bool[m_Flags.Length];
            if (m_All)
            {
                for (int i = 0; i < flags.Length; i++)
                {
                    flags[i] = true;
                }
            }
            else
            {
                m_Flags.CopyTo(flags, 0);
            }
            return flags;
        }

        public bool GetFilterFlagAll()
        {
            return m_All;
        }

        public bool[] GetFilterFlags()
        {
            // Returns the live array, so changes made by the caller affect this cell.
            return m_Flags;
        }

        public eText_CommonDB GeteTextCommon()
        {
            return m_eTextCommon;
        }
    }
}
