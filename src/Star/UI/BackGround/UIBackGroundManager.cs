/*
 * Keeps a pool of BG_INST_NUM background handlers and assigns them to layered slots, each drawn at
 * its own sort order. Setup fills the empty list. Change takes an empty handler, or reuses the
 * oldest active one when none is left, opens the file on it and records it in the slot for its
 * order ID. Sink moves a handler back to the empty list. The slot array names the current handler
 * per layer, while the active list can also hold replaced handlers until Flush closes them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.BackGround
{
    public class UIBackGroundManager : MonoBehaviour
    {
        /// <summary>
        /// Values index FileNames, so both must keep the same order and length; QuestStory_0 sits
        /// at index 9, which GetStoryFileName relies on.
        /// </summary>
        public enum eBackGroundID
        {
			Common,
			Shop,
			Trade,
			Weapon,
			Build,
			Summon,
			Training,
			Quest,
			Menu,
			QuestStory_0,
			QuestStory_1,
			QuestStory_2,
			QuestStory_3,
			QuestStory_4,
			QuestStory_5,
			QuestStory_6,
			QuestStory_7,
			QuestStory_8,
        }

        public enum eBackGroundOrderID
        {
            Low,
            OverlayUI,
            OverlayUI1,
            OverlayUI2,
            Num,
        }

        /// <summary>
        /// Sizes both the pool and the slot array, so it must be at least eBackGroundOrderID.Num.
        /// </summary>
        private const int BG_INST_NUM = 4;

		// ファイル操作部分へ渡すときにこのファイル名を使用します.

		public static readonly string[] FileNames =
		{
			"BG_Menu_Com_02_11",
			"BG_Menu_Com_02_01",
			"BG_Menu_Com_02_03",
			"BG_Menu_Com_02_02",
			"BG_Menu_Com_02_04",
			"BG_Menu_Com_02_05",
			"BG_Menu_Com_02_06",
			"BG_Menu_Com_01_00",
			"BG_Menu_Com_02_13",
			"BG_Menu_Com_01_01",
			"BG_Menu_Com_01_01",
			"BG_Menu_Com_01_09",
			"BG_Menu_Com_01_12",
			"BG_Menu_Com_01_01",
			"BG_Menu_Com_01_01",
			"BG_Menu_Com_01_01",
			"BG_Menu_Com_01_01",
			"BG_Menu_Com_01_01",
		};

        [SerializeField]
        private UIBackGroundHandler m_HandlerPrefab;
        [SerializeField]
        private Camera m_UICamera;

        private List<UIBackGroundHandler> m_EmptyHandlerList = new List<UIBackGroundHandler>();
        /// <summary>
        /// Oldest first; Change reuses index 0 when the empty list runs out.
        /// </summary>
        private List<UIBackGroundHandler> m_ActiveHandlerList = new List<UIBackGroundHandler>();
        /// <summary>
        /// Current handler per layer, indexed by eBackGroundOrderID; null means nothing is open on
        /// that layer.
        /// </summary>
        private UIBackGroundHandler[] m_ActiveHandlers = new UIBackGroundHandler[BG_INST_NUM];
        /// <summary>
        /// Chapter 3 gives index 12, the QuestStory_3 entry; chapters outside 0 to 8 fall outside
        /// the array.
        /// </summary>
        public string GetStoryFileName(int chapterID)
        {
            return FileNames[9 + chapterID];
        }
        public bool IsLoadingAny()
        {
            for (int i = 0; i < m_ActiveHandlerList.Count; i++)
            {
                if (m_ActiveHandlerList[i].IsAvailable() == false)
                {
                    return true;
                }
            }
            return false;
        }

        public void Setup()
        {
            // Must run once before the first Change, which otherwise finds both lists empty.
            Transform transform = this.GetComponent<Transform>();
            for (int i = 0; i < BG_INST_NUM; i++)
            {
                UIBackGroundHandler handler = GameObject.Instantiate(m_HandlerPrefab, transform, false);
                handler.Setup(this, m_UICamera);
                m_EmptyHandlerList.Add(handler);
            }
        }

        public UIBackGroundHandler GetHandler(eBackGroundOrderID bgorderID)
        {
            return m_ActiveHandlers[(int)bgorderID];
        }

        public void Open(eBackGroundOrderID bgorderID, string filePath, bool fade)
        {
            Change(bgorderID, filePath, fade);
        }

        public void Open(eBackGroundOrderID bgOrderID, eBackGroundID bgID, bool fade)
        {
            Open(bgOrderID, FileNames[(int)bgID], fade);
        }

        public void Change(eBackGroundOrderID bgorderID, string filePath, bool fade)
        {
            // 既に設定されているなら何もしません.
            if (m_ActiveHandlers[(int)bgorderID] != null && m_ActiveHandlers[(int)bgorderID].FilePath == filePath)
                return;

            UIBackGroundHandler handler;

            // The oldest active handler is taken over only when every pooled handler is in use,
            // whichever layer it was on.
            if (m_EmptyHandlerList.Count != 0)
            {
                handler = m_EmptyHandlerList[0];
                m_EmptyHandlerList.RemoveAt(0);
            }
            else
            {
                // 使用中のハンドラーを新しい背景に差し替えます.
                handler = m_ActiveHandlerList[0];
                m_ActiveHandlerList.RemoveAt(0);
            }

            // Each branch takes the handler out of the list it came from, so it is added to the
            // active list only once.
            m_ActiveHandlerList.Add(handler);

            UIDefine.eSortOrderTypeID sortOrder = UIDefine.eSortOrderTypeID.BackGround_Low;

            switch (bgorderID)
            {
                case eBackGroundOrderID.Low:
                    sortOrder = UIDefine.eSortOrderTypeID.BackGround_Low;
                    break;
                case eBackGroundOrderID.OverlayUI:
                    sortOrder = UIDefine.eSortOrderTypeID.BackGround_OverlayUI0;
                    break;
                case eBackGroundOrderID.OverlayUI1:
                    sortOrder = UIDefine.eSortOrderTypeID.BackGround_OverlayUI1;
                    break;
                case eBackGroundOrderID.OverlayUI2:
                    sortOrder = UIDefine.eSortOrderTypeID.BackGround_OverlayUI2;
                    break;
                default:
                    break;
            };

            // Flush and Sink find the handler's slot through BGOrderID.
            handler.BGOrderID = bgorderID;
            handler.Open(filePath, fade, sortOrder);
            handler.SetAnchor(UIBackGroundHandler.eAnchor.Middle);

            // Any previous handler of this slot is not closed here; it stays in the active list
            // until Flush closes it or it is sunk.
            m_ActiveHandlers[(int)bgorderID] = handler;
        }

        public void Change(eBackGroundOrderID bgOrderID, eBackGroundID bgID, bool fade = false)
        {
            Change(bgOrderID, FileNames[(int)bgID], fade);
        }

        /// <summary>
        /// Clears the slot at once; the handler leaves the active list only through Sink.
        /// </summary>
        public void Close(eBackGroundOrderID bgorderID)
        {
            if (m_ActiveHandlers[(int)bgorderID] != null)
            {
                m_ActiveHandlers[(int)bgorderID].Close();
                m_ActiveHandlers[(int)bgorderID] = null;
            }
        }

        /// <summary>
        /// Only toggles the GameObject, so the slot still counts as open and Change with the same
        /// file returns early.
        /// </summary>
        public void Hide(eBackGroundOrderID bgorderID)
        {
            if (m_ActiveHandlers[(int)bgorderID] != null)
            {
                m_ActiveHandlers[(int)bgorderID].gameObject.SetActive(false);
            }
        }

        public void Show(eBackGroundOrderID bgorderID)
        {
            if (m_ActiveHandlers[(int)bgorderID] != null)
            {
                m_ActiveHandlers[(int)bgorderID].gameObject.SetActive(true);
            }
        }

        public void Flush()
        {
            // A handler is closed when its layer's slot now points elsewhere, as after a later
            // Change on that layer.
            for (int i= 0;i< m_ActiveHandlerList.Count;i++)
            {
                if (m_ActiveHandlerList[i] != m_ActiveHandlers[(int)m_ActiveHandlerList[i].BGOrderID])
                    m_ActiveHandlerList[i].Close();
            }
        }

        //全ての背景を閉じます.
        public void Clear()
        {

            while (m_ActiveHandlerList.Count > 0)
            {
                UIBackGroundHandler handler = m_ActiveHandlerList[0];
                handler.Destroy();

                // Remove runs only if Destroy has not already taken the handler out, so each pass
                // shrinks the list either way.
                if (m_ActiveHandlerList.Contains(handler))
                {
                    m_ActiveHandlerList.Remove(handler);
                }
            }
        }

        public void Sink(UIBackGroundHandler handler)
        {
            // The slot is cleared only if it still holds this handler, so sinking a replaced one
            // leaves the newer one current; adding to the empty list only after a successful
            // Remove keeps duplicates out.
            if (handler == m_ActiveHandlers[(int)handler.BGOrderID])
            {
                m_ActiveHandlers[(int)handler.BGOrderID] = null;
            }

            if (m_ActiveHandlerList.Remove(handler))
            {
                m_EmptyHandlerList.Add(handler);
            }
        }
    }
}
