/*
 * Carries one voice-list row from SelectedCharaInfoVoiceList to the item view: character,
 * category, title, the cue name used for playback, and needFriendship, which is -1 when unlocked
 * and the required friendship otherwise.
 */
namespace Star.UI.Edit
{
    /// <summary>
    /// キャラクタープロフィール画面でキャラクターの会話リスト情報.
    /// </summary>
    public class SelectedCharaInfoVoiceListItemData : ScrollItemData
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        public eCharaNamedType charaNamed;
        public string category;
        public string voiceTitle;
        public string cueName;
        public int needFriendship;

        /// <summary>
        /// The parameterless constructor leaves each field at its default.
        /// </summary>
        public SelectedCharaInfoVoiceListItemData() { }

        public SelectedCharaInfoVoiceListItemData(eCharaNamedType in_charaNamed, string in_category, string in_voiceTitle, string in_cueName, int in_needFriendship)
        {
            charaNamed = in_charaNamed;
            category = in_category;
            voiceTitle = in_voiceTitle;
            cueName = in_cueName;
            needFriendship = in_needFriendship;
        }
    }
}
