/*
 * Wraps one grid-placed room object model: SetupObj reads the object's list parameters into its
 * footprint, per-side interaction masks, option flags and sorting callbacks, and AttachModel later
 * binds the loaded GameObject to that state. AttachModel picks how the model is mirrored, builds a
 * per-renderer sort table (m_DefaultConfig) from the MsbHandler render orders, and wires up the
 * animation controller. Selection, hit-area markers and debug character-hit views add tween
 * actions to m_Action, and UpdateObj advances them each frame. IsInRange and IsCharaCheck decide
 * whether a character standing on a given grid cell, facing a given way, may interact with the
 * object.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using CharacterDefine;

namespace Star
{
    /// <summary>
    /// Room object backed by a loaded model; SetupObj must run before AttachModel, because
    /// AttachModel relies on m_Category, m_ObjID, m_OptionFlag and m_Action that SetupObj fills.
    /// </summary>
    public class RoomObjectModel : IRoomObjectControll
    {
        //====================================================================
        protected int m_SubKeyID;//サブステートID

        //モデル本体
        protected GameObject m_Obj;
        /// <summary>
        /// Added to the control node by AttachModel; stays null until then and after ClearAnimCtrl,
        /// which turns every animation wrapper below into a no-op.
        /// </summary>
        protected GalvitiaAnimCtrl m_GalvitiaAnimCtrl;
        /// <summary>
        /// Found on the same control node as the animation controller; it supplies the per-part
        /// render orders and mesh colors used by sorting and SetBaseColor.
        /// </summary>
        protected MsbHandler m_MsbHndl;
        /// <summary>
        /// Optional table that maps numeric motion IDs to animation names for PlayMotion; when it
        /// is missing, PlayMotion falls back to a single fixed clip.
        /// </summary>
        protected McatFileHelper m_MabMap;


        //グリッド連動//====================================================
        protected int m_SelectingMode = 0;  //0=無選択画面 1==選択可能 2＝選択不可能


        //見栄え情報（扉やソファーなど見栄えが変わるもの）================
        IRoomObjectControll.ModelRenderConfig[] m_DefaultConfig;

        //イベント用==================================================================
        private int m_MessageIDCheck = 0;   //あってるか調べる情報

        //アクションパッケージ//============================================
        private RoomPartsActionPakage m_Action;
        //反転情報============================
        private RoomModelGroup[] m_DirMeshGroup;

        //有効無効
        protected MarkMask m_HitActionDir;
        /// <summary>
        /// Bit 1 set marks an object sorted with its own layer position; when it is clear, the
        /// object is sorted relative to the floor. Bit 8 set enables the message-ID check used by
        /// IsCharaCheck.
        /// </summary>
        protected ushort m_OptionFlag;

        //======================================
        public bool m_CharaHitView = false;

        /// <summary>
        /// Four per-side bytes overlaid on one uint, so writing m_Mask = 0 clears all four sides at
        /// once. In each byte, bit n is one cell along that side, as decoded by IsInRange and
        /// CreateCharaHitView.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct MarkMask
        {
            [FieldOffset(0)]
            public byte m_Down;
            [FieldOffset(1)]
            public byte m_Right;
            [FieldOffset(2)]
            public byte m_Up;
            [FieldOffset(3)]
            public byte m_Left;

            /// <summary>
            /// Shares the same four bytes as the side fields above; it is used only to reset them
            /// together.
            /// </summary>
            [FieldOffset(0)]
            public uint m_Mask;
        };

        //=======================================
        //グリッドTips・・・・見た目だけ
        protected GameObject m_HitMarkObj = null;
        /// <summary>
        /// Created together with m_HitMarkObj and destroyed together with it; SelectingEnableOn and
        /// SelectingDisableOn recolor it only while it exists.
        /// </summary>
        protected Material m_HitMarkMtl = null;

        //グリッドモデル反転//
        public struct RoomModelGroup
        {
            /// <summary>
            /// Every renderer GameObject whose name matched one mirror side, as collected by
            /// CheckModelDirFunc.
            /// </summary>
            public GameObject[] m_GroupModel;


            /// <summary>
            /// Toggles the whole side at once; m_GroupModel must already be filled, which
            /// CheckModelDirFunc guarantees whenever model swapping is chosen.
            /// </summary>
            public void SetView(bool fview)
            {
                for (int i = 0; i < m_GroupModel.Length; i++)
                {
                    m_GroupModel[i].SetActive(fview);
                }
            }
        };

        /// <summary>
        /// Tint that is multiplied into every part color and into the selection tween colors; it is
        /// kept so AttachModel can reapply it once the MsbHandler exists.
        /// </summary>
        private Color m_BaseColor = Color.white;
        public int SubKeyID
        {

            get { return m_SubKeyID; }
        }

        public RoomObjectModel()
            : base()
        {
        }

        /// <summary>
        /// The object's list parameters drive everything set here; this must run before
        /// AttachModel, which reads the category, ID, option flags and action package stored here.
        /// </summary>
        public void SetupObj(eRoomObjectCategory category, int objID, eDir dir, int posX, int posY, int floorID)
        {

            //オブジェクトのモデル情報を展開
            RoomObjectListDB_Param param = RoomObjectListUtil.GetObjectParam(category, objID);

            m_Category = category;
            m_ObjID = objID;
            m_FloorID = floorID;

            m_DefaultSizeX = param.m_SizeX;
            m_DefaultSizeY = param.m_SizeY;

            //ブロック情報展
            m_BlockData = new RoomBlockData(posX, posY, param.m_SizeX, param.m_SizeY);
            // Back-link so grid lookups on the block can reach this object.
            m_BlockData.SetLinkObject(this);

            //4方向データ設定
            m_HitActionDir.m_Mask = 0x00u;
            // Each side byte is filled from the opposite search field of the parameters (m_Up from
            // m_SearchDown, m_Left from m_SearchRight, and so on); IsInRange and DrawCharaHitView
            // read the bytes with this mapping.
            m_HitActionDir.m_Up = (byte)param.m_SearchDown;
            m_HitActionDir.m_Left = (byte)param.m_SearchRight;
            m_HitActionDir.m_Down = (byte)param.m_SearchUp;
            m_HitActionDir.m_Right = (byte)param.m_SearchLeft;

            //オプション情報
            m_OptionFlag = param.m_Flag;


            // Called before any model is attached; AttachModel calls SetDir again once m_Obj and
            // the flip method exist.
            SetDir(dir);

            //アクションパッケージ用意
            m_Action = new RoomPartsActionPakage();

            //セットアップ
            m_RoomObjResource = new RoomObjectResModel();
            m_RoomObjResource.Setup(this);
            // Defaults for an object with option bit 1 set: group key 1, sort key 0 and the
            // layered SortingOrderModel. The block below overrides these for floor-sorted objects.
            m_SortCompKey = 0;

            m_ObjGroupKey = 1;

            SetSortingOrder = SortingOrderModel;


            //壁の上に表示を行いたい・床オブジェクトは壁より下
            if ((m_OptionFlag & 1) == 0)
            {
                //床を基準としたソートを実行したい
                m_ObjGroupKey = 2;

                // Floor objects report their footprint to the grid through UpGridStateGroupUp,
                // which swaps the width and height for the mirrored direction.
                UpGridState = UpGridStateGroupUp;
                m_SortCompKey = 10;

            }

            // Reset first so that an object without bit 8, or with fewer than two event arguments,
            // skips the message check in IsCharaCheck.
            m_MessageIDCheck = 0;
            if ((m_OptionFlag & 8) != 0 && param.m_ObjEventArgs.Length >= 2)
            {
                m_MessageIDCheck = param.m_ObjEventArgs[1];
            }

        }

        //============================================================
        public override bool IsInRange(int gridX, int gridY, int fdir)
        {
            // An object that is currently in a selection mode (1 or 2) never counts as in range.
            if (m_SelectingMode != 0)
            {
                return false;
            }
            // posx and posy become offsets from the block origin. Cells just outside the footprint
            // on the low side come out as -1, which the bit shifts below rely on.
            int posx = gridX - m_BlockData.PosX; //オブジェクト原点位置分
            int posy = gridY - m_BlockData.PosY; //オブジェクト原点位置分

            bool flg = false;

            // For DIR_DOWN each facing fdir checks one edge of the footprint. The cell offset
            // along that edge becomes a single bit, and the test is against the side byte for that
            // edge.
            if (m_Dir == eDir.DIR_DOWN)
            {//UP

                switch (fdir)
                {
                    case 0:
                        {
                            // The cell must be on the last row. The bit counts down from the far
                            // column: with SizeX 2, posx 2 gives bit 0 and posx -1 gives bit 3.
                            if (posx <= m_BlockData.SizeX && posy == m_BlockData.SizeY - 1)
                            {
                                posx = 0x01 << (m_BlockData.SizeX - posx);
                                if ((m_HitActionDir.m_Down & posx) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                    case 1:
                        {
                            if (posx == 0 && posy <= m_BlockData.SizeY)
                            {
                                posy = 0x01 << (m_BlockData.SizeY - posy);
                                if ((m_HitActionDir.m_Right & posy) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                    case 2:
                        {
                            if (posx >= -1 && posy == 0)
                            {
                                // The bit counts up from one cell before the origin: posx -1 gives
                                // bit 0 and posx 2 gives bit 3, tested against m_Up.
                                posx = 0x01 << (posx + 1);

                                if ((m_HitActionDir.m_Up & posx) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                    case 3:
                        {
                            if (posx == m_BlockData.SizeY - 1 && posy >= -1)
                            {
                                posy = 0x01 << (posy + 1);
                                if ((m_HitActionDir.m_Left & posy) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                }


            }
            else
            {
                // For the mirrored direction the same edges are tested against different side
                // bytes and bit orders, so the masks stay attached to the visually flipped sides.
                switch (fdir)
                {
                    case 0:
                        {//居る・右Down
                            if (posx >= -1 && posy == m_BlockData.SizeY - 1)
                            {
                                // With posy on the last row, posx -1 maps to bit 0 and each step
                                // to the right moves one bit higher, tested against m_Left.
                                posx = 0x01 << (posx + 1);
                                if ((m_HitActionDir.m_Left & posx) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                    case 1:
                        {//居る・下Left
                            if (posx == 0 && posy >= -1)
                            {
                                posy = 0x01 << (posy + 1);
                                if ((m_HitActionDir.m_Up & posy) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                    case 2:
                        {
                            if (posx <= m_BlockData.SizeX && posy == 0)
                            {
                                // On the first row, the bit counts down from SizeX: with SizeX 3,
                                // posx 3 gives bit 0 and posx 0 gives bit 3.
                                posx = 0x01 << (m_BlockData.SizeX - posx);

                                if ((m_HitActionDir.m_Right & posx) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                    case 3:
                        {
                            if (posx == m_BlockData.SizeY - 1 && posy <= m_BlockData.SizeY)
                            {
                                posy = 0x01 << (m_BlockData.SizeY - posy);
                                if ((m_HitActionDir.m_Down & posy) != 0)
                                {
                                    flg = true;
                                }
                            }
                        }
                        break;
                }

            }

            return flg;
        }


        //adv時に処理のためバーチャルを付ける
        public override void UpdateObj()
        {
            // Advances every tween entered into m_Action, including the selection color tween and
            // the lift and bounce motions added by CreateHitAreaModel.
            m_Action.PakageUpdate();
        }

        public override void Destroy()
        {
            if (m_Obj != null)
            {
                // The model is released through the resource manager, not through Object.Destroy,
                // and the reference is cleared so later calls see no model.
                ObjectResourceManager.ObjectDestroy(m_Obj, true);
                m_Obj = null;
            }

            m_MabMap = null;
            m_GalvitiaAnimCtrl = null;
            m_MsbHndl = null;
            if (m_DefaultConfig != null)
            {
                m_DefaultConfig = null;
            }

            // Base cleanup runs last, after this class has released its own model and handler
            // references.
            base.Destroy();
        }

        public override void SetBaseColor(Color fcolor)
        {
            // Stored even when no handler exists yet, so AttachModel can apply it after binding
            // the MsbHandler.
            m_BaseColor = fcolor;

            if (m_MsbHndl != null)
            {
                int kMax = m_MsbHndl.GetMsbObjectHandlerNum();
                for (int k = 0; k < kMax; k++)
                {
                    MsbObjectHandler msbh = m_MsbHndl.GetMsbObjectHandler(k);
                    // Sets the mesh color on each part's work data; the MsbHandler is expected to
                    // apply it when it renders.
                    msbh.GetWork().m_MeshColor = fcolor;
                }
            }

        }

        //アタッチ
        public void AttachModel(GameObject modelObj)
        {
            if (modelObj != null)
            {
                m_Obj = modelObj;
                // Flip selection has to look at the renderers before anything else, so it runs
                // first on the newly attached model.
                CheckModelDirFunc();
                // Adds or adjusts the LOC_ and ROC_ locator nodes defined by the object's option
                // table, before colliders and sorting are set up.
                LinkObjectNode();

                //影は受けとらない
                Renderer[] render = modelObj.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < render.Length; i++)
                {
                    render[i].receiveShadows = false;
                    // Every renderer under the model is excluded from shadows in both directions.
                    render[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                }

                //グリッド設置時用のリンク設定
                MakeColliderLink(m_Obj);

                // Re-applies the stored direction now that m_Obj, m_UpDirFunc and, for swap
                // models, the mesh groups exist.
                SetDir(m_Dir);


                //アニメーション設定//
                Vector3 scale;

                Transform node = RoomUtility.GetGalvitiaControllNode(m_Obj);
                // A new animation controller is added to the control node on each attach;
                // m_MsbHndl is used without a null check later, so that node must carry an
                // MsbHandler.
                m_GalvitiaAnimCtrl = node.gameObject.AddComponent<GalvitiaAnimCtrl>();
                m_MsbHndl = node.gameObject.GetComponent<MsbHandler>();

                m_MabMap = m_Obj.GetComponent<McatFileHelper>();

                //スケールはデフォ//
                Transform modelTrs = m_Obj.GetComponent<Transform>();
                // The model faces backward (180° about Y) and is placed under m_OwnerTrs with its
                // local values kept, because worldPositionStays is false.
                modelTrs.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                modelTrs.SetParent(m_OwnerTrs, false);

                //msbハンドリング有効化
                m_MsbHndl.enabled = true;

                MsbObjectHandler[] msbh;
                Renderer[] renderParts = m_MsbHndl.GetRendererCache();
                // The minimum starts at 50000, so the lowest real render order becomes the zero
                // point for relative sorting.
                int minRenderOrder = 50000, maxRenderOrder = 0, valueRenderOrder;
                int cCount = m_MsbHndl.GetMsbObjectHandlerNum();
                msbh = new MsbObjectHandler[cCount];
                int j;

                //ソート情報読み込み
                for (j = 0; j < cCount; j++)
                {
                    msbh[j] = m_MsbHndl.GetMsbObjectHandler(j);
                    if (msbh[j].GetWork() != null)
                    {
                        // Only handlers that have work data count towards the minimum and maximum.
                        valueRenderOrder = msbh[j].GetWork().m_RenderOrder;
                        if (minRenderOrder > valueRenderOrder)
                        {
                            minRenderOrder = valueRenderOrder;
                        }

                        if (maxRenderOrder < valueRenderOrder)
                        {
                            maxRenderOrder = valueRenderOrder;
                        }
                    }
                }

                // One config slot for each cached renderer. A renderer whose name matches no
                // handler, or whose handler has no work data, keeps sort 0 and a null
                // m_RenderObject, so the sorting methods skip it.
                m_DefaultConfig = new ModelRenderConfig[renderParts.Length];


                for (int i = 0; i < renderParts.Length; i++)
                {
                    for (j = 0; j < cCount; j++)
                    {
                        if (renderParts[i].name == msbh[j].m_Name)
                        {
                            if (msbh[j].GetWork() != null)
                            {

                                //レンダーオーダー情報を取っておく
                                m_DefaultConfig[i].m_RenderSort = (short)(msbh[j].GetWork().m_RenderOrder - minRenderOrder + renderParts[i].sortingOrder);
                                m_DefaultConfig[i].m_RenderObject = renderParts[i];
                            }
                            break;
                        }
                    }
                }

                for (int i = 0; i < renderParts.Length; i++)
                {
                    //メッシュ専用処理//
                    scale = renderParts[i].transform.localPosition;
                    // Each part is pushed along local Z by a tenth of its sort value, so sorts 0,
                    // 2 and 5 give Z 0, 0.2 and 0.5. The value is stored in m_OffsetZ and written
                    // back to the part.
                    m_DefaultConfig[i].m_OffsetZ = scale.z = (float)(m_DefaultConfig[i].m_RenderSort) * 0.1f;
                    renderParts[i].transform.localPosition = scale;

                }

                //非立体オブジェクト
                if ((m_OptionFlag & 1) == 0)
                {
                    //非立体オブジェクトの時は以下の処理を行う処理
                    SetSortingOrder = SortingNonOrderModel;
                }

                msbh = null;

                //カラー情報
                SetBaseColor(m_BaseColor);
            }


        }

        //個別アニメーション作成
        //オーバーライド用・モデルによってサイズが違う
        public virtual void SetUpAnimation()
        {

        }



        //グリッド検知に連動させる処理
        public void MakeColliderLink(GameObject ptarget)
        {
            // Every collider under the target gets a RoomHitConnect that points back to this
            // object. It starts disabled, so grid detection turns it on only when needed.
            Collider[] objs = ptarget.GetComponentsInChildren<Collider>();
            if (objs != null)
            {
                if (objs.Length > 0)
                {
                    int i, iMax = objs.Length;
                    for (i = 0; i < iMax; i++)
                    {
                        RoomHitConnect hit = objs[i].gameObject.AddComponent<RoomHitConnect>();
                        hit.m_Link = this;
                        hit.enabled = false;
                    }
                }
            }
        }
        //=============================================
        //ソート連携用
        public void SortingOrderModel(float flayerpos, int sortingOrder)
        {
            //レイヤー設置
            Vector3 pos = m_OwnerTrs.localPosition;
            // The owner's Z is set to the caller's layer position, and each part's sortingOrder
            // becomes the base plus its relative sort. For example, base 1000 and sort 2 give
            // 1002.
            pos.z = flayerpos;
            m_OwnerTrs.localPosition = pos;

            if (m_MsbHndl != null)
            {
                for (int i = 0; i < m_DefaultConfig.Length; i++)
                {
                    if (m_DefaultConfig[i].m_RenderObject != null)
                    {
                        m_DefaultConfig[i].m_RenderObject.sortingOrder = sortingOrder + m_DefaultConfig[i].m_RenderSort;

                    }
                }
            }

        }

        public void SortingNonOrderModel(float flayerpos, int sortingOrder)
        {
            // Without a hit marker, the object stays at a fixed Z of 0.9 and its parts are lowered
            // by 900 in sorting order (base 1000, sort 2 gives 102). While a marker exists during
            // placement, it sorts like a layered model.
            if (m_HitMarkObj == null)
            {
                //前に表示されるようにするために床から少しはなす
                Vector3 pos = m_OwnerTrs.localPosition;
                pos.z = 0.9f;
                m_OwnerTrs.localPosition = pos;

                if (m_MsbHndl != null)
                {
                    for (int i = 0; i < m_DefaultConfig.Length; i++)
                    {
                        if (m_DefaultConfig[i].m_RenderObject != null)
                        {
                            m_DefaultConfig[i].m_RenderObject.sortingOrder = sortingOrder + m_DefaultConfig[i].m_RenderSort + -900;
                        }
                    }
                }
            }
            else
            {
                SortingOrderModel(flayerpos, sortingOrder);
            }

        }

        /// <summary>
        /// Returns a copy of the table; the configs are value copies, so changing the result leaves
        /// m_DefaultConfig untouched.
        /// </summary>
        public override ModelRenderConfig[] GetSortKey()
        {
            ModelRenderConfig[] rconfig = new ModelRenderConfig[m_DefaultConfig.Length];
            for (int i = 0; i < m_DefaultConfig.Length; i++)
            {
                rconfig[i].m_RenderSort = m_DefaultConfig[i].m_RenderSort;
                rconfig[i].m_OffsetZ = m_DefaultConfig[i].m_OffsetZ;
                rconfig[i].m_RenderObject = m_DefaultConfig[i].m_RenderObject;
            }

            return rconfig;

        }
        /// <summary>
        /// Only the first part whose renderer name matches gets the new key, truncated to short.
        /// The Z offset is not recomputed here.
        /// </summary>
        public override void SetSortKey(string ptargetname, int fsortkey)
        {
            if (m_DefaultConfig != null)
            {
                for (int i = 0; i < m_DefaultConfig.Length; i++)
                {
                    if (m_DefaultConfig[i].m_RenderObject != null && m_DefaultConfig[i].m_RenderObject.name == ptargetname)
                    {
                        m_DefaultConfig[i].m_RenderSort = (short)fsortkey;
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// psort must have at least as many entries as m_DefaultConfig, and each entry must hold a
        /// renderer where this table has one. Parts with no renderer are skipped, and every updated
        /// part gets its Z offset reset to a tenth of its new sort.
        /// </summary>
        public override void SetSortKey(ModelRenderConfig[] psort)
        {
            if (m_DefaultConfig != null)
            {
                for (int i = 0; i < m_DefaultConfig.Length; i++)
                {
                    if (m_DefaultConfig[i].m_RenderObject != null)
                    {
                        m_DefaultConfig[i].m_RenderSort = psort[i].m_RenderSort;
                        m_DefaultConfig[i].m_RenderObject = psort[i].m_RenderObject;

                        Vector3 scale = m_DefaultConfig[i].m_RenderObject.transform.localPosition;
                        m_DefaultConfig[i].m_OffsetZ = scale.z = (float)(m_DefaultConfig[i].m_RenderSort) * 0.1f;
                        m_DefaultConfig[i].m_RenderObject.transform.localPosition = scale;

                    }
                }
            }
        }

        //==============================================================================
        public void ClearAnimCtrl()
        {
            // After this the Open, AddAnim, Close, PlayMotion and PlayAnim calls all do nothing
            // until AttachModel runs again.
            m_GalvitiaAnimCtrl = null;
        }

        //アニメーション（Meige系）
        public void AnimCtrlOpen()
        {
            if (m_GalvitiaAnimCtrl != null)
            {
                m_GalvitiaAnimCtrl.Open();
            }
        }

        public void AddAnim(string actionKey, GalvitiaAnimClipHolder galvitiaAnimClipHolder)
        {
            if (m_GalvitiaAnimCtrl != null && galvitiaAnimClipHolder != null)
            {
                // The clip is bound to the current MsbHandler; a null holder or a missing
                // controller adds nothing.
                m_GalvitiaAnimCtrl.AddClip(m_MsbHndl, galvitiaAnimClipHolder);
            }
        }

        public void AnimCtrlClose()
        {
            if (m_GalvitiaAnimCtrl != null)
            {
                m_GalvitiaAnimCtrl.Close();
            }
        }

        public override void PlayMotion(int fmotionid, WrapMode fmode, float fspeed)
        {
            if (m_GalvitiaAnimCtrl != null)
            {
                // The speed is set even when no clip matches, which leaves the current clip
                // playing at the new speed.
                m_GalvitiaAnimCtrl.SetAnimationPlaySpeed(fspeed);
                if (m_MabMap == null)
                {
                    // Without a motion table, every motion ID plays the same fixed clip.
                    m_GalvitiaAnimCtrl.Play("event_001", 0.0f, fmode);
                }
                else
                {
                    for (int i = 0; i < m_MabMap.m_Table.Length; i++)
                    {
                        // The first table entry whose access key equals the ID is played from time
                        // 0; an ID with no match starts nothing.
                        if (m_MabMap.m_Table[i].m_AccessKey == fmotionid)
                        {
                            m_GalvitiaAnimCtrl.Play(m_MabMap.m_Table[i].m_AnimeName, 0.0f, fmode);
                            break;
                        }
                    }
                }
            }
        }

        public void PlayAnim(string actionKey, WrapMode wrapMode)
        {
            if (m_GalvitiaAnimCtrl != null)
            {
                m_GalvitiaAnimCtrl.Play(actionKey, 0.0f, wrapMode);
            }
        }
        //========================================
        //モデルの数によって、反転の手法を変える

        //反転処理・左右判定->基本はスケールの値を反転させるが、モデルによっては、切り替えで対応
        private void CheckModelDirFunc()
        {
            Renderer[] render;
            bool sflg = false;
            int i;
            int rikukeCount = 0;
            int rikukeCount2 = 0;

            render = m_Obj.GetComponentsInChildren<Renderer>();

            // Model swapping is chosen only when the model has two or more renderers and at least
            // one name contains "base_l" and at least one contains "base_r". Otherwise the whole
            // model is mirrored by scale.
            if (render.Length >= 2)
            {
                for (i = 0; i < render.Length; i++)
                {
                    if (render[i].name.IndexOf("base_l") >= 0)
                    {
                        rikukeCount2++;
                    }

                    if (render[i].name.IndexOf("base_r") >= 0)
                    {
                        rikukeCount++;

                    }
                }

                if (rikukeCount != 0 && rikukeCount2 != 0)
                {
                    //左右反転モデルに設定・見栄え反転モデルだったら
                    sflg = true;
                }
            }

            // Scale flipping is the default; it is replaced below only for models that have both
            // mirror variants.
            m_UpDirFunc = UpDirToScale;
            if (sflg)
            {
                m_DirMeshGroup = new RoomModelGroup[2];

                m_UpDirFunc = UpDirToModelSwap;

                // Group 0 holds the "base_l" objects and group 1 the "base_r" ones. The counts
                // from the first pass size the arrays exactly, and a name containing both
                // substrings lands in both groups.
                m_DirMeshGroup[0].m_GroupModel = new GameObject[rikukeCount];
                m_DirMeshGroup[1].m_GroupModel = new GameObject[rikukeCount2];

                // The counters are reset so that they serve as fill indexes in the second pass.
                rikukeCount = 0;
                rikukeCount2 = 0;

                for (i = 0; i < render.Length; i++)
                {
                    if (render[i].name.IndexOf("base_l") >= 0)
                    {
                        m_DirMeshGroup[0].m_GroupModel[rikukeCount2] = render[i].gameObject;
                        rikukeCount2++;
                    }

                    if (render[i].name.IndexOf("base_r") >= 0)
                    {
                        m_DirMeshGroup[1].m_GroupModel[rikukeCount] = render[i].gameObject;
                        rikukeCount++;
                    }
                }
            }
        }

        //スケール反転
        public void UpDirToScale()
        {
            // DIR_DOWN keeps the normal scale and any other direction mirrors X. The hit marker
            // copies the model scale so that its quad flips with the model.
            if (m_Dir == eDir.DIR_DOWN)
            {
                m_Obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
            else
            {
                m_Obj.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            }

            if (m_HitMarkObj != null)
            {
                m_HitMarkObj.transform.localScale = m_Obj.transform.localScale; 
            }
        }

        //モデル反転
        public void UpDirToModelSwap()
        {
            // DIR_DOWN shows the "base_r" group and hides "base_l"; other directions do the
            // reverse. The hit marker is mirrored by scale because it is not part of either group.
            if (m_Dir == eDir.DIR_DOWN)
            {
                m_DirMeshGroup[0].SetView(false);
                m_DirMeshGroup[1].SetView(true);
                if (m_HitMarkObj != null)
                {
                    m_HitMarkObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }

            }
            else
            {
                m_DirMeshGroup[0].SetView(true);
                m_DirMeshGroup[1].SetView(false);
                if (m_HitMarkObj != null)
                {
                    m_HitMarkObj.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                }
            }

        }

        public override void SetSeleting(bool flg, bool isDisable = false)
        {
            if (flg)
            {
                if (isDisable)
                {
                    SelectingDisableOn();
                }
                else
                {
                    SelectingEnableOn();
                }
            }
            else
            {
                // Leaving selection resets the mode to 0, so IsInRange can match again, and moves
                // any running color tween to its end step.
                m_SelectingMode = 0;

                RoomPartsTweenColor colselect = (RoomPartsTweenColor)(m_Action.GetAction(typeof(RoomPartsTweenColor)));
                if (colselect != null)
                {
                    colselect.SetEndStep();
                }
            }

        }



        //選択可能時
        private void SelectingEnableOn()
        {
            // Acts only when the mode changes, so repeated calls do not restart the tween or
            // recolor the marker.
            if (m_SelectingMode != 1)
            {
                m_SelectingMode = 1;

                RoomPartsTweenColor colselect = (RoomPartsTweenColor)(m_Action.GetAction(typeof(RoomPartsTweenColor)));
                if (colselect == null)
                {
                    // Tweens between the base tint and 70% grey over 0.6: with a white base, the
                    // colors are (1,1,1,1) and (0.7,0.7,0.7,1). The existing tween is reused if
                    // there is one.
                    colselect = new RoomPartsTweenColor(m_Obj, new Color(1.0f, 1.0f, 1.0f, 1.0f) * m_BaseColor
                   , new Color(0.7f, 0.7f, 0.7f, 1.0f) * m_BaseColor, 0.6f);
                    m_Action.EntryAction(colselect, 0u);
                }
                else {
                    colselect.ChangeColor(new Color(1.0f, 1.0f, 1.0f, 1.0f)* m_BaseColor
                   , new Color(0.7f, 0.7f, 0.7f, 1.0f)* m_BaseColor);
                }

                if (m_HitMarkMtl != null)
                {
                    m_HitMarkMtl.SetColor("_Color", RoomDefine.GRID_HIT_OK_COLOR);
                }
            }

        }

        //選択不可能時
        private void SelectingDisableOn()
        {
            if (m_SelectingMode != 2)
            {
                m_SelectingMode = 2;

                RoomPartsTweenColor colselect = (RoomPartsTweenColor)(m_Action.GetAction(typeof(RoomPartsTweenColor)));
                if (colselect == null)
                {
                    // Same as the enabled case, but the second color is red-shifted:
                    // (0.7,0.1,0.1,1) times the base tint.
                    colselect = new RoomPartsTweenColor(m_Obj, new Color(1.0f, 1.0f, 1.0f, 1.0f) * m_BaseColor
                    , new Color(0.7f, 0.1f, 0.1f, 1.0f) * m_BaseColor, 0.6f);
                    m_Action.EntryAction(colselect, 0u);
                }
                else {
                    colselect.ChangeColor(new Color(1.0f, 1.0f, 1.0f, 1.0f)* m_BaseColor
                    , new Color(0.7f, 0.1f, 0.1f, 1.0f)* m_BaseColor);
                }

                if (m_HitMarkMtl != null)
                {
                    m_HitMarkMtl.SetColor("_Color", RoomDefine.GRID_HIT_NG_COLOR);
                }
            }

        }
        //特定指定モデル情報と取得//
        protected void LinkObjectNode()
        {
            // The option table is looked up through the object's option ID; an object without an
            // option tool gets no locator nodes.
            RoomObjectListDB_Param param = RoomObjectListUtil.GetObjectParam(m_Category, m_ObjID);

            RoomObjectOption.RoomOptionTool tool = RoomObjectOption.GetRoomObjectOption(param.m_OptionID);
            if (tool != null)
            {
                GameObject nodeObj;
                Transform nodeTrs;
                for (int i = 0; i < tool.m_Table.Length; i++)
                {
                    if (tool.m_Table[i].m_Key == 1)
                    {
                        // Key 1 entries use a single "LOC_" node per make ID. A missing node is
                        // created at (m_PosX, m_PosY), and an existing one is shifted by those
                        // amounts, so running this twice shifts it twice.
                        nodeTrs = RoomUtility.FindTransform(m_Obj.transform, "LOC_" + tool.m_Table[i].m_MakeID, 8);
                        if (nodeTrs == null)
                        {
                            nodeObj = new GameObject("LOC_" + tool.m_Table[i].m_MakeID);
                            // The local position is set before parenting; SetParent with false
                            // keeps local values, so the position holds under the model.
                            nodeObj.transform.localPosition = new Vector3(tool.m_Table[i].m_PosX, tool.m_Table[i].m_PosY, 0.0f);
                            nodeObj.transform.SetParent(m_Obj.transform, false);
                        }
                        else {
                            Vector3 pos = nodeTrs.localPosition;
                            pos.x += tool.m_Table[i].m_PosX;
                            pos.y += tool.m_Table[i].m_PosY;
                            nodeTrs.localPosition = pos;
                        }
                    }

                    if (tool.m_Table[i].m_Key == 2)
                    {//親子環境を見て・・振り分け
                        // Key 2 entries add a child under a "ROC_" group node. Children are
                        // numbered by the current child count, so three entries with the same make
                        // ID give ROC_Child_0, ROC_Child_1 and ROC_Child_2.
                        nodeTrs = RoomUtility.FindTransform(m_Obj.transform, "ROC_" + tool.m_Table[i].m_MakeID, 8);
                        if (nodeTrs == null)
                        {//ない
                            nodeObj = new GameObject("ROC_" + tool.m_Table[i].m_MakeID);
                            nodeObj.transform.localPosition = Vector3.zero;
                            nodeObj.transform.SetParent(m_Obj.transform, false);
                            GameObject child = new GameObject("ROC_Child_0");
                            child.transform.localPosition = new Vector3(tool.m_Table[i].m_PosX, tool.m_Table[i].m_PosY, 0.0f);
                            child.transform.SetParent(nodeObj.transform, false);
                        }
                        else {
                            //親地に追加
                            GameObject child = new GameObject("ROC_Child_" + nodeTrs.transform.childCount);
                            child.transform.localPosition = new Vector3(tool.m_Table[i].m_PosX, tool.m_Table[i].m_PosY, 0.0f);
                            child.transform.SetParent(nodeTrs, false);
                        }
                    }
                }
            }
        }

        //☆継承専用処理（対応メッセージがあるかどうかを実験する）
        public override bool IsCharaCheck(RoomObjectCtrlChara pbase)
        {
            // Objects without a message ID (bit 8 clear, or too few event arguments) accept every
            // character. Otherwise the character's tweet list must contain that ID.
            if (m_MessageIDCheck != 0)
            {
                return IsPopMessage(pbase.GetHandle().CharaResource.TweetListDB, m_MessageIDCheck);
            }

            return true;
        }

        private bool IsPopMessage(TweetListDB pdb, int fid)
        {
            // Linear scan; it returns true on the first parameter whose ID matches.
            for (int i = 0; i < pdb.m_Params.Length; i++)
            {
                if (pdb.m_Params[i].m_ID == fid)
                {
                    return true;
                }

            }

            return false;
        }

        protected void ReloadModel(int fobjid)
        {
        }

        //グリッド状態を更新するコールバック関数・床from壁
        public void UpGridStateGroupUp(RoomGridState pgrid, int fupstate)
        {
            // The mirrored direction swaps the footprint's width and height, so a 3×1 object
            // reports 1×3 cells. It uses the default sizes and the object's group key.
            if (m_Dir == eDir.DIR_DOWN)
            {
                pgrid.SetGridGroup(BlockData.PosX, BlockData.PosY, m_DefaultSizeX, m_DefaultSizeY, fupstate, m_ObjGroupKey);
            }
            else {
                pgrid.SetGridGroup(BlockData.PosX, BlockData.PosY, m_DefaultSizeY, m_DefaultSizeX, fupstate, m_ObjGroupKey);
            }
        }

        //=================================================
        //グリッドの上に乗れるかどうかを知らせるメッシュみたいなものを表示
        public override void CreateHitAreaModel(bool fhitcolor)
        {
            // The marker is built only when the model root has no MeshRenderer of its own.
            if (m_Obj.GetComponent<MeshRenderer>() == null)
            {
                //簡易メッシュ作る
                Vector2 offsetx = RoomUtility.GetBlockSize(m_DefaultSizeX, 0);
                // The three corners are the grid-space sizes of the footprint along X, across both
                // axes, and along Y. Together with the origin they form a quad covering the
                // footprint.
                Vector2 offsetz = RoomUtility.GetBlockSize(m_DefaultSizeX, m_DefaultSizeY);
                Vector2 offsety = RoomUtility.GetBlockSize(0, m_DefaultSizeY);

                m_HitMarkObj = new GameObject("HitMarkObj");
                m_HitMarkMtl = new Material(Shader.Find("Room/GridLine"));

                if (fhitcolor)
                {
                    m_HitMarkMtl.SetColor("_Color", RoomDefine.GRID_HIT_OK_COLOR);
                }
                else {
                    m_HitMarkMtl.SetColor("_Color", RoomDefine.GRID_HIT_NG_COLOR);
                }
                // The queue of 3010 and sortingOrder 9990 draw the marker above the room parts; it
                // is parented to CacheTransform, not to the model.
                m_HitMarkMtl.renderQueue = 3010;

                //============================================

                Mesh mesh = new Mesh();
                MeshRenderer ren = m_HitMarkObj.AddComponent<MeshRenderer>();
                MeshFilter filter = m_HitMarkObj.AddComponent<MeshFilter>();

                mesh.vertices = new Vector3[]{new Vector3 (0,0,0)
                                        ,new Vector3(offsetx.x,offsetx.y,0)
                                        ,new Vector3(offsetz.x,offsetz.y,0)
                                        ,new Vector3(offsety.x, offsety.y, 0) };
                // Two triangles (0,1,2) and (0,2,3) fill the four-corner quad.
                mesh.triangles = new int[] { 0,1,2,0,2,3};
                mesh.RecalculateBounds();
                filter.mesh = mesh;
                ren.sortingOrder = 9990;
                ren.material = m_HitMarkMtl;
                m_HitMarkObj.transform.SetParent(CacheTransform, false);

                //向きに反映する
                if (m_Dir == eDir.DIR_DOWN)
                {
                    m_HitMarkObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                else
                {
                    m_HitMarkObj.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
                }


                //誤魔化すためのデモ制御
                RoomPartsMove movepart;
                // While placing, the model is lifted 0.1 up over 0.12 and bounced to 1.2 times its
                // scale over 0.15. Both actions are driven by UpdateObj.
                movepart = new RoomPartsMove(m_Obj.transform, Vector3.zero, new Vector3(0.0f, 0.1f, 0.0f)
                    , 0.12f, RoomPartsMove.ePathType.LocalLinear);
                m_Action.EntryAction(movepart, 0u);

                RoomPartsBoundScale boundscale;
                boundscale = new RoomPartsBoundScale(m_Obj.transform, m_Obj.transform.localScale, m_Obj.transform.localScale * 1.2f
                                            , 0.15f);
                m_Action.EntryAction(boundscale, 0u);

            }

        }

        //グリッドの上に乗れるかどうかを知らせるメッシュみたいなものを表示
        //表示破棄
        public override void DestroyHitAreaModel()
        {
            if (m_HitMarkObj != null)
            {
                Object.Destroy(m_HitMarkObj);
                m_HitMarkObj = null;

                // The material is created per marker, so it is destroyed along with the marker
                // object.
                Object.Destroy(m_HitMarkMtl);
                m_HitMarkMtl = null;
            }

            if (m_Obj != null)
            {
                // Resets the model's local position, undoing the lift applied in
                // CreateHitAreaModel.
                m_Obj.transform.localPosition = Vector3.zero;
            }
        }

        private void CreateCharaHitView(byte fmask, int fposx, int fposy, int faddx, int faddy, int fpoint)
        {
            // A zero mask builds nothing. Otherwise each set bit becomes one diamond cell in a
            // debug mesh named "CharaHitView" plus fpoint.
            if (fmask != 0)
            {
                //デバッグ用ビュー表示
                int i;
                Vector2 areaCalc;

                Transform anataz = RoomUtility.FindTransform(m_Obj.transform, "CharaHitView" + fpoint, 4);
                GameObject anata;
                if (anataz != null)
                {
                    anata = anataz.gameObject;
                }
                else {
                    //簡易メッシュ作る
                    anata = new GameObject("CharaHitView" + fpoint);
                    anata.transform.SetParent(m_Obj.transform, false);
                }

                //ポリゴン数
                int fcount = 0;
                // Counts the set bits so that each cell gets exactly four vertices and six
                // indices.
                for (i = 0; i < 8; i++)
                {
                    if ((fmask & (0x01 << i)) != 0)
                    {
                        fcount++;
                    }
                }
                //4頂点・6パインデックス

                Vector3[] points = new Vector3[fcount * 4];
                int[] indexs = new int[fcount * 6];

                fcount = 0;
                areaCalc = RoomUtility.GetBlockSize(1.0f, 0.0f);


                // Walks the bits from lowest to highest and moves the grid position by (faddx,
                // faddy) for every bit, set or not. With mask 0b0101, start (-1,-1) and step
                // (1,0), cells are drawn at x -1 and x 1.
                for (i = 0; i < 8 && fmask != 0; i++)
                {
                    if ((fmask & 0x01) != 0)
                    {
                        Vector2 offset = RoomUtility.GetBlockSize(fposx, fposy);

                        // Each diamond spans one block step (areaCalc) from the cell's grid
                        // offset, with X negated to match the model's mirrored orientation.
                        points[fcount * 4 + 0] = new Vector3(-(0.0f * areaCalc.x + offset.x), (0.0f * areaCalc.y + offset.y), 0);
                        points[fcount * 4 + 1] = new Vector3(-(1.0f * areaCalc.x + offset.x), (1.0f * areaCalc.y + offset.y), 0);
                        points[fcount * 4 + 2] = new Vector3(-(0.0f * areaCalc.x + offset.x), (2.0f * areaCalc.y + offset.y), 0);
                        points[fcount * 4 + 3] = new Vector3(-(-1.0f * areaCalc.x + offset.x), (1.0f * areaCalc.y + offset.y), 0);

                        // The two triangles (0,1,3) and (1,2,3) split the diamond along its
                        // horizontal diagonal.
                        indexs[fcount * 6 + 0] = fcount * 4 + 0;
                        indexs[fcount * 6 + 1] = fcount * 4 + 1;
                        indexs[fcount * 6 + 2] = fcount * 4 + 3;
                        indexs[fcount * 6 + 3] = fcount * 4 + 1;
                        indexs[fcount * 6 + 4] = fcount * 4 + 2;
                        indexs[fcount * 6 + 5] = fcount * 4 + 3;

                        fcount++;
                    }

                    fmask = (byte)(fmask >> 1);
                    fposx += faddx;
                    fposy += faddy;

                }

                //============================================
                //メッシュ作成
                Mesh mesh;
                MeshRenderer ren;
                MeshFilter filter;
                Color cColor = new Color(1.0f, 0.25f, 0.2f, 0.5f);
                Material htMainMtl = new Material(Shader.Find("Room/GridLine"));

                htMainMtl.SetColor("_Color", cColor);
                // The semi-transparent red material uses queue 3000, below the placement marker's
                // 3010.
                htMainMtl.renderQueue = 3000;

                mesh = new Mesh();
                ren = anata.AddComponent<MeshRenderer>();
                filter = anata.AddComponent<MeshFilter>();

                mesh.vertices = points;
                mesh.triangles = indexs;
                mesh.RecalculateBounds();
                filter.mesh = mesh;
                ren.sortingOrder = 0;
                ren.material = htMainMtl;

            }

        }

        private void DestroyCharaHit(int fpoint)
        {
            Transform anata = RoomUtility.FindTransform(m_Obj.transform, "CharaHitView" + fpoint, 4);
            if (anata != null)
            {
                GameObject.Destroy(anata.gameObject);
            }
        }

        public virtual void DrawCharaHitView(bool factive)
        {
            if (factive)
            {
                // Traces each side's bits around the footprint: the up row starts at (-1,-1) and
                // steps +X, the left column starts at (SizeX,-1) and steps +Y, the down row starts
                // at (SizeX,SizeY) and steps -X, and the right column starts at (-1,SizeY) and
                // steps -Y. Indexes 0 to 3 name the four views.
                CreateCharaHitView(m_HitActionDir.m_Up, -1, -1, 1, 0, 0);
                CreateCharaHitView(m_HitActionDir.m_Left, (int)(m_BlockData.Size.x), -1, 0, 1, 1);
                CreateCharaHitView(m_HitActionDir.m_Down, (int)(m_BlockData.Size.x), (int)(m_BlockData.Size.y), -1, 0, 2);
                CreateCharaHitView(m_HitActionDir.m_Right, -1, (int)(m_BlockData.Size.y), 0, -1, 3);

            }
            else {
                // Removes all four views by the same indexes used when creating them.
                DestroyCharaHit(0);
                DestroyCharaHit(1);
                DestroyCharaHit(2);
                DestroyCharaHit(3);
            }

        }
    }
}
