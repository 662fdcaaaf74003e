/*
 * Builds arcs, rings and fan shapes as strips of quads in an EffectMeshBuffer, passed in with
 * SetExternalMeshBuffer or added by Setup to the same GameObject. AddBuffer returns a CircleBuffer
 * whose public fields describe an inner and an outer edge; each of its vtxNum steps places one
 * inner and one outer vertex, and neighbouring steps are joined into a quad. The caller edits the
 * fields, calls UpdatePositions, UpdateUVs or UpdateColors, and sets enabled to true. Each frame
 * Update rebuilds the dirty data of every enabled buffer, hides disabled ones, and switches this
 * component off when none is enabled.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Galvitia
{
    /// <summary>
    /// サークルバッファ
    /// 扇を描くことが可能
    /// </summary>
    public class PrimCircleBuffer : MonoBehaviour
    {
        /// <summary>
        /// One strip of vtxNum inner and outer vertex pairs; vertex 2v is the inner edge and 2v + 1
        /// the outer edge at step v. Every start and end pair of fields is interpolated linearly
        /// from the first step to the last, so start values hold at one end of the strip and end
        /// values at the other.
        /// </summary>
        [System.Serializable]
        public class CircleBuffer
        {
            internal PrimCircleBuffer parent = null;
            internal EffectMeshBuffer.MeshBuffer meshBuffer = null;

            /// <summary>
            /// 頂点の数
            /// </summary>
            internal int vtxNum = 0;

            /// <summary>
            /// Set by the Update* methods and cleared by UpdateMesh once that data is pushed to the
            /// mesh.
            /// </summary>
            internal bool isDirtyPositions = false;
            internal bool isDirtyUVs = false;
            internal bool isDirtyColors = false;

            /// <summary>
            /// 中心位置
            /// </summary>
            public Vector3 m_Position = Vector3.zero;

            /// <summary>
            /// 回転
            /// </summary>
            public Vector3 m_Rotation = Vector3.zero;

            /// <summary>
            /// 内側開始角度
            /// </summary>
            public float m_InStartAngle = 0.0f;

            /// <summary>
            /// 内側終了角度
            /// </summary>
            public float m_InEndAngle = 360.0f;

            /// <summary>
            /// 外側開始角度
            /// </summary>
            public float m_OutStartAngle = 0.0f;

            /// <summary>
            /// 外側終了角度
            /// </summary>
            public float m_OutEndAngle = 360.0f;

            /// <summary>
            /// 縮尺
            /// </summary>
            public Vector3 m_Scale = Vector3.one;

            /// <summary>
            /// 内側半径
            /// </summary>
            public float m_InR = 0.0f;

            /// <summary>
            /// 外側半径
            /// </summary>
            public float m_OutR = 100.0f;

            /// <summary>
            /// 内側高さ
            /// </summary>
            public float m_InH = 0.0f;

            /// <summary>
            /// 外側高さ
            /// </summary>
            public float m_OutH = 0.0f;

            /// <summary>
            /// 内側開始半径オフセット
            /// </summary>
            public float m_OffsetStartInR = 0;
            /// <summary>
            /// 内側終了半径オフセット
            /// </summary>
            public float m_OffsetEndInR = 0;
            /// <summary>
            /// 外側開始半径オフセット
            /// </summary>
            public float m_OffsetStartOutR = 0;
            /// <summary>
            /// 外側終了半径オフセット
            /// </summary>
            public float m_OffsetEndOutR = 0;

            /// <summary>
            /// 内側開始高さオフセット
            /// </summary>
            public float m_OffsetStartInH = 0;
            /// <summary>
            /// 内側終了高さオフセット
            /// </summary>
            public float m_OffsetEndInH = 0;
            /// <summary>
            /// 外側開始半径高さ
            /// </summary>
            public float m_OffsetStartOutH = 0;
            /// <summary>
            /// 外側終了半径高さ
            /// </summary>
            public float m_OffsetEndOutH = 0;

            /// <summary>
            /// 内側開始半径オフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetStartInR = 0;
            /// <summary>
            /// 内側終了半径オフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetEndInR = 0;
            /// <summary>
            /// 外側開始半径半径オフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetStartOutR = 0;
            /// <summary>
            /// 外側終了半径半径オフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetEndOutR = 0;

            /// <summary>
            /// 内側開始高さオフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetStartInH = 0;
            /// <summary>
            /// 内側終了高さオフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetEndInH = 0;
            /// <summary>
            /// 外側開始半径高さオフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetStartOutH = 0;
            /// <summary>
            /// 外側終了半径高さオフセットランダム加算値
            /// </summary>
            public float m_AddRandomOffsetEndOutH = 0;

            /// <summary>
            /// UV
            /// </summary>
            public Rect m_UVRect = Rect.MinMaxRect(0, 0, 1, 1);
            /// <summary>
            /// When true V runs along the strip and U goes from the inner edge (x) to the outer
            /// edge (x + width); when false U runs along the strip and V goes from inner (y) to
            /// outer (y + height).
            /// </summary>
            public bool m_UVReverse = false;

            /// <summary>
            /// 内側開始色
            /// </summary>
            public Color m_ColorStartInR = Color.white;
            /// <summary>
            /// 内側終了色
            /// </summary>
            public Color m_ColorEndInR = Color.white;
            /// <summary>
            /// 外側開始色
            /// </summary>
            public Color m_ColorStartOutR = Color.white;
            /// <summary>
            /// 外側終了色
            /// </summary>
            public Color m_ColorEndOutR = Color.white;

            /// <summary>
            /// ダーティーポジションを立てる
            /// </summary>
            public void UpdatePositions()
            {
                // Only marks the data dirty; nothing is recomputed until the next UpdateMesh.
                isDirtyPositions = true;
            }

            /// <summary>
            /// ダーティーユーブイテーブルを立てる
            /// </summary>
            public void UpdateUVs()
            {
                isDirtyUVs = true;
            }

            /// <summary>
            /// ダーティーカラーを立てる
            /// </summary>
            public void UpdateColors()
            {
                isDirtyColors = true;
            }

            private bool m_enabled = false;
            public bool enabled
            {
                get
                {
                    return m_enabled;
                }
                // Enabling turns the parent on through RenderFlg and adds the buffer to the active
                // list; disabling removes it. Positions and colors are marked dirty either way,
                // UVs are not. Setting the current value again does nothing.
                set
                {
                    if (m_enabled == value)
                    {
                        return;
                    }

                    m_enabled = value;

                    if (m_enabled)
                    {
                        // Re-enables the parent, whose UpdateMesh switches it off while no buffer
                        // is enabled, so Update runs again.
                        this.parent.RenderFlg = true;
                        this.parent.AddActiveBufferList(this);
                    }
                    else
                    {
                        this.parent.RemoveActiveBufferList(this);
                    }

                    this.parent.m_maxTriangleBufferChanged = true;

                    this.UpdatePositions();
                    this.UpdateColors();
                }
            }
        };

        /// <summary>
        /// Null until SetExternalMeshBuffer or Setup assigns one.
        /// </summary>
        EffectMeshBuffer m_EffectMeshBuffer = null;

        protected bool m_MeshBufferIsSelf = false;

        /// <summary>
        /// An untyped ArrayList, so reads cast entries back to CircleBuffer.
        /// </summary>
        protected System.Collections.ArrayList m_CircleBufferList = new System.Collections.ArrayList();
        /// <summary>
        /// 32 is only the starting capacity; the list grows past it.
        /// </summary>
        private const int MAX_ACTIVE_MESHBUFFER = 32;
        protected System.Collections.ArrayList m_activeCircleBufferList = new System.Collections.ArrayList(MAX_ACTIVE_MESHBUFFER);

        /// <summary>
        /// エフェクトメッシュバッファセット
        /// </summary>
        /// <param name="meshBuffer">エフェクトメッシュバッファ</param>
        public void SetExternalMeshBuffer(EffectMeshBuffer meshBuffer)
        {
            // Ignored once a mesh buffer is set, so an external one must be supplied before Start
            // or the first AddBuffer.
            if (m_EffectMeshBuffer == null && meshBuffer != null)
            {
                m_EffectMeshBuffer = meshBuffer;
            }
        }

        /// <summary>
        /// 外部エフェクトメッシュバッファクリア
        /// </summary>
        public void ClearExternalMeshBuffer()
        {
            // Leaves a self-created buffer alone; for an external one it removes each circle's
            // mesh part and drops the reference.
            if (m_EffectMeshBuffer != null && !m_MeshBufferIsSelf)
            {
                foreach (CircleBuffer buffer in m_CircleBufferList)
                {
                    m_EffectMeshBuffer.RemoveBuffer(buffer.meshBuffer);
                }

                m_EffectMeshBuffer = null;
            }
        }

        private void OnDestroy()
        {
            this.ClearExternalMeshBuffer();
        }

        internal void AddActiveBufferList(CircleBuffer meshBuffer)
        {
            m_activeCircleBufferList.Add(meshBuffer);
        }

        internal void RemoveActiveBufferList(CircleBuffer meshBuffer)
        {
            m_activeCircleBufferList.Remove(meshBuffer);
        }

        public bool m_maxTriangleBufferChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Maps to this MonoBehaviour's enabled flag, so turning it off stops Update and with it
        /// every rebuild.
        /// </summary>
        public bool RenderFlg
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        public bool bufferChangeFlg
        {
            get;
            set;
        }

        private void Start()
        {
            Setup();
        }

        /// <summary>
        /// Has no completion flag: it adds a buffer only while none is set and none was made
        /// before, and hooks nothing, since UpdateMesh runs from Update.
        /// </summary>
        private void Setup()
        {
            if (m_EffectMeshBuffer == null && !m_MeshBufferIsSelf)
            {
                m_EffectMeshBuffer = this.gameObject.AddComponent<EffectMeshBuffer>();

                m_EffectMeshBuffer.m_MeshTopology = EffectMeshBuffer.Topology.Quads;
                m_MeshBufferIsSelf = true;
            }
        }

        /// <summary>
        /// The mesh part gets vtxNum * 2 vertices and (vtxNum - 1) * 4 indices, so vtxNum must be
        /// at least 2 for any quad to exist. The new buffer starts disabled and fully dirty; the
        /// caller sets its fields and enables it.
        /// </summary>
        public virtual CircleBuffer AddBuffer(int vtxNum)
        {
            Setup();

            CircleBuffer circleBuffer = new CircleBuffer();

            circleBuffer.vtxNum = vtxNum;
            circleBuffer.parent = this;
            // m_enabled already starts false, so this assignment returns at once.
            circleBuffer.enabled = false;
            m_CircleBufferList.Add(circleBuffer);

            circleBuffer.UpdatePositions();
            circleBuffer.UpdateUVs();
            circleBuffer.UpdateColors();

            bufferChangeFlg = true;

            circleBuffer.meshBuffer = m_EffectMeshBuffer.AddBuffer(vtxNum * 2, (vtxNum - 1) * 4);

            for (int i = 0; i < vtxNum - 1; i++)
            {
                // Segment i joins inner i, outer i, outer i + 1 and inner i + 1. With vtxNum 3
                // there are 6 vertices and the quads are 0, 1, 3, 2 and 2, 3, 5, 4.
                circleBuffer.meshBuffer.indices[i * 4] = i * 2;
                circleBuffer.meshBuffer.indices[i * 4 + 1] = i * 2 + 1;
                circleBuffer.meshBuffer.indices[i * 4 + 2] = i * 2 + 3;
                circleBuffer.meshBuffer.indices[i * 4 + 3] = i * 2 + 2;
            }
            circleBuffer.meshBuffer.UpdateIndices();

            return circleBuffer;
        }

        /// <summary>
        /// Disables the circle first so it leaves the active list, then, if it belongs to this
        /// component, frees its mesh part and forgets it. Nothing happens when no mesh buffer is
        /// set.
        /// </summary>
        public virtual void RemoveBuffer(CircleBuffer circleBuffer)
        {
            if (m_EffectMeshBuffer == null)
            {
                return;
            }

            circleBuffer.enabled = false;

            int index = this.m_CircleBufferList.IndexOf(circleBuffer);
            if (index >= 0)
            {
                this.m_EffectMeshBuffer.RemoveBuffer(circleBuffer.meshBuffer);
                circleBuffer.meshBuffer = null;

                this.m_CircleBufferList.RemoveAt(index);
            }
        }

        /// <summary>
        /// For each enabled buffer, rewrites only the data whose flag is set, pushes it, clears the
        /// flag and counts the buffer; disabled buffers are hidden. An empty list returns before
        /// the count check at the end.
        /// </summary>
        private void UpdateMesh()
        {
            if (m_CircleBufferList.Count == 0)
            {
                return;
            }

            int validNum = 0;

            for (int index = 0; index < m_CircleBufferList.Count; index++)
            {
                CircleBuffer circleBuffer = m_CircleBufferList[index] as CircleBuffer;
                if (circleBuffer == null)
                {
                    continue;
                }

                EffectMeshBuffer.MeshBuffer meshBuffer = circleBuffer.meshBuffer;

                if (meshBuffer == null)
                {
                    continue;
                }

                if (circleBuffer.enabled)
                {
                    Quaternion q = Quaternion.Euler(circleBuffer.m_Rotation);
                    for (int v = 0; v < circleBuffer.vtxNum; v++)
                    {
                        // param runs from 0 at the first step to 1 at the last; with vtxNum 5 it
                        // takes 0, 0.25, 0.5, 0.75 and 1.
                        float param = (float)v / (float)(circleBuffer.vtxNum - 1);
                        if (circleBuffer.isDirtyPositions)
                        {
                            float inAngle = Mathf.Lerp(circleBuffer.m_InStartAngle, circleBuffer.m_InEndAngle, param);
                            float outAngle = Mathf.Lerp(circleBuffer.m_OutStartAngle, circleBuffer.m_OutEndAngle, param);
                            // Radius and height are the base value plus the interpolated start and
                            // end offset. Example: m_OutR 100, m_OffsetStartOutR 0 and
                            // m_OffsetEndOutR 20 give 110 at param 0.5.
                            float inR = Mathf.Lerp(circleBuffer.m_OffsetStartInR, circleBuffer.m_OffsetEndInR, param) + circleBuffer.m_InR;
                            float outR = Mathf.Lerp(circleBuffer.m_OffsetStartOutR, circleBuffer.m_OffsetEndOutR, param) + circleBuffer.m_OutR;
                            float inH = Mathf.Lerp(circleBuffer.m_OffsetStartInH, circleBuffer.m_OffsetEndInH, param) + circleBuffer.m_InH;
                            float outH = Mathf.Lerp(circleBuffer.m_OffsetStartOutH, circleBuffer.m_OffsetEndOutH, param) + circleBuffer.m_OutH;

                            // ポリゴンをコンパクトにするために、インとアウトで合成　偶数ならイン、奇数ならアウトとして扱う
                            float f = (float)(v % 2) * 2.0f - 1.0f;
                            // f is -1 on even steps and +1 on odd ones, so the AddRandom offsets
                            // are subtracted and added in turn, giving a zigzag edge. Example:
                            // outR 100 with both AddRandomOffset OutR values at 10 gives 90, 110,
                            // 90 on steps 0, 1, 2.
                            inR = Mathf.Lerp(circleBuffer.m_AddRandomOffsetStartInR, circleBuffer.m_AddRandomOffsetEndInR, param) * f + inR;
                            outR = Mathf.Lerp(circleBuffer.m_AddRandomOffsetStartOutR, circleBuffer.m_AddRandomOffsetEndOutR, param) * f + outR;
                            inH = Mathf.Lerp(circleBuffer.m_AddRandomOffsetStartInH, circleBuffer.m_AddRandomOffsetEndInH, param) * f + inH;
                            outH = Mathf.Lerp(circleBuffer.m_AddRandomOffsetStartOutH, circleBuffer.m_AddRandomOffsetEndOutH, param) * f + outH;

                            float resultInR = inR;
                            float resultOutR = outR;

                            float resultInH = inH;
                            float resultOutH = outH;

                            // Each angle picks an entry of the shared CircleVertexBase table,
                            // whose x and y are multiplied by the radius and m_Scale; height goes
                            // into z.
                            int inIndex = CircleVertexBase.GetIndexFromAngle(inAngle);
                            int outIndex = CircleVertexBase.GetIndexFromAngle(outAngle);

                            meshBuffer.vertices[v * 2].x = CircleVertexBase.m_Vertices[inIndex].x * resultInR * circleBuffer.m_Scale.x;
                            meshBuffer.vertices[v * 2].y = CircleVertexBase.m_Vertices[inIndex].y * resultInR * circleBuffer.m_Scale.y;
                            meshBuffer.vertices[v * 2].z = resultInH * circleBuffer.m_Scale.z;
                            meshBuffer.vertices[v * 2 + 1].x = CircleVertexBase.m_Vertices[outIndex].x * resultOutR * circleBuffer.m_Scale.x;
                            meshBuffer.vertices[v * 2 + 1].y = CircleVertexBase.m_Vertices[outIndex].y * resultOutR * circleBuffer.m_Scale.y;
                            meshBuffer.vertices[v * 2 + 1].z = resultOutH * circleBuffer.m_Scale.z;

                            // Scale is applied first, then m_Rotation as Euler degrees, then the
                            // m_Position offset.
                            meshBuffer.vertices[v * 2] = q * meshBuffer.vertices[v * 2] + circleBuffer.m_Position;
                            meshBuffer.vertices[v * 2 + 1] = q * meshBuffer.vertices[v * 2 + 1] + circleBuffer.m_Position;
                        }

                        if (circleBuffer.isDirtyUVs)
                        {
                            if (circleBuffer.m_UVReverse)
                            {
                                float v2 = circleBuffer.m_UVRect.height * param;
                                meshBuffer.UVs[v * 2].x = circleBuffer.m_UVRect.x;
                                meshBuffer.UVs[v * 2].y = circleBuffer.m_UVRect.y + v2;

                                meshBuffer.UVs[v * 2 + 1].x = circleBuffer.m_UVRect.x + circleBuffer.m_UVRect.width;
                                meshBuffer.UVs[v * 2 + 1].y = circleBuffer.m_UVRect.y + v2;
                            }
                            else
                            {
                                // Example with m_UVRect (0, 0, 1, 1) and vtxNum 3: at step 1 the
                                // inner vertex gets (0.5, 0) and the outer (0.5, 1).
                                float u = circleBuffer.m_UVRect.width * param;
                                meshBuffer.UVs[v * 2].x = circleBuffer.m_UVRect.x + u;
                                meshBuffer.UVs[v * 2].y = circleBuffer.m_UVRect.y;

                                meshBuffer.UVs[v * 2 + 1].x = circleBuffer.m_UVRect.x + u;
                                meshBuffer.UVs[v * 2 + 1].y = circleBuffer.m_UVRect.y + circleBuffer.m_UVRect.height;
                            }
                        }

                        if (circleBuffer.isDirtyColors)
                        {
                            // Each step's color blends from the start to the end color by param,
                            // separately for the inner and the outer edge.
                            meshBuffer.colors[v * 2] = Color.Lerp(circleBuffer.m_ColorStartInR, circleBuffer.m_ColorEndInR, param);
                            meshBuffer.colors[v * 2 + 1] = Color.Lerp(circleBuffer.m_ColorStartOutR, circleBuffer.m_ColorEndOutR, param);
                        }
                    }

                    // Each kind of data is pushed once after the loop and its flag cleared, so
                    // unchanged data is not resent.
                    if (circleBuffer.isDirtyPositions)
                    {
                        meshBuffer.UpdateVertices();
                        circleBuffer.isDirtyPositions = false;
                    }

                    if (circleBuffer.isDirtyUVs)
                    {
                        meshBuffer.UpdateUVs();
                        circleBuffer.isDirtyUVs = false;
                    }

                    if (circleBuffer.isDirtyColors)
                    {
                        meshBuffer.UpdateColors();
                        circleBuffer.isDirtyColors = false;
                    }

                    validNum++;
                    meshBuffer.enabled = true;
                }
                else
                {
                    meshBuffer.enabled = false;
                }
            }

            // Switches this component off, stopping these rebuilds until a buffer is enabled again
            // through RenderFlg.
            if (validNum == 0)
            {
                this.enabled = false;
            }
        }

        private void Update()
        {
            UpdateMesh();
        }
    }
}
