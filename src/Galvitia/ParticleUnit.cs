using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Galvitia
{
    /// <summary>
    /// パーティクルの単位
    /// </summary>
    [Serializable]
    public class ParticleUnit
    {
        /// <summary>
        /// パーティクルの種類のパラメータを分けたので結合
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        [Serializable]
        public struct ParticleTypeParam
        {
            /// <summary>
            /// Every member has its own storage. Read only the member that matches
            /// m_particleType.
            /// </summary>
            public Billboard m_billboard;
            public Point m_point;
            public Line m_line;
            public PolyLine m_polyLine;
            public Confetti m_confetti;
            public Ribbon m_ribbon;

            /// <summary>
            /// Quad dimensions for the billboard kind. Only meaningful while m_particleType selects
            /// it.
            /// </summary>
            [Serializable]
            public struct Billboard
            {
                public float m_width;  // なびきに対応するときは長さの情報をなんとかする必要がある
                public float m_height;
            }

            [Serializable]
            public struct Point
            {
                public float m_size;
            }

            [Serializable]
            public struct Line
            {
                /// <summary>
                /// Joint and history counts are kept beside m_pPos rather than taken from its
                /// length, so they must be updated together with the array.
                /// </summary>
                public short m_jointNum;
                public short m_HistoryPointNum;
                public float m_width;  // なびきとか
                public float m_width2;  // なびきとか

                /// <summary>
                /// Index 0 holds the newest point, and older points follow in order.
                /// </summary>
                public Vector3[] m_pPos;  // 可変　こちらが最新
            }

            [Serializable]
            public struct PolyLine
            {
                /// <summary>
                /// Same count pairing as Line. Width runs from m_topWidth at the newest end to
                /// m_endWidth at the oldest end.
                /// </summary>
                public short m_jointNum;
                public short m_HistoryPointNum;
                public float m_topWidth;  // なびきとか
                public float m_endWidth;  // なびきとか

                /// <summary>
                /// Index 0 holds the newest point, as in Line.
                /// </summary>
                public Vector3[] m_pPos;  // 可変　こちらが最新
            }

            [Serializable]
            public struct Confetti
            {
                public float m_width;
                public float m_height;
            }

            [Serializable]
            public struct Ribbon
            {
                /// <summary>
                /// Counts describe both m_pPos and m_pVelocity, so the two arrays are expected to
                /// stay the same length.
                /// </summary>
                public short m_jointNum;
                public short m_HistoryPointNum;
                public float m_topWidth;  // なびきとか
                public float m_endWidth;  // なびきとか

                /// <summary>
                /// Newest point first. m_pVelocity holds one entry per position at the same index.
                /// </summary>
                public Vector3[] m_pPos;  // 可変　こちらが最新
                public Vector3[] m_pVelocity;  // 可変
            }
        }

        [Serializable]
        public struct AccelerationComponent
        {
            public float m_acceleration;
            public float m_dragForce;
        }

        [Serializable]
        public struct RotationComponent
        {
            /// <summary>
            /// Rotation state is integrated by velocity, acceleration and drag. m_rotAnchorOffset
            /// moves the pivot away from the particle position.
            /// </summary>
            public Vector3 m_rot;
            public Vector3 m_rotAnchorOffset;
            public Vector3 m_rotVelocity;
            public Vector3 m_rotAcceleration;
            public float m_rotDragForce;
        }

        [Serializable]
        public struct UVAnimationComponent
        {
            /// <summary>
            /// Current frame block of the UV animation. m_switchSecWork accumulates time until it
            /// reaches m_switchSec, then the block advances.
            /// </summary>
            public int m_nowBlock;
            public float m_switchSec;
            public float m_switchSecWork;
        }

        [Serializable]
        public struct ColorCurveComponent
        {
            public RangeValueColor m_pColorCurve;
        }

        [Serializable]
        public struct TailComponent
        {
            /// <summary>
            /// Newest tail point first, matching the history arrays above.
            /// </summary>
            public Vector3[] m_pTailPos;  // 可変　こちらが最新
            public Vector3 m_TopPos;  // 頭の位置
            /// <summary>
            /// When a head is drawn separately, its share of the texture must be left outside this
            /// rectangle.
            /// </summary>
            public Rect m_tailUVRect;  // テイルUV 頭側作るならその分を取っておく
            public float m_width;  // ビルボード以外の時に影響してくる
        }

        [Serializable]
        public struct BlinkComponent
        {
            public float m_blinkRate;
            public float m_blinkSpeed;
        }

        [Serializable]
        public struct PathMoveComponent
        {
            /// <summary>
            /// Offsets along a path only. Position and velocity on the path still come from the
            /// particle itself.
            /// </summary>
            public Vector3[] m_offsetPos;
        }

        /// <summary>
        /// パーティクルの種類のパラメータ
        /// </summary>
        public ParticleTypeParam m_particleTypeParam;

        /// <summary>
        /// パーティクルの種類
        /// </summary>
        public eParticleType m_particleType;

        /// <summary>
        /// 生まれた場所
        /// </summary>
        public Vector3 m_birthPos;

        /// <summary>
        /// 座標　ローカル座標
        /// </summary>
        public Vector3 m_pos;

        /// <summary>
        /// オフセット座標
        /// パーティクルの挙動に応じて使い方が変わるパラメータ
        /// </summary>
        public Vector3 m_offset;

        /// <summary>
        /// スケール
        /// </summary>
        public float m_scale;

        /// <summary>
        /// 寿命のスケール最大値
        /// 波打つエフェクトに元を使う
        /// </summary>
        public float m_lifeScaleMax;

        /// <summary>
        /// 加速度コンポーネント
        /// </summary>
        public AccelerationComponent m_AccelerationComponent;

        /// <summary>
        /// 回転コンポーネント
        /// </summary>
        public RotationComponent m_RotationComponent;

        /// <summary>
        /// UVアニメーションコンポーネント
        /// </summary>
        public UVAnimationComponent m_UVAnimationComponent;

        /// <summary>
        /// 色カーブコンポーネント
        /// </summary>
        public ColorCurveComponent m_ColorCurveComponent;

        /// <summary>
        /// 尻尾コンポーネント
        /// </summary>
        public TailComponent m_TailComponent;

        /// <summary>
        /// 点滅コンポーネント
        /// </summary>
        public BlinkComponent m_BlinkComponent;

        /// <summary>
        /// パスを追加
        /// ただし経路のオフセットだけ　そのパス上はパーティクルのもつ位置と速度で決まる
        /// 回転とかはない
        /// </summary>
        public PathMoveComponent m_PathMoveComponent;

        /// <summary>
        /// 速度
        /// </summary>
        public Vector3 m_velocity;

        /// <summary>
        /// 重力加速度
        /// 100ならBGなどに影響を与える
        /// 同じ系統の方向エミッタも使う感じで
        /// </summary>
        public Vector3 m_gravityForce;

        /// <summary>
        /// UV
        /// </summary>
        public Rect m_uvRect;

        /// <summary>
        /// 色
        /// </summary>
        public Color m_color;

        /// <summary>
        /// 寿命
        /// </summary>
        public eParticleLifeSpanType m_lifeSpanType;

        /// <summary>
        /// 寿命比　生まれてから何割生きたか　　寿命は長さ
        /// </summary>
        public float m_lifeSpanRate;

        /// <summary>
        /// 寿命がフェードアルファに占める割合 lifeSpanRateがこれより大きい間をフェードアウトに使用する
        /// </summary>
        public float m_lifeSpanFadeAlphaRate;

        /// <summary>
        /// 寿命の引数
        /// </summary>
        public float[] m_lifeSpanParam = new float[2];

        /// <summary>
        /// 生存数
        /// aliveCount0でみんななくなる
        /// </summary>
        public int m_aliveCount;

        /// <summary>
        /// 初期化フラグ
        /// </summary>
        public bool m_initializedFlg;

        /// <summary>
        /// 活性フラグ
        /// </summary>
        public bool m_activeFlg;

        /// <summary>
        /// ダーティフラグ
        /// </summary>
        public bool m_isDirty;

        /// <summary>
        /// 座標がエミッタン中心か　ワールド座標か
        /// </summary>
        public bool m_isLocal;

        /// <summary>
        /// ビルボード用の数珠つなぎ
        /// </summary>
        public int m_Index;
    }
}
