/*
 * Controls the orthographic battle camera. Awake saves the camera's clip planes and position and
 * sizes the view from the screen against a serialized base resolution and pixels-per-unit.
 * ZoomStart or ToDefault capture the current position and size as the start and switch to Zoom
 * mode; Update then eases both toward the target each frame until the duration has passed, and
 * returns to Default mode. SetZoom jumps straight to a preset, ResetDefault restores the saved
 * state at once, and Shake runs an iTween position shake. Zoom and shake presets are found by
 * casting their enum to an index into the serialized arrays.
 */
using UnityEngine;
using Galvitia;

namespace Star
{
    public class BattleCamera : MonoBehaviour
    {
        /// <summary>
        /// Each value is used as an index into m_ZoomParams, so the inspector array must follow
        /// this order. Num equals the number of values before it.
        /// </summary>
        public enum eZoomType
        {
            // バトル
            ToPlayer,                   // プレイヤーキャラクタ
            ToEnemy,                    // 敵キャラクタ
            ToPlayerOnUniqueSkillResult,// プレイヤーキャラクタ (エフェクト結果発動時)
            ToEnemyOnUniqueSkillResult, // 敵キャラクタ(エフェクト結果発動時)
            ToPlayerOnBattleEnd,        // プレイヤーキャラクタ(バトル終了時)
            ToEnemyOnBattleEnd,         // 敵キャラクタ(バトル終了時)

            // マルチ限定
            ToPlayerOnStun,             // スタン状態のプレイヤーキャラクタ
            ToEnemyOnStun,              // スタン状態の敵キャラクタ

            // クエスト開始演出
            QuestStart,

            // Waveカット用
            WaveOut,

            Num
        }

        /// <summary>
        /// Indexes m_ShakeParams in the same way, so that array must follow this order too.
        /// </summary>
        public enum eShakeType
        {
            LastBlow,   //●止め攻撃時
            Hit_Regist, //●耐性当たり時
            Hit_Default,//●通常当たり時
            Hit_Weak,   //●弱点当たり時
            Stun,       //●スタン時
        }

        /// <summary>
        /// Zoom preset holding a world position, an orthographic size and the duration in seconds
        /// used by ZoomStart; SetZoom uses only the position and size.
        /// </summary>
        [System.Serializable]
        public class ZoomParam
        {
            public Vector3 m_TargetPos;
            public float m_TargetOrthographicSize;
            public float m_TargetTime;
        }

        /// <summary>
        /// Shake preset: x and y of m_Shake are the shake amounts, z is the iTween time, and
        /// m_EaseType sets the easing.
        /// </summary>
        [System.Serializable]
        public class ShakeParam
        {
            public Vector3 m_Shake;
            public iTween.EaseType m_EaseType;
        }

        public enum eMode
        {
            Default,
            Zoom,
        }

        [SerializeField] private Transform m_Transform = null;
        [SerializeField] private PostProcessRenderer m_PostProcess = null;

        [SerializeField] private ZoomParam[] m_ZoomParams = null;
        [SerializeField] private ShakeParam[] m_ShakeParams = null;

        [SerializeField] private float m_BaseWidth = 1920f;
        [SerializeField] private float m_BaseHeight = 1080f;
        [SerializeField] private float m_BasePixelPerUnit = 100f;
        [SerializeField] private float m_ZoomToDefaultTime = 1f;

        private Camera m_Camera = null;

        private float m_DefaultNear = 0f;
        private float m_DefaultFar = 0f;
        private float m_DefaultOrthographicSize = 0f;

        private eMode m_Mode;

        private Vector3 m_DefaultPos = Vector3.zero;
        private Vector3 m_StartPos = Vector3.zero;
        private Vector3 m_TargetPos = Vector3.zero;

        private float m_StartOrthographicSize = 0f;
        private float m_TargetOrthographicSize = 0f;

        private float m_TargetTime = 0f;
        private float m_t = 0f;

        /// <summary>
        /// Set by ToDefault so that the end of that zoom clears m_IsZoomed. Zooms that end while
        /// this is false leave m_IsZoomed true.
        /// </summary>
        private bool m_IsToDefault = false;

        private bool m_IsZoomed = false;

        public bool IsMoving
        {
            get { return m_Mode != eMode.Default; }
        }

        public bool IsZoomed
        {
            get { return m_IsZoomed; }
        }

        void Awake()
        {
            // The Camera must be on the same GameObject. The clip planes and position saved here
            // are what ResetDefault and ToDefault return to.
            m_Camera = GetComponent<Camera>();

            m_DefaultNear = m_Camera.nearClipPlane;
            m_DefaultFar = m_Camera.farClipPlane;
            m_DefaultPos = m_Transform.position;

            ApplyDefaultOrthographic();
        }

        void Update()
        {
            switch(m_Mode)
            {
                case eMode.Zoom:
                {
                    m_t += Time.deltaTime;

                    // A zero duration forces t to 1, so the zoom ends on its first frame. Because
                    // t is inverted, value reaches 1 only once m_t has reached m_TargetTime. The
                    // value only decides when the zoom ends; position and size follow the easing
                    // curve.
                    float t = m_TargetTime == 0.0f ? 1.0f : m_t / m_TargetTime;
                    if (t > 1.0f)
                    {
                        t = 1.0f;
                    }

                    // t を逆補間する
                    t = 1.0f - t;

                    // t が進むと値が 1 に近づく
                    float value = 1.0f - Mathf.Pow(t, 1.5f);

                    Vector3 pos = new Vector3(easing(m_t, m_StartPos.x, m_TargetPos.x - m_StartPos.x, m_TargetTime)
						, easing(m_t, m_StartPos.y, m_TargetPos.y - m_StartPos.y, m_TargetTime)
						, easing(m_t, m_StartPos.z, m_TargetPos.z - m_StartPos.z, m_TargetTime));

                    float orthographicSize = easing(m_t, m_StartOrthographicSize, m_TargetOrthographicSize - m_StartOrthographicSize, m_TargetTime);

                    m_Transform.position = pos;
                    m_Camera.orthographicSize = orthographicSize;

                    bool end = value >= 1.0f;

                    if (end)
                    {
                        m_Mode = eMode.Default;

                        if (m_IsToDefault)
                        {
                            m_IsToDefault = false;

                            m_IsZoomed = false;
                        }
                    }
                    break;
                }
            }
        }

        //Ease OutExpo
        private float easing( float currentTime,  float startValue,  float changeValue,  float duration)
        {
            // Ease-out exponential, covering 1 - 2^(-10 * currentTime / duration) of changeValue.
            // Halfway through that is 1 - 1/32, about 97%; at currentTime equal to duration it is
            // 1 - 2^-10, about 99.9%.
            return changeValue * (-1.0f * (float)System.Math.Pow( 2.0, -10.0f * currentTime / duration) + 1.0f) + startValue;
        }

        /// <summary>
        /// ポーズする
        /// </summary>
        public void Pause()
        {
            // キャラクターがいた箇所が崩れないように黒にしておく
            m_Camera.clearFlags = CameraClearFlags.SolidColor;
        }

        /// <summary>
        /// ポーズを解除する
        /// </summary>
        public void Resume()
        {
            // Resuming restores no saved zoom; it resets the camera to its defaults and ends any
            // zoom.
            ResetDefault();
        }

        /// <summary>
        /// 標準状態にする
        /// </summary>
        public void ResetDefault()
        {
            // Zoom state is cleared so Update stops easing. The size is recomputed from the
            // current screen, rotation is zeroed, and the position and clip planes return to the
            // values saved in Awake.
            m_Mode = eMode.Default;
            m_IsToDefault = false;
            m_IsZoomed = false;

            ApplyDefaultOrthographic();

            m_Transform.position = m_DefaultPos;
            m_Transform.rotation = Quaternion.Euler(0f, 0f, 0f);

            m_Camera.nearClipPlane = m_DefaultNear;
            m_Camera.farClipPlane = m_DefaultFar;
            m_Camera.clearFlags = CameraClearFlags.SolidColor;
        }

        /// <summary>
        /// ズームを設定する
        /// </summary>
        public void SetZoom(eZoomType zoomType)
        {
            // An index outside m_ZoomParams is ignored. The change is immediate, and the mode and
            // IsZoomed are left as they were.
            int index = (int)zoomType;
            if(index >= 0 && index < m_ZoomParams.Length)
            {
                ZoomParam param = m_ZoomParams[index];

                m_Transform.position = param.m_TargetPos;
                m_Camera.orthographicSize = param.m_TargetOrthographicSize;
            }
        }

        /// <summary>
        /// ズームして標準状態にする
        /// </summary>
        public void ToDefault(float zoomTime = 0f)
        {
            m_IsToDefault = true;

            // The default size is recomputed so that any screen change since Awake is taken into
            // account. A zoomTime of zero selects m_ZoomToDefaultTime.
            m_DefaultOrthographicSize = CalcDefaultOrthographic();

            ZoomStart(m_DefaultPos, m_DefaultOrthographicSize, zoomTime == 0.0f ? m_ZoomToDefaultTime : zoomTime);
        }

        /// <summary>
        /// ズーム開始する
        /// </summary>
        public void ZoomStart(eZoomType zoomType)
        {
            int index = (int)zoomType;
            // Out-of-range values do nothing; otherwise the preset's own time becomes the zoom
            // duration.
            if(index >= 0 && index < m_ZoomParams.Length)
            {
                ZoomParam param = m_ZoomParams[index];

                Vector3 targetPos = param.m_TargetPos;
                float targetOrthographicSize = param.m_TargetOrthographicSize;

                ZoomStart(targetPos, targetOrthographicSize, param.m_TargetTime);
            }
        }

        /// <summary>
        /// ズーム開始する
        /// </summary>
        private void ZoomStart(Vector3 targetPos, float targeOrthographicSize, float time)
        {
            m_TargetPos = targetPos;
            m_TargetOrthographicSize = targeOrthographicSize;
            m_TargetTime = time;
            m_t = 0f;

            m_Mode = eMode.Zoom;

            m_IsZoomed = true;

            // The start is taken from where the camera is now, so a zoom started during another
            // one continues from the current position and size.
            m_StartPos = m_Transform.position;
            m_StartOrthographicSize = m_Camera.orthographicSize;
        }

        /// <summary>
        /// 標準状態の正射影を適用する
        /// </summary>
        private void ApplyDefaultOrthographic()
        {
            m_DefaultOrthographicSize = CalcDefaultOrthographic();
            m_Camera.orthographicSize = m_DefaultOrthographicSize;
        }

        /// <summary>
        /// 標準状態の正射影を計算する
        /// </summary>
        private float CalcDefaultOrthographic()
        {
            // Half the screen height in world units, scaled to fit the base resolution. With the
            // default 1920x1080 at 100 units and a wider 2436x1125 screen, the height rule
            // applies: 5.625 * 1080/1125 = 5.4. On a narrower 1024x768 screen, the width rule
            // keeps the base width visible: 3.84 * 1920/1024 = 7.2.
            float result = Screen.height / 2f / m_BasePixelPerUnit;
            float aspect = m_BaseHeight / m_BaseWidth;
            float currentAspect = (float)Screen.height / (float)Screen.width;

            if (aspect > currentAspect)
            {
                float scale = m_BaseHeight / Screen.height;
                result *= scale;
            }
            else
            {
                float scale = m_BaseWidth / Screen.width;
                result *= scale;
            }

            return result;
        }

        public void Shake(eShakeType shakeType)
        {
            int index = (int)shakeType;
            // Out-of-range shake types are ignored. Any iTween on the camera is stopped first so
            // shakes do not stack, and the shake starts with no delay.
            if( index >= 0 && index < m_ShakeParams.Length)
            {
                //振動させる.
                iTween.Stop(gameObject);
                iTween.ShakePosition(gameObject,
                    iTween.Hash("x", m_ShakeParams[index].m_Shake.x, "y", m_ShakeParams[index].m_Shake.y, "time", m_ShakeParams[index].m_Shake.z,
                    "delay", 0.0f, "easetype", m_ShakeParams[index].m_EaseType));
            }
        }

        /// <summary>
        /// ポストプロセスの有効状態を切り替える。
        /// </summary>
        public void SetEnablePostProcess(bool flg)
        {
            // Without a PostProcessRenderer the setter does nothing and IsEnablePostProcess
            // reports false.
            if( m_PostProcess != null )
            {
                m_PostProcess.enabled = flg;
            }
        }

        /// <summary>
        /// ポストプロセスが有効かどうか
        /// </summary>
        public bool IsEnablePostProcess()
        {
            if (m_PostProcess != null)
            {
                return m_PostProcess.enabled;
            }

            return false;
        }
    };
}
