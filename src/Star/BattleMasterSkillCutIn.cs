/*
 * Plays the master skill cut-in: an animated model whose character and orb illustrations are
 * swapped for the master's sprites, with a voice line and a sound effect. Prepare starts loading
 * the asset bundle and both sprites, and Update polls them in Prepare_Wait. Once loading finishes,
 * Update builds the hidden model, sets its layer and sorting order, swaps the textures and unloads
 * the bundle. Play shows the model and runs the animation in Play_Wait until its normalized time
 * reaches 1, then hides the model and returns to None. ShowChara and HideChara show the character
 * outside playback, and Update advances the fade at the end of each frame.
 */
using Galvitia;
using UnityEngine;

namespace Star
{
    public class BattleMasterSkillCutIn : MonoBehaviour
    {
        private const string LAYER_MASK = "UI";

        private const string PLAY_KEY = "Take 001";

        private const string RESOURCE_PATH = "battle/masterskillcutin/masterskillcutin.muast";

        private const string OBJ_MODEL_PATH = "MasterSkillCutIn";
        private const string OBJ_ANIM_PATH = "GalvitiaAC_MasterSkillCutIn@Take 001";
        private readonly string[] OBJ_ORB_ILLUSTS = { "orb", "orb2" };
        private const string OBJ_CHARA_ILLUST = "chara";

        /// <summary>
        /// One loader serves the whole component. Update ticks it every frame, and the prepare step
        /// unloads everything it loaded once the model has been instantiated.
        /// </summary>
        private ABResourceLoader m_Loader = new ABResourceLoader(-1);
        private ABResourceObjectHandler m_LoadingHndl;
        private SpriteHandler m_MasterIllustSpriteHndl;     // マスターのイラストスプライトハンドル
        private SpriteHandler m_MasterOrbSpriteHndl;     // マスターオーブのガワイラストスプライトハンドル
        /// <summary>
        /// Kept from Prepare so that Play_Wait can look up the orb's voice cue names.
        /// </summary>
        private int m_MasterOrbID = -1;
        
        /// <summary>
        /// Set only after the model has been built. Play returns early until it is set, and Prepare
        /// returns early once it is set.
        /// </summary>
        private bool m_IsDonePrepare;

        // 演出で使うものも1インスタンス分だけは最初から纏めて読む
        [SerializeField]
        private GalvitiaAnimCtrl m_GalvitiaAnimCtrl;
        private Transform m_BaseTransform;
        private MsbHandler m_MsbHndl;
        private GameObject m_BodyObj;

        /// <summary>
        /// Indexes the orb's cue name list in Play_Wait, so it has to be within that list's length.
        /// </summary>
        private int m_MasterSkillIndex;     // 演出で再生するスキルのインデックス
        private bool m_IsRequestedVoice;    // ボイスをリクエストしたか

        private State m_State = State.None;

        // ======================================================

        private int m_SortingOrder;

        // ==============================================

        // キャラクター表示
        private float m_StartAlpha;
        private float m_EndAlpha;
        private float m_FadeTime;
        private float m_FadeTimer;
        private bool m_IsUpdateMeshColor;

        /// <summary>
        /// Sets the alpha to startAlpha at once and arms a per-frame fade toward endAlpha over sec
        /// seconds. With sec at zero or below no fade is armed, which keeps UpdateCharaFade from
        /// dividing by zero, so only startAlpha is applied.
        /// </summary>
        public void FadeChara(float startAlpha, float endAlpha, float sec)
        {
            m_StartAlpha = startAlpha;
            m_EndAlpha = endAlpha;
            m_FadeTime = sec;
            m_FadeTimer = 0.0f;

            SetCharaAlpha(m_StartAlpha);

            if (m_FadeTime <= 0.0f)
            {
                // 一気に色を変更する
                m_IsUpdateMeshColor = false;
            }
            else
            {
                m_IsUpdateMeshColor = true;
            }
        }

        private void UpdateCharaFade()
        {
            if (m_IsUpdateMeshColor == false)
            {
                // 更新の必要なし
                return;
            }

            // The timer advances by frame time. For a fade from 0 to 1 over 0.1 seconds, 0.05
            // seconds in gives a ratio of 0.5 and an alpha of 0.5.
            m_FadeTimer += Time.deltaTime;

            // フェッチ時間
            float fetchSec = m_FadeTimer / m_FadeTime;
            // Clamping makes the last step land exactly on endAlpha even when the timer
            // overshoots.
            if (fetchSec > 1.0f)
            {
                fetchSec = 1.0f;
            }

            // 補間
            float a = Mathf.Lerp(m_StartAlpha, m_EndAlpha, fetchSec);

            // 描画に値をセット
            SetCharaAlpha(a);

            // フェード完了
            if (fetchSec >= 1.0f)
            {
                m_IsUpdateMeshColor = false;
            }
        }

        /// <summary>
        /// Only the object named chara is faded, and the orb illustrations keep their alpha. Before
        /// the model is built this does nothing.
        /// </summary>
        private void SetCharaAlpha(float a)
        {
            if (m_MsbHndl != null)
            {
                MsbObjectHandler kirinukiMohHndl = m_MsbHndl.GetMsbObjectHandlerByName(OBJ_CHARA_ILLUST);
                if (kirinukiMohHndl != null)
                {
                    // Color is a struct, so the alpha is changed on a local copy and the whole
                    // color is stored back.
                    Color color = kirinukiMohHndl.GetWork().m_MeshColor;
                    color.a = a;
                    kirinukiMohHndl.GetWork().m_MeshColor = color;
                }
            }
        }
        
        // ===============================================

        private enum State
        {
            /// <summary>
            /// None is both the initial state and the state after playback ends. Prepare_Error has
            /// no case in Update, so the component stays there once it enters it.
            /// </summary>
            None = -1,

            Prepare_Wait,   // 準備待ち
            Prepare_Error,  // 準備エラー
            Wait,           // モデル表示待機中

            Play_Wait,      // モデル表示中
        }

        // ======================================================

        // ---------------------------------------
        // Unity Functions
        // ---------------------------------------

        private void OnDestroy()
        {
            // Routes Unity's destruction through Destroy so that the sprite handles are released.
            this.Destroy();
        }

        private void Update()
        {
            if (m_Loader != null)
            {
                m_Loader.Update();
            }

            switch (m_State)
            {
                case State.Prepare_Wait:
                    {
                        // A loading error moves to Prepare_Error. An unfinished load, or a sprite
                        // that is not yet available, leaves the state unchanged so the check
                        // repeats next frame.
                        if (m_LoadingHndl != null)
                        {
                            if (m_LoadingHndl.IsError() == true)
                            {
                                this.SetState(State.Prepare_Error);
                                break;
                            }

                            if (m_LoadingHndl.IsDone() == false)
                            {
                                break;
                            }
                        }

                        if (m_MasterIllustSpriteHndl != null && !m_MasterIllustSpriteHndl.IsAvailable()) { break; }
                        if (m_MasterOrbSpriteHndl != null && !m_MasterOrbSpriteHndl.IsAvailable()) { break; }

                        // ここまで来たらリソースは読み終えている

                        // Model
                        GameObject prefab = m_LoadingHndl.FindObj(OBJ_MODEL_PATH) as GameObject;
                        GameObject clipPrefab = m_LoadingHndl.FindObj(OBJ_ANIM_PATH) as GameObject;

                        // プレファブ複製
                        m_BodyObj = Instantiate(prefab,
                            Vector3.zero,
                            Quaternion.Euler(0.0f, 180.0f, 0.0f),
                            this.transform);

                        // base位置探索
                        string basePath = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(prefab.name, false);
                        // The child carrying the Animation and MsbHandler is found by a path
                        // derived from the prefab's name.
                        m_BaseTransform = m_BodyObj.transform.Find(basePath);

                        // カリングをAlwaysにしないと表示されない問題への対応
                        Animation anim = m_BaseTransform.gameObject.GetComponent<Animation>();
                        anim.cullingType = AnimationCullingType.AlwaysAnimate;

                        m_MsbHndl = m_BaseTransform.gameObject.GetComponent<MsbHandler>();

                        // アニメ情報セットアップ
                        GalvitiaAnimClipHolder galvitiaAnimClipHolder = clipPrefab.GetComponentInChildren<GalvitiaAnimClipHolder>();
                        // Clips are registered between Open and Close on the serialized
                        // controller, which Play, Pause and UpdateAnimation later drive.
                        m_GalvitiaAnimCtrl.Open();
                        m_GalvitiaAnimCtrl.AddClip(m_MsbHndl, galvitiaAnimClipHolder);
                        m_GalvitiaAnimCtrl.Close();

                        // Every object under the model goes to the UI layer, and each emitter gets
                        // that layer too. Emitters and cached renderers also get the sorting order
                        // passed to Prepare, so the cut-in draws in UI at that order.
                        int layer = UnityEngine.LayerMask.NameToLayer(LAYER_MASK);
                        this.SetLayerRecursively(m_BodyObj, layer);

                        int particleNum = m_MsbHndl.GetParticleEmitterNum();
                        for (int i = 0; i < particleNum; ++i)
                        {
                            GalvitiaParticleEmitter galvitiaParticleEmitter = m_MsbHndl.GetParticleEmitter(i);
                            if (galvitiaParticleEmitter != null)
                            {
                                galvitiaParticleEmitter.SetLayer(layer);
                                galvitiaParticleEmitter.SetSortingOrder(m_SortingOrder);
                            }
                        }

                        // SortingOrderはRendererに個別に設定する
                        Renderer[] rendererCaches = m_MsbHndl.GetRendererCache();
                        for (int i = 0; i < rendererCaches.Length; ++i)
                        {
                            if (rendererCaches[i] != null)
                            {
                                rendererCaches[i].sortingOrder = m_SortingOrder;
                            }
                        }

                        // Hidden right after setup; Play and ShowChara activate it.
                        m_BodyObj.SetActive(false);

                        // 全体イラスト
                        MsbObjectHandler mohHndl = m_MsbHndl.GetMsbObjectHandlerByName(OBJ_CHARA_ILLUST);
                        if (mohHndl != null)
                        {
                            Renderer rendererIllust = mohHndl.GetRenderer();
                            if (rendererIllust != null && rendererIllust.material != null)
                            {
                                // イラストをマスターIDのイラストに差し替え
                                GalvitiaShaderUtility.SetTexture(rendererIllust.material, m_MasterIllustSpriteHndl.Obj.texture);
                            }
                        }

                        // マスターオーブ.キラキライラスト
                        for (int i = 0; i < OBJ_ORB_ILLUSTS.Length; i++)
                        {
                            mohHndl = m_MsbHndl.GetMsbObjectHandlerByName(OBJ_ORB_ILLUSTS[i]);
                            if (mohHndl != null)
                            {
                                Renderer rendererIllust = mohHndl.GetRenderer();
                                if (rendererIllust != null && rendererIllust.material != null)
                                {
                                    // イラストをスプライト差し替え
                                    GalvitiaShaderUtility.SetTexture(rendererIllust.material, m_MasterOrbSpriteHndl.Obj.texture);
                                }
                            }
                        }

                        // リソースは破棄
                        if (m_LoadingHndl != null)
                        {
                            // The bundle is unloaded only after the model has been instantiated
                            // and the sprite textures assigned.
                            m_Loader.UnloadAll(false);
                            m_LoadingHndl = null;
                        }

                        m_IsDonePrepare = true;
                        this.SetState(State.Wait);
                    }
                    break;

                case State.Wait:
                    {
                        // 何もしない
                    }
                    break;

                case State.Play_Wait:
                    {
                        // ボイスをリクエストしていなければ
                        if (m_IsRequestedVoice == false)
                        {
                            // オーブのキュー名でボイスをリクエスト

                            // オーブ
                            MasterOrbListDB_Param param = GameSystem.Inst.DbMng.MasterOrbListDB.GetParam(m_MasterOrbID);

                            GameSystem.Inst.VoiceCtrl.Request(eSoundCueSheetDB.Voice_Original_000, param.m_CueNames[m_MasterSkillIndex]);
                            m_IsRequestedVoice = true;
                        }

                        // With ClampForever the normalized time holds at the clip end, so
                        // IsPlaying turning false marks that the clip has finished.
                        if (this.IsPlaying())
                        {
                            // まだ再生中
                            break;
                        }

                        // 再生終了したので非表示にする
                        m_BodyObj.SetActive(false);
                        // Rewinding to time 0 and pausing leaves the animation on its first frame
                        // for the next Play or ShowChara.
                        m_GalvitiaAnimCtrl.UpdateAnimation(0.0f);
                        m_GalvitiaAnimCtrl.Pause();

                        this.SetState(State.None);
                    }
                    break;
            }
            
            UpdateCharaFade();
        }

        // ---------------------------------------
        // Public Functions
        // ---------------------------------------

        // 準備
        public void Prepare(int masterOrbID,int sortingOrder)
        {
            // After a completed preparation, further calls are ignored until Destroy clears the
            // done flag.
            if (m_IsDonePrepare)
            {
                return;
            }

            // 値をストアするだけ
            m_MasterOrbID = masterOrbID;
            m_SortingOrder = sortingOrder;

            // リソース読み込み
            m_LoadingHndl = m_Loader.Load(RESOURCE_PATH);

            // マスターIDのスプライトを読み込む
            m_MasterIllustSpriteHndl = GameSystem.Inst.SpriteMng.LoadAsyncMasterIllust();

            // マスターオーブIDのオーブ絵スプライトを読み込む
            m_MasterOrbSpriteHndl = GameSystem.Inst.SpriteMng.LoadAsyncMasterOrb(masterOrbID);


            this.SetState(State.Prepare_Wait);
        }

        // 準備.完了
        public bool IsCompletePrepare()
        {
            return m_IsDonePrepare;
        }

        // 準備.エラー
        public bool IsPrepareError()
        {
            return m_State == State.Prepare_Error;
        }

        // 再生
        public void Play(int masterSkillIndex)
        {
            // Play is ignored until preparation has finished, because it needs the built model and
            // MsbHandler.
            if (m_IsDonePrepare == false)
            {
                return;
            }

            m_MasterSkillIndex = masterSkillIndex;

            // ボイスはリクエストしていない
            m_IsRequestedVoice = false;

            m_BodyObj.transform.localPosZ(0.0f);
            m_BodyObj.SetActive(true);
            m_MsbHndl.SetDefaultVisibility();

            // Every emitter is killed before the animation restarts, so particles from an earlier
            // run do not remain.
            int particleNum = m_MsbHndl.GetParticleEmitterNum();
            for (int i = 0; i < particleNum; ++i)
            {
                GalvitiaParticleEmitter galvitiaParticleEmitter = m_MsbHndl.GetParticleEmitter(i);
                galvitiaParticleEmitter.Kill();
            }

            // Playback starts at time 0 and clamps at the end instead of looping, which IsPlaying
            // depends on.
            m_GalvitiaAnimCtrl.Play(PLAY_KEY, 0.0f, WrapMode.ClampForever);

            // 再生音
            GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.BTL_MASTERSKILL_CUTIN);

            this.SetState(State.Play_Wait);
        }

        // 再生が完了しているか
        public bool IsCompletePlay()
        {
            // Also true before the first Play, because None is the initial state.
            return (m_State == State.None);
        }

        // キャラ表示
        public void ShowChara()
        {
            // Shows the model paused at its current frame and fades the chara illustration from 0
            // to 1 over 0.1 seconds, without changing the state. It needs a finished Prepare,
            // since it uses the built model.
            m_BodyObj.transform.localPosZ(0.0f);
            m_BodyObj.SetActive(true);
            m_MsbHndl.SetDefaultVisibility();

            m_GalvitiaAnimCtrl.Pause();

            FadeChara(0f, 1.0f, 0.1f);
        }

        public void HideChara()
        {
            // Hides the model and pauses the animation without touching the state, so a running
            // Play_Wait still ends when the clip time reaches 1.
            m_BodyObj.SetActive(false);
            m_GalvitiaAnimCtrl.Pause();
        }

        // ---------------------------------------

        // 破棄
        public void Destroy()
        {
            // Clears the done flag, drops the model references, and unloads both sprite handles
            // while GameSystem still exists. The loader and the state are left as they are.
            m_IsDonePrepare = false;

            m_BaseTransform = null;

            m_MsbHndl = null;
            m_BodyObj = null;

            if (GameSystem.Inst != null)
            {
                GameSystem.Inst.SpriteMng.Unload(m_MasterIllustSpriteHndl);
                GameSystem.Inst.SpriteMng.Unload(m_MasterOrbSpriteHndl);
            }

            m_MasterIllustSpriteHndl = null;
            m_MasterOrbSpriteHndl = null;
        }

        // ---------------------------------------

        // ステートを変更.変更時の処理は全部これ
        private void SetState(State iState)
        {
            m_State = iState;
        }

        // オブジェクト階層下の全てのオブジェクトのレイヤーを再帰で指定レイヤーに設定する
        private void SetLayerRecursively(GameObject self, int layer)
        {
            // Transform enumerates its direct children, and the recursion repeats that at each
            // level, so every descendant at any depth gets the layer.
            self.layer = layer;

            foreach (Transform child in self.transform)
            {
                this.SetLayerRecursively(child.gameObject, layer);
            }
        }

        private bool IsPlaying()
        {
            // m_NormalizedPlayTime reaches 1 at the clip end, and any value below 1 counts as
            // still playing.
            bool ret = (m_GalvitiaAnimCtrl.m_NormalizedPlayTime < 1.0f);
            return ret;
        }
    }
}
