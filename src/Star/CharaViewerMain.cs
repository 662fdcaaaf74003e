/*
 * Character viewer scene. Once GameSystem is available it selects the first character in the
 * character DB and waits in Main for UI callbacks. Picking a character or weapon only updates the
 * IDs and input fields. The Apply button moves to Destroy_0, which destroys the current character
 * and unloads resources; Destroy_1 waits for the unload, Prepare instantiates the new character
 * with its weapon, and Prepare_Wait plays the first animation before returning to Main. In Main
 * the animation, facial and toggle callbacks act on the live CharacterHandler, and LateUpdate
 * refreshes the info text. Most button callbacks are ignored outside Main.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

namespace Star
{
    /// <summary>
    /// キャラクター表示テスト
    /// </summary>
    public class CharaViewerMain : MonoBehaviour
    {
        /// <summary>
        /// First runs once at start-up; Main is the idle step the callbacks require. Destroy_0,
        /// Destroy_1, Prepare and Prepare_Wait, in that order, form the reload cycle started by the
        /// Apply button.
        /// </summary>
        private enum eStep
        {
            None = -1,

            First = 0,

            Prepare,
            Prepare_Wait,

            Main,

            Destroy_0,
            Destroy_1,
        }

        #region SerializeField
        [SerializeField]
        private GameObject m_BG = null;
        [SerializeField]
        private InputField m_CharaIDText = null;    // キャラIDのInputField
        [SerializeField]
        private InputField m_WeaponIDText = null;   // 武器IDのInputField
        [SerializeField]
        private Text m_AnimKeyText = null;      // 再生アニメーションの表示
        [SerializeField]
        private Text m_AnimInfoText = null;     // アニメーションの情報表示テキスト
        [SerializeField]
        private Text m_FacialIDText = null;
        [SerializeField]
        private Toggle m_ToggleForceFacial = null;
        [SerializeField]
        private Toggle m_ToggleWeapon = null;
        [SerializeField]
        private Toggle m_ToggleBG = null;
        [SerializeField]
        private Camera m_Camera = null;
        /// <summary>
        /// Orthographic size range used by OnChangedZoom: a value of 0 gives the minimum and 1
        /// gives the maximum.
        /// </summary>
        [SerializeField]
        private float m_CameraSizeMin = 0.5f;
        [SerializeField]
        private float m_CameraSizeMax = 1.3f;
        #endregion

        #region Member
        // アニメーションキーリスト
        private readonly string[] BLINK_ANIM_KEY_LIST = new string[]
             {   "idle",
                 "room_idle_L",
                 "room_idle_R",
                 "room_idle_skirt_L",
                 "room_idle_skirt_R",
                 "room_walk_L",
                 "room_walk_R",
                 "room_sit_st_L",
                 "room_sit_lp_L",
                 "room_sit_ed_L",
                 "room_sit_st_R",
                 "room_sit_lp_R",
                 "room_sit_ed_R"
             };

        private int m_CharaID = -1;     // 参照用キャラID
        private int m_WeaponID = -1;    // 参照用武器ID
        /// <summary>
        /// Rebuilt whenever a character is picked; holds the IDs of weapons whose class type
        /// matches the character's class, in WeaponListDB order.
        /// </summary>
        private List<int> m_WeaponIDs = new List<int>();    // クラスで使用可能な武器IDリスト
        private bool m_IsWeaponRender = true;               // 武器レンダー状態

        private eStep m_Step = eStep.None;  // 処理ステップ

        // アニメーション再生用
        private CharacterHandler m_CharaHndl = null;
        /// <summary>
        /// Index into the loaded character's AnimKeyForViewer; reset to 0 after each load.
        /// </summary>
        private int m_AnimIndex = 0;            // アニメーションリストインデックス
        private string m_AnimKey = "";          // アニメーションの再生キー
        /// <summary>
        /// When true the chosen facial is held and blinking is off; when false the animation key
        /// decides blinking.
        /// </summary>
        private bool m_IsForceFacial = false;   // 目パチ挙動状態
        /// <summary>
        /// Cycled within 0 to 99 by the facial buttons.
        /// </summary>
        private int m_FacialIndex = 0;          // 顔ID

        /// <summary>
        /// Toggled with the P key; this class does not read it otherwise.
        /// </summary>
        public bool m_IsDisplayProfileStatus = false;
        private ProfileStatus m_ProfileStatus = null;
        #endregion

        #region Monobehaviour functions
        private void Start()
        {
            // Profile is called on every Update, so the object is created here, before the first
            // Update.
            m_ProfileStatus = new ProfileStatus();

            this.m_CharaIDText.text = string.Empty;
            this.m_WeaponIDText.text = string.Empty;
            SetAnimInfoText(string.Empty);

            // Begins start-up; no character exists until Apply is pressed.
            m_Step = eStep.First;
        }

        private void Update()
        {
            // ブレイクポイントを仕掛けられるように
            if (Input.GetKeyDown(KeyCode.Space) == true)
            {
                // Space pauses the editor through Debug.Break so the current frame can be
                // inspected.
                Debug.Break();
            }

            // 状態表示
            if (Input.GetKeyDown(KeyCode.P) == true)
            {
                m_IsDisplayProfileStatus = !(m_IsDisplayProfileStatus);
            }

            switch (m_Step)
            {
                case eStep.First:
                    {
                        // Retries each frame until GameSystem is available, because ApplyCharaID
                        // reads its DB.
                        if (SingletonMonoBehaviour<GameSystem>.Inst == null || SingletonMonoBehaviour<GameSystem>.Inst.IsAvailable() == false)
                            break;

                        // Selects DB row 0 and its first class weapon; nothing is instantiated
                        // until Apply.
                        this.ApplyCharaID(0);

                        m_Step = eStep.Main;
                    }
                    break;
                case eStep.Prepare:
                    {
                        // キャラデータ
                        CharacterListDB_Param charaData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(m_CharaID);
                        // 武器データ
                        WeaponListDB_Param weaponData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam( m_WeaponID );

                        // キャラ情報
                        CharacterParam param = new CharacterParam();
                        // Character parameters come from the DB row, and every skill below is
                        // given the same fixed learn arguments.
                        CharacterUtility.SetupCharacterParam(param, 0, charaData.m_CharaID, 1, 99, 0,0);

                        // 固有スキル設定
                        param.UniqueSkillLearnData = (new SkillLearnData( charaData.m_CharaSkillID, 1, 10, 0, charaData.m_CharaSkillExpTableID, true));
                        // クラススキル設定
                        param.ClassSkillLearnDatas = new List<SkillLearnData>();
                        // One entry is added per class skill ID, paired with the exp table at the
                        // same index, so m_ClassSkillExpTableIDs must be at least as long as
                        // m_ClassSkillIDs.
                        for (int i = 0; i < charaData.m_ClassSkillIDs.Length; i++)
                        {
                            param.ClassSkillLearnDatas.Add(new SkillLearnData(charaData.m_ClassSkillIDs[i], 1, 10, 0, charaData.m_ClassSkillExpTableIDs[i], true));
                        }

                        // 武器のセットアップ
                        WeaponParam weaponParam = new WeaponParam();
                        CharacterUtility.SetupWeaponParam(weaponParam, 1, m_WeaponID, 1, 0, 1, 0);
                        
                        // インスタンス生成
                        m_CharaHndl = SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.InstantiateCharacter(param, null, weaponParam, eCharaResourceType.Player, charaData.m_ResourceID, CharacterDefine.eMode.Viewer, true, CharacterDefine.eFriendType.None, "CHARA_" + charaData.m_CharaID);

                        // A null handle returns to Main without preparing; the previous character
                        // was already destroyed in Destroy_0, so none is shown.
                        if (m_CharaHndl != null)
                        {
                            // レンダリングするか
                            m_CharaHndl.SetEnableRenderWeapon(m_IsWeaponRender);
                            // 準備開始
                            m_CharaHndl.Prepare();

                            m_Step = eStep.Prepare_Wait;
                            Debug.LogFormat("Prepare Start >>> CharaResourceID:{0}, WeaponResourceID_L:{1}, WeaponResourceID_R:{2}".Green(), charaData.m_ResourceID, weaponData.m_ResourceID_L, weaponData.m_ResourceID_R);
                        }
                        else
                        {
                            // 一旦戻る
                            m_Step = eStep.Main;
                        }
                    }
                    break;

                case eStep.Prepare_Wait:
                    // Polls until preparation ends; the handle is non-null here because Prepare
                    // only moves to this step after a successful instantiation.
                    if (m_CharaHndl.IsPreparing() == false)
                    {
                        for (int i = 0; i < m_CharaHndl.CharaAnim.ModelSets.Length; ++i )
                        {
                            if (m_CharaHndl.CharaAnim.ModelSets[i] != null && m_CharaHndl.CharaAnim.ModelSets[i].m_GalvitiaAnimCtrl != null)
                            {
                                // Null model sets and sets without an animation controller are
                                // skipped.
                                m_CharaHndl.CharaAnim.ModelSets[i].m_GalvitiaAnimCtrl.m_bFixedDeltaTime = true;
                            }
                        }

                        // Playback restarts at the first viewer animation; the following
                        // ApplyFacial has an effect only when forced facial is on.
                        m_AnimIndex = 0;
                        ApplyAnim();
                        ApplyFacial();

                        // ポジションを初期化しておく
                        m_CharaHndl.CacheTransform.position = new Vector3(0, 0, 0);

                        m_Step = eStep.Main;
                    }
                    break;

                case eStep.Main:
                    {
                    }
                    break;
                
                // Clears the info text, destroys the current character if there is one, and starts
                // unloading all character resources.
                case eStep.Destroy_0:
                    {
                        SetAnimInfoText(string.Empty);

                        if (m_CharaHndl != null)
                        {
                            SingletonMonoBehaviour<GameSystem>.Inst.CharaMng.DestroyChara( m_CharaHndl );
                            // Clearing the handle makes the animation and facial callbacks skip
                            // their work until a new character exists.
                            m_CharaHndl = null;
                        }

                        // Runs even when no character existed, as on the first Apply after
                        // start-up.
                        SingletonMonoBehaviour<GameSystem>.Inst.CharaResMng.UnloadAll(false);

                        m_Step = eStep.Destroy_1;
                    }
                    break;

                case eStep.Destroy_1:
                    {
                        // Waits for the unload to finish, then requests an unused-asset unload and
                        // loads the current m_CharaID and m_WeaponID in Prepare.
                        if (SingletonMonoBehaviour<GameSystem>.Inst.CharaResMng.IsCompleteUnloadAll() == true)
                        {
                            SingletonMonoBehaviour<GameSystem>.Inst.RequesetUnloadUnusedAssets(true);
                            m_Step = eStep.Prepare;
                        }
                    }
                    break;
            }

            // Profiled every frame, whatever the step.
            m_ProfileStatus.Profile();
        }

        private void LateUpdate()
        {
            switch (m_Step)
            {
                case eStep.Main:
                    {
                        // Refreshed only in Main, so the text cleared in Destroy_0 stays blank
                        // while the character reloads.
                        UpdateAnimInfo();
                    }
                    break;
            }
        }
        #endregion

        #region Chara Index
        /// <summary>
        /// キャラIDインデックス切り替え
        /// </summary>
        /// <param name="isRight"></param>
        private void ToggleCharaIndex(bool isRight)
        {
            CharacterListDB DB_Char = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB;

            // 現在のPramIndex取得
            int paramIndex = -1;
            // Finds the current ID's DB row by linear search; if the ID typed in the field is not
            // in the DB, the toggle does nothing.
            for (int i = 0; i < DB_Char.m_Params.Length; ++i)
            {
                if (DB_Char.m_Params[i].m_CharaID == m_CharaID)
                {
                    paramIndex = i;
                    break;
                }
            }

            if (paramIndex == -1)
                return;

            // 切り替え
            if (isRight == true)
            {
                // Wraps at both ends: with 5 rows, going right from index 4 gives 0, and going
                // left from 0 gives 4.
                ++paramIndex;
                if (paramIndex >= DB_Char.m_Params.Length)
                {
                    paramIndex = 0;
                }
            }
            else
            {
                --paramIndex;
                if (paramIndex < 0)
                {
                    paramIndex = DB_Char.m_Params.Length - 1;
                }
            }
    
            // パラメータを適用
            ApplyCharaID(paramIndex);
        }

        /// <summary>
        /// DBインデックスを反映して表示を切り替える
        /// </summary>
        private void ApplyCharaID(int paramIndex)
        {
            // Takes a DB row index, not a character ID. It sets the ID and the field text, then
            // rebuilds the weapon list for that character's class and selects its first entry.
            DatabaseManager DB_Mng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

            // 値の反映
            m_CharaID = DB_Mng.CharaListDB.m_Params[paramIndex].m_CharaID;
            m_CharaIDText.text = m_CharaID.ToString();

            // 対応武器リストの作成
            if (DB_Mng.CharaListDB.IsExistParam(m_CharaID) == true)
            {
                CharacterListDB_Param charaData = DB_Mng.CharaListDB.GetParam(m_CharaID);
                m_WeaponIDs.Clear();
                for (int i = 0; i < DB_Mng.WeaponListDB.m_Params.Length; ++i)
                {
                    if (DB_Mng.WeaponListDB.m_Params[i].m_ClassType == charaData.m_Class)
                    {
                        m_WeaponIDs.Add(DB_Mng.WeaponListDB.m_Params[i].m_ID);
                    }
                }

                // 先頭へ
                ApplyWeaponID(0);
            }
        }


        private void ToggleWeaponIndex(bool isRight)
        {
            // 現在のIndex取得
            int paramIndex = -1;
            // Looks up the current weapon in the class list; a hand-typed weapon ID that is not in
            // the list leaves the selection unchanged.
            for (int i = 0; i < m_WeaponIDs.Count; ++i)
            {
                if (m_WeaponIDs[i] == m_WeaponID)
                {
                    paramIndex = i;
                    break;
                }
            }

            if (paramIndex == -1)
                return;

            // 切り替え
            if (isRight == true)
            {
                // Wraps like the character list: with 3 weapons, going right from index 2 gives 0.
                ++paramIndex;
                if (paramIndex >= m_WeaponIDs.Count)
                {
                    paramIndex = 0;
                }
            }
            else
            {
                --paramIndex;
                if (paramIndex < 0)
                {
                    paramIndex = m_WeaponIDs.Count - 1;
                }
            }
            
            // パラメータを適用
            ApplyWeaponID(paramIndex);
        }

        private void ApplyWeaponID(int paramIndex)
        {            
            // paramIndex must be a valid index into m_WeaponIDs; callers pass 0 right after
            // rebuilding the list, or an index they have kept in range.
            m_WeaponID = m_WeaponIDs[paramIndex];
            m_WeaponIDText.text = m_WeaponID.ToString();
        }
        #endregion

        #region Chara UI Callbacks
        /// <summary>
        /// 「適用」ボタン押下時コールバック
        /// </summary>
        public void OnDecideApplyCharaButton()
        {
            // Accepted only in Main, so a reload cannot start while another is running.
            if (m_Step != eStep.Main)
                return;

            // An unknown character ID is logged, and the current character stays loaded.
            if (CharacterListDB_Ext.IsExistParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB, m_CharaID) == false)
            { 
                Debug.LogFormat("CharaID:{0} is not exist.",m_CharaID);
                return;
            }

            if (WeaponListDB_Ext.IsExistParam( SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB, m_WeaponID) == false)
            {
                // A weapon ID missing from the DB falls back to the first weapon for the
                // character's class.
                m_WeaponID = m_WeaponIDs[0];
                m_WeaponIDText.text = m_WeaponID.ToString();
            }

            // 元キャラ開放
            m_Step = eStep.Destroy_0;
        }

        /// <summary>
        /// キャラID InputField コールバック
        /// </summary>
        public void OnValueChangedChara()
        {
            // The value parsed into width becomes the character ID; text that does not parse
            // leaves all state unchanged.
            int width = 0;
            if (int.TryParse(m_CharaIDText.text, out width) == true)
            {
                DatabaseManager DB_Mng = SingletonMonoBehaviour<GameSystem>.Inst.DbMng;

                // パラメータ反映
                m_CharaID = width;
                // Writing the parsed number back normalises the field; for example "007" becomes
                // "7".
                m_CharaIDText.text = m_CharaID.ToString();

                // 対応武器リストの作成
                if (DB_Mng.CharaListDB.IsExistParam(m_CharaID) == true)
                {
                    // Same weapon-list rebuild as ApplyCharaID; an ID not in the DB keeps the
                    // previous list and weapon.
                    CharacterListDB_Param charaData = DB_Mng.CharaListDB.GetParam(m_CharaID);
                    m_WeaponIDs.Clear();
                    for (int i = 0; i < DB_Mng.WeaponListDB.m_Params.Length; ++i)
                    {
                        if (DB_Mng.WeaponListDB.m_Params[i].m_ClassType == charaData.m_Class)
                        {
                            m_WeaponIDs.Add(DB_Mng.WeaponListDB.m_Params[i].m_ID);
                        }
                    }

                    // 先頭へ
                    ApplyWeaponID(0);
                }
            }
        }

        public void OnDecideChara_L()
        {
            if (m_Step != eStep.Main)
            {
                return;
            }

            ToggleCharaIndex(false);
        }

        public void OnDecideChara_R()
        {
            if (m_Step != eStep.Main)
                return;

            ToggleCharaIndex(true);
        }
        #endregion

        #region Weapon UI Callbacks

        /// <summary>
        /// 武器ID InputField コールバック
        /// </summary>
        public void OnValueChangedWeapon()
        {
            int width = 0;
            // The parsed weapon ID is taken as is, even when it is not in the class list;
            // OnDecideApplyCharaButton replaces an ID missing from the DB with the first class
            // weapon.
            if (int.TryParse(m_WeaponIDText.text, out width) == true)
            {
                // パラメータ反映
                m_WeaponID = width;
                m_WeaponIDText.text = m_WeaponID.ToString();
            }
        }

        /// <summary>
        /// 武器左ボタン押下コールバック
        /// </summary>
        public void OnDecideWeapon_L()
        {
            if (m_Step != eStep.Main)
                return;

            ToggleWeaponIndex(false);
        }
        /// <summary>
        /// 武器右ボタン押下コールバック
        /// </summary>
        public void OnDecideWeapon_R()
        {
            if (m_Step != eStep.Main)
                return;

            ToggleWeaponIndex(true);
        }
        #endregion

        #region Anim Index
        /// <summary>
        /// アニメーションインデックス切り替え
        /// </summary>
        /// <param name="isRight"></param>
        private void ToggleAnimIndex(bool isRight)
        {
            // Needs a loaded character with animation and resource data; otherwise nothing
            // changes.
            if (m_CharaHndl == null)
                return;
            if (m_CharaHndl.CharaAnim == null)
                return;
            if (m_CharaHndl.CharaResource == null)
                return;

            // アニメーションリスト
            if (isRight == true)
            {
                // Wraps over AnimKeyForViewer: with 10 keys, going right from 9 gives 0, and going
                // left from 0 gives 9.
                ++m_AnimIndex;
                if (m_AnimIndex >= m_CharaHndl.CharaResource.AnimKeyForViewer.Length)
                {
                    m_AnimIndex = 0;
                }
            }
            else
            {
                --m_AnimIndex;
                if (m_AnimIndex < 0)
                {
                    m_AnimIndex = m_CharaHndl.CharaResource.AnimKeyForViewer.Length - 1;
                }
            }

            // アニメーション及び顔をへんこう
            ApplyAnim();
        }

        /// <summary>
        /// m_AnimIndexを反映してキャラを再生をする
        /// </summary>
        private void ApplyAnim(bool isPlay = true)
        {
            // Shows the key at m_AnimIndex. When isPlay is true it loops that key, sets the facing
            // from the key's suffix and decides blinking.
            if (m_CharaHndl == null)
                return;
            if (m_CharaHndl.CharaAnim == null)
                return;
            if (m_CharaHndl.CharaResource == null)
                return;

            // アニメーションの適用
            m_AnimKeyText.text = m_CharaHndl.CharaResource.AnimKeyForViewer[m_AnimIndex];
            m_AnimKey = m_AnimKeyText.text;
            // Every call in this class uses the default true.
            if (isPlay == true)
            {
                // 現在のアニメーションを止めて
                m_CharaHndl.CharaAnim.PlayAnim(m_AnimKey, WrapMode.Loop);

                // FARかNEARかを切り替え
                string angerID = m_AnimKey.Split('_')[ m_AnimKey.Split('_').Length - 1];
                // The text after the last underscore picks the direction: "room_walk_R" gives "R"
                // and direction R, while "room_walk_L" or "idle", which has no underscore, gives
                // direction L.
                if( angerID == "R" )
                {
                    m_CharaHndl.CharaAnim.ChangeDir(CharacterDefine.eDir.R, false);
                }
                else
                {
                    m_CharaHndl.CharaAnim.ChangeDir(CharacterDefine.eDir.L, false);
                }


                // 目パチが動くか
                bool isBlink = false;
                // With forced facial on, blinking and the facial are left as ApplyFacial set them.
                if (m_IsForceFacial == false)
                {
                    // 目パチアニメーションかどうか
                    for (int i = 0; i < BLINK_ANIM_KEY_LIST.Length; ++i)
                    {
                        // Needs an exact match in BLINK_ANIM_KEY_LIST, so a key that is not
                        // listed, such as "abnormal", turns blinking off.
                        if (BLINK_ANIM_KEY_LIST[i] == m_AnimKey)
                        {
                            isBlink = true;
                            break;
                        }
                    }
                    m_CharaHndl.CharaAnim.SetBlink(isBlink);

                    if (isBlink == false)
                    {
                        // Only the "abnormal" key sets a facial, chosen from
                        // FACIAL_ID_ABNORMAL_BATTLE by the current direction; other non-blinking
                        // keys leave the current facial in place.
                        if (m_AnimKey == "abnormal")
                        {
                            m_CharaHndl.CharaAnim.SetFacial(CharacterDefine.FACIAL_ID_ABNORMAL_BATTLE[(int)m_CharaHndl.CharaAnim.Dir]);
                        }
                    }
                }

                Debug.LogFormat("Play:{0}, isBlink:{1}", m_AnimKey, isBlink);
            }
        }

        public void OnDecideAnim_L()
        {
            if (m_Step != eStep.Main)
                return;

            ToggleAnimIndex(false);
        }
        public void OnDecideAnim_R()
        {
            if (m_Step != eStep.Main)
                return;

            ToggleAnimIndex(true);
        }
        #endregion

        #region Facial Index
        /// <summary>
        /// 顔インデックスの切り替え
        /// </summary>
        /// <param name="isRight"></param>
        private void ToggleFacialIndex(bool isRight)
        {
            // Needs a loaded character, and it changes nothing unless forced facial is on.
            if (m_CharaHndl == null)
                return;
            if (m_CharaHndl.CharaAnim == null)
                return;
            if (m_CharaHndl.CharaResource == null)
                return;

            // 目パチ固定状態以外の場合は更新しない
            if (m_IsForceFacial == false)
                return;

            // 顔リストインデックス
            if (isRight == true)
            {
                // Facial IDs wrap within 0 to 99: going right from 99 gives 0, and going left from
                // 0 gives 99.
                ++m_FacialIndex;

                if (m_FacialIndex >= 100 )
                {
                    m_FacialIndex = 0;
                }
            }
            else
            {
                --m_FacialIndex;

                if (m_FacialIndex < 0 )
                {
                    m_FacialIndex = 99;
                }
            }

            // 顔の再設定
            ApplyFacial();
        }

        /// <summary>
        /// 顔IDを適用させる
        /// ※目パチは停止する
        /// </summary>
        private void ApplyFacial()
        {
            // Acts only with a loaded character and forced facial on. It writes the index to the
            // label, sets that facial and stops blinking so the face stays fixed.
            if (m_CharaHndl == null)
                return;
            if (m_CharaHndl.CharaAnim == null)
                return;
            if (m_CharaHndl.CharaResource == null)
                return;

            // 目パチ固定状態以外の場合は更新しない
            if (m_IsForceFacial == false)
                return;

            // 顔IDの適用
            m_FacialIDText.text = m_FacialIndex.ToString();

            // 顔の適用
            m_CharaHndl.CharaAnim.SetFacial(m_FacialIndex);

            // 目パチを無効にする
            m_CharaHndl.CharaAnim.SetBlink(false);
        }

        public void OnDecideFacial_L()
        {
            if (m_Step != eStep.Main)
                return;

            ToggleFacialIndex(false);
        }
        public void OnDecideFacial_R()
        {
            if (m_Step != eStep.Main)
                return;

            ToggleFacialIndex(true);
        }
        #endregion

        /// <summary>
        /// 目パチを動かすかどうか
        /// </summary>
        /// <param name="value"></param>
        public void OnToggleForceFacial(bool value)
        {
            // Reads the toggle's isOn rather than the value argument.
            m_IsForceFacial = m_ToggleForceFacial.isOn;

            if (m_CharaHndl != null && m_CharaHndl.CharaAnim != null && m_CharaHndl.CharaResource != null)
            {
            }

            // Turning forced facial on applies the stored facial index; turning it off replays the
            // current animation so blinking and facing follow the key again.
            if (m_IsForceFacial == true)
            {
                ApplyFacial();
            }
            else
            {
                ApplyAnim();
            }
        }

        /// <summary>
        /// アニメーション詳細を更新する
        /// </summary>
        private void UpdateAnimInfo()
        {
            // Builds the info text on each LateUpdate in Main. It shows the frame and seconds of
            // the playing key, zeros when no character is loaded, then the DB data for the
            // selected IDs, which may differ from the loaded character until Apply is pressed.
            StringBuilder sb = new StringBuilder();

            // 現在のフレームと秒数
            int frame = 0;
            float sec = 0.0f;
            float maxSec = 0.0f;
            if (m_CharaHndl != null && m_CharaHndl.CharaAnim != null && m_CharaHndl.CharaResource != null)
            {
                frame = m_CharaHndl.CharaAnim.GetPlayingFrame(m_AnimKey);
                sec = m_CharaHndl.CharaAnim.GetPlayingSec(m_AnimKey);
                maxSec = m_CharaHndl.CharaAnim.GetMaxSec(m_AnimKey);
            }

            sb.Append("Frame : "); sb.Append(frame); sb.Append("\n");
            // Seconds use four decimals; for example 0.5 is shown as "0.5000".
            sb.Append("Sec : "); sb.Append(sec.ToString("f4")); sb.Append("/"); sb.Append(maxSec.ToString("f4")); sb.Append("\n");
            
            // キャラ名
            
            if (SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.IsExistParam(m_CharaID) == true)
            {
                // キャラデータ
                CharacterListDB_Param charaData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.CharaListDB.GetParam(m_CharaID);
                sb.Append("CharaResourceID:"); sb.Append(charaData.m_ResourceID); sb.Append("\n");
                // The class is printed as its eClassType enum name.
                sb.Append("Class:"); sb.Append((eClassType)charaData.m_Class); sb.Append("\n");
                sb.Append(charaData.m_Name); sb.Append("\n");
            }
            if (SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.IsExistParam(m_WeaponID) == true)
            {
                // 武器データ
                WeaponListDB_Param weaponData = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.WeaponListDB.GetParam(m_WeaponID);
                sb.Append("WeaponResourceID:"); sb.Append(weaponData.m_ResourceID_L); sb.Append(","); sb.Append(weaponData.m_ResourceID_R); sb.Append("\n");
                sb.Append(weaponData.m_WeaponName); sb.Append("\n");
            }

            // 内容を表示
            SetAnimInfoText(sb.ToString());
        }

        /// <summary>
        /// テキストボックスの文字を設定
        /// </summary>
        /// <param name="txt"></param>
        private void SetAnimInfoText(string txt)
        {
            m_AnimInfoText.text = txt;
        }

        /// <summary>
        /// 武器のレンダリング状態
        /// </summary>
        /// <param name="value"></param>
        public void OnToggleWeapon(bool value)
        {
            // The flag is stored so a character prepared later starts with the same weapon
            // visibility; without a character only the flag changes.
            m_IsWeaponRender = m_ToggleWeapon.isOn;

            if (m_CharaHndl != null)
            {
                m_CharaHndl.SetEnableRenderWeapon(m_IsWeaponRender);
            }
        }

        /// <summary>
        /// BG表示状態
        /// </summary>
        /// <param name="value"></param>
        public void OnToggleBG(bool value)
        {
            // Uses the toggle's isOn rather than the value argument.
            m_BG.SetActive(m_ToggleBG.isOn);
        }

        /// <summary>
        /// ズーム変更
        /// </summary>
        /// <param name="value"></param>
        public void OnChangedZoom(float value)
        {
            // Linear mapping: with the defaults 0.5 and 1.3, a value of 0.5 gives 0.5 + 0.8 × 0.5
            // = 0.9.
            m_Camera.orthographicSize = m_CameraSizeMin + (m_CameraSizeMax - m_CameraSizeMin) * value;
        }

        /// <summary>
        /// タイトルに戻る
        /// </summary>
        public void OnDecideTitleButton()
        {
            // Ignored outside Main, so the scene is not left partway through a reload.
            if (m_Step != eStep.Main)
                return;

            APIUtility.ReturnTitle();
        }        
    }
}
