/*
 * Displays one voice-list row and animates a looping equalizer while its voice plays. ApplyData
 * copies the row's category, title and lock message onto the UI, resets the equalizer to its idle
 * all-on state and shows the track count. OnClickItem requests playback and stores the returned
 * id; Update then polls that id and steps through m_EqualizerInformations by their wait times
 * until playback ends, when the idle state returns. m_UId, m_Index and m_WaitTime are the state
 * these three share.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
    /// <summary>
    /// キャラクタープロフィール画面でキャラクターの会話リストを1つ1つのアイテム情報
    /// </summary>
    public class SelectedCharaInfoVoiceListItem : ScrollItemIcon
    {
        //----------------------------------------------------------
        // 内部構造体.
        //----------------------------------------------------------
        [System.Serializable]
        public class EqualizerInformation
        {
            /// <summary>
            /// Seconds Update stays on this step before moving to the next.
            /// </summary>
            [SerializeField]
            [Tooltip("その状態で待つ時間.")]
            private float m_WaitTime;
            [SerializeField]
            [Tooltip("前の要素の待ち時間の後に表示するオブジェクト.")]
            private GameObject m_Object;

            public float GetWaitTime()
            {
                return m_WaitTime;
            }

            public void SetActive(bool active)
            {
                // A missing object is skipped, so such a step still contributes its timing.
                if (m_Object != null)
                {
                    m_Object.SetActive(active);
                }
            }
        }

        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        // カテゴリ
        [SerializeField]
        private Text m_Category;
        // タイトル
        [SerializeField]
        private Text m_VoiceTitle;
        // ロック
        [SerializeField]
        private SelectedCharaInfoVoiceListItemLock m_Lock;
        [SerializeField]
        private EqualizerInformation[] m_EqualizerInformations;
        [SerializeField]
        private ImageNumbers m_ImageNumbers;

        private SelectedCharaInfoVoiceListItemData m_VoiceListItemData;

        /// <summary>
        /// Voice id from VoiceCtrl.Request; a negative value means no playback is tracked and
        /// Update returns early.
        /// </summary>
        private int m_UId = 1;
        /// <summary>
        /// Current equalizer step; the idle state sets it to the last entry.
        /// </summary>
        private int m_Index;
        /// <summary>
        /// Seconds spent on the current step, with any overshoot carried into the next.
        /// </summary>
        private float m_WaitTime;

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        protected override void ApplyData()
        {
            m_VoiceListItemData = (SelectedCharaInfoVoiceListItemData)m_Data;
            SetCategory(m_VoiceListItemData.category);
            SetVoiceTitle(m_VoiceListItemData.voiceTitle);
            SetLock(m_VoiceListItemData);
            SetEqualizerNoPlaying();
            var trackNum = GameSystem.Inst.SoundMng.GetTrackNum(m_VoiceListItemData.charaNamed, m_VoiceListItemData.cueName);
            // A track count of 0 is shown as 1.
            if (trackNum == 0)
            {
                trackNum = 1;
            }
            m_ImageNumbers.SetValue(trackNum);
        }

        /// <summary>
        /// Once playback ends, the else branch restores the idle state and sets m_UId to -1, so
        /// polling stops until the next click.
        /// </summary>
        private void Update()
        {
            //音声を流していなかったら早期return
            if (m_UId < 0) { return; }

            //Managerで保存されているuid/絶対に音声を取得できるか分からないため
            if (GameSystem.Inst.VoiceCtrl.IsPlaying(m_UId))
            {
                m_WaitTime += Time.deltaTime;
                //次の値に切り替わる時間が過ぎた場合
                while (m_EqualizerInformations[m_Index].GetWaitTime() < m_WaitTime)
                {
                    //次に進める秒数を引き、足りない場合のラグを減らす
                    m_WaitTime -= m_EqualizerInformations[m_Index].GetWaitTime();
                    //次へ
                    m_Index++;
                    //長さ超えたのであれば
                    if (m_EqualizerInformations.Length <= m_Index)
                    {
                        // Wrapping to 0 restarts the cycle, which SetEqualizerFirstIndex turns
                        // into hiding every step but the first.
                        m_Index = 0;
                    }
                    //次から順次表示
                    SetEqualizerFirstIndex();
                }
            }
            else
            {
                //流していないと
                SetEqualizerNoPlaying();
            }
        }

        /// <summary>
        /// カテゴリの設定
        /// </summary>
        /// <param name="category"></param>
        public void SetCategory(string category)
        {
            m_Category.text = category;
        }

        /// <summary>
        /// 会話タイトルの設定
        /// </summary>
        /// <param name="title"></param>
        public void SetVoiceTitle(string title)
        {
            m_VoiceTitle.text = title;
        }

        /// <summary>
        /// ロック演出の設定
        /// </summary>
        /// <param name="data"></param>
        protected void SetLock(SelectedCharaInfoVoiceListItemData data)
        {
            //解放条件のメッセージ生成
            var charaName = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.NamedListDB.GetParam(data.charaNamed).m_NickName;
            SetLock(charaName, data.needFriendship);
        }

        protected void SetLock(string charaName, int needFriendship)
        {
            //解放条件のメッセージ生成
            string message = null;
            // needFriendship -1 gives a null message, which the lock widget treats as unlocked;
            // otherwise the common text is formatted with the nickname and the required value.
            if (0 <= needFriendship)
            {
                message = string.Format(GameSystem.Inst.DbMng.GetTextCommon(eText_CommonDB.ProfileVoiceReleaseCondition), charaName, needFriendship);
            }
            SetLock(message);
        }

        protected void SetLock(string lockMessage)
        {
            if (m_Lock != null)
            {
                m_Lock.SetLock(lockMessage);
            }
        }

        /// <summary>
        /// 再生していない時の音量表示
        /// </summary>
        private void SetEqualizerNoPlaying()
        {
            m_UId = -1;
            m_WaitTime = 0;
            // Idle state: tracking off, timer cleared, and every step object shown.
            m_Index = m_EqualizerInformations.Length - 1;
            for (int i = 0; i < m_EqualizerInformations.Length; i++)
            {
                m_EqualizerInformations[i].SetActive(true);
            }
        }

        /// <summary>
        /// indexの値が0になった場合の演出を指定
        /// </summary>
        private void SetEqualizerFirstIndex()
        {
            // Reaching step 0 hides steps 1 onward, and later steps are revealed one at a time, so
            // the display builds up and resets each cycle.
            if (m_Index == 0)
            {
                for (int i = 1; i < m_EqualizerInformations.Length; i++)
                {
                    m_EqualizerInformations[i].SetActive(false);
                }
            }
            else
            {
                m_EqualizerInformations[m_Index].SetActive(true);
            }
        }

        #region ボタンイベント
        public void OnClickItem()
        {
            // Nothing happens before ApplyData has supplied row data; a click during playback
            // replaces the tracked id and restarts from step 0.
            if (m_VoiceListItemData != null)
            {
                //リスト項目を生成時にイベント処理の引数から決まったボイスを選択された場合に再生する
                m_UId = GameSystem.Inst.VoiceCtrl.Request(m_VoiceListItemData.charaNamed, m_VoiceListItemData.cueName, true);
                //まず最初の音量を表示させる
                m_Index = 0;
            }
        }
        #endregion ボタンイベント
    }
}
