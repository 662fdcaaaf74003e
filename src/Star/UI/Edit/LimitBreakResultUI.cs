/*
 * Limit break result screen. It builds before and after data from the limit break result pair and
 * plays voice_008 when the intro ends.
 */
using UnityEngine;
using UnityEngine.Events;
using Star.UI.Global;

namespace Star.UI.Edit
{
    /// <summary>
    /// Uses the base Setup unchanged, so m_SuccessLevel stays -1 for the popup.
    /// </summary>
    public class LimitBreakResultUI : CharacterEditResultSceneUIBase<EditMain.LimitBreakResultData>
    {
        protected override CharacterDataController ConvertResultDataToBeforeCharacterData(EditMain.LimitBreakResultData result)
        {
            return new CharacterDataWrapperController().Setup(new LimitBreakResultBeforeAfterPairBeforePartCharacterWrapper(result));
        }

        protected override CharacterDataController ConvertResultDataToAfterCharacterData(EditMain.LimitBreakResultData result)
        {
            return new CharacterDataWrapperController().Setup(new LimitBreakResultBeforeAfterPairAfterPartCharacterWrapper(result));
        }

        protected override eSoundVoiceListDB GetPlayInVoiceCueID()
        {
            return eSoundVoiceListDB.voice_008;
        }
    }
}
