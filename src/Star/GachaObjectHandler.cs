/*
 * Drives one gacha presentation model. Setup finds the model child under this object, registers
 * animation clips on a GalvitiaAnimCtrl that it adds to the model, and subscribes to the model's
 * animation events. After that, Play, Pause and IsPlaying map eAnimType values to the clip keys in
 * ANIM_KEYS. SetMagicCircle turns on the magic-circle children of one class and turns off those of
 * the other classes. Fade and Update together interpolate the alpha of every mesh except the
 * background mesh, while a FadeOut animation event starts a white screen fade through the game's
 * fade manager; Destroy detaches the camera before it drops the handler references.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// ガチャオブジェクト.
    /// </summary>
    public class GachaObjectHandler : MonoBehaviour
    {
        /// <summary>
        /// 星の数(3は魂レアリティのみ).
        /// </summary>
        public const int LV_NUM = 3;

        /// <summary>
        /// ガチャ演出ムービーに使う背景メッシュの名前.
        /// </summary>
        private const string BG_OBJ_NAME = "gacha_com_bg_rgb";

        /// <summary>
        /// 魔法陣のオブジェクトパス.
        /// </summary>
        private static readonly string[,] MAGIC_CIRCLE_PATHS =
        {
            {
                "loc_gacha_lv1_item_Fighter",
                "loc_gacha_lv2_item_Fighter",
                "loc_gacha_lv3_item_Fighter",
            },
            {
                "loc_gacha_lv1_item_Magician",
                "loc_gacha_lv2_item_Magician",
                "loc_gacha_lv3_item_Magician",
            },
            {
                "loc_gacha_lv1_item_Priest",
                "loc_gacha_lv2_item_Priest",
                "loc_gacha_lv3_item_Priest",
            },
            {
                "loc_gacha_lv1_item_Knight",
                "loc_gacha_lv2_item_Knight",
                "loc_gacha_lv3_item_Knight",
            },
            {
                "loc_gacha_lv1_item_Alchemist",
                "loc_gacha_lv2_item_Alchemist",
                "loc_gacha_lv3_item_Alchemist",
            },
        };

        /// <summary>
        /// アニメーションタイプ使用アニメーションキー文字列.
        /// </summary>
        private static readonly string[] ANIM_KEYS =
        {
            "start",
            "branch_lv1",
            "branch_lv1_loop",
            "branch_lv2",
            "branch_lv2_loop",
            "branch_lv3",
            "branch_lv3_cutin_loop",
            "branch_lv3_loop",
        };
        /// <summary>
        /// Child transform that Setup finds from the converted resource path. It holds the
        /// Animation, MsbHandler and event notifier components, and the magic-circle lookups search
        /// beneath it.
        /// </summary>
        private UnityEngine.Transform m_BaseTransform;
        private UnityEngine.Animation m_Anim;
        /// <summary>
        /// Created by Setup with AddComponent on the model object; Play, Pause, IsPlaying and the
        /// time queries all go through it.
        /// </summary>
        private GalvitiaAnimCtrl m_GalvitiaAnimCtrl;
        private GalvitiaAnimEventNotifier m_GalvitiaAnimEvNotify;
        /// <summary>
        /// The model's MsbHandler, which supplies the mesh handlers, particle emitters and camera
        /// handler used by the color, particle and camera methods.
        /// </summary>
        private MsbHandler m_MsbHndl;
        /// <summary>
        /// Fade state that Fade writes and UpdateFade reads each frame: the alpha range, the
        /// duration in seconds and the seconds elapsed so far.
        /// </summary>
        private float m_StartAlpha;
        private float m_EndAlpha;
        private float m_FadeTime;
        private float m_FadeTimer;
        /// <summary>
        /// Fade sets this only when the duration is positive; a zero or negative duration, or a
        /// call to ResetMeshColor, leaves it false.
        /// </summary>
        private bool m_IsUpdateMeshColor;

        // アニメイベント値.
        public enum eAnimEvent : int
        {
            /// <summary>
            /// 画面を暗転させ戻す.
            /// </summary>
            FadeOut = 1,
        }

        /// <summary>
        /// アニメーションタイプ.
        /// </summary>
        public enum eAnimType : int
        {
            /// <summary>
            /// 通常開始.
            /// </summary>
            Start = 0,

            /// <summary>
            /// ★1報酬表示.
            /// </summary>
            Branch_lv1,

            /// <summary>
            /// ★1報酬表示ループ.
            /// </summary>
            Branch_lv1_loop,

            /// <summary>
            /// ★2報酬表示.
            /// </summary>
            Branch_lv2,

            /// <summary>
            /// ★2報酬表示ループ.
            /// </summary>
            Branch_lv2_loop,

            /// <summary>
            /// ★3報酬表示(強制演出なし・魂).
            /// </summary>
            Branch_lv3,

            /// <summary>
            /// ★3報酬表示(演出ありの終了ループ).
            /// </summary>
            Branch_lv3_cutIn_loop,

            /// <summary>
            /// ★3報酬表示ループ.
            /// </summary>
            Branch_lv3_loop,
            /// <summary>
            /// Count of animation types, with value 8, equal to the length of ANIM_KEYS. Every
            /// other member's integer value indexes ANIM_KEYS, so the enum and the key array must
            /// keep the same order.
            /// </summary>
            Num,
        }

        /// <summary>
        /// Unity calls this once per frame, and it only advances an active mesh fade.
        /// </summary>
        private void Update()
        {
            UpdateFade();
        }

        /// <summary>
        /// 準備.
        /// </summary>
        /// <param name="resourceName"></param>
        /// <param name="galvitiaAnimClipHolders"></param>
        public void Setup(string resourceName, GalvitiaAnimClipHolder[] galvitiaAnimClipHolders)
        {
            // The resource name is converted to a child path (the second argument is false), and
            // the model is looked up under this object's transform.
            string path = CharacterUtility.ConvertGalvitiaFbx2PrefabObjPath(resourceName, false);
            this.m_BaseTransform = this.transform.Find(path);

            // If the model is not found, every handler field stays null, so later Play, Pause,
            // IsPlaying and camera attach and detach calls return early.
            if (this.m_BaseTransform == null)
            {
                return;
            }

            // Animation.
            this.m_Anim = this.m_BaseTransform.gameObject.GetComponent<Animation>();
            // AlwaysAnimate keeps the legacy Animation component evaluating even when its
            // renderers are offscreen.
            this.m_Anim.cullingType = AnimationCullingType.AlwaysAnimate;

            // GalvitiaAnim.
            this.m_GalvitiaAnimCtrl = this.m_BaseTransform.gameObject.AddComponent<GalvitiaAnimCtrl>();
            // The MsbHandler is fetched before the clip loop because AddClip takes it as an
            // argument.
            this.m_MsbHndl = this.m_BaseTransform.gameObject.GetComponent<MsbHandler>();

            // Clip registration is bracketed by Open and Close on the controller; an empty holder
            // array just opens and closes it.
            this.m_GalvitiaAnimCtrl.Open();

            for (int i = 0; i < galvitiaAnimClipHolders.Length; i++)
            {
                this.m_GalvitiaAnimCtrl.AddClip(this.m_MsbHndl, galvitiaAnimClipHolders[i]);
            }

            this.m_GalvitiaAnimCtrl.Close();

            // アニメイベント.
            this.m_GalvitiaAnimEvNotify = this.m_BaseTransform.gameObject.GetComponent<GalvitiaAnimEventNotifier>();

            // The event notifier is optional; without it, FadeOut events from the animation never
            // reach OnGalvitiaAnimEvent.
            if (this.m_GalvitiaAnimEvNotify != null)
            {
                this.m_GalvitiaAnimEvNotify.AddNotify(
                    new GalvitiaAnimEventNotifier.OnEvent
                (
                    this.OnGalvitiaAnimEvent
                ));
            }
        }

        /// <summary>
        /// 破棄.
        /// </summary>
        public void Destroy()
        {
            // The camera is detached first because DetachCamera needs m_MsbHndl, which is cleared
            // further down.
            this.DetachCamera();

            this.m_BaseTransform = null;
            this.m_GalvitiaAnimCtrl = null;
            // ClearNotify removes the handler that Setup registered before the notifier reference
            // is dropped.
            if (this.m_GalvitiaAnimEvNotify != null)
            {
                this.m_GalvitiaAnimEvNotify.ClearNotify();
                this.m_GalvitiaAnimEvNotify = null;
            }
            this.m_MsbHndl = null;
        }

        /// <summary>
        /// 魔法陣を選択したクラスに合わせて出現させる.
        /// </summary>
        /// <param name="classType"></param>
        public void SetMagicCircle(eClassType classType)
        {
            // クラス分ループ
            for (eClassType i = eClassType.Fighter; (int)i < MAGIC_CIRCLE_PATHS.GetLength(0); i++)
            {
                // 全★分の魔法陣パスを取得
                GameObject[] targetCircles = this.GetMagicCircleObject(i);

                // Each visited class row has all of its level circles toggled the same way, so the
                // chosen class ends up with its circles active and every other visited class with
                // its circles inactive.
                if (targetCircles != null)
                {
                    if (i == classType)
                    {
                        for (int k = 0; k < targetCircles.Length; k++)
                        {
                            // 選択したクラスは表示
                            targetCircles[k].SetActive(true);
                        }
                    }
                    else
                    {
                        for (int k = 0; k < targetCircles.Length; k++)
                        {
                            // それ以外は非表示
                            targetCircles[k].SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 魔法陣のオブジェクトを取得する.
        /// </summary>
        /// <param name="classType"></param>
        /// <returns></returns>
        private UnityEngine.GameObject[] GetMagicCircleObject(eClassType classType)
        {
            // maxLv is the column count of the path table, three, with one path per level; the row
            // is the class type's integer value.
            int maxLv = MAGIC_CIRCLE_PATHS.GetLength(1);
            UnityEngine.GameObject[] gameObjs = new UnityEngine.GameObject[maxLv];

            for (int i = 0; i < maxLv; i++)
            {
                UnityEngine.Transform findedObject = this.m_BaseTransform.Find(MAGIC_CIRCLE_PATHS[(int)classType, i]);
                // A path that is not found leaves a null slot, so the returned array always has
                // maxLv entries.
                if (findedObject != null)
                {
                    gameObjs[i] = findedObject.gameObject;
                }
            }

            return gameObjs;
        }

        /// <summary>
        /// カメラを接続する.
        /// </summary>
        /// <param name="camera"></param>
        public void AttachCamera(UnityEngine.Camera camera)
        {
            if (this.m_MsbHndl == null)
            {
                return;
            }

            // 0番目が前提
            this.m_MsbHndl.AttachCamera(0, camera);
        }

        /// <summary>
        /// カメラを切り離す.
        /// </summary>
        public void DetachCamera()
        {
            if (this.m_MsbHndl == null)
            {
                return;
            }

            this.m_MsbHndl.DetachCamera();
        }

        /// <summary>
        /// カメラをリセットする.
        /// </summary>
        public void ResetCamera()
        {
            // Only the orthographic size of camera handler 0 is restored, by copying it from the
            // handler's source data into its work data; any other camera values stay as they are.
            MsbCameraHandler handler = this.m_MsbHndl.GetMsbCameraHandler(0);
            if (handler != null)
            {
                //　カメラの状態を初期値に戻す
                handler.GetWork().m_OrthographicsSize = handler.m_Src.m_OrthographicsSize;
            }
        }

        /// <summary>
        /// 再生.
        /// </summary>
        /// <param name="animType"></param>
        /// <param name="blendSec"></param>
        public void Play(eAnimType animType, float blendSec = 0.0f)
        {
            // Play does nothing unless Setup found the MsbHandler and created the controller.
            if (this.m_MsbHndl == null)
            {
                return;
            }

            if (this.m_GalvitiaAnimCtrl == null)
            {
                return;
            }

            // タイプに合わせてループ設定する.
            WrapMode wrapMode = WrapMode.ClampForever;
            // The four loop types repeat and every other type holds on its last frame. For
            // example, Branch_lv2_loop has value 4 and plays ANIM_KEYS[4], "branch_lv2_loop", with
            // WrapMode.Loop, while Branch_lv2 uses ClampForever.
            switch (animType)
            {
                case eAnimType.Branch_lv1_loop:
                case eAnimType.Branch_lv2_loop:
                case eAnimType.Branch_lv3_cutIn_loop:
                case eAnimType.Branch_lv3_loop:
                    wrapMode = WrapMode.Loop;
                    break;
           }

            // blendSec is passed unchanged to the controller together with the chosen wrap mode.
            this.m_GalvitiaAnimCtrl.Play(ANIM_KEYS[(int)animType], blendSec, wrapMode);
        }

        /// <summary>
        /// 一時停止.
        /// </summary>
        public void Pause()
        {
            if (this.m_GalvitiaAnimCtrl == null)
            {
                return;
            }
            this.m_GalvitiaAnimCtrl.Pause();
        }

        /// <summary>
        /// 再生中かどうか.
        /// </summary>
        /// <returns></returns>
        public bool IsPlaying()
        {
            if (this.m_GalvitiaAnimCtrl == null)
            {
                return false;
            }

            WrapMode wrapMode = this.m_GalvitiaAnimCtrl.m_WrapMode;

            // A clamped clip counts as playing until its normalized time reaches 1, because
            // ClampForever holds the last frame instead of stopping. Looping and other modes use
            // the controller's play state instead. For example, a clamped clip at normalized time
            // 0.99 gives true, and at 1.0 gives false.
            switch (wrapMode)
            {
                case WrapMode.ClampForever:

                    if (this.m_GalvitiaAnimCtrl.m_NormalizedPlayTime < 1.0f)
                    {
                        return true;
                    }

                    break;
                default:

                    if (this.m_GalvitiaAnimCtrl.GetPlayState() == GalvitiaAnimCtrl.ePlayState.ePlayState_Play)
                    {
                        return true;
                    }

                    break;

            }

            return false;
        }

        /// <summary>
        /// メッシュの可視性をリセットする.
        /// </summary>
        public void ResetMeshVisibility()
        {
            // Restores the MsbHandler's default mesh visibility. This method and KillParticle use
            // m_MsbHndl directly, so they require a successful Setup.
            this.m_MsbHndl.SetDefaultVisibility();
        }

        /// <summary>
        /// パーティクルを消す.
        /// </summary>
        public void KillParticle()
        {
            // Each emitter that the MsbHandler reports is killed in index order.
            int num = this.m_MsbHndl.GetParticleEmitterNum();
            for (int i = 0; i < num; i++)
            {
                this.m_MsbHndl.GetParticleEmitter(i).Kill();
            }
        }

        /// <summary>
        /// メッシュをフェードする.
        /// </summary>
        /// <param name="startAlpha"></param>
        /// <param name="endAlpha"></param>
        /// <param name="sec"></param>
        public void Fade(float startAlpha, float endAlpha, float sec)
        {
            // All fade state is overwritten, so a new call restarts from startAlpha even while an
            // earlier fade is running. Example: Fade(0, 1, 0.5) sets alpha 0 now and reaches alpha
            // 0.5 after 0.25 seconds of Update calls.
            this.m_StartAlpha = startAlpha;
            this.m_EndAlpha = endAlpha;
            this.m_FadeTime = sec;
            this.m_FadeTimer = 0.0f;

            // The start alpha is applied at once, so a zero or negative duration acts as an
            // instant set with no animation.
            this.SetMeshAlpha(this.m_StartAlpha);

            if (this.m_FadeTime <= 0.0f)
            {
                this.m_IsUpdateMeshColor = false;
            }
            else
            {
                this.m_IsUpdateMeshColor = true;
            }
        }

        /// <summary>
        /// フェード更新.
        /// </summary>
        private void UpdateFade()
        {
            if (!this.m_IsUpdateMeshColor)
            {
                return;
            }

            // 経過.
            this.m_FadeTimer += UnityEngine.Time.deltaTime;

            // 割合.
            float t = this.m_FadeTimer / this.m_FadeTime;
            // The ratio is clamped at 1, but m_IsUpdateMeshColor is never cleared here, so the end
            // alpha keeps being applied every frame after the fade ends.
            if (t > 1.0f)
            {
                t = 1.0f;
            }

            // 色更新.
            float a = UnityEngine.Mathf.Lerp(this.m_StartAlpha, this.m_EndAlpha, t);
            // Lerp moves from the start alpha to the end alpha by t. With start 1, end 0 and a 2
            // second fade, 0.5 seconds in gives t 0.25 and alpha 0.75.
            this.SetMeshAlpha(a);
        }

        /// <summary>
        /// メッシュの色をリセットする.
        /// </summary>
        public void ResetMeshColor()
        {
            // Fade updates are stopped before the color is reset, so the next Update does not
            // overwrite the white alpha again.
            this.m_IsUpdateMeshColor = false;
            // White resets both RGB and alpha for every mesh except the background mesh.
            this.SetMeshColor(UnityEngine.Color.white);
        }

        /// <summary>
        /// 色設定.
        /// </summary>
        /// <param name="color"></param>
        private void SetMeshColor(UnityEngine.Color color)
        {
            if (this.m_MsbHndl != null)
            {
                int num = this.m_MsbHndl.GetMsbObjectHandlerNum();
                for (int i = 0; i < num; i++)
                {
                    MsbObjectHandler msb = this.m_MsbHndl.GetMsbObjectHandler(i);
                    // Meshes named BG_OBJ_NAME keep their own color; every other mesh handler gets
                    // the new color in its work data.
                    if (msb.m_Name != BG_OBJ_NAME)
                    {
                        msb.GetWork().m_MeshColor = color;
                    }
                }
            }
        }

        /// <summary>
        /// アルファ設定.
        /// </summary>
        /// <param name="a"></param>
        private void SetMeshAlpha(float a)
        {
            if (this.m_MsbHndl != null)
            {
                int num = this.m_MsbHndl.GetMsbObjectHandlerNum();
                for (int i = 0; i < num; i++)
                {
                    MsbObjectHandler msb = this.m_MsbHndl.GetMsbObjectHandler(i);
                    if (msb.m_Name != BG_OBJ_NAME)
                    {
                        // The current work color is read first so that its RGB stays and only its
                        // alpha is replaced.
                        UnityEngine.Color color = msb.GetWork().m_MeshColor;
                        // This sets the alpha directly, so each frame of a fade shows the
                        // interpolated value.
                        color.a = a;
                        msb.GetWork().m_MeshColor = color;
                    }
                }
            }
        }

        /// <summary>
        /// メージアニメイベント通知
        /// </summary>
        /// <param name="ev"></param>
        public void OnGalvitiaAnimEvent(MabHandler.MabAnimEvent ev)
        {
            // 先頭にタイプが来るように演出側で設定してもらう.
            eAnimEvent type = (eAnimEvent)ev.m_iParam[0];

            // Only FadeOut is handled; any other value in the first parameter is ignored.
            switch (type)
            {
                case eAnimEvent.FadeOut:
                    {
                        // F1にフレーム数.
                        float fadeSec = ev.m_iParam[1] * (1.0f / UnityEngine.Application.targetFrameRate);

                        // The frame count is turned into seconds with the target frame rate, so 30
                        // frames at a target of 60 fps gives 0.5 seconds. The screen fades to
                        // white with no completion callback.
                        SingletonMonoBehaviour<GameSystem>.Inst.FadeMng.FadeOut(UnityEngine.Color.white, fadeSec, null);
                    }
                    break;
            }
        }

        /// <summary>
        /// アニメーションの終了時間を取得する.
        /// </summary>
        /// <param name="animType"></param>
        /// <returns></returns>
        public float GetCurrentAnimationEndTime(eAnimType animType)
        {
            // The clip is looked up by its ANIM_KEYS name; if no handler is registered for that
            // key, the method returns 0 instead of the handler's m_AnimationTime.
            var handler = this.m_GalvitiaAnimCtrl.GetReferenceAnimHandler(ANIM_KEYS[(int)animType]);
            if (handler != null)
            {
                return handler.m_AnimationTime;
            }

            return 0.0f;
        }

        /// <summary>
        /// アニメーションの再生時間を取得する.
        /// </summary>
        /// <returns></returns>
        public float GetCurrentAnimationNowTime()
        {
            // Unlike GetCurrentAnimationEndTime, this takes no type and reads the controller's
            // play time directly, so the controller from Setup must exist.
            return m_GalvitiaAnimCtrl.m_AnimationPlayTime;
        }
    }
}
