/*
 * Shows the gacha result window: a talk message chosen by the highest rarity, a row of up to ten
 * character icons that pop in one after another, and a result voice. Setup creates the ten icons
 * once and must run before Open. Open picks the message, opens the cut-in without auto-close,
 * opens the window, stores the results and sets Prepare. Update then fills the icons, waits for
 * the window's play-in, plays the voice and pops the icons in order; after Close it waits for
 * play-out before ending. Icon contents are released when play-out finishes and loaded again on
 * the next Open.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star.UI.GachaPlay
{
    public class GachaResult : UIGroup
    {
        /// <summary>
        /// Fixed icon count; results past the tenth are not shown.
        /// </summary>
        private const int ICON_MAX = 10;

        /// <summary>
        /// Icons per second during pop-in: at 16, a new index comes about every 0.0625 seconds, so
        /// ten icons take about 0.6 seconds.
        /// </summary>
        private const float ICON_POP_SPEED = 16f;

        private List<Gacha.Result> m_GachaResults;

        [SerializeField]
        private GachaResultCharaIcon m_IconPrefab;

        [SerializeField]
        private RectTransform m_CharaIconParent;

        [SerializeField]
        private GachaCutIn m_CutIn;


        private GachaResultCharaIcon[] m_CharaIcons = new GachaResultCharaIcon[ICON_MAX];

        private enum eStep
        {
            None = 0,
            Prepare,
            WaitOpen,
            Main,
            WaitClose,
            End
        }

        //初期化.
        public void Setup()
        {
            for (int i = 0; i < m_CharaIcons.Length; i++)
            {
                m_CharaIcons[i] = Instantiate(m_IconPrefab, m_CharaIconParent);
            }
        }

        
        public event System.Action OnClickClose;

        private eStep m_Step;

        private float m_ResultCharaPlayInCount;
        private int m_ResultCharaPlayInIdx;

        //ガチャ結果ウィンドウを開く.
        public void Open(List<Gacha.Result> gachaResults)
        {
            
            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;
            // Starts below any rarity; an empty list keeps -1 and gets the normal message.
            int rare = -1;
            for (int i = 0; i < gachaResults.Count; i++)
            {
                 int indexRare = dbMng.CharaListDB.GetParam(gachaResults[i].m_CharaID).m_Rare;
                 if(rare < indexRare)
                 {
                    rare = indexRare;
                 }
            }
            eText_CommonDB messageId = eText_CommonDB.GachaPlayResultWindowTalkMessage;     
            // Rarity 4 or higher picks the rare message, the same threshold PlayResultVoice uses.
            if(rare > 3)
            {
                messageId = eText_CommonDB.GachaPlayResultWindowTalkMessageRare;   
            }
            // False turns off the cut-in's timed close, so it stays until Close shuts it.
            m_CutIn.OpenMessageOnly(dbMng.GetTextCommon(messageId),false);

            
            Open();


            m_GachaResults = gachaResults;

            m_Step = eStep.Prepare;
        }

        public override void Close()
        {
            base.Close();
            m_CutIn.Close();
            m_Step = eStep.WaitClose;
        }

        public  override void Update()
        {
            switch (m_Step)
            {
                case eStep.Prepare:
                    for (int i = 0; i < m_CharaIcons.Length; i++)
                    {
                        // Slots past the result count, or with character ID -1, stay hidden.
                        if (i >= m_GachaResults.Count)
                        {
                            m_CharaIcons[i].GameObject.SetActive(false);
                        }
                        else if (m_GachaResults[i].m_CharaID == -1)
                        {
                            m_CharaIcons[i].GameObject.SetActive(false);
                        }
                        else
                        {
                            m_CharaIcons[i].GameObject.SetActive(true);
                            // Visible icons start fully transparent until their PlayIn.
                            m_CharaIcons[i].CanvasGroup.alpha = 0f;
                            m_CharaIcons[i].Load(m_GachaResults[i].m_CharaID); 
                            m_CharaIcons[i].SetItemID(m_GachaResults[i].m_ItemID);
                        }
                    }

                    MoveResultGroupTitleBar();

                    m_Step = eStep.WaitOpen;

                    break;
                case eStep.WaitOpen:
                    // The voice and pop-in wait until the window has finished opening.
                    if (IsDonePlayIn)
                    {
                        PlayResultVoice();
                        m_ResultCharaPlayInCount = 0;
                        m_ResultCharaPlayInIdx = 0;
                        m_Step = eStep.Main;
                    }
                    break;

                case eStep.Main:
                    m_ResultCharaPlayInCount += Time.deltaTime * ICON_POP_SPEED;
                    
                    int befIdx = m_ResultCharaPlayInIdx;

                    // Truncation turns the elapsed count into an index; a count of 2.7 gives index
                    // 2, and icons from the previous index through the new one are played.
                    m_ResultCharaPlayInIdx = (int)m_ResultCharaPlayInCount;
                    int afterIdx = m_ResultCharaPlayInIdx;

                    // Popping stops once the previous index reaches the icon count;
                    // isActiveAndEnabled skips hidden icons.
                    if (befIdx < m_CharaIcons.Length && afterIdx > befIdx)
                    {
                        for (int i = befIdx; i <= afterIdx && i < m_CharaIcons.Length; i++)
                        {
                            if (m_CharaIcons[i].isActiveAndEnabled)
                            {
                                m_CharaIcons[i].PlayIn();
                            }
                        }
                    }

                    break;
                case eStep.WaitClose:
                    if (IsDonePlayOut)
                    {
                        // No case handles End, so only a new Open starts the sequence again.
                        m_Step = eStep.End;
                    }
                    break;
            }
            // Runs after the step logic, so the base group sees this frame's step changes.
            base.Update(); 

        }

        public void OnClickCancelButtonCallBack()
        {
            OnClickClose.Call();
        }

        
        public override void OnFinishPlayOut()
        {
            for (int i = 0; i < m_CharaIcons.Length; i++)
            {
                // Releases each icon's loaded content; the icon objects are kept for reuse.
                m_CharaIcons[i].Destroy();
            }
            base.OnFinishPlayOut();
        }

        private void PlayResultVoice()
        {
            DatabaseManager dbMng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

            //レア度4以上を含んでいれば、専用ボイスを再生	
            bool result = false;
            for (int i = 0; i < m_GachaResults.Count; i++)
            {
                // Stops at the first character of rarity 4 or higher; otherwise the normal voice
                // is requested.
                if (dbMng.CharaListDB.GetParam(m_GachaResults[i].m_CharaID).m_Rare >= 4)
                {
                    result = true;
                    break;
                }
            }

            if (result)
            {
                SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request("Voice_Original_006", "voice_gacha_003");
            }
            else
            {
                SingletonMonoBehaviour<GameSystem>.Inst.VoiceCtrl.Request("Voice_Original_006", "voice_gacha_004");
            }
        }
        
        private void MoveResultGroupTitleBar()
        {
            // Turning off override sorting makes the window's canvas sort with its parent.
            m_CustomWindow.GetComponent<Canvas>().overrideSorting = false;
        }
        private void MoveResultGroupTitleBarPart(RectTransform transform)
        {
            const float XWidthValue = 768;
            const float FireValue = 1282;
            // Computed from the width before it is replaced below. With diff = 1282 - 768 = 514
            // and an old width of 100, left is -34, the new width is -514 and x becomes -34 - 257
            // = -291.
            float left = transform.sizeDelta.x * -0.5f + 16;
             float diff = FireValue - XWidthValue;
            transform.sizeDelta = new Vector2(-diff, transform.sizeDelta.y);
            transform.localPosX(left - diff * 0.5f);
        }
    }
}
