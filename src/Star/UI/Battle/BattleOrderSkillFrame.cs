/*
 * Shows a card entry in the turn-order bar. ApplySkill sets the icon from the owner's element and
 * tints the frame and pop effect by the owner's side, and SetAliveNumCount shows the remaining
 * uses. Popup, IsPopup and SkipPopup play, report and skip the appear animation. The indicator
 * binds CardArg to match this frame to order entries.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Battle {
    /// <summary>
    /// バトルオーダー表示用, スキルしようのインジケータフレーム.
    /// </summary>
    public class BattleOrderSkillFrame : BattleOrderFrameBase {

        /// <summary>
        /// カードかどうか.
        /// </summary>
        public override bool IsCard() { return true; }

        /// <summary>
        /// 初期化.
        /// </summary>
        public override void Setup () {
            // The base setup runs first, then the icon is set to draw darkened by default.
            base.Setup ();

            // カード時は暗く表示.
            m_SkillIcon.DefaultBlack = true;
        }

        /// <summary>
        /// 破棄処理.
        /// </summary>
        public override void Destroy () {
            base.Destroy ();
        }

        /// <summary>
        /// スキル情報を適用.
        /// </summary>
        public void ApplySkill( int skillID, BattleOrder.FrameData frameData ) {
            // The icon uses the element type of the card owner, so frameData.m_Owner has to be set
            // for card entries.
            m_SkillIcon.Apply( SkillIcon.eSkillDBType.Card, skillID, frameData.m_Owner.CharaParam.ElementType );

            // Only the Player party type gets the player tint; any other party type gets the enemy
            // tint.
            if( frameData.m_Owner.CharaBattle.MyParty.PartyType == BattleDefine.ePartyType.Player ) {
                m_BaseColorGroup.ChangeColor( PLAYER_COLOR, ColorGroup.eColorBlendMode.Mul, 1f );
                m_PopEffectAnim.GetComponent<Image>().color = PLAYER_COLOR;
                m_IsPlayer = true;
            } else {
                m_BaseColorGroup.ChangeColor( ENEMY_COLOR, ColorGroup.eColorBlendMode.Mul, 1f );
                m_PopEffectAnim.GetComponent<Image>().color = ENEMY_COLOR;
                m_IsPlayer = false;
            }
        }

        /// <summary>
        /// 残弾数を適用.
        /// </summary>
        public void SetAliveNumCount( int count ) {
            // Negative counts are clamped, so -3 shows as "0".
            if( count < 0 ) {
                count = 0;
            }
            m_AliveNum.text = count.ToString();
        }

        /// <summary>
        /// Set by the indicator's GetSkillFrame. Read back to match order entries and to check
        /// remaining uses before the head frame moves.
        /// </summary>
        public BattleOrder.CardArguments CardArg { get; set; }

        /// <summary>
        /// カードがポップアニメを再生.
        /// </summary>
        public void Popup() {
            m_PopAnim.PlayIn();
            m_PopEffectAnim.PlayIn();
        }

        /// <summary>
        /// ポップアップ中
        /// </summary>
        public bool IsPopup() {
            // True while either the main pop or the pop effect is still in its In state.
            return m_PopAnim.State == AnimUIPlayer.STATE_IN || m_PopEffectAnim.State == AnimUIPlayer.STATE_IN;
        }
        
        /// <summary>
        /// フェードインアニメーションをスキップ.
        /// </summary>
        public void SkipPopup() {
            // Only the main pop animation is shown at once; the pop effect is left as it is.
            m_PopAnim.Show();
        }

        // Serialize Field ------------------------------
        [SerializeField]
        private SkillIcon m_SkillIcon = null;
        [SerializeField]
        private Text m_AliveNum = null;
        [SerializeField]
        private AnimUIPlayer m_PopAnim = null;
        [SerializeField]
        private AnimUIPlayer m_PopEffectAnim = null;
    }
}
