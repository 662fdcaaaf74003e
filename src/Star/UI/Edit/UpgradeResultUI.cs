/*
 * Upgrade result screen. It passes the result's success type to the popup and builds before and
 * after data from the upgrade result pair.
 */
using UnityEngine;
using UnityEngine.Events;

using Star.UI.Global;

namespace Star.UI.Edit
{
    public class UpgradeResultUI : CharacterEditResultSceneUIBase<EditMain.UpgradeResultData>
    {
        /// <summary>
        /// Repeats the GameSystem check so that m_SuccessLevel is set only when setup will
        /// continue.
        /// </summary>
        public override void Setup(EditMain.UpgradeResultData result)
        {
            if (SingletonMonoBehaviour<GameSystem>.Inst == null || !SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable())
            {
                Debug.LogError("GameSystem is failed.");
                return;
            }

            // Set before base.Setup so the popup receives it when the In step ends. An early
            // return above leaves it at -1.
            m_SuccessLevel = result.m_SuccessType;

            base.Setup(result);
        }

        protected override CharacterDataController ConvertResultDataToBeforeCharacterData(EditMain.UpgradeResultData result)
        {
            return new CharacterDataWrapperController().Setup(new UpgradeResultBeforeAfterPairBeforePartCharacterWrapper(result));
        }

        protected override CharacterDataController ConvertResultDataToAfterCharacterData(EditMain.UpgradeResultData result)
        {
            return new CharacterDataWrapperController().Setup(new UpgradeResultBeforeAfterPairAfterPartCharacterWrapper(result));
        }

        protected override eSoundVoiceListDB GetPlayInVoiceCueID()
        {
            return eSoundVoiceListDB.voice_006;
        }
    }
}
