/*
 * Drives a character information panel by forwarding each call to whichever serialized sub-widgets
 * are assigned and skipping any left null. Level values go to a deprecated level-data widget
 * and/or current and after level-info widgets, experience goes to a deprecated gauge wrapper
 * and/or an ExpGauge, and stats go to several CharaStatus panels. Setup must run first: it
 * initializes the level widgets and gauges, points the gauges at the after-level text, and clones
 * the weapon icon that the SetWeaponIcon methods and Destroy act on. The many ApplyState and
 * SetExpData overloads compute or unpack character parameters and converge on the overloads that
 * write to the widgets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Star.UI.Edit
{
    /// <summary>
    /// キャラ選択時に出す情報画面.
    /// </summary>
    public class SelectedCharaInfoState : MonoBehaviour
    {
        //----------------------------------------------------------
        // 変数.
        //----------------------------------------------------------
        [SerializeField]
        [Tooltip("非推奨.LevelInfoを使用して下さい.")]
        private SelectedCharaInfoLevelData m_LevelState;
        /// <summary>
        /// Receives the before level and before limit-break value; the after-level methods never
        /// touch it.
        /// </summary>
        [SerializeField]
        [Tooltip("現在のレベル情報.")]
        private SelectedCharaInfoLevelInfo m_LevelInfo;
        /// <summary>
        /// Receives after-level values; in Setup its level Text becomes the gauge target, and
        /// GetAfterLevelAnimationState checks it second.
        /// </summary>
        [SerializeField]
        [Tooltip("強化等を行った後のレベル情報.")]
        private SelectedCharaInfoLevelInfo m_AfterLevelInfo;

        /// <summary>
        /// Deprecated gauge path kept alongside m_ExpGauge; when both are set, each gauge call goes
        /// to both, but IsPlayingGauge reports only this one.
        /// </summary>
        [SerializeField]
        [Tooltip("非推奨.ExpGaugeを使用して下さい.")]
        private ExpGaugeWrapper m_ExpGaugeWrapper;
        [SerializeField]
        [Tooltip("経験値ゲージ.")]
        private ExpGauge m_ExpGauge;

        /// <summary>
        /// Only when this is set and holds a prefab does Setup create the weapon icon; otherwise
        /// every weapon icon method does nothing.
        /// </summary>
        [SerializeField]
        [Tooltip("nullの場合は制御しない.")]
        private PrefabCloner m_WeaponIconCloner;
        /// <summary>
        /// Set only by Setup, so it stays null when the cloner is missing and the weapon icon
        /// setters and Destroy then skip.
        /// </summary>
        private WeaponIconWithFrame m_WeaponIconComponent = null;

        [SerializeField]
        private Text m_CostText;

        /// <summary>
        /// Main status panel: the array ApplyState overloads write before values and deltas here,
        /// and the party-member overload uses it as the before panel or, with no after panel, as
        /// the after panel.
        /// </summary>
        [SerializeField]
        private CharaStatus m_StatusDisplay;
        [SerializeField]
        private CharaStatus m_StatusDisplayAfter;
        /// <summary>
        /// Friendship and town panels show percentage increases, and the weapon panel shows the
        /// weapon's own stat contribution, all filled only by the party-member ApplyState overload.
        /// </summary>
        [SerializeField]
        private CharaStatusPercent m_StatusFriendship;
        [SerializeField]
        private CharaStatusPercent m_StatusDisplayTown;
        [SerializeField]
        private CharaStatus m_StatusDisplayWeapon;

        /// <summary>
        /// Indexed by the SetHaveTitleField methods, which ignore out-of-range indexes and null
        /// entries.
        /// </summary>
        [SerializeField]
        [Tooltip("汎用テキスト出力領域.")]
        private SelectedCharaInfoHaveTitleTextField[] m_HaveTitleTextFields;

        //----------------------------------------------------------
        // 関数.
        //----------------------------------------------------------
        /// <summary>
        /// セットアップ.
        /// </summary>
        public void Setup()
        {
            // レベル表示関連.
            {
                // The deprecated widget and both level-info widgets may coexist, and each one
                // present is initialized.
                if (m_LevelState != null)
                {
                    m_LevelState.Setup();
                }
                if (m_LevelInfo != null)
                {
                    m_LevelInfo.Setup();
                }
                if (m_AfterLevelInfo != null)
                {
                    m_AfterLevelInfo.Setup();
                }
            }

            // ゲージ表示関連.
            {
                // 経験値ゲージ.
                if (m_ExpGaugeWrapper != null)
                {
                    m_ExpGaugeWrapper.Setup();
                    // 遷移先を設定.
                    if (m_LevelState != null)
                    {
                        m_ExpGaugeWrapper.SetDestination(m_LevelState.GetAfterLevelText());
                    }
                    // 遷移先を設定.
                    if (m_AfterLevelInfo != null)
                    {
                        // Runs after the m_LevelState assignment, so when both widgets exist the
                        // wrapper ends up targeting m_AfterLevelInfo's level text.
                        m_ExpGaugeWrapper.SetDestination(m_AfterLevelInfo.GetLevelText());
                    }
                }
                if (m_ExpGauge != null)
                {
                    m_ExpGauge.Setup();
                    // 遷移先を設定.
                    if (m_LevelState != null)
                    {
                        m_ExpGauge.SetLevelText(m_LevelState.GetAfterLevelText());
                    }
                    // 遷移先を設定.
                    if (m_AfterLevelInfo != null)
                    {
                        // Same ordering as for the wrapper: m_AfterLevelInfo's text replaces
                        // m_LevelState's when both exist.
                        m_ExpGauge.SetLevelText(m_AfterLevelInfo.GetLevelText());
                    }
                }
            }

            // 武器アイコン.
            if (m_WeaponIconCloner != null && m_WeaponIconCloner.IsExistPrefab())
            {
                // The icon component is fetched right after cloning and kept for the weapon icon
                // setters and Destroy.
                m_WeaponIconCloner.Setup(false);
                m_WeaponIconComponent = m_WeaponIconCloner.GetInst<WeaponIconWithFrame>();
            }
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public void Destroy()
        {
            // Only the cloned weapon icon is released here; the other widgets are left as they
            // are.
            if (m_WeaponIconComponent != null)
            {
                m_WeaponIconComponent.Destroy();
            }
        }

        /// <summary>
        ///変身前のレベルを設定.
        /// </summary>
        /// <param name="nowLevel">現在のレベル.</param>
        /// <param name="maxLevel">上限のレベル.</param>
        public void SetBeforeLevel(int nowLevel, int maxLevel, SelectedCharaInfoLevelInfo.EmphasisExpressionInfo info = null)
        {
            if (m_LevelState != null)
            {
                // Both the deprecated widget and the current-level widget receive the values, but
                // the emphasis info reaches only the latter.
                m_LevelState.SetBeforeLevel(nowLevel, maxLevel);
            }
            if (m_LevelInfo != null)
            {
                m_LevelInfo.SetLevel(nowLevel, maxLevel, info);
            }
        }

        /// <summary>
        ///変身後のレベルを設定.
        /// </summary>
        /// <param name="nowLevel">現在のレベル.</param>
        /// <param name="maxLevel">上限のレベル.</param>
        public void SetAfterLevel(int nowLevel, int maxLevel, SelectedCharaInfoLevelInfo.EmphasisExpressionInfo info = null)
        {
            if (m_LevelState != null)
            {
                m_LevelState.SetAfterLevel(nowLevel, maxLevel);
            }
            if (m_AfterLevelInfo != null)
            {
                m_AfterLevelInfo.SetLevel(nowLevel, maxLevel, info);
            }
        }

        /// <summary>
        /// 変身後のレベルを変身させるアニメーションを再生.
        /// </summary>
        public void PlayAfterLevelAnimation()
        {
            if (m_LevelState != null)
            {
                m_LevelState.PlayAfterLevelAnimation();
            }
            if (m_AfterLevelInfo != null)
            {
                m_AfterLevelInfo.PlayAnimation();
            }
        }

        /// <summary>
        /// 変身後のレベルを変身させるアニメーションの状態取得.
        /// </summary>
        public int GetAfterLevelAnimationState()
        {
            // m_LevelState takes precedence, so m_AfterLevelInfo is consulted only without it; -1
            // means neither widget exists.
            if (m_LevelState != null)
            {
                return m_LevelState.GetAfterLevelAnimationState();
            }
            if (m_AfterLevelInfo != null)
            {
                return m_AfterLevelInfo.GetAnimationState();
            }

            return -1;
        }

        /// <summary>
        /// 変身前のレベルの限界突破アイコンの値を設定.
        /// </summary>
        /// <param name="value">値.</param>
        public void SetBeforeLimitBreakIconValue(int value)
        {
            if (m_LevelState != null)
            {
                m_LevelState.SetBeforeLimitBreakIconValue(value);
            }
            if (m_LevelInfo != null)
            {
                m_LevelInfo.SetLimitBreakIconValue(value);
            }
        }
        /// <summary>
        /// 変身後のレベルの限界突破アイコンの値を設定.
        /// </summary>
        /// <param name="value">値.</param>
        public void SetAfterLimitBreakIconValue(int value)
        {
            if (m_LevelState != null)
            {
                m_LevelState.SetAfterLimitBreakIconValue(value);
            }
            if (m_AfterLevelInfo != null)
            {
                m_AfterLevelInfo.SetLimitBreakIconValue(value);
            }
        }

        /// <summary>
        ///パーティメンバーの情報を使用して経験値データを設定.
        /// </summary>
        /// <param name="cdc">キャラクター情報.</param>
        /// <param name="appliedFriendship">なじみを反映するか否か.</param>
        /// <param name="appliedTownBuff">街効果を反映するか否か.</param>
        public void SetExpData(CharacterDataController cdc, bool appliedFriendship = true, bool appliedTownBuff = true)
        {
            // A null controller logs an error and leaves the gauges unchanged.
            if (cdc == null)
            {
                Debug.LogError("Invalid CharaMngID");
                return;
            }

            // The two flags pass straight through to EditUtility.CalcCharaParamNoWeapon, and the
            // result reaches the gauges through the parameter overload.
            var param = EditUtility.CalcCharaParamNoWeapon(cdc, appliedFriendship, appliedTownBuff);

            SetExpData(cdc, param);
        }

        /// <summary>
        /// 経験値ゲージ設定とレベル変動設定.
        /// </summary>
        /// <param name="cdc">変化前のデータ.</param>
        /// <param name="after">変化後のデータ.</param>
        public void SetExpData(CharacterDataController cdc, CharacterDataController after)
        {
            // The gauges are filled from after: its level, current exp, max level and the current
            // level's max exp.
            SetExpData(after.GetCharaLv(), after.GetCharaNowExp(), after.GetCharaMaxLv(), after.GetCharaNowMaxExp());
        }

        /// <summary>
        ///パーティメンバーの情報を設定.
        /// </summary>
        /// <param name="partyMember">パーティメンバー.</param>
        /// <param name="param">キャラのパラメータ.</param>
        public void SetExpData(CharacterDataController partyMember, EditUtility.OutputCharaParam param)
        {
            // Max level comes from the controller, while level, current exp and next max exp come
            // from param.
            SetExpData(partyMember.GetCharaMaxLv(), param);
        }

        public void SetExpData(int maxLevel, EditUtility.OutputCharaParam? param)
        {
            // param is nullable, but reading Value on an empty one throws
            // InvalidOperationException, so callers must pass a filled param.
            SetExpData(param.Value.Lv, param.Value.NowExp, maxLevel, param.Value.NextMaxExp);
        }

        /// <summary>
        /// Single-level overload: the same four values go to each assigned gauge widget.
        /// </summary>
        public void SetExpData(int level, long nowexp, int maxLevel, long needExp)
        {
            if (m_ExpGaugeWrapper != null)
            {
                m_ExpGaugeWrapper.SetExpData(level, nowexp, maxLevel, needExp);
            }
            if (m_ExpGauge != null)
            {
                m_ExpGauge.SetExpData(level, nowexp, maxLevel, needExp);
            }
        }

        /// <summary>
        ///パーティメンバーの情報を使用してゲージ表示設定.
        /// </summary>
        /// <returns></returns>
        public void SetExpData(long rewardExp, int beforeLevel, long beforeExp, int afterLevel, long afterExp, int maxLevel, long[] needExp)
        {
            // Reward variant: before and after level and exp plus the needExp array go unchanged
            // to each assigned gauge.
            if (m_ExpGaugeWrapper != null)
            {
                m_ExpGaugeWrapper.SetExpData(rewardExp, beforeLevel, beforeExp, afterLevel, afterExp, maxLevel, needExp);
            }
            if (m_ExpGauge != null)
            {
                m_ExpGauge.SetExpData(rewardExp, beforeLevel, beforeExp, afterLevel, afterExp, maxLevel, needExp);
            }
        }

        /// <summary>
        ///経験値ゲージ再生処理.
        /// </summary>
        /// <returns></returns>
        public void PlayExpGauge()
        {
            if (m_ExpGaugeWrapper != null)
            {
                m_ExpGaugeWrapper.PlayExpGauge();
            }
            if (m_ExpGauge != null)
            {
                // Play(true) matches the call made by the wrapper's own PlayExpGauge.
                m_ExpGauge.Play(true);
            }
        }

        /// <summary>
        /// 経験値ゲージが再生中か.
        /// </summary>
        public bool IsPlayingGauge()
        {

            // When the wrapper exists its answer is returned and m_ExpGauge is not checked; false
            // means no gauge is assigned.
            if (m_ExpGaugeWrapper != null)
            {
                return m_ExpGaugeWrapper.IsPlayingExpGauge();
            }
            if (m_ExpGauge != null)
            {
                return m_ExpGauge.IsPlaying;
            }
            return false;
        }
        /// <summary>
        /// Skips the running fill on each assigned gauge through SkipUpdateExp.
        /// </summary>
        public void SkipExpGaugePlaying()
        {
            if (m_ExpGaugeWrapper != null)
            {
                m_ExpGaugeWrapper.SkipExpGaugePlaying();
            }
            if (m_ExpGauge != null)
            {
                m_ExpGauge.SkipUpdateExp();
            }
        }

        /// <summary>
        /// シミュレーター用の経験値ゲージ.
        /// </summary>
        public void SetSimulateExpGauge(long exp, long needExp, int addLv)
        {
            // Only the direct ExpGauge takes simulator values; the wrapper is left unchanged here.
            if (m_ExpGauge != null)
            {
                m_ExpGauge.SetSimulateGauge(exp, needExp, addLv);
            }
        }

        // -----------------------
        /**
         * @brief	武器アイコンをセットアップする
         */
        // ----------------------
        public void SetWeaponIcon(int weaponId)
        {
            // Each SetWeaponIcon overload forwards to the matching Apply overload of the cloned
            // icon and does nothing before Setup has created it.
            if (m_WeaponIconComponent != null)
            {
                m_WeaponIconComponent.Apply(weaponId);
            }
        }

        public void SetWeaponIcon(UserWeaponData weaponData)
        {
            if (m_WeaponIconComponent != null)
            {
                m_WeaponIconComponent.Apply(weaponData);
            }
        }

        public void SetWeaponIcon(EquipWeaponCharacterDataController partyMember)
        {
            if (m_WeaponIconComponent != null)
            {
                m_WeaponIconComponent.Apply(partyMember);
            }
        }

        public void SetWeaponIconMode(WeaponIconWithFrame.eMode mode)
        {
            if (m_WeaponIconComponent != null)
            {
                m_WeaponIconComponent.SetMode(mode);
            }
        }

        public void SetWeaponIconRareStarActive(bool active)
        {
            if (m_WeaponIconComponent != null)
            {
                // GetComponentInChildren yields null when no RareStar exists under the icon, and
                // reading gameObject would then throw, so the icon prefab must contain one.
                m_WeaponIconComponent.GetComponentInChildren<RareStar>().gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// コストを設定.
        /// </summary>
        public void SetCost(int cost)
        {
            if (m_CostText != null)
            {
                // The cost is shown as a plain integer string; 12 becomes "12".
                m_CostText.text = cost.ToString();
            }
        }

        /// <summary>
        /// データ設定.
        /// </summary>
        public void ApplyState(EquipWeaponCharacterDataController managedBattlePartyMember, bool appliedFriendship = true, bool appliedWeapon = true)
        {
            // A null member logs an error and leaves the status panels unchanged.
            if (managedBattlePartyMember == null)
            {
                Debug.LogError("Invalid CharaMngID");
                return;
            }

            // Town buff is always applied here; only friendship and weapon follow the caller's
            // flags.
            var param = EditUtility.CalcCharaParam(managedBattlePartyMember, appliedFriendship, true, appliedWeapon);

            ApplyState(param);
        }

        public void ApplyState(long charaMngID)
        {
            // The looked-up data goes through the UserCharacterData overload; if it is null, that
            // overload logs an error and returns.
            ApplyState(GameSystem.Inst.UserDataMng.GetUserCharaData(charaMngID));
        }

        /// <summary>
        /// データ設定.
        /// </summary>
        public void ApplyState(UserCharacterData userCharaData, UserWeaponData userWeaponData = null)
        {
            if (userCharaData == null)
            {
                Debug.LogError("Invalid CharaMngID");
                return;
            }

            var param = EditUtility.CalcCharaParam(userCharaData, userWeaponData);

            ApplyState(param);
        }

        public void ApplyState(UserSupportDataWrapper userSupportDataWrapper)
        {
            // Support data is converted by its own CalcCharaParam overload and shown without any
            // comparison.
            ApplyState(EditUtility.CalcCharaParam(userSupportDataWrapper.GetData()));
        }

        public void ApplyState(EditUtility.OutputCharaParam beforeParam)
        {
            // Passing null as afterParam means no delta array is built.
            ApplyState(beforeParam, null);
        }

        public void ApplyState(EquipWeaponCharacterDataController cdc, EquipWeaponCharacterDataController after)
        {
            // after is evaluated with all three bonuses, then compared against cdc, which the next
            // overload evaluates the same way.
            ApplyState(cdc, EditUtility.CalcCharaParam(after, true, true, true));
        }

        public void ApplyState(EquipWeaponCharacterDataController cdc, EditUtility.OutputCharaParam? afterParam)
        {
            ApplyState(EditUtility.CalcCharaParam(cdc, true, true, true), afterParam);
        }

        /// <summary>
        /// ステート情報で更新させる.
        /// </summary>
        public void ApplyState(CharacterDataController cdc, CharacterDataController after)
        {
            // Both sides use EditUtility.CalcCharaParamLevelOnly, so before and after are computed
            // the same way before their difference is taken.
            ApplyState(EditUtility.CalcCharaParamLevelOnly(cdc), EditUtility.CalcCharaParamLevelOnly(after));
        }

        public void ApplyState(EditUtility.OutputCharaParam? beforeParam, EditUtility.OutputCharaParam? afterParam = null)
        {
            int[] states = null;
            int[] adds = null;

            // Stats are packed in the fixed order Hp, Atk, Mgc, Def, MDef, Spd, and
            // CharaStatus.Apply receives both arrays in that order; an empty beforeParam throws on
            // Value.
            states = new int[6]{
                    beforeParam.Value.Hp,
                    beforeParam.Value.Atk,
                    beforeParam.Value.Mgc,
                    beforeParam.Value.Def,
                    beforeParam.Value.MDef,
                    beforeParam.Value.Spd,
                };

            // adds holds after minus before per stat; Hp 1200 before and 1350 after gives 150, and
            // without an after param adds stays null.
            if (afterParam.HasValue)
            {
                adds = new int[6]{
                    afterParam.Value.Hp - beforeParam.Value.Hp,
                    afterParam.Value.Atk - beforeParam.Value.Atk,
                    afterParam.Value.Mgc - beforeParam.Value.Mgc,
                    afterParam.Value.Def - beforeParam.Value.Def,
                    afterParam.Value.MDef - beforeParam.Value.MDef,
                    afterParam.Value.Spd - beforeParam.Value.Spd
                };
            }

            ApplyState(states, adds);
        }

        public void ApplyState(int[] states, int[] adds = null)
        {
            if (m_StatusDisplay != null)
            {
                // Only m_StatusDisplay shows this; the after, friendship, town and weapon panels
                // are not touched.
                m_StatusDisplay.Apply(states, adds);
            }
        }

        public void ApplyStateBeforeAfterFromPartyMember(EquipWeaponCharacterDataController partyMember)
        {
            // Before is the bare value with no friendship, town or weapon bonus, and after has all
            // three, so the deltas show the total bonus.
            ApplyState(EditUtility.CalcCharaParam(partyMember, false, false, false), EditUtility.CalcCharaParam(partyMember, true, true, true));
        }

        public void ApplyState(EquipWeaponCharacterDataController partyMember)
        {
            // Slot 0 is the bare before panel and slot 1 the fully bonused panel; with only
            // m_StatusDisplay assigned it takes slot 1, so a before panel appears only when
            // m_StatusDisplayAfter also exists.
            var needStatus = new CharaStatus[2];

            if (m_StatusDisplayAfter != null)
            {
                needStatus[1] = m_StatusDisplayAfter;

                if (m_StatusDisplay != null)
                {
                    needStatus[0] = m_StatusDisplay;
                }
            }
            else
            {
                if (m_StatusDisplay != null)
                {
                    needStatus[1] = m_StatusDisplay;
                }
            }

            if (needStatus[0] != null)
            {
                bool appliedFriendship = false;
                bool appliedTownBuff = false;
                bool appliedWeapon = false;
                // 変身前.
                needStatus[0].Apply(EditUtility.CalcCharaParam(partyMember, appliedFriendship, appliedTownBuff, appliedWeapon).ToIntsForCharaStatus());
            }
            if (needStatus[1] != null)
            {
                bool appliedFriendship = true;
                bool appliedTownBuff = true;
                bool appliedWeapon = true;
                // 変身後.
                needStatus[1].Apply(EditUtility.CalcCharaParam(partyMember, appliedFriendship, appliedTownBuff, appliedWeapon).ToIntsForCharaStatus());
            }
            if (m_StatusFriendship != null)
            {
                m_StatusFriendship.Apply(EditUtility.GetFriendshipIncreaseRate(partyMember).ToFloatsForCharaStatusPercent());
            }
            if (m_StatusDisplayTown != null)
            {
                m_StatusDisplayTown.Apply(EditUtility.GetTownBuffIncreaseRate(partyMember).ToFloatsForCharaStatusPercent());
            }
            if (m_StatusDisplayWeapon != null)
            {
                m_StatusDisplayWeapon.Apply(EditUtility.CalcWeaponParam(partyMember).ToIntsForCharaStatus());
            }
        }

        public void SetHaveTitleFieldTitle(int index, string title)
        {
            // Null arrays and negative or too-large indexes are ignored; index 3 on a
            // three-element array returns without effect.
            if (m_HaveTitleTextFields == null || index < 0 || m_HaveTitleTextFields.Length <= index) { return; }
            if (m_HaveTitleTextFields[index] == null) { return; }

            m_HaveTitleTextFields[index].SetTitle(title);
        }

        public void SetHaveTitleFieldText(int index, string text)
        {
            if (m_HaveTitleTextFields == null || index < 0 || m_HaveTitleTextFields.Length <= index) { return; }
            if (m_HaveTitleTextFields[index] == null) { return; }

            m_HaveTitleTextFields[index].SetText(text);
        }

        public void SetHaveTitleFieldTitleActive(int index, bool active)
        {
            if (m_HaveTitleTextFields == null || index < 0 || m_HaveTitleTextFields.Length <= index) { return; }
            if (m_HaveTitleTextFields[index] == null) { return; }

            m_HaveTitleTextFields[index].SetTitleActive(active);
        }
    }
}
