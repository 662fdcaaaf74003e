/*
 * Evolution result screen. It checks GameSystem, then lets the generic base build before and after
 * data from the evolution result pair, and plays voice_006 at the end of the intro.
 */
using UnityEngine;
using UnityEngine.Events;

using Star.UI.Global;

namespace Star.UI.Edit
{
    public class EvolutionResultUI : CharacterEditResultSceneUIBase<EditMain.EvolutionResultData>
    {
        /// <summary>
        /// Returns early with an error when GameSystem is unavailable. m_SuccessLevel is never set
        /// here, so the popup receives -1.
        /// </summary>
        public override void Setup(EditMain.EvolutionResultData result)
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

            base.Setup(result);
        }

        protected override CharacterDataController ConvertResultDataToBeforeCharacterData(EditMain.EvolutionResultData result)
        {
            return new CharacterDataWrapperController().Setup(new EvolutionResultBeforeAfterPairBeforePartCharacterWrapper(result));
        }

        protected override CharacterDataController ConvertResultDataToAfterCharacterData(EditMain.EvolutionResultData result)
        {
            return new CharacterDataWrapperController().Setup(new EvolutionResultBeforeAfterPairAfterPartCharacterWrapper(result));
        }

        protected override eSoundVoiceListDB GetPlayInVoiceCueID()
        {
            return eSoundVoiceListDB.voice_006;
        }
    }
}
