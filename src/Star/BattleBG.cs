/*
 * Drives a battle background built from an MsbHandler. Awake registers each GalvitiaAnimCtrl with
 * the clip holder at the same list index. Play puts every renderer and particle emitter at the
 * lowest sorting order, then starts each controller on a looping clip in its own Animation layer.
 * EnableRender and DisableRender switch the GameObject on and off, restarting or pausing the
 * controllers around that switch. ChangeColor starts a tint, UpdateColor interpolates it each
 * LateUpdate, and SetColor pushes it into the mesh and emitter material work parameters while
 * keeping the last applied colour in m_CurrentColor.
 */
using UnityEngine;
using System.Collections.Generic;
using Galvitia;

namespace Star
{
    public class BattleBG : MonoBehaviour
    {
        private const string PLAY_KEY = "anim_{0}";
        /// <summary>
        /// Name of the Animation state that matches a controller, built from m_ID and the
        /// controller index; with m_ID 3 and index 1 it is "BattleBG_3@anim_1". Play indexes m_Anim
        /// by this name, so such a state must exist for every non-null controller.
        /// </summary>
        private const string PLAY_KEY_FOR_ANIM = "BattleBG_{0}@anim_{1}";

        public int m_ID;

        public Transform m_Transform;
        public Animation m_Anim;
        /// <summary>
        /// Paired by index with m_GalvitiaAnimClipHolders. The holder list must have at least as
        /// many entries as this one, because Awake reads both lists at the same index.
        /// </summary>
        public List<GalvitiaAnimCtrl> m_GalvitiaAnimCtrls;
        public List<GalvitiaAnimClipHolder> m_GalvitiaAnimClipHolders;

        public MsbHandler m_MsbHndl;

        private Color m_StartColor;
        private Color m_EndColor;
        private const float CHANGE_COLOR_DEFAULT_TIME = 0.3f;

        private float m_ColorTime;
        private float m_ColorTimer;

        private bool m_IsUpdateColor;

        private Color m_CurrentColor = Color.white;
        
        private void Awake()
        {
            // Registration needs all three references. A null controller or holder skips only its
            // own pair, and each AddClip is wrapped in Open and Close on that controller.
            if (m_MsbHndl != null && m_GalvitiaAnimCtrls != null && m_GalvitiaAnimClipHolders != null)
            {
                for (int i = 0; i < m_GalvitiaAnimCtrls.Count; i++)
                {
                    if (m_GalvitiaAnimCtrls[i] != null && m_GalvitiaAnimClipHolders[i] != null)
                    {
                        m_GalvitiaAnimCtrls[i].Open();
                        m_GalvitiaAnimCtrls[i].AddClip(m_MsbHndl, m_GalvitiaAnimClipHolders[i]);
                        m_GalvitiaAnimCtrls[i].Close();
                    }
                }
            }
        }

        private void LateUpdate()
        {
            //色の補間操作.
            UpdateColor();
        }

        public void Play()
        {
            // -32768 is the lowest value a Unity sortingOrder can hold, so the background
            // renderers and emitters are ordered behind everything else in the same sorting layer.
            int order = -32768;
            if (m_MsbHndl != null)
            {
                Renderer[] renderers = m_MsbHndl.GetRendererCache();
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].sortingOrder = order;
                }
                int num = m_MsbHndl.GetParticleEmitterNum();
                for (int i = 0; i < num; i++)
                {
                    GalvitiaParticleEmitter particle = m_MsbHndl.GetParticleEmitter(i);
                    if (particle != null)
                    {
                        particle.SetSortingOrder(order);
                    }
                }             
            }
            if (m_GalvitiaAnimCtrls != null)
            {
                for (int i = 0; i < m_GalvitiaAnimCtrls.Count; i++)
                {
                    if (m_GalvitiaAnimCtrls[i] != null)
                    {
                        // Each controller loops its own clip, and the matching Animation state is
                        // then moved to layer i + 1 so every clip sits on a separate layer. With
                        // m_ID 2, the second controller plays "anim_1" and its state
                        // "BattleBG_2@anim_1" goes to layer 2.
                        m_GalvitiaAnimCtrls[i].Play(string.Format(PLAY_KEY, i), 0, WrapMode.Loop);
                        m_Anim[string.Format(PLAY_KEY_FOR_ANIM, m_ID, i)].layer = i + 1;
						m_Anim.SyncLayer(i + 1);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any controller is in the play state. With no list, or with only
        /// null or stopped controllers, it returns false.
        /// </summary>
        public bool IsPlayingAnim()
        {
            //とりあえず１つでも動いていたら、まだ終わっていないとする.
            if (m_GalvitiaAnimCtrls != null)
            {
                for (int i = 0; i < m_GalvitiaAnimCtrls.Count; i++)
                {
                    if (m_GalvitiaAnimCtrls[i] != null && m_GalvitiaAnimCtrls[i].GetPlayState() == GalvitiaAnimCtrl.ePlayState.ePlayState_Play)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 表示の有効状態を切り替える.
        /// </summary>
        public void SetEnableRender(bool flg)
        {
            if (flg)
            {
                EnableRender();
            }
            else
            {
                DisableRender();
            }
        }

        /// <summary>
        /// 表示を有効化する.
        /// </summary>
        public void EnableRender()
        {
	        gameObject.SetActive(true);

            //アニメを始める.
            Play();
        }

        /// <summary>
        /// 表示を無効化する.
        /// </summary>
        public void DisableRender()
        {
            // Emitters are killed and controllers paused while the object is still active;
            // deactivation is the last step.
            if (m_MsbHndl != null)
            {
                //「エミッタ描画中フラグ」を「停止中」にする.
                int num = m_MsbHndl.GetParticleEmitterNum();
                for (int i = 0; i < num; i++)
                {
                    GalvitiaParticleEmitter particle = m_MsbHndl.GetParticleEmitter(i);
                    if (particle != null)
                    {
                        particle.Kill();
                    }
                }
            }

            //アニメを一時停止した状態にする.
            if (m_GalvitiaAnimCtrls != null)
            {
                for (int i = 0; i < m_GalvitiaAnimCtrls.Count; i++)
                {
                    if (m_GalvitiaAnimCtrls[i] != null)
                    {
                        m_GalvitiaAnimCtrls[i].Pause();
                    }
                }
            }

	        gameObject.SetActive(false);
        }

        /// <summary>
        /// 色を変化させる
        /// </summary>
        public void ChangeColor(Color startColor, Color endColor, float sec = CHANGE_COLOR_DEFAULT_TIME)
        {
            // The first colour is applied at once. A timed change shows startColor now, and a sec
            // of zero or less shows endColor directly and starts no interpolation. For example,
            // sec 0.3 reaches endColor after about 0.3 seconds of frame time.
            m_StartColor    = startColor;
            m_EndColor      = endColor;
            m_ColorTime     = sec;
            m_ColorTimer    = 0.0f;

            Color setColor = m_StartColor;
            if(sec <= 0.0f)setColor = m_EndColor;

            //色をセットしておく.
            SetColor(setColor);

            if( m_ColorTime <= 0.0f )    m_IsUpdateColor = false;
            else                         m_IsUpdateColor = true;
        }

        public void ChangeColorFromCurrent(Color endColor, float sec = CHANGE_COLOR_DEFAULT_TIME)
        {
            // Starting from m_CurrentColor, the last colour given to SetColor, lets a transition
            // interrupted part-way continue from the colour actually shown.
            ChangeColor(m_CurrentColor, endColor, sec);
        }

        /// <summary>
        /// 色をリセットする
        /// </summary>
        public void ResetColor()
        {
            // Stopping the transition first keeps the next LateUpdate from overwriting the white.
            m_IsUpdateColor = false;

            SetColor(Color.white);
        }

        /// <summary>
        /// 色を更新する
        /// </summary>
        private void UpdateColor()
        {
            if( m_IsUpdateColor == false )
                return;

            // Progress is elapsed time over duration, clamped to 1. With m_ColorTime 0.3 and 0.15
            // s elapsed, percent is 0.5 and the colour is halfway between start and end. The flag
            // clears only after the clamped value is applied, so the last frame lands exactly on
            // m_EndColor.
            m_ColorTimer += Time.deltaTime;
            float percent = m_ColorTimer / m_ColorTime;
            if( percent > 1.0f )
                percent = 1.0f;

            //色を補間する.
            Color setColor = Color.Lerp(m_StartColor, m_EndColor, percent);
            SetColor(setColor);

            if( percent >= 1.0f )
                m_IsUpdateColor = false;
        }

        public void SetColor(Color color)
        {
            m_CurrentColor = color;

            if (m_MsbHndl != null)
            {
                int num = m_MsbHndl.GetMsbObjectHandlerNum();
                for (int i = 0; i < num; i++)
                {
                    MsbObjectHandler mh = m_MsbHndl.GetMsbObjectHandler(i);
                    MsbObjectHandler.MsbObjectParam param = mh.GetWork();
                    if( param != null )
                    {
                        // Only red, green and blue are replaced, so each mesh keeps its own alpha.
                        // Objects whose work parameter is null are skipped.
                        param.m_MeshColor = new Color(m_CurrentColor.r, m_CurrentColor.g, m_CurrentColor.b, param.m_MeshColor.a);
                    }
                }

                // A null emitter array counts as zero emitters. Unlike the meshes, emitter
                // materials receive the full colour, alpha included, as their diffuse.
                int emitterNum = (m_MsbHndl.m_MsbParticleEmitterArray != null ? m_MsbHndl.m_MsbParticleEmitterArray.Length : 0);
                for (int i = 0; i < emitterNum; i++)
                {
                    MsbHandler.MsbParticleEmitter mh = m_MsbHndl.m_MsbParticleEmitterArray[i];
                    if(mh != null && mh.m_MsbMaterialHandler != null)
                    {
                        MsbMaterialHandler.MsbMaterialParam param = mh.m_MsbMaterialHandler.GetWork();
                        if( param != null )
                        {
                            param.m_Diffuse = color;
                        }
                    }
                }
            }
        }
    }
}
