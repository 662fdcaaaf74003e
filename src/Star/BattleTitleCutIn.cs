/*
 * Plays one of three quest title cut-in effects (start, clear or failed) and turns its own camera
 * on only while the effect runs. Play records the type and queues the Play step. The next Update
 * spawns the effect under this object with that type's offset and scale on the Graphic2D layer.
 * Play_Wait then watches the effect until it stops, turns both cameras off and returns the effect
 * to the cache. IsCompletePlay reports whether the step is back at None.
 */
using UnityEngine;


namespace Star
{
    public class BattleTitleCutIn : MonoBehaviour
    {
        public enum eType
        {
            Start,
            Clear,
            Failed,
            Num,

        }  
        private eType m_Type = eType.Start;

        private EffectHandler m_EffectHndl = null;

        /// <summary>
        /// EFFECT_IDS, m_Scales and m_Offsets are indexed by (int)m_Type, so their entries follow
        /// the eType order Start, Clear, Failed; Num has no entry.
        /// </summary>
        private readonly string[] EFFECT_IDS =
        {
            "ef_btl_quest_start",
            "ef_btl_quest_clear",
            "ef_btl_quest_failed"
        };

        [SerializeField]
        private float[] m_Scales = new float[3]{ 2.5f, 2.8f, 2.8f };

        [SerializeField]
        private Vector3[] m_Offsets = new Vector3[3] { new Vector3(0f, 0.5f, 0f), new Vector3(0f, 0.1f, 0f), new Vector3(0f, 0.1f, 0f) };

        [SerializeField]
        private Camera m_Camera = null;

        [SerializeField]
        private AdjustOrthographicCamera m_AdjustOrthographicCamera = null;

        private const string LAYER_MASK = "Graphic2D";

        /// <summary>
        /// Both cameras begin disabled, so nothing renders until an effect has actually spawned.
        /// </summary>
        void Start()
        {
            m_Camera.enabled = false;
            m_AdjustOrthographicCamera.enabled = false;
        }

        private enum eStep
        {
            None = -1,

            Play,
            Play_Wait,
        }

        private eStep m_Step = eStep.None;

        void Update()
        {
            switch (m_Step)
            {
                case eStep.Play:
                    // If spawning fails, the step drops straight to None, so IsCompletePlay
                    // becomes true without anything shown.
                    m_EffectHndl = GameSystem.Inst.EffectMng.PlayUnManaged(EFFECT_IDS[(int)m_Type], m_Offsets[(int)m_Type], Quaternion.Euler(0f, 180f, 0f), this.gameObject.transform, true, WrapMode.ClampForever, 0);
                    if (m_EffectHndl != null)
                    {
                        m_Camera.enabled = true;
                        m_AdjustOrthographicCamera.enabled = true;

                        int layer = LayerMask.NameToLayer(LAYER_MASK);
                        m_EffectHndl.SetLayer(layer, true);

                        m_EffectHndl.SetScale(m_Scales[(int)m_Type]);

                        SetStep(eStep.Play_Wait);
                    }
                    else
                    {
                        SetStep(eStep.None);
                    }
                    break;
                case eStep.Play_Wait:
                    {
                        // A handle that is gone or has stopped playing ends the cut-in.
                        if (m_EffectHndl != null && m_EffectHndl.IsPlaying())
                        {
                            //playing.
                        }
                        else
                        {
                            m_Camera.enabled = false;
                            m_AdjustOrthographicCamera.enabled = false;

                            Destroy();

                            SetStep(eStep.None);
                        }
                    }
                    break;
            }
        }

        public void Play(eType type)
        {
            m_Type = type;

            m_Camera.enabled = false;

            SetStep(eStep.Play);
        }

        /// <summary>
        /// This is also true before Play is ever called, since m_Step starts at None.
        /// </summary>
        public bool IsCompletePlay()
        {
            return m_Step == eStep.None;
        }

        /// <summary>
        /// Returns the effect to the cache and clears the handle, so a second call does nothing.
        /// </summary>
        public void Destroy()
        {
            if (m_EffectHndl != null)
            {
                GameSystem.Inst.EffectMng.DestroyToCache(m_EffectHndl); m_EffectHndl = null;
            }
        }

        private void SetStep(eStep step)
        {
            m_Step = step;
        }
    }
}
