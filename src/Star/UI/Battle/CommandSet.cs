/*
 * Owns four command buttons cloned from a prefab and laid out from right to left. Each frame it
 * runs the two-phase status swap across all buttons so they change together, then sets each
 * button's flick arrows from whether its neighbour is active. It also gives buttons their sprites,
 * keeps recast values per character and slot, turns recovery-sound requests into one sound per
 * frame, and shifts or restores a group of objects. Setup must run before Update, because Update
 * indexes the button array that Setup creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Star.UI.Battle
{
    [RequireComponent(typeof(CanvasGroup))]
    /// <summary>
    /// コマンドのセットに対応
    /// </summary>
    public class CommandSet : MonoBehaviour
    {
        /// <summary>
        /// Recast values of one character, one entry per command slot, so slot indexes must lie in
        /// 0 to COMMAND_MAX - 1.
        /// </summary>
        private class RecastData
        {
            public CharacterBattle m_CharaBattle;
            public int[] m_Recasts = new int[COMMAND_MAX];
        }
        /// <summary> ボタンの数 </summary>
        public const int COMMAND_MAX = 4;
        /// <summary> シフト時の移動距離 </summary>
        private const float SHIFT_MOVE = 180f;

        [SerializeField] float m_CommandSpace;
        [SerializeField] Sprite m_SpriteNormalAttack = null;
        [SerializeField] Sprite m_SpriteNormalMagicAttack = null;
        [SerializeField] Sprite m_SpriteSkillAttack = null;
        [SerializeField] Sprite m_SpriteSkillMagic = null;
        [SerializeField] Sprite m_SpriteSkillRecovery = null;
        [SerializeField] Sprite m_SpriteSkillBuff = null;
        [SerializeField] Sprite m_SpriteSkillDebuff = null;
        [SerializeField] Sprite m_SpriteSkillOther = null;
        [SerializeField] CommandButton m_CommandButtonPrefab = null;
        private CommandButton[] m_CommandButtons = null; //コマンドボタン
        [SerializeField] RectTransform m_Parent = null;  //ボタン生成親
        [SerializeField] CanvasGroup m_CanvasGroup = null;   //キャンバスグループ
        [SerializeField] AnimUIPlayer[] m_Anim = null;   //セットとしてのアニメ
        [SerializeField, Tooltip("スタン演出時等のMoveTween対象")] GameObject m_ShiftMoveObj = null;    //シフトがかかった時移動するオブジェクト
        [SerializeField, Tooltip("スタン演出時等のOut対象")] AnimUIPlayer[] m_ShiftAnims = null;  //シフト時にアウトさせるアニメ
        /// <summary>
        /// Set by buttons during the frame and cleared after Update plays the sound, so any number
        /// of requests in one frame yield one sound.
        /// </summary>
        private bool m_RequestRecastSE = false; //リキャスト回復時のSEを鳴らす必要ありか
        /// <summary>
        /// Searched linearly by character. This code never removes entries, so the list grows by
        /// one for each distinct character saved.
        /// </summary>
        private List<RecastData> m_RecastDataList = new List<RecastData>();


        /// <summary>
        /// 初期設定.
        /// </summary>
        public void Setup(BattleTutorial tutorial)
        {
            m_CommandButtons = new CommandButton[COMMAND_MAX];
            for (int i = 0; i < COMMAND_MAX; i++) {
                // The clone's local position is overwritten at once. With x = width/2 -
                // (buttonWidth + space) * (i + 0.5), a parent 800 wide with buttons 160 wide and
                // spacing 20 gives x = 310, 130, -50 and -230, so index 0 sits at the right.
                m_CommandButtons[i] = Instantiate(m_CommandButtonPrefab, m_Parent, true);
                m_CommandButtons[i].Setup(this, tutorial);
                RectTransform rTransform = m_CommandButtons[i].GetComponent<RectTransform>();
                rTransform.localPosition =
                    new Vector3(m_Parent.rect.width * 0.5f -
                                (rTransform.sizeDelta.x + m_CommandSpace) * (i + 0.5f), 0f);
            }
            // RequireComponent guarantees this component exists, and it replaces whatever was
            // assigned in the inspector.
            m_CanvasGroup = GetComponent<CanvasGroup>();

            for(int i = 0; i < m_ShiftAnims.Length; i++) {
                m_ShiftAnims[i].Show();
            }
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        void Update()
        {
            bool validUpdate = true;
            for (int i = 0; i < COMMAND_MAX; i++) {
                // Every button starts its out-animation if it has a pending status. Any button
                // that is still visible blocks the apply for all of them this frame.
                m_CommandButtons[i].UpdateStatus();
                if (!m_CommandButtons[i].IsReadyApplyReserve()) {
                    validUpdate = false;
                }
            }
            if (validUpdate) {
                for (int i = 0; i < COMMAND_MAX; i++) {
                    m_CommandButtons[i].ApplyReserve();
                }
                // Since index 0 is on the right, button i-1 sits right of button i. Example: with
                // buttons 0 to 2 active and 3 inactive, buttons 0 and 1 show a left arrow and
                // button 2 does not.
                for (int i = 0; i < COMMAND_MAX; i++) {
                    if (i > 0) {
                        //現時点で一つ隣のボタンが存在しないなら
                        if (m_CommandButtons[i].gameObject.activeSelf == false) {
                            //「その1つ左のボタン」非表示
                            m_CommandButtons[i - 1].SetEnableRenderFlickArrowLeft(false);
                        } else {
                            m_CommandButtons[i - 1].SetEnableRenderFlickArrowLeft(true);
                        }
                    }
                    //隣のボタンがあるかどうかで判定
                    if (i == 0) {
                        //先頭なら必ず非表示(0番目を処理している段階なので、0番目の右側は絶対になにもない)
                        m_CommandButtons[i].SetEnableRenderFlickArrowRight(false);
                    }
                    //末尾(4つ目でボタンを出す時もあるので、Update()の段階では判定できないのでここでやる)
                    else if (i == 3) {
                        m_CommandButtons[i].SetEnableRenderFlickArrowLeft(false);
                    }
                }
            }

            // The sound plays at most once per frame, however many buttons asked.
            if (m_RequestRecastSE) {
                SingletonMonoBehaviour<GameSystem>.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_RECAST_COMPLETE, 1f);
                m_RequestRecastSE = false;
            }
        }

        /// <summary>
        /// 選択肢ボタン取得.
        /// </summary>
        public CommandButton GetButton(int index)
        {
            // No bounds check is made; the index must be in 0 to COMMAND_MAX - 1 and Setup must
            // have run.
            return m_CommandButtons[index];
        }

        /// <summary>
        /// ボタン数を取得.
        /// </summary>
        public int GetButtonNum()
        {
            return m_CommandButtons.Length;   //ボタン数を返す
        }

        /// <summary>
        /// 通常攻撃画像を取得.
        /// </summary>
        public Sprite GetAttackSprite()
        {
            return m_SpriteNormalAttack;
        }

        /// <summary>
        /// 通常法撃用魔法画像を取得.
        /// </summary>
        public Sprite GetMagicAttackSprite()
        {
            return m_SpriteNormalMagicAttack;
        }

        /// <summary>
        /// スキル画像を取得.
        /// </summary>
        public Sprite GetSkillSprite(eSkillType skillType)
        {
            // Types not listed here give null, which the button shows as a blank.
            switch (skillType) {
                case eSkillType.Attack_atk:
                    return m_SpriteSkillAttack;
                case eSkillType.Attack_mgc:
                    return m_SpriteSkillMagic;
                case eSkillType.Recovery:
                    return m_SpriteSkillRecovery;
                case eSkillType.AssistBuff:
                    return m_SpriteSkillBuff;
                case eSkillType.AssistDeBuff:
                    return m_SpriteSkillDebuff;
                case eSkillType.Other:
                    return m_SpriteSkillOther;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 入力可能かどうかを設定.
        /// </summary>
        public void SetEnableInput(bool flag)
        {
            // Disabling input reaches each button's CustomButton at once; enabling only sets each
            // button's flag until its Update restores the control.
            m_CanvasGroup.interactable = flag;
            for (int i = 0; i < m_CommandButtons.Length; i++) {
                m_CommandButtons[i].SetEnableInput(flag);
            }
        }

        /// <summary>
        /// インアニメ.
        /// </summary>
        public void PlayIn()
        {
            for(int i = 0; i < m_Anim.Length; i++) {
                m_Anim[i].PlayIn();
            }
        }

        /// <summary>
        /// アウトアニメ.
        /// </summary>
        public void PlayOut()
        {
            for(int i = 0; i < m_Anim.Length; i++) {
                m_Anim[i].PlayOut();
            }
        }

        /// <summary>
        /// リキャスト回復SE要求
        /// </summary>
        public void RequestRecastRecoverSound()
        {
            m_RequestRecastSE = true;
        }

        /// <summary>
        /// The first entry whose character matches under == is updated. Example: saving 3 at slot 2
        /// for a new character adds [0, 0, 3, 0].
        /// </summary>
        public void SetRecastSaveData(CharacterBattle charaBattle,int idx,int recast)
        {
            for (int i = 0; i < m_RecastDataList.Count; i++) {
                if (m_RecastDataList[i].m_CharaBattle == charaBattle) {
                    m_RecastDataList[i].m_Recasts[idx] = recast;
                    return;
                }
            }
            RecastData recastData = new RecastData();
            recastData.m_CharaBattle = charaBattle;
            for (int i = 0; i < recastData.m_Recasts.Length; i++) {
                recastData.m_Recasts[i] = 0;
            }
            recastData.m_Recasts[idx] = recast;
            m_RecastDataList.Add(recastData);
        }
        /// <summary>
        /// Unknown characters read as 0, so a gauge with no saved state starts empty.
        /// </summary>
        public int GetRecastSaveData(CharacterBattle charaBattle, int idx)
        {
            for (int i = 0; i < m_RecastDataList.Count; i++) {
                if (m_RecastDataList[i].m_CharaBattle == charaBattle) {
                    return m_RecastDataList[i].m_Recasts[idx];
                }
            }
            return 0;
        }

        /// <summary>
        /// With animation, the object moves to a local y of -180 (or back to 0) over 0.1 seconds
        /// while the shift animations play out (or in). The immediate path sets the same positions
        /// directly and hides or shows the animations.
        /// </summary>
        public void ShiftDown(bool flg,bool immediate = false)
        {
            if (!immediate) {
                if (flg) {
                    //下にずらし、アニメをアウトする
                    Hashtable moveArgs = new Hashtable();
                    moveArgs.Add("isLocal", true);
                    moveArgs.Add("x", 0f);
                    moveArgs.Add("y", -SHIFT_MOVE);
                    moveArgs.Add("time", 0.1f);
                    moveArgs.Add("easeType", iTween.EaseType.easeOutCubic);
                    iTween.MoveTo(m_ShiftMoveObj, moveArgs);
                    for (int i = 0; i < m_ShiftAnims.Length; i++) {
                        m_ShiftAnims[i].PlayOut();
                    }
                } else {
                    //上にずらし、アニメを戻す
                    Hashtable moveArgs = new Hashtable();
                    moveArgs.Add("isLocal", true);
                    moveArgs.Add("x", 0f);
                    moveArgs.Add("y", 0f);
                    moveArgs.Add("time", 0.1f);
                    moveArgs.Add("easeType", iTween.EaseType.easeOutCubic);
                    iTween.MoveTo(m_ShiftMoveObj, moveArgs);
                    for (int i = 0; i < m_ShiftAnims.Length; i++) {
                        m_ShiftAnims[i].PlayIn();
                    }
                }
            } else {
                //即時
                if (flg) {
                    m_ShiftMoveObj.GetComponent<RectTransform>().localPosition = new Vector3(0, -SHIFT_MOVE, 0f);
                    for (int i = 0; i < m_ShiftAnims.Length; i++) {
                        m_ShiftAnims[i].Hide();
                    }
                } else {
                    m_ShiftMoveObj.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    for (int i = 0; i < m_ShiftAnims.Length; i++) {
                        m_ShiftAnims[i].Show();
                    }
                }
            }
        }
    }
}
