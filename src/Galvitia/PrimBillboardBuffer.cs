/*
 * Draws batches of quads through an EffectMeshBuffer, either one passed in with
 * SetExternalMeshBuffer or one this component adds to its own GameObject. AddBuffer creates a
 * BillboardBuffer whose per-quad arrays the caller fills, marks dirty through the Update* methods,
 * and shows by setting enabled to true. Setup hooks UpdateMesh into the mesh buffer's will-render
 * callback, where each enabled batch's dirty data becomes four vertices per quad oriented for the
 * current camera. Update only syncs each mesh part's visibility with its batch and switches this
 * component off once no batch is enabled; enabling any batch switches it back on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvitia
{
    /// <summary>
    /// ビルボードバッファ
    /// ビルボード描画だけできる
    /// </summary>
    public class PrimBillboardBuffer : MonoBehaviour
    {
        /// <summary>
        /// Chooses how UpdateMesh orients a batch's quads. BillboardXYZ copies the camera rotation;
        /// BillboardX, BillboardY and BillboardZ drop that axis from the camera's forward vector
        /// and look along the rest, so the quad turns only about that axis. X, Y and Z use a fixed
        /// rotation that ignores the camera. Max, like any value without its own case, falls to the
        /// camera rotation.
        /// </summary>
        public enum eRotateType:byte
        {
            BillboardXYZ = 0,
            BillboardX,
            BillboardY,
            BillboardZ,
            X,
            Y,
            Z,

            Max,
        }

        /// <summary>
        /// One batch of quads sharing one EffectMeshBuffer.MeshBuffer; quad v owns vertices and
        /// indices 4v to 4v + 3. The public arrays hold billboardNum entries each, and the parent's
        /// UpdateMesh copies them only after the matching Update* call sets a dirty flag.
        /// </summary>
        public class BillboardBuffer
        {
            internal PrimBillboardBuffer parent = null;
            internal EffectMeshBuffer.MeshBuffer meshBuffer = null;

            internal bool m_isShareVertexColor = true;

            public bool isShareVertexColor { get { return m_isShareVertexColor; } }

            public Vector3[] positions = null;
            public Vector2[] sizes = null;
            /// <summary>
            /// Per-quad spin in degrees about the quad's own normal, applied before the camera or
            /// fixed orientation.
            /// </summary>
            public float[] rots = null;
            public Rect[] UVs = null;
            public Rect[] SubUVs = null;
            /// <summary>
            /// Colors for the four corners of each quad in vertex order: colors for corner 0,
            /// colors1 for 1, colors2 for 2, colors3 for 3. When AddBuffer shares vertex color the
            /// last three are the same array as colors, so writing colors[v] tints the whole quad.
            /// </summary>
            public Color[] colors = null;
            public Color[] colors1 = null;
            public Color[] colors2 = null;
            public Color[] colors3 = null;

            public eRotateType rotateType;
            public int billboardNum = 0;

            /// <summary>
            /// Set by the Update* methods and cleared by UpdateMesh after it pushes the data;
            /// positions, sizes and rotations share a single rebuild of all vertices.
            /// </summary>
            internal bool isDirtyPositions = false;
            internal bool isDirtySizes = false;
            internal bool isDirtyRots = false;
            internal bool isDirtyUVs = false;
            internal bool isDirtySubUVs = false;
            internal bool isDirtyColors = false;

            private bool m_enabled = false;

            public void Remove()
            {
            }

            /// <summary>
            /// Only marks the data dirty; nothing is copied until the next UpdateMesh call.
            /// </summary>
            public void UpdatePositions()
            {
                this.isDirtyPositions = true;
            }

            public void UpdateSizes()
            {
                this.isDirtySizes = true;
            }

            public void UpdateRots()
            {
                this.isDirtyRots = true;
            }

            public void UpdateUVs()
            {
                this.isDirtyUVs = true;
            }

            public void UpdateSubUVs()
            {
                this.isDirtySubUVs = true;
            }

            public void UpdateColors()
            {
                this.isDirtyColors = true;
            }

            public void Minimize()
            {
            }

            public bool enabled
            {
                get
                {
                    return m_enabled;
                }
                // Enabling turns the parent component on through RenderFlg and adds the batch to
                // the active list; disabling removes it. Either way positions, sizes, rotations
                // and colors are marked dirty so the next render rebuilds them, but UVs are not.
                // Setting the current value again returns at once and does nothing.
                set
                {
                    if (m_enabled == value)
                    {
                        return;
                    }

                    m_enabled = value;

                    if (m_enabled)
                    {
                        // Re-enables the parent MonoBehaviour, which UpdateAlways switches off
                        // while no batch is enabled.
                        this.parent.RenderFlg = true;
                        this.parent.AddActiveBufferList(this);
                    }
                    else
                    {
                        this.parent.RemoveActiveBufferList(this);
                    }

                    this.parent.m_maxTriangleBufferChanged = true;

                    this.UpdatePositions();
                    this.UpdateSizes();
                    this.UpdateRots();
                    this.UpdateColors();
                }
            }
        };

        /// <summary>
        /// The mesh the quads are written into; null until SetExternalMeshBuffer or Setup assigns
        /// one.
        /// </summary>
        EffectMeshBuffer m_EffectMeshBuffer = null;

        /// <summary>
        /// True when Setup added the EffectMeshBuffer itself; ClearExternalMeshBuffer leaves such a
        /// buffer in place.
        /// </summary>
        protected bool m_MeshBufferIsSelf = false;
        /// <summary>
        /// Guards Setup so the render hook is added only once, even though both Start and AddBuffer
        /// call it.
        /// </summary>
        protected bool m_SetupIsEnd = false;

        protected List<BillboardBuffer> m_BillboardBufferList = new List<BillboardBuffer>();
        /// <summary>
        /// 32 is only the starting capacity; the list grows past it.
        /// </summary>
        private const int MAX_ACTIVE_MESHBUFFER = 32;
        protected List<BillboardBuffer> m_activeBillboardBufferList = new List<BillboardBuffer>(MAX_ACTIVE_MESHBUFFER);

        /// <summary>
        /// エフェクトメッシュバッファセット
        /// </summary>
        /// <param name="meshBuffer">エフェクトメッシュバッファ</param>
        public void SetExternalMeshBuffer(EffectMeshBuffer meshBuffer)
        {
            // Takes effect only while no mesh buffer is set, so it must come before Start or the
            // first AddBuffer; once Setup has added its own buffer the call is ignored.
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
            // Does nothing for a self-created buffer. For an external one it unhooks UpdateMesh
            // and takes every batch's mesh part out of it before dropping the reference.
            if (m_EffectMeshBuffer != null && !m_MeshBufferIsSelf)
            {
                m_EffectMeshBuffer.RemoveHook_OnWillRender(UpdateMesh);

                foreach (BillboardBuffer buffer in m_BillboardBufferList)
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

        internal void AddActiveBufferList(BillboardBuffer meshBuffer)
        {
            m_activeBillboardBufferList.Add(meshBuffer);
        }

        internal void RemoveActiveBufferList(BillboardBuffer meshBuffer)
        {
            m_activeBillboardBufferList.Remove(meshBuffer);
        }

        /// <summary>
        /// Set true whenever a batch's enabled state changes.
        /// </summary>
        public bool m_maxTriangleBufferChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Maps to this MonoBehaviour's enabled flag, so turning it off stops Update.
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

        private void Setup()
        {
            if (m_SetupIsEnd)
            {
                return;
            }

            // Creates a mesh buffer only when none was supplied; the self-made one uses quad
            // topology to match the four-index quads AddBuffer writes.
            if (m_EffectMeshBuffer == null && !m_MeshBufferIsSelf)
            {
                m_EffectMeshBuffer = this.gameObject.AddComponent<EffectMeshBuffer>();

                m_EffectMeshBuffer.m_MeshTopology = EffectMeshBuffer.Topology.Quads;
                m_MeshBufferIsSelf = true;
            }

            if (m_EffectMeshBuffer != null)
            {
                // UpdateMesh runs from the mesh buffer's render hook rather than from Update, so
                // it can read Camera.current.
                m_EffectMeshBuffer.AddHook_OnWillRender(UpdateMesh);
            }

            m_SetupIsEnd = true;
        }

        /// <summary>
        /// Allocates per-quad arrays of length billboardNum and a mesh part with billboardNum * 4
        /// vertices and indices; SubUVs exists only when the mesh buffer supports it. The new batch
        /// starts disabled and fully dirty, so the caller fills the arrays and sets enabled to true
        /// to draw it.
        /// </summary>
        public virtual BillboardBuffer AddBuffer(int billboardNum, bool isShareVetexColor = true)
        {
            Setup();

            BillboardBuffer billboardBuffer = new BillboardBuffer();

            billboardBuffer.positions = new Vector3[billboardNum];
            billboardBuffer.sizes = new Vector2[billboardNum];
            billboardBuffer.rots = new float[billboardNum];
            billboardBuffer.UVs = new Rect[billboardNum];
            billboardBuffer.colors = new Color[billboardNum];
            if (this.m_EffectMeshBuffer.isUsableSubUVsFix == true)
            {
                billboardBuffer.SubUVs = new Rect[billboardNum];
            }

            if (isShareVetexColor)
            {
                billboardBuffer.colors1 = billboardBuffer.colors;
                billboardBuffer.colors2 = billboardBuffer.colors;
                billboardBuffer.colors3 = billboardBuffer.colors;
            }
            else
            {
                billboardBuffer.colors1 = new Color[billboardNum];
                billboardBuffer.colors2 = new Color[billboardNum];
                billboardBuffer.colors3 = new Color[billboardNum];
            }

            billboardBuffer.billboardNum = billboardNum;
            billboardBuffer.parent = this;
            // m_enabled already starts false, so this assignment returns early and touches neither
            // the parent nor the active list.
            billboardBuffer.enabled = false;
            m_BillboardBufferList.Add(billboardBuffer);

            billboardBuffer.UpdatePositions();
            billboardBuffer.UpdateSizes();
            billboardBuffer.UpdateRots();
            billboardBuffer.UpdateUVs();
            billboardBuffer.UpdateColors();
            if (this.m_EffectMeshBuffer.isUsableSubUVsFix == true)
            {
                billboardBuffer.UpdateSubUVs();
            }
            bufferChangeFlg = true;

            billboardBuffer.meshBuffer = this.m_EffectMeshBuffer.AddBuffer(billboardNum * 4, billboardNum * 4);

            for (int i = 0; i < billboardNum; i++)
            {
                // UpdateMesh lays each quad's corners out bottom-left, bottom-right, top-right,
                // top-left, and these indices walk them in the order 0, 3, 2, 1, reversing the
                // winding. For quad 2 that gives 8, 11, 10, 9.
                billboardBuffer.meshBuffer.indices[i * 4] = i * 4;
                billboardBuffer.meshBuffer.indices[i * 4 + 1] = i * 4 + 3;
                billboardBuffer.meshBuffer.indices[i * 4 + 2] = i * 4 + 2;
                billboardBuffer.meshBuffer.indices[i * 4 + 3] = i * 4 + 1;
            }
            billboardBuffer.meshBuffer.UpdateIndices();

            return billboardBuffer;
        }

        /// <summary>
        /// Disables the batch first so it leaves the active list, then, if it belongs to this
        /// component, frees its mesh part and forgets it. A batch not in the list is only disabled,
        /// and nothing happens when no mesh buffer is set.
        /// </summary>
        public virtual void RemoveBuffer(BillboardBuffer billboardBuffer)
        {
            if (m_EffectMeshBuffer == null)
            {
                return;
            }

            billboardBuffer.enabled = false;

            int index = this.m_BillboardBufferList.IndexOf(billboardBuffer);
            if (index >= 0)
            {
                this.m_EffectMeshBuffer.RemoveBuffer(billboardBuffer.meshBuffer);
                billboardBuffer.meshBuffer = null;

                this.m_BillboardBufferList.RemoveAt(index);
            }
        }

        /// <summary>
        /// Rebuilds every enabled batch for the camera now rendering and hides disabled ones.
        /// Positions, sizes and rotations are rebuilt together whenever any of them is dirty; UVs
        /// and colors only when their own flag is set.
        /// </summary>
        private void UpdateMesh()
        {
            if (m_BillboardBufferList.Count == 0)
            {
                return;
            }

            // Camera.current is set only while a camera is rendering; outside that nothing is
            // rebuilt.
            Camera camera = Camera.current;
            if (camera == null)
            {
                return;
            }

            Transform cameraTransf = camera.transform;

            for (int index = 0; index < m_BillboardBufferList.Count; index++)
            {
                BillboardBuffer billboardBuffer = m_BillboardBufferList[index];
                if (billboardBuffer == null)
                {
                    continue;
                }

                EffectMeshBuffer.MeshBuffer meshBuffer = billboardBuffer.meshBuffer;

                if (meshBuffer == null)
                {
                    continue;
                }

                Quaternion q;

                Vector3 dir = new Vector3();

                if (billboardBuffer.enabled)
                {
                    // オイラー運用ですが　画面の若干上に向いたカメラと、エフェクトの起点が同一線上だった場合、逆向きになるバグがありました
                    // 同じくカメラとエフェクトのXYが同じだった時とかに発生する可能性があります　真横から見ているとき回転がそのままになります
                    // 原因として、dirが負になるケースがあって不安定状態になり、再計算しても軸に垂直に向いている方向が取得できずに壊れてしまいます
                    // ビルボードには法線を使いましょう
                    if (billboardBuffer.rotateType != eRotateType.X && billboardBuffer.rotateType != eRotateType.Y && billboardBuffer.rotateType != eRotateType.Z)
                    {
                        // Camera-facing modes depend on the camera, which can move between
                        // renders, so their vertices are rebuilt every time; fixed X, Y and Z
                        // rebuild only when marked.
                        billboardBuffer.isDirtyRots = true;
                    }
                    switch (billboardBuffer.rotateType)
                    {
                        case eRotateType.BillboardX:
                            dir = cameraTransf.forward;
                            dir.x = 0;
                            dir.Normalize();
                            q = Quaternion.LookRotation(dir);
                            break;
                        case eRotateType.BillboardY:
                            // For example, forward (0.6, -0.8, 0) becomes (0.6, 0, 0), normalized
                            // to (1, 0, 0), so the quad faces along +X and stays upright.
                            dir = cameraTransf.forward;
                            dir.y = 0;
                            dir.Normalize();
                            q = Quaternion.LookRotation(dir);
                            break;
                        case eRotateType.BillboardZ:
                            dir = cameraTransf.forward;
                            dir.z = 0;
                            dir.Normalize();
                            q = Quaternion.LookRotation(dir);
                            break;
                        case eRotateType.BillboardXYZ:
                        default:
                            q = cameraTransf.rotation;
                            break;
                        case eRotateType.X:
                            // X turns the quad's normal onto the X axis so it lies in the YZ
                            // plane, Y lays it in the XZ plane, and Z keeps it in the XY plane.
                            q = Quaternion.Euler(0, 90, 0);
                            break;
                        case eRotateType.Y:
                            q = Quaternion.Euler(90, 0, 0);
                            break;
                        case eRotateType.Z:
                            q = Quaternion.Euler(0, 0, 0);
                            break;
                    }

                    for (int v = 0; v < billboardBuffer.billboardNum; v++)
                    {
                        if (billboardBuffer.isDirtyPositions || billboardBuffer.isDirtySizes || billboardBuffer.isDirtyRots)
                        {
                            // local座標をサイズでスケーリング
                            meshBuffer.vertices[v * 4].x = billboardBuffer.sizes[v].x * (-0.5f);
                            // Corners are centered on the origin, so size (2, 1) gives x of -1 or
                            // 1 and y of -0.5 or 0.5.
                            meshBuffer.vertices[v * 4].y = billboardBuffer.sizes[v].y * (-0.5f);
                            meshBuffer.vertices[v * 4].z = 0.0f;

                            meshBuffer.vertices[v * 4 + 1].x = billboardBuffer.sizes[v].x * (0.5f);
                            meshBuffer.vertices[v * 4 + 1].y = billboardBuffer.sizes[v].y * (-0.5f);
                            meshBuffer.vertices[v * 4 + 1].z = 0.0f;

                            meshBuffer.vertices[v * 4 + 2].x = billboardBuffer.sizes[v].x * (0.5f);
                            meshBuffer.vertices[v * 4 + 2].y = billboardBuffer.sizes[v].y * (0.5f);
                            meshBuffer.vertices[v * 4 + 2].z = 0.0f;

                            meshBuffer.vertices[v * 4 + 3].x = billboardBuffer.sizes[v].x * (-0.5f);
                            meshBuffer.vertices[v * 4 + 3].y = billboardBuffer.sizes[v].y * (0.5f);
                            meshBuffer.vertices[v * 4 + 3].z = 0.0f;

                            // ローカル座標を回転
                            Quaternion rot = Quaternion.Euler(0.0f, 0.0f, billboardBuffer.rots[v]);
                            // Spins each corner about the quad's normal by rots[v], then orients
                            // it with q. Example: size (2, 1), rots 90, q identity, position (10,
                            // 0, 0): corner 0 (-1, -0.5, 0) becomes (0.5, -1, 0), then (10.5, -1,
                            // 0).
                            meshBuffer.vertices[v * 4] = q * rot * meshBuffer.vertices[v * 4];
                            meshBuffer.vertices[v * 4 + 1] = q * rot * meshBuffer.vertices[v * 4 + 1];
                            meshBuffer.vertices[v * 4 + 2] = q * rot * meshBuffer.vertices[v * 4 + 2];
                            meshBuffer.vertices[v * 4 + 3] = q * rot * meshBuffer.vertices[v * 4 + 3];

                            // ローカル座標をポジションで移動
                            meshBuffer.vertices[v * 4] += billboardBuffer.positions[v];
                            meshBuffer.vertices[v * 4 + 1] += billboardBuffer.positions[v];
                            meshBuffer.vertices[v * 4 + 2] += billboardBuffer.positions[v];
                            meshBuffer.vertices[v * 4 + 3] += billboardBuffer.positions[v];
                        }

                        if (billboardBuffer.isDirtyUVs)
                        {
                            // The UV rect maps to the corners in the same order: corner 0 gets (x,
                            // y), 1 gets (x + width, y), 2 gets (x + width, y + height), 3 gets
                            // (x, y + height). For rect (0.5, 0, 0.25, 0.5) corner 2 is (0.75,
                            // 0.5).
                            meshBuffer.UVs[v * 4].x = billboardBuffer.UVs[v].x;
                            meshBuffer.UVs[v * 4].y = billboardBuffer.UVs[v].y;

                            meshBuffer.UVs[v * 4 + 1].x = billboardBuffer.UVs[v].x + billboardBuffer.UVs[v].width;
                            meshBuffer.UVs[v * 4 + 1].y = billboardBuffer.UVs[v].y;

                            meshBuffer.UVs[v * 4 + 2].x = billboardBuffer.UVs[v].x + billboardBuffer.UVs[v].width;
                            meshBuffer.UVs[v * 4 + 2].y = billboardBuffer.UVs[v].y + billboardBuffer.UVs[v].height;

                            meshBuffer.UVs[v * 4 + 3].x = billboardBuffer.UVs[v].x;
                            meshBuffer.UVs[v * 4 + 3].y = billboardBuffer.UVs[v].y + billboardBuffer.UVs[v].height;
                        }

                        // When supported, SubUVs are copied for every quad on every render,
                        // whatever isDirtySubUVs holds.
                        if (this.m_EffectMeshBuffer.isUsableSubUVsFix == true)
                        {
                            meshBuffer.SubUVs[v * 4].x = billboardBuffer.SubUVs[v].x;
                            meshBuffer.SubUVs[v * 4].y = billboardBuffer.SubUVs[v].y;

                            meshBuffer.SubUVs[v * 4 + 1].x = billboardBuffer.SubUVs[v].x + billboardBuffer.SubUVs[v].width;
                            meshBuffer.SubUVs[v * 4 + 1].y = billboardBuffer.SubUVs[v].y;

                            meshBuffer.SubUVs[v * 4 + 2].x = billboardBuffer.SubUVs[v].x + billboardBuffer.SubUVs[v].width;
                            meshBuffer.SubUVs[v * 4 + 2].y = billboardBuffer.SubUVs[v].y + billboardBuffer.SubUVs[v].height;

                            meshBuffer.SubUVs[v * 4 + 3].x = billboardBuffer.SubUVs[v].x;
                            meshBuffer.SubUVs[v * 4 + 3].y = billboardBuffer.SubUVs[v].y + billboardBuffer.SubUVs[v].height;
                        }

                        if (billboardBuffer.isDirtyColors)
                        {
                            meshBuffer.colors[v * 4] = billboardBuffer.colors[v];
                            meshBuffer.colors[v * 4 + 1] = billboardBuffer.colors1[v];
                            meshBuffer.colors[v * 4 + 2] = billboardBuffer.colors2[v];
                            meshBuffer.colors[v * 4 + 3] = billboardBuffer.colors3[v];
                        }
                    }

                    if (billboardBuffer.isDirtyPositions || billboardBuffer.isDirtySizes || billboardBuffer.isDirtyRots)
                    {
                        // Pushes the rebuilt vertices once per batch after the loop, then clears
                        // the three flags that share this rebuild.
                        meshBuffer.UpdateVertices();

                        billboardBuffer.isDirtyPositions = false;
                        billboardBuffer.isDirtySizes = false;
                        billboardBuffer.isDirtyRots = false;
                    }

                    if (billboardBuffer.isDirtyUVs)
                    {
                        meshBuffer.UpdateUVs();
                        billboardBuffer.isDirtyUVs = false;
                    }

                    if (billboardBuffer.isDirtySubUVs)
                    {
                        meshBuffer.UpdateSubUVs();
                        billboardBuffer.isDirtyUVs = false;
                    }

                    if (billboardBuffer.isDirtyColors)
                    {
                        meshBuffer.UpdateColors();
                        billboardBuffer.isDirtyColors = false;
                    }
                    // Set on every render for an enabled batch, matching what UpdateAlways does
                    // each frame.
                    meshBuffer.enabled = true;
                }
                else
                {
                    meshBuffer.enabled = false;
                }
            }
        }

        /// <summary>
        /// Runs each frame from Update: shows the mesh parts of enabled batches, hides the rest,
        /// and switches this component off when none is enabled. Enabling a batch later turns it
        /// back on through RenderFlg.
        /// </summary>
        private void UpdateAlways()
        {
            int validNum = 0;
            for (int index = 0; index < m_BillboardBufferList.Count; index++)
            {
                BillboardBuffer billboardBuffer = m_BillboardBufferList[index];
                if (billboardBuffer == null)
                {
                    continue;
                }

                EffectMeshBuffer.MeshBuffer meshBuffer = billboardBuffer.meshBuffer;

                if (meshBuffer == null)
                {
                    continue;
                }

                if (billboardBuffer.enabled)
                {
                    meshBuffer.enabled = true;
                    validNum++;
                }
                else
                {
                    meshBuffer.enabled = false;
                }
            }

            if (validNum == 0)
            {
                // Stops Update only; UpdateMesh is called through the mesh buffer's hook, not from
                // here.
                this.enabled = false;
            }
        }

        private void Update()
        {
            UpdateAlways();
        }
    }
}
