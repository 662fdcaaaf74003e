/*
 * Drives one battle command button by staging what it should show next in a pending Status and
 * copying it into the visuals only after the button's out-animation has hidden it, then playing
 * the in-animation. The owning CommandSet calls UpdateStatus on every button each frame to start
 * the out-animation, and calls ApplyReserve on all of them only once every button reports
 * IsReadyApplyReserve, so all buttons swap together. Setup has to run first, because it caches the
 * RectTransform, AnimUIPlayer and ColorGroup that the other methods use. Pointer callbacks raise
 * OnClickDecideButton with the command index, a flag telling a fresh selection from a confirm
 * press, and the silence flag, and they scale the button up while it is held. Recast values are
 * stored in the owner per character and slot, so each gauge starts from the value last applied for
 * that character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Star.UI.Battle
{
    /// <summary>
    /// コマンドのボタンに対応
    /// </summary>
    public class CommandButton : MonoBehaviour
    {
        /// <summary>
        /// Snapshot of the next look of the button, held in m_ReserveStatus until ApplyReserve
        /// copies it into the images, icons, silence overlay and recast gauge.
        /// </summary>
        private class Status
        {
            public bool m_Display;
            public Sprite m_Sprite;
            /// <summary>
            /// Null and empty are treated alike: the button is tinted white and no element icons
            /// show. Otherwise the first element sets the tint, and each slot up to the icon count
            /// gets one element.
            /// </summary>
            public List<eElementType> m_Elements = null;
            public bool m_IsSilence;
            public CharacterBattle m_CharaBattle;
            /// <summary>
            /// Remaining recast; ApplyReserve makes the button interactable only when this is zero
            /// or below and the status is not silenced.
            /// </summary>
            public int m_RecastValue;
            public int m_RecastMax;
            public bool m_RecastRecover;
        }
        /// <summary>
        /// 状態
        /// </summary>
        public enum eMode
        {
            None,
            Select,     //選択状態
            Decide,     //実行が決定
        }

        /// <summary>
        /// Display slot of this button, set through SetCommandIndex; it is passed out in
        /// OnClickDecideButton and used as the slot key into the owner's recast save data.
        /// </summary>
        private int m_CommandIndex = 0;

        [SerializeField] CustomButton m_Button = null;
        [SerializeField] Image m_ButtonImage;             //一時ボタンの画像
        [SerializeField] GameObject m_BlankObj;      //空の場合のオブジェクト
        [SerializeField] GameObject m_Recast;         //リキャストバー
        [SerializeField] RecastGauge m_RecastGauge;         //リキャストバー
        [SerializeField] GameObject m_SilenceImageObj = null; //沈黙した場合の画像のオブジェクト
        /// <summary>
        /// The three icon arrays are walked with the same index as this one, so
        /// m_ElementIconBaseObjs and m_ElementIcons must be at least as long as m_ElementIconObjs.
        /// </summary>
        [SerializeField] GameObject[] m_ElementIconObjs;
        [SerializeField] GameObject[] m_ElementIconBaseObjs;
        [SerializeField] ElementIcon[] m_ElementIcons;
        [SerializeField] GameObject m_SelectAnimObj;  //選択中のアニメオブジェクト
        [SerializeField] GameObject m_DecidedAnimObj; //決まっているアニメオブジェクト
        [SerializeField] GameObject m_RecoverAnimObj; //回復アニメオブジェクト
        [SerializeField] GameObject m_SelectScaleObj = null;  //選択時サイズ調整対象
        [SerializeField] GameObject m_PressObj = null;
        [SerializeField] GameObject m_FlickArrowLeft;   //左側の矢印
        [SerializeField] GameObject m_FlickArrowRight;   //右側の矢印

        /// <summary> 有効になったかどうか </summary>
        private bool m_IsEnableInput = false;
        /// <summary> 操作できる状態かどうか </summary>
        private bool m_IsInteractable = false;
        /// <summary> ノーマル状態かどうか </summary>
        private bool m_IsNone = true;
        /// <summary>
        /// True while the last value passed to SetRecastGauge was nonzero. It starts true, so
        /// Update's input guard stays inactive until a zero recast has been set.
        /// </summary>
        private bool m_IsRecast = true;
        /// <summary> 状態 </summary>
        private eMode m_Mode = eMode.None;
        /// <summary> 点滅可能かどうか </summary>
        private bool m_IsEnableBlink = false;
        /// <summary> 沈黙したかどうか </summary>
        private bool m_IsSilence = false;
        /// <summary> 決定可能かどうか </summary>
        private bool m_IsEnableDecide = false;
        /// <summary> 大きくなったどうか </summary>
        private bool m_IsScaleUp = false;
        /// <summary> 親 </summary>
        private CommandSet m_Owner;

        /// <summary>
        /// Filled in Setup; methods that use these before Setup would hit null references.
        /// </summary>
        private GameObject m_GameObject;                  //アクセス負荷軽減用
        private RectTransform m_RectTransform;            //アクセス負荷軽減用
        private AnimUIPlayer m_Anim = null;
        /// <summary> 色 </summary>
        private ColorGroup m_ButtonImageColorGroup = null;

        /// <summary>
        /// Null means nothing is pending. While it is set and the button is visible and not hidden,
        /// IsReadyApplyReserve returns false and holds up every button in the set.
        /// </summary>
        private Status m_ReserveStatus = null; //予約中のステータス

        /// <summary>
        /// Used to record selection history and to block clicks during the tutorial swipe step.
        /// </summary>
        private BattleTutorial m_Tutorial = null;

        /// <summary>決定ボタンが押された時。.
        /// 引数1：GUICommandDecideButtonのindex値
        /// 引数2：実行を直接決定したかどうか。falseの場合はまだ決定可能段階
        /// 引数3：沈黙状態かどうか
        /// </summary>
        public event System.Action<int, bool, bool> OnClickDecideButton = null;

        public int CommandIndex {
            get {
                return m_CommandIndex;
            }
        }
        public RectTransform CacheTransform {
            get {
                return m_RectTransform;
            }
        }
        public AnimUIPlayer Anim {
            get {
                return m_Anim;
            }
        }

        public bool IsEnableInput {
            get {
                return m_IsEnableInput;
            }
        }

        /// <summary>
        /// The setter refreshes the select and decide effects at once. It is false during the out
        /// transition and true again after ApplyReserve, so the effects never show on a button that
        /// is changing.
        /// </summary>
        private bool IsEnableBlink {
            get {
                return m_IsEnableBlink;
            }
            set {
                this.m_IsEnableBlink = value;
                UpdateAnimState();
            }
        }

        /// <summary>
        /// 初期設定.
        /// </summary>
        public void Setup(CommandSet owner, BattleTutorial tutorial)
        {
            // Beyond caching components, this resets the gauge to zeros and turns off the select,
            // decided, silence and press visuals, so a reused button starts with no highlight and
            // with decide disarmed.
            m_GameObject = this.gameObject;
            m_RectTransform = m_GameObject.GetComponent<RectTransform>();
            m_Anim = m_GameObject.GetComponent<AnimUIPlayer>();
            m_ButtonImageColorGroup = m_ButtonImage.GetComponent<ColorGroup>();
            m_Owner = owner;
            m_Mode = eMode.None;
            m_Tutorial = tutorial;

            // The owner is set before Apply so the gauge has its button when it first updates.
            m_RecastGauge.SetOwner(this);
            m_RecastGauge.Apply(0,0,0);
            m_SelectAnimObj.SetActive(false);
            m_DecidedAnimObj.SetActive(false);
            m_SilenceImageObj.SetActive(false);
            m_IsEnableDecide = false;
            m_PressObj.SetActive(false);
        }

        /// <summary>
        /// SetActive is called only when the state differs, because CommandSet calls these arrow
        /// setters every frame once all buttons are ready.
        /// </summary>
        public void SetEnableRenderFlickArrowLeft(bool flg)
        {
            if(m_FlickArrowLeft.activeSelf != flg) {
                m_FlickArrowLeft.SetActive(flg);
            }
        }
        public void SetEnableRenderFlickArrowRight(bool flg)
        {
            if(m_FlickArrowRight.activeSelf != flg) {
                m_FlickArrowRight.SetActive(flg);
            }
        }

        /// <summary>
        /// Each frame this restores lost button input, recomputes interactability, and undoes a
        /// stuck press scale.
        /// </summary>
        private void Update()
        {
            //画面遷移からの復帰時に一部再度無効化されてしまうためガード処理を追加
            if (m_Button.IsEnableInput == false && m_IsRecast == false && m_IsEnableInput == true && m_Anim.State == AnimUIPlayer.STATE_WAIT) {
                // The guard fires only when this button wants input, its last recast value was 0,
                // and its animation is idle in the wait state, so it never reopens input during a
                // transition or a running recast.
                m_Button.IsEnableInput = true;
            }

            // Example: a status applied with recast 0 and no silence sets m_IsInteractable true,
            // but the button stays non-interactable until the gauge stops playing. Because this
            // runs every frame, any outside SetInteractable call is overwritten on the next frame.
            this.SetInteractable(m_IsInteractable && !m_RecastGauge.IsPlaying());

            //念の為の処理
            if (m_IsScaleUp) {
                // With zero touches no Up or Exit callback can still arrive, so the enlarged state
                // is cleared here in case those callbacks were missed.
                if (InputTouch.Inst.GetAvailableTouchCnt() == 0) {
                    //拡大状態解除
                    this.ScaleRevert();
                }
            }
        }

        /// <summary>
        /// 反映開始.
        /// </summary>
        public void UpdateStatus()
        {
            //更新するものがあるなら
            if (m_ReserveStatus != null) {
                // An inactive button plays no out-animation, because IsReadyApplyReserve already
                // counts it as ready. The out-animation starts only from the wait or in state, so
                // calling this every frame does not restart an animation that is already going out
                // or hidden.
                if (this.gameObject.activeInHierarchy) {
                    //画面が見えている状態なら
                    if (m_Anim.State == AnimUIPlayer.STATE_WAIT
                        || m_Anim.State == AnimUIPlayer.STATE_IN) {
                        //アウトアニメ
                        m_Anim.PlayOut();
                    }
                }
                // This hides the select and decide effects for the whole transition. It runs even
                // when the button is inactive.
                this.IsEnableBlink = false;
            }
        }

        /// <summary>
        /// 変更可能かどうか.
        /// </summary>
        public bool IsReadyApplyReserve()
        {
            // Returns true when nothing is pending, or when the button is inactive or its
            // animation has reached the hidden state. It returns false only for a pending status
            // on a button that is still visible.
            if (m_ReserveStatus != null) {
                if (!this.gameObject.activeInHierarchy || m_Anim.State == AnimUIPlayer.STATE_HIDE) {
                    return true;
                }
                return false;
            } else {
                return true;
            }
        }

        /// <summary>
        /// 反映.
        /// </summary>
        public void ApplyReserve()
        {
            //更新するものがあるなら
            if (m_ReserveStatus != null) {
                // The condition is the same as in IsReadyApplyReserve, so calling this on a button
                // that is still visible does nothing and keeps the reserve.
                if (!this.gameObject.activeInHierarchy || m_Anim.State == AnimUIPlayer.STATE_HIDE) {
                    //非表示状態なら
                    //見た目の値を更新してから
                    m_IsInteractable = !m_ReserveStatus.m_IsSilence && m_ReserveStatus.m_RecastValue <= 0;
                    m_ButtonImage.sprite = m_ReserveStatus.m_Sprite;   //ボタンに張り付く画像も変更
                    // A null sprite turns the button into a blank: the image is disabled and the
                    // blank object is shown. SetupBlank relies on the disabled image to detect an
                    // applied blank.
                    if (m_ReserveStatus.m_Sprite == null) {
                        m_ButtonImage.enabled = false;
                        m_BlankObj.SetActive(true);
                    } else {
                        m_ButtonImage.enabled = true;
                        m_BlankObj.SetActive(false);
                    }

                    //インアニメーションを行う
                    m_Anim.PlayIn();

                    if (m_ReserveStatus.m_Elements != null) {
                        //ボタンの色の更新(「通常攻撃or属性」を元に色を更新)
                        if (m_ReserveStatus.m_Elements.Count > 0) {
                            // Example with three icon slots and two elements: the tint comes from
                            // element 0, slots 0 and 1 show those elements, and slot 2 and its
                            // base are hidden.
                            m_ButtonImageColorGroup.ChangeColor(UIUtility.GetIconColor(m_ReserveStatus.m_Elements[0]), ColorGroup.eColorBlendMode.Mul, 1f);
                            //アイコンセットアップ
                            //属性ごとのアイコン生成
                            for (int i = 0; i < m_ElementIconObjs.Length; i++) {
                                if (m_ReserveStatus.m_Elements.Count <= i) {
                                    m_ElementIconObjs[i].SetActive(false);
                                    m_ElementIconBaseObjs[i].SetActive(false);
                                } else {
                                    m_ElementIconObjs[i].SetActive(true);
                                    m_ElementIconBaseObjs[i].SetActive(true);
                                    m_ElementIcons[i].Apply(m_ReserveStatus.m_Elements[i]);
                                }
                            }
                        } else {
                            m_ButtonImageColorGroup.ChangeColor(Color.white, ColorGroup.eColorBlendMode.Mul, 1f);
                            for (int i = 0; i < m_ElementIconObjs.Length; i++) {
                                m_ElementIconObjs[i].SetActive(false);
                                m_ElementIconBaseObjs[i].SetActive(false);
                            }
                        }
                    } else {
                        m_ButtonImageColorGroup.ChangeColor(Color.white, ColorGroup.eColorBlendMode.Mul, 1f);
                        for (int i = 0; i < m_ElementIconObjs.Length; i++) {
                            m_ElementIconObjs[i].SetActive(false);
                            m_ElementIconBaseObjs[i].SetActive(false);
                        }
                    }

                    //沈黙状態更新
                    this.SetSilence(m_ReserveStatus.m_IsSilence);
                    //リキャスト値更新
                    m_RecastGauge.Apply(m_Owner.GetRecastSaveData(m_ReserveStatus.m_CharaBattle,m_CommandIndex), m_ReserveStatus.m_RecastMax, m_ReserveStatus.m_RecastValue);
                    m_Owner.SetRecastSaveData(m_ReserveStatus.m_CharaBattle,m_CommandIndex, m_ReserveStatus.m_RecastValue);

                    m_RecoverAnimObj.SetActive(false); //回復でフルゲージ化等した場合はSE等再生し直すので消しておく

                    // Blink is restored so the select or decide effect matches the current mode.
                    // Clearing the reserve ends the transition, so UpdateStatus stops playing the
                    // out-animation.
                    this.IsEnableBlink = true;
                    m_ReserveStatus = null;
                }
            }
        }

        /// <summary>
        /// リキャスト回復アニメを再生
        /// </summary>
        public void PlayRecoverAnim()
        {
            // No sound plays here. The owner sets a flag and plays the sound once in its own
            // Update, so several buttons recovering in the same frame give one sound.
            m_Owner.RequestRecastRecoverSound();
            m_RecoverAnimObj.SetActive(true);
        }

        /// <summary>
        /// 表示順.
        /// </summary>
        public void SetCommandIndex(int commandIndex)
        {
            m_CommandIndex = commandIndex;
        }

        /// <summary>
        /// 非表示.
        /// </summary>
        public void Hide()
        {
            // The pending status is dropped first so it cannot be applied later. SetEnableRender
            // then hides the animation and deactivates the object.
            m_ReserveStatus = null;
            this.SetEnableRender(false);
        }

        //ここから状態更新に関するメソッド
        /// <summary>
        /// ブランクをセットアップ.
        /// </summary>
        public void SetupBlank()
        {
            // An active button whose image is disabled already shows a blank, so it is left alone.
            // An inactive button always goes through the reset.
            if (m_GameObject.activeInHierarchy &&
                m_ButtonImage.enabled == false) {
                //既にブランクとして更新されているので更新しない
                return;
            }
            this.SetEnableInput(false);   //操作無効
            // When nothing is displayed, the reserve holds only a null sprite with every other
            // field at its default. The other branch also hides the element icons at once and
            // resets the recast through SetRecastGauge.
            if (m_IsNone) {
                //何も表示していない場合、表示に切り替わった際にゲージを表示させてはならない
                m_ReserveStatus = new Status();

                //現状状態を予約して残しておく処理
                m_ReserveStatus.m_Sprite = null;
            } else {

                m_IsNone = false;

                for(int i=0;i< m_ElementIconObjs.Length;i++) {
                    m_ElementIconObjs[i].SetActive(false);
                    m_ElementIconBaseObjs[i].SetActive(false);
                }

                //現状状態を予約して残しておく処理
                m_ReserveStatus = new Status();
                m_ReserveStatus.m_Display = true;
                m_ReserveStatus.m_Sprite = null;
                m_ReserveStatus.m_Elements = null;
                m_ReserveStatus.m_IsSilence = false;
                m_ReserveStatus.m_RecastValue = 0;
                m_ReserveStatus.m_RecastMax = 0;
                m_ReserveStatus.m_CharaBattle = null;
                // This writes zero recast into the new reserve. Because the value is 0, m_IsRecast
                // also becomes false.
                SetRecastGauge(0, 0, false, null);
            }

            this.SetMode(eMode.None);   //状態を元に戻す
        }

        /// <summary>
        /// 通常攻撃をセットアップ.
        /// </summary>
        public void SetupNormalAttack(eSkillType type, List<eElementType> elements)
        {
            // A normal attack is set up as a skill with no class and no silence. Its sprite is
            // then chosen from the two normal-attack types.
            this.SetupSkill(type, elements, eClassType.None, false);
        }

        /// <summary>
        /// スキルをセットアップ.
        /// </summary>
        public void SetupSkill(eSkillType type, List<eElementType> elements, eClassType classType, bool isSilence)
        {
            // Marking the button as displaying means a later SetupBlank takes the full reset
            // branch.
            m_IsNone = false;
            //現状状態を予約して残しておく処理
            m_ReserveStatus = new Status();

            // The icons are hidden now, before the out-animation runs; ApplyReserve shows them
            // again from the reserved elements.
            for (int i = 0; i < m_ElementIconObjs.Length; i++) {
                m_ElementIconObjs[i].SetActive(false);
                m_ElementIconBaseObjs[i].SetActive(false);
            }

            //画像を受け取ったタイプからとってくる
            m_ReserveStatus.m_Display = true;
            // Skill types that GetSkillSprite does not map return null, and a null sprite makes
            // ApplyReserve show the blank object.
            if (type == eSkillType.NormalAttack_atk) {
                m_ReserveStatus.m_Sprite = m_Owner.GetAttackSprite();
            } else if (type == eSkillType.NormalAttack_mgc) {
                m_ReserveStatus.m_Sprite = m_Owner.GetMagicAttackSprite();
            } else {
                m_ReserveStatus.m_Sprite = m_Owner.GetSkillSprite(type);
            }
            m_ReserveStatus.m_Elements = elements;
            m_ReserveStatus.m_IsSilence = isSilence;
            m_ReserveStatus.m_RecastValue = 0;
            m_ReserveStatus.m_RecastMax = 0;
            m_ReserveStatus.m_CharaBattle = null;
            // Passing true zeroes the reserved recast value whatever value is given. A later
            // SetRecastGauge call overwrites the reserve fields as long as ApplyReserve has not
            // consumed them yet.
            SetRecastGauge(0, 0, true, null); //各スキルのリキャストを外部から設定
            this.SetMode(eMode.None);             //状態を元に戻す
        }

        /// <summary>
        /// アウト.
        /// </summary>
        public void PlayOut()
        {
            // Skipping when the button is already out or hidden keeps repeated calls from
            // restarting the animation or clearing state twice.
            if (m_Anim.State == AnimUIPlayer.STATE_HIDE ||
                m_Anim.State == AnimUIPlayer.STATE_OUT) {
                return;
            }
            // Marking nothing as displayed makes the next SetupBlank reserve only a null sprite,
            // with no gauge.
            m_IsNone = true;
            this.SetEnableInput(false);   //操作無効
            // The reserve is cleared before SetRecastGauge, so that call only sets m_IsRecast to
            // false, and nothing is applied after the out-animation.
            m_ReserveStatus = null;
            SetRecastGauge(0, 0, true); //強制的にゲージを非表示に
            m_Anim.PlayOut();
            this.SetMode(eMode.None);             //状態を元に戻す
        }

        //ここまで状態更新に関するメソッド

        //ここからボタンコールバック
        public void OnPointerDownCallBack(BaseEventData eventData)
        {
            // Unity's event system gives mouse pointers negative ids and touches their finger id,
            // so only the mouse and the first finger get past this check.
            if (((PointerEventData)eventData).pointerId > 0) {
                return; //タッチ操作扱いとして、ポインタ操作を抑制する
            }

            if (m_Anim.State != AnimUIPlayer.STATE_WAIT) {
                return;
            }
            if (m_IsEnableInput == false) {
                //入力できない状況なら無視
                return;
            }
            // In None mode a press selects at once: the tutorial history is reset to this index,
            // the event is raised with true, and decide stays disarmed. In Select or Decide mode
            // the press only arms decide for the click callback.
            switch (m_Mode) {
                case eMode.None:
                    //選択からの決定なら
                    m_Tutorial.ClearCommandBtnIndexHistory();     //コマンド選択履歴を取得用履歴クリア
                    m_Tutorial.AddCommandBtnIndexHistory(m_CommandIndex); //コマンド選択履歴を取得用履歴に追加
                    this.OnClickDecideButton.Call(m_CommandIndex, true, m_IsSilence);  //「これにせっと」のインデックスを渡す
                    m_IsEnableDecide = false;
                    break;
                default:
                    m_IsEnableDecide = true;
                    break;
                //選択されているという状態を通知するだけで、実際の決定処理は何かしただけでは呼ばないようにする
            }

            // Every press that passes the guards enlarges the button, whether it selected or
            // armed.
            this.ScaleUp();
        }

        /// <summary>
        /// A click raises the event only when its own press armed decide. A press in None mode
        /// leaves decide off, so the click from that same press raises nothing.
        /// </summary>
        public void OnPointerClickCallBack()
        {
            if (m_Anim.State != AnimUIPlayer.STATE_WAIT) {
                return;
            }

            if (!m_IsEnableInput) {
                //入力できない状況なら無視
                return;
            }

            //チュートリアルスワイプ中は無効化する
            if (m_Tutorial.IsSeq(BattleTutorial.eSeq._03_WAVE_IDX_0_SWIPE)) {
                return;
            }

            //押されていて決定可能なら
            if (m_IsEnableDecide) {
                this.OnClickDecideButton.Call(m_CommandIndex, false, m_IsSilence);  //決定演出のみ発動する
                //決定演出だけて実際の処理はしない 選択されていて「決定」しか出てない時に押した時の挙動
            }
        }

        public void OnPointerEnterCallBack(BaseEventData eventData)
        {
            if (((PointerEventData)eventData).pointerId > 0) {
                return; //タッチ操作扱いとして、ポインタ操作を抑制する
            }

            if (m_Anim.State != AnimUIPlayer.STATE_WAIT) {
                return;
            }
            if (this.IsEnableInput == false) {
                return;
            }
            // Exactly one active touch means a finger slid onto this button while held. Unlike a
            // press, this adds to the tutorial history without clearing it, so sliding across
            // buttons records each one in turn.
            if (InputTouch.Inst.GetAvailableTouchCnt() == 1) {
                //何かを実行、それをホールド状態にして、かつボタンスケール変更
                switch (m_Mode) {
                    case eMode.None:
                        m_Tutorial.AddCommandBtnIndexHistory(m_CommandIndex); //コマンド選択履歴を取得用履歴に追加
                        this.OnClickDecideButton.Call(m_CommandIndex, true, m_IsSilence);  //「これにせっと」のインデックスを渡す
                        m_IsEnableDecide = false;
                        break;
                    default:
                        break;
                }
                this.ScaleUp();
                m_Button.ForceEnableHold(true);
            }
        }

        public void OnPointerUpCallBack(BaseEventData eventData)
        {
            //着てもいいけど、ここでやってもいいけどクリック処理と被るので
            this.ScaleRevert();
        }

        /// <summary>
        /// Both release and exit only undo the scale; Update's zero-touch check covers a missed
        /// event.
        /// </summary>
        public void OnPointerExitCallBack(BaseEventData eventData)
        {
            //同じく
            this.ScaleRevert();
        }
        //ここまでボタンコールバック

        /// <summary>
        /// 大きくする.
        /// </summary>
        public void ScaleUp()
        {
            // m_IsScaleUp lets Update undo this if no release arrives. Example: a button 100 units
            // wide grows to 107.5 over 0.2 seconds.
            m_PressObj.SetActive(true);
            m_IsScaleUp = true;
            iTween.Stop(m_SelectScaleObj, "move");
            Hashtable args = new Hashtable();
            args.Add("x", 1.075f);
            args.Add("y", 1.075f);
            args.Add("time", 0.2f);
            args.Add("delay", 0.001f);
            args.Add("easeType", iTween.EaseType.easeOutQuad);
            iTween.ScaleTo(m_SelectScaleObj, args);
        }

        /// <summary>
        /// 外ドラッグなどで押した状態を解除した際、大きさを元に戻す処理
        /// </summary>
        public void ScaleRevert()
        {
            // Calling this when the button is not enlarged just tweens it back to scale 1 and
            // hides the press overlay.
            m_PressObj.SetActive(false);
            m_IsScaleUp = false;
            iTween.Stop(m_SelectScaleObj, "move");
            Hashtable args = new Hashtable();
            args.Add("x", 1f);
            args.Add("y", 1f);
            args.Add("time", 0.2f);
            args.Add("delay", 0.001f);
            args.Add("easeType", iTween.EaseType.easeOutQuad);
            iTween.ScaleTo(m_SelectScaleObj, args);
        }

        /// <summary>
        /// 描画設定.
        /// </summary>
        public void SetEnableRender(bool flg)
        {
            // The animation is put into its hidden state only if the object is active in the
            // hierarchy; turning rendering back on just reactivates the object and plays no
            // in-animation.
            if (!flg) {
                if (m_GameObject.activeInHierarchy) {
                    m_Anim.Hide();
                }
            }
            m_GameObject.SetActive(flg);
        }

        /// <summary>
        /// 操作できるかどうか.
        /// </summary>
        public void SetEnableInput(bool flg)
        {
            // Enabling only sets the flag; Update turns the CustomButton's input back on once the
            // animation is idle and no recast is running. Disabling turns off both at once.
            m_IsEnableInput = flg;
            if (!flg) {
                m_Button.IsEnableInput = flg;
            }
        }

        /// <summary>
        /// インタラクティブを設定.
        /// </summary>
        public void SetInteractable(bool flg)
        {
            m_Button.Interactable = flg;
        }

        /// <summary>
        /// 沈黙状態を設定.
        /// </summary>
        public void SetSilence(bool flg)
        {
            // The flag is also passed to OnClickDecideButton, so listeners know whether the chosen
            // command is silenced.
            m_IsSilence = flg;
            m_SilenceImageObj.SetActive(flg);
        }

        /// <summary>
        /// コマンドの状態を指定.
        /// </summary>
        public void SetMode(eMode mode)
        {
            m_Mode = mode;
            // Select and Decide move the button to the last sibling so it draws above its
            // neighbours; None disarms decide so a pending click cannot confirm.
            if (mode == eMode.Select ||
                mode == eMode.Decide)
            {
                //モード切替でアウト中に決定可能状態にしたら、イン中のアニメにくずれるので制御
                this.m_RectTransform.SetAsLastSibling();
            } else {
                m_IsEnableDecide = false;
            }
            this.UpdateAnimState();
        }

        /// <summary>
        /// アニメーション状態を更新.
        /// </summary>
        private void UpdateAnimState()
        {
            // When blink is off, both effects are hidden whatever the mode.
            if (m_IsEnableBlink) {
                //常時点滅
                switch (m_Mode) {
                    case eMode.None:
                        m_SelectAnimObj.SetActive(false);
                        m_DecidedAnimObj.SetActive(false);
                        break;
                    case eMode.Select:
                        m_SelectAnimObj.SetActive(true);
                        m_DecidedAnimObj.SetActive(false);
                        break;
                    case eMode.Decide:
                        m_SelectAnimObj.SetActive(false);
                        m_DecidedAnimObj.SetActive(true);
                        break;
                }
            } else {
                m_SelectAnimObj.SetActive(false);
                m_DecidedAnimObj.SetActive(false);
            }
        }

        /// <summary>
        /// Reserve fields are written only while a status is pending; otherwise only m_IsRecast
        /// changes. Example: (5, 10, true) reserves value 0 and max 10, but still sets m_IsRecast
        /// true, because that flag follows the value argument.
        /// </summary>
        public void SetRecastGauge(int value, int max, bool recastRecoverdFlag, CharacterBattle charaBattle = null) 
        {
            if (m_ReserveStatus != null) {
                m_ReserveStatus.m_CharaBattle = charaBattle;
                m_ReserveStatus.m_RecastValue = value;
                m_ReserveStatus.m_RecastMax = max;
                m_ReserveStatus.m_RecastRecover = recastRecoverdFlag;
                if (recastRecoverdFlag) {
                    m_ReserveStatus.m_RecastValue = 0;
                }                
            }
            if (value == 0) {
                m_IsRecast = false;
            } else {
                m_IsRecast = true;
            }
        }
    }
}
