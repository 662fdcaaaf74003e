/*
 * Runs the quest category menu: it lists a story entry plus one entry per available event quest
 * type, plays in, waits for a click, then plays out and reports the choice. Update drives a step
 * machine from In to Idle to Out to End, and ChangeStep sets visibility and input for each step. A
 * click records the chosen type and starts PlayOut. Callers poll IsMenuEnd and then read the
 * selection properties, where -1 means story chapters and any larger value means an event type.
 */
using Star.UI.BackGround;
using Star.UI.Global;
using UI;
using UnityEngine;

namespace Star.UI.Quest
{
public class QuestCategorySelectUI : MenuUIBase
{
    public bool IsSelectQuestCategory { get { return m_IsSelectQuestCategory; } }
    public int SelectEventType { get { return m_SelectEventType; } }
    
    public bool IsSelectChapterQuest
    {
        get
        {
            // Story chapters are chosen when a click has happened and the stored type is the -1
            // sentinel used by the story entry.
            if (m_IsSelectQuestCategory && m_SelectEventType == -1) return true;
            return false;
        }
    }

    public bool IsSelectEventQuest
    {
        get
        {
            if (m_IsSelectQuestCategory && m_SelectEventType > -1) return true;
            return false;
        }
    }

    /// <summary>
    /// Starts at Hide without running ChangeStep, so the object's active state is left as it is
    /// until PlayIn.
    /// </summary>
    private eStep m_Step = eStep.Hide;
    
    [SerializeField]
    private AnimUIPlayer[] m_AnimUIPlayerArray;

    [SerializeField]
    private UIGroup m_MainGroup;

    [SerializeField]
    private ScrollViewBase m_Scroll;

    private CustomButton[] m_CategoryButtons;

    private bool m_IsSelectQuestCategory = false;
    private int m_SelectEventType = -1;

    public void Setup()
    {
        // Without a ready GameSystem, the scroll is left unset and empty.
        if (GameSystem.Inst == null || GameSystem.Inst.IsAvailable() == false)
        {
            Debug.LogError("GameSystem is failed.");
            return;
        }

        var eventTypes = GameSystem.Inst.QuestMng.GetAvailableEventQuestTypes();
        
        m_Scroll.Setup();
        // The story entry is always added first with type -1, ahead of the event types, which
        // follow in the order the quest manager returns them.
        m_Scroll.AddItem(new QuestCategoryItemData(-1, OnClickQuestCategoryButtonCallBack));

        for (int i = 0; i < eventTypes.Count; i++)
        {
            m_Scroll.AddItem(new QuestCategoryItemData(eventTypes[i], OnClickQuestCategoryButtonCallBack));

        }

    }

    // Update is called once per frame
    void Update()
    {
        switch (m_Step)
        {
            case eStep.Hide:
                break;

            case eStep.In:
                {
                    // isWait ends up true only when no background is loading, no animation player
                    // is still in STATE_IN and the main group has finished playing in; input then
                    // opens in Idle.
                    bool isWait = true;

                    //読み込み待ち
                    if (GameSystem.Inst.BackGroundManager.IsLoadingAny())
                    {
                        isWait = false;
                    }

                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                        {
                            isWait = false;
                            break;
                        }
                    }

                    if (m_MainGroup.IsDonePlayIn == false)
                    {
                        isWait = false;
                    }
                    if (isWait)
                    {
                        ChangeStep(eStep.Idle);
                    }
                }
                break;

            case eStep.Idle:

                break;

            case eStep.Out:
                {
                    // Here isWait is true while any player is in STATE_OUT or the main group has
                    // not finished playing out; End is reached once neither holds.
                    bool isWait = false;
                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                        {
                            isWait = true;
                            break;
                        }
                    }

                    if (m_MainGroup.IsDonePlayOut == false)
                    {
                        isWait = true;
                    }

                    if (isWait == false)
                    {
                        ChangeStep(eStep.End);
                    }
                }
                break;

            case eStep.End: break;
        }
    }


    /// <summary>
    /// Applies the side effects of entering a step. In activates the object, switches the low-order
    /// background to the quest background and opens the main group with input off; Idle turns input
    /// on; Out closes the main group with input off.
    /// </summary>
    void ChangeStep(eStep step)
    {
        m_Step = step;
        switch (m_Step)
        {
            case eStep.Hide:
                SetEnableInput(false);
                gameObject.SetActive(false);
                break;
            case eStep.In:
                gameObject.SetActive(true);
                SetEnableInput(false);

                GameSystem.Inst.BackGroundManager.Change(UIBackGroundManager.eBackGroundOrderID.Low, UIBackGroundManager.eBackGroundID.Quest,true);

                m_MainGroup.Open();
                break;
            case eStep.Idle:
                gameObject.SetActive(true);
                SetEnableInput(true);
                break;
            case eStep.Out:
                gameObject.SetActive(true);
                SetEnableInput(false);
                m_MainGroup.Close();
                break;
            case eStep.End:
                SetEnableInput(false);
                break;
        }
    }

    public override void PlayIn()
    {
        // ChangeStep runs before the players start, so input is already off while they animate in.
        ChangeStep(eStep.In);
        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
        {
            m_AnimUIPlayerArray[i].PlayIn();
        }
        // Resets the previous choice so a reopen reports nothing until a new click.
        m_IsSelectQuestCategory = false;
        m_SelectEventType = -1;
    }

    public override void PlayOut()
    {
        ChangeStep(eStep.Out);
        for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
        {
            m_AnimUIPlayerArray[i].PlayOut();
        }
    }

    /// <summary>
    /// The menu counts as finished only after Update has seen every out animation end.
    /// </summary>
    public override bool IsMenuEnd()
    {
        return m_Step == eStep.End;
    }

    public void OnClickQuestCategoryButtonCallBack(int questEventType)
    {
        GameSystem gameSys = GameSystem.Inst;
        // Scene info is closed and the choice stored before PlayOut, so the choice can be read as
        // soon as IsMenuEnd turns true.
        gameSys.GlobalUI.CloseSceneInfo();

        m_IsSelectQuestCategory = true;
        m_SelectEventType = questEventType;
        PlayOut();
    }

    private enum eStep
    {
        Hide,
        In,     //出現中
        Idle,   //入力待ち
        Out,    //退出中
        End,
    }

}
}
