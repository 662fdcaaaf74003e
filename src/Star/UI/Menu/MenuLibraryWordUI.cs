/*
 * Shows a library list screen in one of two modes: content titles or word entries. Setup fills the
 * scroll list m_TitleList with ITitleUIData items and keeps the same items, in the same order, in
 * m_DataList. Title items come from eTitleTypeConverter and word items from WordLibraryListDB;
 * Setup then selects the first item. Clicking an item reaches a handler that marks only the
 * matching entry as selected, redraws the list with ForceApply, and fills the logo or word texts
 * from the database. Showing and hiding use the same step machine as the other menus: PlayIn and
 * PlayOut start the transitions, Update moves In to Idle and Out to End, and IsMenuEnd reports
 * End.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Menu
{
    /// <summary>
    /// One row of the list, used in both modes. Title mode fills m_Type and word mode fills
    /// m_WordIdx, so the other field keeps its default value.
    /// </summary>
    public class ITitleUIData : ScrollItemData
    {
        public string m_TitleName;
        public eTitleType m_Type;
        public int m_WordIdx;
        /// <summary>
        /// The screen's click handlers rewrite this flag on every row just before calling
        /// ForceApply.
        /// </summary>
        public bool m_IsSelected = false;
        //=============================================
        // event listener
        //=============================================
        public event System.Action<eTitleType> OnClickTitle;
        public event System.Action<int> OnClickWord;

        public override void OnClickItemCallBack()
        {
            // Both events are raised on every click. Setup subscribes only OnClickTitle in
            // ContentTitle mode and only OnClickWord in Word mode, so only the handler for the
            // current mode runs.
            Action_Ext.Call(OnClickTitle, m_Type);
            Action_Ext.Call(OnClickWord, m_WordIdx);
        }
    }

    /// <summary>
    /// メニュー: 図書館内のタイトル画面
    /// </summary>
    public class MenuLibraryWordUI : MenuUIBase
    {
        /// <summary>
        /// Chosen once through Setup; it decides which data source fills the list and which of
        /// m_TitleObj and m_WordObj is shown.
        /// </summary>
        public enum eMode
        {
            ContentTitle,
            Word
        }

        private enum eStep
        {
            Hide = 0,               // 画面表示していない状態.
            In,                     // 演出込みのイン.
            Idle,                   // 更新.
            Out,                    // 演出込みのアウト.
            End,                    // 終了.
        }

        //=============================================
        // inspector field
        //=============================================
        [SerializeField] AnimUIPlayer[] m_AnimList = null;     // アニメリスト
        [SerializeField] UIGroup m_MainGroup = null;    // インアウト制御
        [SerializeField] GameObject m_TitleObj = null;
        [SerializeField] GameObject m_WordObj = null;
        [SerializeField] ContentTitleLogo m_TitleLogo = null;
        [SerializeField] Text m_WordText = null;
        [SerializeField] Text m_DescriptText = null;
        [SerializeField] Text m_WordDescriptText = null;
        [SerializeField] ScrollField m_ScrollField = null;
        [SerializeField] ScrollViewBase m_TitleList = null;

        //=============================================
        // private field
        //=============================================
        private eStep m_Step = eStep.Hide;                                      // ステップ
        eMode m_Mode = eMode.ContentTitle;

        /// <summary>
        /// The handlers walk this list to set m_IsSelected. In Word mode, list position i equals
        /// both m_WordIdx and the WordLibraryListDB.m_Params index.
        /// </summary>
        private List<ITitleUIData> m_DataList = new List<ITitleUIData>();

        // =============================================
        // public method
        //=============================================
        /// <summary>
        /// セットアップ.
        /// </summary>
        public void Setup(eMode mode)
        {
            m_Mode = mode;
            m_GameObject = this.gameObject;

            GameSystem gameSystem = GameSystem.Inst;

            // バックボタンのアイコン
            gameSystem.GlobalUI.SetBackButtonIconType(Star.UI.Global.GlobalSceneInfoWindow.eBackButtonIconType.Home);

            // This is cleared first, so the description stays empty when no title is selected.
            m_DescriptText.text = string.Empty;
            m_TitleList.Setup();
            if(m_Mode == eMode.ContentTitle)
            {
                m_TitleObj.SetActive(true);
                m_WordObj.SetActive(false);

                // If the converter reports no titles, firstType stays None and the check below
                // skips the initial selection.
                eTitleType firstType = eTitleType.None;
                eTitleTypeConverter converter = new eTitleTypeConverter().Setup();
                for(int i = 0; i < converter.HowManyTitles(); i++)
                {
                    ITitleUIData data = new ITitleUIData();
                    data.m_TitleName = converter.ConvertFromOrderToTitleName(i);
                    data.m_Type = converter.ConvertFromOrderToTitleType(i);
                    data.OnClickTitle += OnClickTitleButtonCallBack;
                    m_TitleList.AddItem(data);
                    m_DataList.Add(data);
                    // The first title in converter order becomes the default selection.
                    if(i == 0)
                    {
                        firstType = data.m_Type;
                    }
                }

                if(firstType != eTitleType.None)
                {
                    // The handler runs directly here, so the logo and description are filled
                    // before the screen is shown.
                    OnClickTitleButtonCallBack(firstType);
                }
            }
            else if(m_Mode == eMode.Word)
            {
                // m_WordText is blanked, but m_WordDescriptText is only set by the word handler.
                m_WordText.text = string.Empty;

                m_TitleObj.SetActive(false);
                m_WordObj.SetActive(true);
                // データの数だけスクロールのパラメータを作る
                int num = gameSystem.DbMng.WordLibraryListDB.m_Params.Length;
                // One row per word parameter; e.g. three params give rows 0, 1 and 2 with the
                // matching m_WordIdx.
                for (int i = 0; i < num; i++)
                {
                    ITitleUIData data = new ITitleUIData();
                    data.m_TitleName = gameSystem.DbMng.WordLibraryListDB.m_Params[i].m_TitleName;
                    data.m_WordIdx = i;
                    data.OnClickWord += OnClickWordButtonCallBack;
                    m_TitleList.AddItem(data);
                    m_DataList.Add(data);
                }

                // This assumes at least one word entry exists, because the handler reads
                // m_Params[0].
                OnClickWordButtonCallBack(0);

                // フォーカスを当てる
                m_ScrollField.FitTarget(null);
            }  
        }

        /// <summary>
        /// 更新.
        /// </summary>
        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                    }
                    break;

                case eStep.In:
                    {
                        bool isEnd = true;
                        // In moves to Idle once every animation reports IsEnd, so an empty list
                        // passes at once.
                        for (int i = 0; i < m_AnimList.Length; i++)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                isEnd = false;
                                break;
                            }
                        }
                        if (isEnd)
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    break;

                case eStep.Out:
                    {
                        bool isEnd = true;
                        for (int i = 0; i < m_AnimList.Length; i++)
                        {
                            if (!m_AnimList[i].IsEnd)
                            {
                                isEnd = false;
                                break;
                            }
                        }

                        // Out also waits for the m_MainGroup close started in PlayOut before
                        // reaching End.
                        if (m_MainGroup.IsPlayingInOut)
                        {
                            isEnd = false;
                        }

                        if (isEnd)
                        {
                            ChangeStep(eStep.End);
                        }
                    }
                    break;

                case eStep.End:
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// ステップを変更.
        /// </summary>
        /// <param name="step"></param>
        private void ChangeStep(eStep step)
        {
            m_Step = step;
            switch (m_Step)
            {
                case eStep.Hide:
                    {
                        SetEnableInput(false);
                        m_GameObject.SetActive(false);
                    }
                    break;

                case eStep.In:
                    {
                        m_GameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;

                case eStep.Idle:
                    {
                        m_GameObject.SetActive(true);
                        SetEnableInput(true);
                    }
                    break;

                case eStep.Out:
                    {
                        m_GameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;

                case eStep.End:
                    {
                        SetEnableInput(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// インアニメーション開始.
        /// </summary>
        public override void PlayIn()
        {
            // ステップ初期化.
            ChangeStep(eStep.In);

            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayIn();
            }

            m_MainGroup.Open();
        }

        /// <summary>
        /// アウトアニメーション開始.
        /// </summary>
        public override void PlayOut()
        {
            // ステップ初期化.
            ChangeStep(eStep.Out);

            for (int i = 0; i < m_AnimList.Length; i++)
            {
                m_AnimList[i].PlayOut();
            }

            m_MainGroup.Close();
        }

        /// <summary>
        /// The title descriptions are read from the shared database on GameSystem.Inst.
        /// </summary>
        public TitleListDB GetTitleListDB()
        {
            return GameSystem.Inst.DbMng.TitleListDB;
        }

        /// <summary>
        /// アウトアニメーションが終了したか
        /// </summary>
        /// <returns></returns>
        public override bool IsMenuEnd()
        {
            return (m_Step == eStep.End);
        }

        /// <summary>
        /// 戻るボタンを押した時
        /// </summary>
        public void OnBackButtonCallBack()
        {
            PlayOut();
        }

        /// <summary>
        /// The selection is matched by title type, not by position: every row whose m_Type equals
        /// ftitle is highlighted. The logo and description then follow the clicked type.
        /// </summary>
        void OnClickTitleButtonCallBack( eTitleType ftitle )
        {
            TitleListDB DB = GetTitleListDB();

            for( int i = 0; i < m_DataList.Count; ++i )
            {
                m_DataList[i].m_IsSelected = m_DataList[i].m_Type == ftitle;
            }
            // The list is redrawn only after all flags are written, so the old and new highlights
            // change together.
            m_TitleList.ForceApply();

            m_TitleLogo.Apply( ftitle );
            // The description comes from the TitleListDB parameter for this type.
            TitleListDB_Param p = DB.GetParam( ftitle );
            m_DescriptText.text = p.m_Descript;
        }
        /// <summary>
        /// The selection is matched by position: for fidx 2, only the third row is flagged, and its
        /// name and description come from m_Params[2].
        /// </summary>
        void OnClickWordButtonCallBack(int fidx)
        {
            for (int i = 0; i < m_DataList.Count; ++i)
            {
                m_DataList[i].m_IsSelected = i == fidx;
            }
            m_TitleList.ForceApply();

            WordLibraryListDB_Param p = GameSystem.Inst.DbMng.WordLibraryListDB.m_Params[fidx];
            m_WordText.text = p.m_TitleName;
            m_WordDescriptText.text = p.m_Descript;
        }
    }
}
