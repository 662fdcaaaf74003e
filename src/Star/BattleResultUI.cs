/*
 * Drives the battle result screen through three reward panels shown in a fixed order: player, then
 * character, then item. Setup fills every panel from a BattleResult and binds the canvas to the
 * render camera; PlayIn then starts the entry animations. Update advances a state machine (HIDE,
 * IN, WAIT, OUT, END) and, while in WAIT, a reward sequence that moves forward each time a panel
 * reports it has closed. Taps are forwarded to the current panel through OnTapNext. The next
 * button's callback ends the item step and starts PlayOut, and IsMenuEnd reports STATE_END to the
 * caller. While the character panel is shown, the camera is moved so the battle characters line up
 * with that panel.
 */
using Star.UI.Menu;
using UnityEngine;
using UnityEngine.UI;

namespace Star
{
    namespace UI
    {
        namespace Battle
        {
            public class BattleResultUI : MenuUIBase
            {
                //----------------------------------------------------------------------
                // 定数.
                public const int STATE_HIDE = 0;
                /// <summary>
                /// Values stored in m_State by SetState. A normal run goes IN, then WAIT, then OUT,
                /// then END; HIDE deactivates the object.
                /// </summary>
                public const int STATE_IN = 1;
                public const int STATE_WAIT = 2;
                public const int STATE_OUT = 3;
                public const int STATE_END = 4;

                //定数定義.
                private enum eSequence
                {
                    /// <summary>
                    /// m_Sequence is never initialised, so it starts at PlayerReward, the first
                    /// member. It only moves forward: Update sets CharaReward and ItemReward when
                    /// the earlier panel closes, and OnClickNextButtonCallBack sets End.
                    /// </summary>
                    PlayerReward,//プレイヤー報酬
                    CharaReward,//キャラ報酬
                    ItemReward,//アイテム報酬
                    End//終了
                };

                //----------------------------------------------------------------------
                // インスペクタ.

                [SerializeField]
                private AnimUIPlayer[] m_AnimUIPlayerArray = default;
                [SerializeField]
                private ResultPlayerReward m_PlayerRewardUI = default;
                [SerializeField]
                private ResultCharaReward m_CharaRewardUI = default;
                [SerializeField]
                private ResultItemReward m_ItemRewardUI = default;
                /// <summary>
                /// Disabled in Setup and in PlayOut, and enabled again once every entry animation
                /// has finished.
                /// </summary>
                [SerializeField]
                private Image m_TouchNext = default;
                /// <summary>
                /// Deactivated when the item reward panel opens, and never reactivated in this
                /// class.
                /// </summary>
                [SerializeField]
                private CustomButton m_Button = default;
                [SerializeField]
                private StoreReviewController m_StoreReviewController = default;
                /// <summary>
                /// Exposed through ProposeGroup for other classes and not driven from inside this
                /// class.
                /// </summary>
                [SerializeField]
                private BattleFriendPropose m_ProposeGroup = default;
                [SerializeField]
                private MasterIllust m_MasterIllust = default;

                //----------------------------------------------------------------------
                // メンバ変数

                private eSequence m_Sequence;

                /// <summary>
                /// Holds every value the panels display; it is read only during Setup.
                /// </summary>
                private BattleResult m_BattleResult;   // バトル結果.
                /// <summary>
                /// May be null. When it is, the battle characters are never shown or hidden, and
                /// the camera is never moved for the character panel.
                /// </summary>
                private BattleState_Result m_StateResult;  // バトルステート
                private Camera m_Camera;
                /// <summary>
                /// Cached in Setup. SetCameraPosition moves it while keeping its z.
                /// </summary>
                private Transform m_CameraTransform;
                /// <summary>
                /// Taken from this object in Setup. It is switched to ScreenSpaceCamera when the
                /// characters are first shown.
                /// </summary>
                private Canvas m_Canvas;
                /// <summary>
                /// Makes sure the characters are shown and the camera is first placed only once,
                /// the first time the character panel goes idle.
                /// </summary>
                private bool m_IsShowChara;

                //----------------------------------------------------------------------
                // プロパティ

                public StoreReviewController StoreReviewController
                {
                    get { return m_StoreReviewController; }
                }
                public BattleFriendPropose ProposeGroup
                {
                    get { return m_ProposeGroup; }
                }

                //----------------------------------------------------------------------
                // publicメンバ関数

                /// <summary>
                /// 開始処理.
                /// </summary>
                public void Setup(BattleResult result, Camera renderCamera, float planeDistance, BattleState_Result stateResult)
                {
                    // If the game system is unavailable, Setup stops here. The camera, canvas and
                    // result stay unset, so the camera-dependent methods cannot be used
                    // afterwards.
                    if (GameSystem.Inst == null || GameSystem.Inst.IsAvailable() == false)
                    {
                        Debug.LogError("GameSystem is failed.");
                        return;
                    }

                    // 初期設定.
                    m_MasterIllust.ApplyCurrentEquip();
                    //----------------------------------------------------

                    m_Camera = renderCamera;
                    // The transform is cached here because SetCameraPosition writes to it every
                    // frame while the character panel is open.
                    m_CameraTransform = renderCamera.GetComponent<Transform>();

                    // The canvas is drawn by the battle render camera at the given plane distance.
                    // ConvertPositionTo3D later relies on this same camera's orthographicSize.
                    m_Canvas = GetComponent<Canvas>();
                    m_Canvas.worldCamera = m_Camera;
                    m_Canvas.planeDistance = planeDistance;

                    // バトル結果を設定.
                    m_BattleResult = result;
                    m_StateResult = stateResult;

                    // プレイヤー報酬
                    m_PlayerRewardUI.Prepare();
                    // The rank comes with the continue and death counts, all shown on the player
                    // panel.
                    m_PlayerRewardUI.SetRank(m_BattleResult.m_ClearRank, m_BattleResult.m_ContinueCount, m_BattleResult.m_DeadCount);

                    // The before and after values are each converted by MasterRankDB.GetCurrentExp
                    // together with their own level, so each one is paired with the level it
                    // belongs to.
                    long beforeUserCurrExp = GameSystem.Inst.DbMng.MasterRankDB.GetCurrentExp(
                        m_BattleResult.m_BeforeUserLv,
                        m_BattleResult.m_BeforeUserExp);

                    long afterUserCurrExp = GameSystem.Inst.DbMng.MasterRankDB.GetCurrentExp(
                        m_BattleResult.m_AfterUserLv,
                        m_BattleResult.m_AfterUserExp);

                    m_PlayerRewardUI.SetExpData(
                        m_BattleResult.m_RewardUserExp,
                        m_BattleResult.m_BeforeUserLv,
                        beforeUserCurrExp,
                        m_BattleResult.m_AfterUserLv,
                        afterUserCurrExp,
                        UIUtility.GetMasterMaxLv(),
                        m_BattleResult.m_UserNextExps);

                    // With no orb equipped, only the earned orb exp is shown, through
                    // SetWeaponExpDataEmpty, and the orb tables are not read.
                    UserMasterOrbData equippedMasterOrbData = GameSystem.Inst.UserDataMng.GetEquipUserMasterOrbData();

                    if (equippedMasterOrbData != null)
                    {
                        // The orb's row supplies the exp table ID used for both conversions and
                        // m_LimitLv, which is passed as the gauge's maximum level.
                        MasterOrbListDB_Param masterOrbParam = GameSystem.Inst.DbMng.MasterOrbListDB.GetParam(equippedMasterOrbData.OrbID);

                        long beforeMasterOrbCurrExp = GameSystem.Inst.DbMng.MasterOrbExpDB.GetCurrentExp(
                            m_BattleResult.m_BeforeMasterOrbLv,
                            m_BattleResult.m_BeforeMasterOrbExp,
                            masterOrbParam.m_ExpTableID);

                        long afterMasterOrbCurrExp = GameSystem.Inst.DbMng.MasterOrbExpDB.GetCurrentExp(
                            m_BattleResult.m_AfterMasterOrbLv,
                            m_BattleResult.m_AfterMasterOrbExp,
                            masterOrbParam.m_ExpTableID);

                        m_PlayerRewardUI.SetWeaponExpData(
                            m_BattleResult.m_RewardMasterOrbExp,
                            m_BattleResult.m_BeforeMasterOrbLv,
                            beforeMasterOrbCurrExp,
                            m_BattleResult.m_AfterMasterOrbLv,
                            afterMasterOrbCurrExp,
                            masterOrbParam.m_LimitLv,
                            m_BattleResult.m_MasterOrbNextExps);
                    }
                    else
                    {
                        m_PlayerRewardUI.SetWeaponExpDataEmpty(m_BattleResult.m_RewardMasterOrbExp);
                    }

                    // キャラ報酬
                    m_CharaRewardUI.Setup();
                    m_CharaRewardUI.SetRewardExp(m_BattleResult.m_RewardCharaExp);
                    m_CharaRewardUI.SetRewardFriendshipExp(m_BattleResult.m_RewardFriendshipExp);
                    // The array index i is used directly as the panel slot. Skipped entries leave
                    // their slot untouched instead of shifting later characters forward: if only
                    // entries 0 and 2 are valid, slots 0 and 2 are filled and slot 1 is not.
                    for (int i = 0; i < m_BattleResult.m_CharaDatas.Length; i++)
                    {
                        BattleResult.CharaData i_data = m_BattleResult.m_CharaDatas[i];
                        if (i_data.m_IsAvailable == false)
                        {
                            // 未編成キャラ
                            continue;
                        }

                        // An entry that is available but has an m_MngID of -1 is also skipped,
                        // before GetUserCharaData would be called with it.
                        if (i_data.m_MngID == -1)
                        {
                            continue;
                        }

                        UserDataManager userDataMng = GameSystem.Inst.UserDataMng;
                        UserCharacterData userCharaData = userDataMng.GetUserCharaData(i_data.m_MngID);

                        // 育成キャラの表示
                        int charaID = userCharaData.Param.CharaID;
                        // Filling the slot with the character's limit break.
                        m_CharaRewardUI.SetCharaData(i, userCharaData.Param.LimitBreak);

                        // EditUtility.GetCharaNowExp converts the before and after exp with their
                        // matching levels. The character's own MaxLv is passed as the cap.
                        m_CharaRewardUI.SetCharaExpData(i,
                                                        i_data.m_AddExp,
                                                        i_data.m_BeforeLv,
                                                        EditUtility.GetCharaNowExp(i_data.m_BeforeLv, i_data.m_BeforeExp),
                                                        i_data.m_AfterLv,
                                                        EditUtility.GetCharaNowExp(i_data.m_AfterLv, i_data.m_AfterExp),
                                                        userCharaData.Param.MaxLv, i_data.m_NextExps);

                        // 好感度設定
                        sbyte expTableID = GameSystem.Inst.DbMng.NamedListDB.GetParam(userCharaData.Param.NamedType).m_FriendshipTableID;
                        // The friendship exp table comes from the NamedListDB row for the
                        // character's NamedType. The table ID is sbyte-sized.
                        m_CharaRewardUI.SetCharaFriendshipData(i,
                                                            i_data.m_BeforeFriendship,
                                                            i_data.m_BeforeFriendshipExp,
                                                            i_data.m_AfterFriendship,
                                                            i_data.m_AfterFriendshipExp,
                                                            expTableID);

                        // キャラ解放演出(好感度)の登録
                        if (i_data.m_AfterFriendship > i_data.m_BeforeFriendship)
                        {
                            // A character unlock popup is queued only when the friendship level
                            // rose. Queued popups are shown by OpenStackPop once the character
                            // panel closes in Update.
                            GameSystem.Inst.CharaUnlockWindow.AddPopParam(
                                userCharaData.Param.CharaID, i_data.m_BeforeFriendship, i_data.m_AfterFriendship);
                        }
                    }

                    // アイテム報酬
                    m_ItemRewardUI.Prepare();
                    // The drop lists are flattened: each drop entry of each drop item becomes its
                    // own AddItemData call. Two entries with the same ID therefore cause two
                    // calls.
                    for (int i = 0; i < m_BattleResult.m_DropItems.Count; i++)
                    {
                        for (int j = 0; j < m_BattleResult.m_DropItems[i].GetDropDataNum(); j++)
                        {
                            BattleDropItem.DropData dropData = m_BattleResult.m_DropItems[i].GetDropDataAt(j);
                            m_ItemRewardUI.AddItemData(dropData.ID, dropData.Num);
                        }
                    }
                    // The panel receives both the gold earned and the gold total after the battle.
                    m_ItemRewardUI.SetGoldData(m_BattleResult.m_RewardGold, m_BattleResult.m_AfterGold);

                    //---------------------------------------------
                    m_TouchNext.enabled = false;  // 最初はタップできないように指定しておく.
                }

                void Update()
                {

                    // m_State is written only through SetState. STATE_HIDE and STATE_END do
                    // nothing per frame.
                    switch (m_State)
                    {

                        case STATE_HIDE:
                            // 何もしない.
                            break;

                        // 登場中.
                        case STATE_IN:

                            // 各Windowの登場が終了したら次へ.
                            bool is_end_in = true;
                            // The entry phase ends only when no animation player still reports
                            // STATE_IN. An empty array ends it on the first frame.
                            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                            {

                                if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_IN)
                                {
                                    is_end_in = false;
                                    break;
                                }
                            }

                            if (is_end_in)
                            {

                                // This enables the battle popup timing. STATE_OUT later disables
                                // it, together with the player and character timings.
                                MissionManager.SetPopUpActive(eXlsPopupTiming.PopBattle, true);

                                // Taps become possible only after every entry animation has
                                // finished. The battle characters are also hidden here, so they
                                // appear again only through the character step.
                                m_TouchNext.enabled = true;

                                // バトルキャラクターを非表示にする
                                if (m_StateResult!=null)
                                    m_StateResult.HideCharactersForResult();

                                // Only STATE_WAIT turns input on, so the reward sequence below
                                // runs only after the entry animations.
                                SetState(STATE_WAIT);
                            }
                            break;

                        // 入力待ち.
                        case STATE_WAIT:

                            switch (m_Sequence)
                            {

                                //0.プレイヤーの報酬
                                case eSequence.PlayerReward:
                                    // The player panel is closed by the taps passed through
                                    // OnTapNext. Once it is neither open nor opening, the
                                    // character panel opens and the sequence moves on.
                                    if (!m_PlayerRewardUI.IsOpenOrIn())
                                    {
                                        //プレイヤーのポップ終了し、キャラが開いていない
                                        //次ステップへ
                                        m_Sequence = eSequence.CharaReward;
                                        m_CharaRewardUI.Open();
                                        m_TouchNext.enabled = true;

                                        MissionManager.SetPopUpActive(eXlsPopupTiming.PopPlayer, true);
                                    }

                                    break;

                                //1.キャラの報酬
                                case eSequence.CharaReward:
                                    // This runs once, on the first frame the character panel is
                                    // idle. The canvas is switched to ScreenSpaceCamera, the
                                    // battle characters are shown, and the camera is snapped to
                                    // the panel's character position. LateUpdate keeps following
                                    // that position afterwards.
                                    if (!m_IsShowChara && m_CharaRewardUI.IsIdle() && m_StateResult!=null)
                                    {
                                        // バトルキャラクターの部分的にカメラ表示範囲を超えているので表示を動かす.
                                        m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;

                                        m_StateResult.ShowCharactersForResult();

                                        SetCameraPosition(m_CharaRewardUI.GetCharaPosition());
                                        m_IsShowChara = true;
                                    }

                                    // When the character panel is neither open nor opening, the
                                    // characters are hidden again, the item panel opens, and the
                                    // next button is deactivated. The unlock popups queued in
                                    // Setup are then opened.
                                    if (!m_CharaRewardUI.IsOpenOrIn())
                                    {
                                        //キャラを畳む
                                        if (m_StateResult != null)
                                            m_StateResult.HideCharactersForResult();

                                        //キャラのポップ終了し、アイテムが開いていない
                                        //次ステップへ
                                        m_Sequence = eSequence.ItemReward;
                                        m_ItemRewardUI.Open();
                                        m_Button.gameObject.SetActive(false);

                                        MissionManager.SetPopUpActive(eXlsPopupTiming.PopChara, true);
                                        GameSystem.Inst.CharaUnlockWindow.OpenStackPop();
                                    }
                                    break;
                                // 2.アイテムの報酬
                                case eSequence.ItemReward:
                                    // Update does nothing in the item step. It ends only through
                                    // OnClickNextButtonCallBack.
                                    break;
                            }
                            break;

                        // 退場中.
                        case STATE_OUT:

                            // 各Windowの登場が終了したら次へ.
                            bool is_end_out = true;
                            // This mirrors the entry check: the screen waits until no animation
                            // player reports STATE_OUT.
                            for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                            {

                                if (m_AnimUIPlayerArray[i].State == AnimUIPlayer.STATE_OUT)
                                {
                                    is_end_out = false;
                                    break;
                                }
                            }

                            if (is_end_out)
                            {
                                // All three popup timings enabled during the sequence are turned
                                // off before the screen reports STATE_END.
                                MissionManager.SetPopUpActive(eXlsPopupTiming.PopBattle, false);
                                MissionManager.SetPopUpActive(eXlsPopupTiming.PopChara, false);
                                MissionManager.SetPopUpActive(eXlsPopupTiming.PopPlayer, false);
                                SetState(STATE_END);
                            }
                            break;

                        case STATE_END:
                            break;
                    }
                }
                /// <summary>
                /// LateUpdate runs after every Update in the frame. While the character panel is
                /// open or opening, the camera is moved again each frame, so it follows the panel's
                /// character position as that position changes.
                /// </summary>
                private void LateUpdate()
                {
                    switch (m_Sequence)
                    {
                        case eSequence.CharaReward:
                            // キャラ表示時のカメラ位置を調整
                            if (m_CharaRewardUI.IsOpenOrIn())
                            {
                                SetCameraPosition(m_CharaRewardUI.GetCharaPosition());
                            }
                            break;
                    }
                }

                /// <summary>
                /// Every state except HIDE keeps the object active, and only WAIT enables input.
                /// STATE_END leaves the object active and turns input off.
                /// </summary>
                private void SetState(int state)
                {
                    m_State = state;

                    switch (state)
                    {
                        // 非描画.
                        case STATE_HIDE:
                            this.SetEnableInput(false);
                            this.gameObject.SetActive(false);
                            break;
                        // 登場中.
                        case STATE_IN:
                            this.gameObject.SetActive(true);
                            this.SetEnableInput(false);
                            break;
                        // 待機中.
                        case STATE_WAIT:
                            this.gameObject.SetActive(true);
                            this.SetEnableInput(true);
                            break;
                        // 退場中.
                        case STATE_OUT:
                            this.gameObject.SetActive(true);
                            this.SetEnableInput(false);
                            break;
                        // 終了.
                        case STATE_END:
                            this.SetEnableInput(false);
                            break;
                    }
                }

                /// <summary>
                /// 登場開始.
                /// </summary>
                public override void PlayIn()
                {
                    // The state is set before the animations start, so the next Update already
                    // checks them in STATE_IN. Opening the player panel here is what the
                    // PlayerReward step later waits on.
                    this.SetState(STATE_IN);

                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {

                        m_AnimUIPlayerArray[i].PlayIn();
                    }

                    // プレイヤー情報を開く.
                    m_PlayerRewardUI.Open();

                    //隊長立ち絵表示
                    m_MasterIllust.GetComponent<AnimUIPlayer>().PlayIn();
                }

                /// <summary>
                /// 終了開始.
                /// </summary>
                public override void PlayOut()
                {
                    // The tap image is disabled before the exit animations so no further taps
                    // reach the panels. The master illustration is destroyed at once rather than
                    // animated out.
                    m_TouchNext.enabled = false;

                    this.SetState(STATE_OUT);

                    for (int i = 0; i < m_AnimUIPlayerArray.Length; i++)
                    {
                        m_AnimUIPlayerArray[i].PlayOut();
                    }

                    m_MasterIllust.Destroy();
                }

                /// <summary>
                /// 終了は完了したか.
                /// MenuManagerが使用、このUIが終わったら遷移するので
                /// このUIを呼び出しているクラス（BattleScene）で
                /// このUIが終了したかを確認してる
                /// </summary>
                public override bool IsMenuEnd()
                {
                    // とにかく外部用.
                    return (m_State == STATE_END);
                }


                /// <summary>
                /// 次へボタンで呼ばれるコールバック.
                /// </summary>
                public void OnTapNext()
                {

                    // 結果を表示する.
                    switch (m_Sequence)
                    {

                        //0.プレイヤーの報酬
                        case eSequence.PlayerReward:
                            // Taps count only while the player panel is fully open, and are
                            // ignored during its transitions. If the forwarded tap sends the panel
                            // into hiding, the master illustration plays out along with it.
                            if (m_PlayerRewardUI.IsOpen())
                            {
                                // 決定ボタン音
                                GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_DECISION);

                                m_PlayerRewardUI.Tap();

                                if (m_PlayerRewardUI.IsHideOrOut())
                                {
                                    //プレイヤー終了
                                    //立ち絵をタップしたら非表示
                                    m_MasterIllust.GetComponent<AnimUIPlayer>().PlayOut();
                                }
                            }
                            break;

                        //1.キャラの報酬
                        case eSequence.CharaReward:
                            // 決定ボタン音
                            GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_DECISION);

                            // The decision sound plays on every tap, but the tap reaches the
                            // character panel only when it is idle.
                            if (m_CharaRewardUI.IsIdle())
                            {
                                m_CharaRewardUI.Tap();
                            }
                            break;

                        // 2.アイテムの報酬
                        case eSequence.ItemReward:
                            // Item-step taps are ignored. This step ends through the next button
                            // instead.
                            break;
                    }
                }

                /// <summary>
                /// 次へボタンで呼ばれるコールバック.
                /// </summary>
                public void OnClickNextButtonCallBack()
                {

                    // 結果を表示する.
                    switch (m_Sequence)
                    {
                        // 2.アイテムの報酬
                        case eSequence.ItemReward:
                            // The callback has an effect only in the item step. The sequence is
                            // set to End first, so later taps and Update find nothing to do, and
                            // then the panel closes and the exit animations start.
                            m_Sequence = eSequence.End;
                            m_ItemRewardUI.Close();
                            PlayOut();
                            break;
                    }
                }

                /// <summary>
                /// ItemDetailWindowを開く
                /// </summary>
                public void OpenItemDetail(int itemID)
                {
                    // Opens the shared item detail window for the given item ID.
                    GameSystem.Inst.ItemDetailWindow.OpenItem(itemID);
                }

                /// <summary>
                /// カメラとキャンバスの関係による座標変換処理
                /// </summary>
                /// <param name="pos"></param>
                /// <returns></returns>
                public Vector3 ConvertPositionTo3D(Vector2 pos)
                {
                    // This maps canvas units to world units for the orthographic camera. The
                    // visible height is 2 × orthographicSize, and both axes are divided by the
                    // canvas height. Example: with a canvas height of 1334 and an orthographicSize
                    // of 5, x = 667 becomes 667 / 1334 × 10 = 5. The Vector2 is returned as a
                    // Vector3 with z = 0.
                    var r = m_Canvas.GetComponent<RectTransform>();
                    pos.x = (pos.x / r.sizeDelta.y) * m_Camera.orthographicSize * 2;
                    pos.y = (pos.y / r.sizeDelta.y) * m_Camera.orthographicSize * 2;
                    return pos;
                }

                /// <summary>
                /// カメラ位置を指定位置に移動する.
                /// </summary>
                /// <param name="pos"></param>
                public void SetCameraPosition(Vector2 pos)
                {
                    // The position is negated because moving the camera by −p makes world objects,
                    // such as the battle characters, appear shifted by +p. The canvas in
                    // ScreenSpaceCamera stays fixed to the camera.
                    var cameraPos = pos;
                    cameraPos.x = -cameraPos.x;
                    cameraPos.y = -cameraPos.y;
                    var camPos = ConvertPositionTo3D(cameraPos);
                    m_CameraTransform.localPosition = new Vector3(camPos.x, camPos.y, m_CameraTransform.localPosition.z);
                }
            }
        }
    }
}
