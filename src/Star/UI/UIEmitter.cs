/*
 * While active, spawns one UIParticle under this object each time the accumulated frame time
 * passes the interval, gives it the next sprite in turn plus the shared size and X/Y motion
 * settings, and starts it. Play and Stop only switch the state that Update reads, so stopping
 * keeps the accumulated wait and particles already spawned keep moving.
 */
using System;
using UnityEngine;

namespace Star.UI
{
    /// <summary>
    /// 一定間隔でパーティクルを生成して飛ばす演出.
    /// </summary>
    public class UIEmitter : MonoBehaviour 
    {
        public enum eState
        {
            Error,
            NotActive,
            Active,
        }

        [Serializable]
        public class UIEmitterChildActionInformation
        {
            [SerializeField]
            public float m_Move;
            [SerializeField]
            public iTween.LoopType m_MoveLoopType;
            [SerializeField]
            public iTween.EaseType m_MoveEaseType = iTween.EaseType.linear;
        }

        [SerializeField]
        private bool m_AutoStart;
        [SerializeField, Tooltip("パーティクルの元リソース.現状順番に割り当てる.")]
        private Sprite[] m_ParticleBaseSprites;
        [SerializeField, Tooltip("パーティクルの元Prefab.")]
        private UIParticle m_ParticleBasePrefab;

        [SerializeField]
        private float m_InstantiateIntervalTime = 1.0f;

        private float m_WaitTime;
        /// <summary>
        /// Next entry of m_ParticleBaseSprites; wraps to 0 after the last one, so with three
        /// sprites the order is 0, 1, 2, 0.
        /// </summary>
        private int m_CreateSpriteIndex;
        /// <summary>
        /// Error and NotActive are handled alike by Update: nothing spawns.
        /// </summary>
        private eState m_State = eState.NotActive;

        [SerializeField]
        private UIParticle.ImageAxisDefaultSizeInformationValue m_ImageAxisDefaultSizeInformationValue;
        [SerializeField]
        private float m_ChildActionTime;
        [SerializeField]
        private UIEmitterChildActionInformation m_ChildActionX;
        [SerializeField]
        private UIEmitterChildActionInformation m_ChildActionY;


        private void Start()
        {
            if (m_AutoStart)
            {
                Play();
            }
        }

        public void Play()
        {
            m_State = eState.Active;
        }

        public void Stop()
        {
            m_State = eState.NotActive;
        }

        private void Update()
        {
            switch (m_State)
            {
                case eState.Error:
                case eState.NotActive:
                    break;
                case eState.Active:
                    m_WaitTime += Time.deltaTime;

                    // Strictly greater: with a 1.0 interval and 0.4-second frames the sum reaches
                    // 1.2 on the third frame, a particle spawns, the wait is set to zero and the
                    // extra 0.2 is dropped, so at most one particle spawns per frame.
                    if (m_InstantiateIntervalTime < m_WaitTime)
                    {
                        m_WaitTime -= m_WaitTime;

                        UIParticle createParticle = GameObject.Instantiate(m_ParticleBasePrefab);

                        RectTransform createParticleRectTrans = createParticle.GetComponent<RectTransform>();

                        // Reset after parenting so each particle starts at this emitter's origin
                        // at unit scale, whatever its world transform.
                        createParticleRectTrans.SetParent(this.transform);
                        createParticleRectTrans.localScale = Vector3.one;
                        createParticleRectTrans.localPosition = Vector3.zero;

                        // デフォルトサイズ調整.
                        UIParticle.ImageAxisDefaultSizeInformation imageAxisDefaultSizeInformation = new UIParticle.ImageAxisDefaultSizeInformation();
                        imageAxisDefaultSizeInformation.m_ParentRectTransform = this.GetComponent<RectTransform>();
                        // Needs at least one sprite; the index is advanced here and wrapped after
                        // Play below.
                        imageAxisDefaultSizeInformation.m_Sprite = m_ParticleBaseSprites[m_CreateSpriteIndex++];
                        // The same value object goes to every particle, so changing it through one
                        // particle changes it for all.
                        imageAxisDefaultSizeInformation.m_Value = m_ImageAxisDefaultSizeInformationValue;
                        createParticle.SetImageDefaultSizeInformation(imageAxisDefaultSizeInformation);

                        createParticle.SetActionTime(m_ChildActionTime);
                        createParticle.SetMoveX(m_ChildActionX.m_Move);
                        createParticle.SetMoveY(m_ChildActionY.m_Move);

                        createParticle.SetMoveEaseTypeX(m_ChildActionX.m_MoveEaseType);
                        createParticle.SetMoveEaseTypeY(m_ChildActionY.m_MoveEaseType);

                        createParticle.SetMoveLoopTypeX(m_ChildActionX.m_MoveLoopType);
                        createParticle.SetMoveLoopTypeY(m_ChildActionY.m_MoveLoopType);

                        createParticle.Play();

                        if (m_ParticleBaseSprites.Length <= m_CreateSpriteIndex)
                        {
                            m_CreateSpriteIndex = 0;
                        }
                    }
                    break;
            }
        }
    }
}
