/*
 * Fills a voice-list scroll view with one item per row of the profile voice table and marks rows
 * that the given friendship has not reached. Setup and Destroy pass straight to the scroll view.
 */
using UnityEngine;

namespace Star.UI.Edit
{
    /// <summary>
    /// キャラクタープロフィール画面でキャラクターの会話リストのスクロールビュー
    /// </summary>
    public class SelectedCharaInfoVoiceList : MonoBehaviour
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        [SerializeField]
        private ScrollViewBase m_ScrollView;

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        public void Setup()
        {
            m_ScrollView.Setup();
        }

        public void Destroy()
        {
            m_ScrollView.Destroy();
        }

        #region スクロールビュー
        public void SetVoiceListItems(eCharaNamedType charaNamed, int nowFriendship)
        {
            var voiceDB = GameSystem.Inst.DbMng.ProfileVoiceListDB;

            // Every table row is added; charaNamed is not used to filter and only travels with
            // each item.
            foreach (var voice in voiceDB.m_Params)
            {
                //なじみ度合いに応じて、解放条件に必要なnowFriendShipの値を変更する
                int needFriendship = -1;
                // needFriendship stays -1 when already unlocked; current 3 against a required 5
                // stores 5, which the item turns into a lock message.
                if (nowFriendship < voice.m_Friendship)
                {
                    needFriendship = voice.m_Friendship;
                }

                var voiceItem = new SelectedCharaInfoVoiceListItemData(charaNamed, voice.m_Category, voice.m_Title, voice.m_CueName, needFriendship);

                m_ScrollView.AddItem(voiceItem);
            }
        }
        #endregion
    }
}
