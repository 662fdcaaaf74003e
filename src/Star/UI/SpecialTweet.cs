/*
 * Shows a character's bust illustration over a darkened background, with either a line of dialogue
 * or only a voice, then hides itself and calls OnComplete. Play or PlayVoiceOnly requests the
 * voice, fills the text and starts loading the illustration. Update then moves through eStep each
 * frame: it waits for loading, plays the in animations, waits for the voice to end and a minimum
 * time to pass, and finally plays the out animations and tears everything down.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI
{
    public class SpecialTweet : MonoBehaviour
    {
        public enum eStep
        {
            None = 0,
            Loading,
            Play,
            PlayOut
        }

        /// <summary>
        /// Minimum seconds in the Play step before a finished voice can close the tweet, so a
        /// 0.5-second voice still keeps it up for about 2 seconds.
        /// </summary>
        private const float SKIP_TIME = 2.0f;

        [SerializeField] private CharaIllust m_CharaIllust;
        [SerializeField] private AnimUIPlayer m_DarkBG;
        [SerializeField] private AnimUIPlayer m_CharaAnim;
        [SerializeField] private AnimUIPlayer m_TextAnim;
        [SerializeField] private Text m_TalkText;
        /// <summary>
        /// Voice request handle. While it holds -1, the Play step only ends through the skip
        /// button.
        /// </summary>
        private int m_ReqVocieID = -1;
        private float m_TimeCount;
        private eStep m_Step;
        public Action OnComplete;

        public bool IsPlaying()
        {
            return m_Step != eStep.None;
        }

        /// <summary>
        /// Looks up the character by mngID and the tweet row by tweetID in that character's
        /// named-type tweet list.
        /// </summary>
        public void Play(long mngID, int tweetID)
        {
            UserCharacterData charaData = GameSystem.Inst.UserDataMng.GetUserCharaData(mngID);
            int charaID = charaData.Param.CharaID;
            TweetListDB_Param param = TweetListDB_Ext.GetParam(GameSystem.Inst.DbMng.GetTweetListDB(charaData.Param.NamedType), tweetID);
            string text = param.m_Text;

            // 音声再生リクエスト
            m_ReqVocieID = GameSystem.Inst.VoiceCtrl.Request(charaData.Param.NamedType, param.m_VoiceCueName, true);

            gameObject.SetActive(true);
            m_TalkText.text = @text;
            m_CharaIllust.Apply(charaID, CharaIllust.eCharaIllustType.Bust);
            m_DarkBG.PlayIn();

            m_TimeCount = 0;

            m_Step = eStep.Loading;
        }

        public void PlayVoiceOnly(long mngID, eSoundVoiceListDB voiceID)
        {
            UserCharacterData charaData = GameSystem.Inst.UserDataMng.GetUserCharaData(mngID);
            int charaID = charaData.Param.CharaID;

            // 音声再生リクエスト
            m_ReqVocieID = GameSystem.Inst.VoiceCtrl.Request(charaData.Param.NamedType, voiceID, true);

            gameObject.SetActive(true);
            m_CharaIllust.Apply(charaID, CharaIllust.eCharaIllustType.Bust);
            // An empty text makes Update and PlayOut skip the text animation.
            m_TalkText.text = string.Empty;
            m_DarkBG.PlayIn();

            m_TimeCount = 0;

            m_Step = eStep.Loading;
        }

        private void Update()
        {
            switch (m_Step)
            {
                case eStep.Loading:
                    {
                        // The in animations wait until the illustration has finished loading.
                        if (m_CharaIllust.IsDoneLoad())
                        {
                            m_CharaAnim.PlayIn();
                            if (!string.IsNullOrEmpty(m_TalkText.text))
                                m_TextAnim.PlayIn();
                            m_Step = eStep.Play;
                        }
                    }
                    break;
                case eStep.Play:
                    {
                        m_TimeCount = m_TimeCount + Time.deltaTime;
                        if (m_ReqVocieID != -1)
                        {
                            // Both conditions must hold: the voice has stopped and more than
                            // SKIP_TIME has passed.
                            if (GameSystem.Inst.VoiceCtrl.IsPlaying(m_ReqVocieID) == false && m_TimeCount > SKIP_TIME)
                            {
                                PlayOut();
                            }
                        }
                    }
                    break;
                case eStep.PlayOut:
                    {
                        // Waits for both animations to end. The step returns to None before
                        // OnComplete is called, so IsPlaying is already false inside the callback.
                        if (m_CharaAnim.IsEnd && m_TextAnim.IsEnd)
                        {
                            m_CharaAnim.Hide();
                            m_TextAnim.Hide();
                            m_DarkBG.Hide();
                            gameObject.SetActive(false);
                            m_Step = eStep.None;
                            Action_Ext.Call(OnComplete);
                        }
                    }
                    break;
            }
        }

        private void PlayOut()
        {
            m_CharaAnim.PlayOut();
            if (!string.IsNullOrEmpty(m_TalkText.text))
                m_TextAnim.PlayOut();
            m_DarkBG.PlayOut();
            m_Step = eStep.PlayOut;
        }

        public void OnClickSkipButtonCallBack()
        {
            // Skips are ignored while loading or playing out, so PlayOut runs once per show.
            if (m_Step == eStep.Play)
            {
                PlayOut();
            }
        }
    }
}
