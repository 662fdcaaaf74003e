/*
 * Information panel for the upgrade result, showing before values, after values and the experience
 * range between the two levels. ApplyResource loads the illustration of the before data,
 * ApplyParameter fills the limit break icons, level and experience, and ResetDirtyFlag clears both
 * flags.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
    public class UpgradeResultCharacterInformationPanel : CharacterEditSceneCharacterInformationPanel
    {
        #region inspector setting

        [SerializeField]
        [Tooltip("アイテム使用数情報.")]
        private SelectItemPanel m_InfoSelectItem;

        #endregion

        protected override void ApplyResource(CharacterDataController cdc, CharacterDataController after)
        {
            // キャラクタービューを作成する.
            // upgrade は強化回数を足す予定なので canSetup=true にする必要がある
            RequestLoadCharacterViewCharacterIllustOnly(cdc, true);
        }

        protected override void ApplyParameter(CharacterDataController cdc, CharacterDataController after)
        {
            CharacterDataController cdcAfter = after;
            // Without after data, the before data stands in. Both sides then show the same values,
            // and the experience range starts and ends at the same level.
            if (cdcAfter == null)
            {
                cdcAfter = cdc;
            }

            // 最大まで進化オブジェクト
            this.SetBeforeLimitBreakIconValue(cdc.GetCharaLimitBreak());

            // $$ レベル
            this.SetBeforeLevel(cdc.GetCharaLv(), cdc.GetCharaMaxLv());

            // $$ 強化回数
            this.SetAfterLimitBreakIconValue(cdcAfter.GetCharaLimitBreak());

            //  各レベルの必要経験値を取得する
            long[] nextMaxExp= SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaExpDB.GetNextMaxExps(cdc.GetCharaLv(), cdcAfter.GetCharaLv());
            this.SetExpData(0, cdc.GetCharaLv(), cdc.GetCharaNowExp(), cdcAfter.GetCharaLv(), cdcAfter.GetCharaNowExp(), cdcAfter.GetCharaMaxLv(), nextMaxExp);

            this.ApplyState(cdc, cdcAfter);
        }

        protected override void ResetDirtyFlag()
        {
            m_IsDirtyResource = false;
            m_IsDirtyParameter = false;
        }
    }
}
