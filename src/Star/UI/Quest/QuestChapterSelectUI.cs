using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Star.UI.Global;

namespace Star.UI.Quest
{
    public class QuestChapterSelectUI : MenuUIBase
    {
        public enum eButton
        {
            None = -1,

            Back,
            Chapter,
        }

        enum eStep
        {
            Hide=0,

            LoadWait,
            In,
            OpenAnimStart,
            OpenAnimWait,
            Idle,
            Out,
            End,
        }

        eStep m_Step;
        eButton m_SelectButton = eButton.None;
        public eButton SelectButton { get { return m_SelectButton; } }
        int m_SelectChapterIdx = -1;
        public int SelectChapterIdx { get { return m_SelectChapterIdx; } }
        
        [SerializeField]
        ChapterSelectScroll m_Scroll;

        [SerializeField]
        AnimUIPlayer[] m_AnimArray;

        [SerializeField]
        UIGroup[] m_UIGroups;

        [SerializeField]
        ChapterOpenAnim m_ChapterOpenAnim;

        CanvasGroup m_CanvasGroup;

        ChapterPanel m_ChapterPanelClone;

        List<ChapterPanel.ChapterData> m_List = new List<ChapterPanel.ChapterData>();

        int m_OpenChapterIdx = -1;

        float m_Delay = 0.3f;

        void Awake()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();
        }

        void Start()
        {
        }

        void OnDestroy()
        {
            Destroy();
        }

        public void Setup(int chapterID, bool playOpenAnim = false)
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null
                || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }
            
            SingletonMonoBehaviour<GameSystem>.Inst.GlobalUI.SetBackButtonIconType(GlobalSceneInfoWindow.eBackButtonIconType.Back);

            m_Scroll.Setup();

            QuestManager questMng = SingletonMonoBehaviour<GameSystem>.Inst.QuestMng;

            //最大開放チャプター.
            int open_idx = questMng.GetLastChapterIndex();

            //デバッグ
            if (questMng.QuestGetAllApiTypeIsDebugFullOpen()) { open_idx = questMng.GetChapterNum()-1 ; }

            int select_idx = 0;

            for (int i = 0; i < open_idx + 1; i++)
            {
                QuestManager.ChapterData chapterData = questMng.GetChapterDataAt(i, QuestDefine.eDifficulty.Normal);
                if (chapterData == null) { break; }

                ChapterPanel.ChapterData data = new ChapterPanel.ChapterData();

                data.m_ChapterID = chapterData.m_ChapterID;
                data.m_IsClear = questMng.IsClearChapterAt(i);
                data.m_SpriteHandler = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng.LoadAsyncQuestChapterIcon(i);

                if(data.m_ChapterID == chapterID) { select_idx = i; }
#if true
                data.m_ClearPercents = new int[3];
                for (int diff = 0; diff < 3; diff++)
                {
                    data.m_ClearPercents[diff] = questMng.CalcChapterClearRatio(data.m_ChapterID, (QuestDefine.eDifficulty)diff);
                }
#endif
                m_List.Add(data);

                m_Scroll.AddItem(data);
            }

            m_Scroll.OnClickChapterButton += OnClickChapterButtonCallBack;

            m_ChapterOpenAnim.Initialize();
            if (playOpenAnim)
            {
                m_ChapterOpenAnim.SetUpFirst();

                m_OpenChapterIdx = open_idx;

                if (select_idx == m_OpenChapterIdx)
                {
                    select_idx--;
                }

            }

            m_Scroll.SetSelectChapterIdx(select_idx);
        }

        public override void Destroy()
        {
            if(SingletonMonoBehaviour<GameSystem>.Inst != null)
            {
                SpriteManager spMng = SingletonMonoBehaviour<GameSystem>.Inst.SpriteMng;
                for (int i = 0; i < m_List.Count; i++)
                {
                    spMng.Unload(m_List[i].m_SpriteHandler);
                }
            }
            
            if(m_ChapterPanelClone != null) { GameObject.Destroy(m_ChapterPanelClone); }
        }

        void Update()
        {
            switch(m_Step)
            {
                case eStep.Hide:
                    {

                    }
                    break;

                case eStep.LoadWait:
                    {
                        bool isload_end = true;
                        for(int i=0;i<m_List.Count;i++)
                        {
                            if (!m_List[i].m_SpriteHandler.IsAvailable())
                            {
                                isload_end = false;
                            }
                        }

                        if(isload_end)
                        {
                            ChangeStep(eStep.In);
                            for(int i=0;i<m_AnimArray.Length;i++)
                            {
                                m_AnimArray[i].PlayIn();
                            }
                            for(int i=0;i<m_UIGroups.Length;i++)
                            {
                                m_UIGroups[i].Open();
                            }
                        }
                    }
                    break;

                case eStep.In:
                    {
                        if(m_Scroll.GetExistChapterPanelNum() == 0) { return; }

                        //開放アニメ対象をセット.現状は必ずアンロックされるのでこっち。
                        if (m_OpenChapterIdx != -1 && !m_ChapterOpenAnim.IsDoneSetTarget())
                        {
                            ChapterPanel panel = m_Scroll.GetChapterPanel(m_OpenChapterIdx);
                            if (panel != null)
                            {
                                m_ChapterOpenAnim.SetChapterPanelObj(panel);
                                SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(gameObject, true);
                            }
                        }

                        bool isPlayInEnd = true;

                        for (int i = 0; i < m_AnimArray.Length; i++)
                        {
                            if (!m_AnimArray[i].IsEnd)
                            {
                                isPlayInEnd = false;
                                break;
                            }
                        }
                        for (int i = 0; i < m_UIGroups.Length; i++)
                        {
                            if (!m_UIGroups[i].IsDonePlayIn)
                            {
                                isPlayInEnd = false;
                                break;
                            }
                        }

                        if(isPlayInEnd)
                        {
                            m_CanvasGroup.interactable = true;//開始演出前にタップ可能にする。

                            if(m_ChapterOpenAnim.GetChapterPanelObj() != null)
                            {
                                ChangeStep(eStep.OpenAnimStart);
                            }
                            else
                            {
                                ChangeStep(eStep.Idle);
                            }
                        }
                    }
                    break;
                case eStep.OpenAnimStart:
                    {
                        m_ChapterOpenAnim.GetComponent<RectTransform>().SetAsLastSibling();
                        m_Scroll.SetCurrentIdx(m_OpenChapterIdx);
                        m_ChapterOpenAnim.Play();
                        SingletonMonoBehaviour<GameSystem>.Inst.InputBlock.SetBlockObj(gameObject, false);
                        ChangeStep(eStep.OpenAnimWait);
                    }
                    break;
                case eStep.OpenAnimWait:
                    {
                        if (m_Delay > 0f)
                        {
                            m_Delay -= Time.deltaTime;
                            if (m_Delay <= 0f)
                            {
                                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_CHAPTER_OPEN);
                            }
                        }

                        if(!m_ChapterOpenAnim.IsPlaying())
                        {
                            ChangeStep(eStep.Idle);
                        }
                    }
                    break;

                case eStep.Idle:
                    {

                    }
                    break;

                case eStep.Out:
                    {
                        bool isPlayOutEnd = true;

                        for (int i = 0; i < m_AnimArray.Length; i++)
                        {
                            if (!m_AnimArray[i].IsEnd)
                            {
                                isPlayOutEnd = false;
                                break;
                            }
                        }
                        for (int i = 0; i < m_UIGroups.Length; i++)
                        {
                            if (!m_UIGroups[i].IsDonePlayOut)
                            {
                                isPlayOutEnd = false;
                                break;
                            }
                        }

                        if(isPlayOutEnd) { ChangeStep(eStep.End); }
                    }
                    break;

                case eStep.End:
                    {

                    }
                    break;
            }
        }

        void ChangeStep(eStep step)
        {
            m_Step = step;
            switch(step)
            {
                case eStep.Hide:
                    {
                        SetEnableInput(false);
                        gameObject.SetActive(false);
                    }
                    break;
                case eStep.LoadWait:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;
                case eStep.OpenAnimStart:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;
                case eStep.OpenAnimWait:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;
                case eStep.In:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(false);
                    }
                    break;
                case eStep.Idle:
                    {
                        gameObject.SetActive(true);
                        SetEnableInput(true);
                    }
                    break;
                case eStep.Out:
                    {
                        gameObject.SetActive(true);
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

        public override void PlayIn()
        {
            ChangeStep(eStep.LoadWait);
        }

        public override void PlayOut()
        {
            ChangeStep(eStep.Out);
            for (int i = 0; i < m_AnimArray.Length; i++)
            {
                m_AnimArray[i].PlayOut();
            }
            for (int i = 0; i < m_UIGroups.Length; i++)
            {
                m_UIGroups[i].Close();
            }
        }

        public override bool IsMenuEnd()
        {
            return m_Step == eStep.End;
        }

        public bool IsIdle() { return m_Step == eStep.Idle; }

        public void OnClickBackButtonCallBack()
        {
            m_SelectButton = eButton.Back;
            m_SelectChapterIdx = -1;
            PlayOut();
        }

        public void OnClickChapterButtonCallBack(int idx)
        {
            m_SelectButton = eButton.Chapter;
            m_SelectChapterIdx = idx;
            PlayOut();
        }
    }

}
