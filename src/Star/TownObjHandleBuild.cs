/*
 * Drives one placed town building in the scene: it loads a level-dependent model, shows a
 * construction gauge until the build is finished, shows a drop-item pop when the matching field
 * building has items ready, and turns touches into menu, completion or item-collect events.
 * SetupHandle runs first and registers CallbackBufBuild with FieldMapManager under the manage ID.
 * After that, Update steps through the state machine, from preparing the model to polling in Main
 * to teardown. RecvEvent, CalcTouchEvent and the field callbacks add or end timed part actions on
 * m_Action, which Update advances every frame. A model swap tears down the model and re-enters the
 * Init state through ReSetUpHandle, so PrepareMain runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{	public class TownObjHandleBuild : TownObjModelHandle 
    {
	    /// <summary>
	    /// True while a construction gauge is active. It is set when the building has build marks
	    /// and is not yet open, or on ReBuildMaker. IsCompleteBuildEvt clears it the first time it
	    /// reports completion, so completion is reported only once per gauge.
	    /// </summary>
	    private bool			    m_GaugeUp;
        /// <summary>
        /// Set only when SetupHandle is called with finitbuild true while a gauge is needed. It is
        /// passed to the gauge part, and it stops PrepareMain from playing the build-start sound.
        /// </summary>
        private bool                m_InitGaugeUp;
        /// <summary>
        /// Set when PrepareMain hides the model behind the gauge. The Main state clears it once the
        /// manage ID reports pre-completion.
        /// </summary>
        private bool                m_ModelMarkUp;
        /// <summary>
        /// Vertical height taken from the object list row. The character bind, the drop-item pop
        /// and the result effects all use it as their Y offset above the model.
        /// </summary>
        private float               m_MakerPos;
        /// <summary>
        /// Uniform model scale. PrepareMain, StepIn and the touch-scale animation all return the
        /// model to this value.
        /// </summary>
        private float               m_BaseSize;
        /// <summary>
        /// Model local position from the object list X and Y offsets. Z is fixed at 1.
        /// </summary>
        private Vector3             m_Offset;
        /// <summary>
        /// Category taken from the object list row. CalcTouchEvent treats category 0 as a room and
        /// opens the Room UI instead of the Buf UI.
        /// </summary>
        private eTownObjectCategory m_Category;

        /// <summary>
        /// True once the drop-item pop has been shown. It stays true until a touch end sends the
        /// drop-item command and consumes it, so that touch skips the menu.
        /// </summary>
        private bool                    m_ItemUp;
        private TownPartsPopObject      m_ItemPopModel;
        private BindTownCharaMap        m_BindCtrl;
        /// <summary>
        /// Filled by reference each Main frame from the field building. A non-zero m_CalcNum,
        /// relative to m_Max, drives the pop's percentage display.
        /// </summary>
        private FieldObjDropItem.DropItemInfo m_ItemUpInfo;

        /// <summary>
        /// Set by the ReFlesh event. The next Main frame recalculates the character pop icon
        /// position once and then clears it.
        /// </summary>
        private bool                m_ReBindPos;

        /// <summary>
        /// Icon index for the drop-item pop: 1 for category 1, otherwise 0. It is set only in
        /// SetupHandle.
        /// </summary>
        private byte                m_ItemType;


	    /// <summary>
	    /// Lifecycle driven by Update. Init waits for the model to prepare, and Main polls build
	    /// and item state. DestroyRequest sets EndStart, which moves to End one frame later. End
	    /// then calls the base Destroy. Sleep does nothing.
	    /// </summary>
	    public	enum	eState
	    {
		    Init = 0,
		    Main,
	    //--------------
		    Sleep,
		    EndStart,
		    End	
	    }

	    public eState		m_State;

						        
	    
	    //==============================================
	    // 初期化関連
	    //==============================================
	    public TownObjHandleBuild()
	    {
	    }
	    
        /// <summary>
        /// Reads the object list row and the user build data to work out the model resource and the
        /// gauge flags, then does the base setup. After that it links the character bind and
        /// registers CallbackBufBuild for field events on this manage ID.
        /// </summary>
        public override void SetupHandle(int objID, int buildPointIndex, long fmanageid, int sortingOrder, byte ftimekey, bool finitbuild)
	    {
            // data may be null here, so the level lookup below checks it before reading the level.
            UserTownData.BuildObjectData data = UserTownUtil.GetTownBuildData(fmanageid);

            // Resource ID is row resource × 100, plus (level − 1) when bit 0 of m_Arg is clear and
            // a non-zero level exists. For example, resource 12 at level 3 gives 1200 + 2 = 1202.
            // Level 0, missing data, or bit 0 set all give 1200.
            TownObjectListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.GetParam(objID);

            m_MakerPos      = param.m_MarkerPos;
            m_BaseSize      = param.m_BaseSize;
            m_Offset.x      = param.m_OffsetX;
            m_Offset.y      = param.m_OffsetY;
            m_Offset.z      = 1.0f;

		    m_ResourceID	= param.m_ResourceID * 100;

            if ((param.m_Arg & 1) == 0 )
            {
                if (data != null && data.m_Lv != 0)
                    m_ResourceID += data.m_Lv - 1;
            }

            // These flags are reset on every setup. m_InitGaugeUp is not reset here, so it only
            // ever changes from false to true.
            m_GaugeUp = false;
            m_ModelMarkUp = false;
            m_ItemType = 0;
            bool fbuild = true;
            // Only category 1 gets item icon 1. Every other category keeps icon 0.
            if (param.m_Category == 1)
                m_ItemType = 1;
            m_Category = (eTownObjectCategory)param.m_Category;

            // A building that uses build marks and is not yet open starts under a gauge. Its tree
            // node is then marked as not building (fbuild false) until SetCompleteGauge marks it
            // true.
            if (UserTownUtil.IsBuildMarks(objID)  && data != null && (data.m_IsOpen == false))
            {
                m_GaugeUp = true;
                fbuild = false;
                if (finitbuild == true)
                {
                    m_InitGaugeUp = true;
                }

            }


            // The tree node may be missing, and is then skipped.
            TownBuildLinkPoint pbuild2 = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(fmanageid, -1);

            if (pbuild2 != null)
            {
                pbuild2.SetBuilding(fbuild);
            }

            // The field values above are set before the base setup runs.
            base.SetupHandle(objID, buildPointIndex, fmanageid, sortingOrder, ftimekey, finitbuild);

            // These calls read m_ManageID, m_Transform and m_LayerID, which are base-class state,
            // so they come after the base setup.
            m_BindCtrl = m_Builder.GetCharaBind(m_ManageID, true);
            m_BindCtrl.SetLinkBindKey(m_Transform, m_LayerID, m_MakerPos);

            // DestroyRequest and Destroy register null under the same ID to remove this callback.
            FieldMapManager.EntryBuildState(fmanageid, CallbackBufBuild);

	    }
        //==============================================
        // 初期化関連
        //==============================================
        protected override bool PrepareMain()
        {
            // Returns false until the base model is ready, which keeps Update in the Init state
            // and retries next frame.
            if (!base.PrepareMain())
            {
                return false;
            }

           // Applies the offset and collider to the new model. PrepareMain also runs again after a
           // model swap, so this is reapplied to each new model.
           m_Obj.transform.localPosition = m_Offset;

           MakeColliderLink(m_Obj);

           if (m_GaugeUp == true)
           {
                // The gauge renders a fixed number of layers above the building and takes
                // m_InitGaugeUp. The model is hidden until SetCompleteGauge shows it again.
                TownPartsBuildGauge taction = new TownPartsBuildGauge(m_Builder, m_Transform, m_ManageID, m_LayerID + 5, m_TimeKey, m_InitGaugeUp, false);
                TownPartsBuildGauge tcur    =  m_Action.GetAction(typeof(TownPartsBuildGauge)) as TownPartsBuildGauge;

                if (tcur != null)
                {
                }
                m_Action.EntryAction(taction, 0);
                SetRenderFlg(m_Obj, false);
                m_ModelMarkUp = true;

                // The start sound plays only for a gauge that was not flagged as part of the
                // initial build.
                if (!m_InitGaugeUp)
                {
                    GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.TOWN_BUILD_START, 1.0f, 0, -1, -1);
                }
           }
           // The scale is set on every prepare, so a swapped model also gets the base size.
           m_Obj.transform.localScale = Vector3.one * m_BaseSize;
           return true;
       }

        /// <summary>
        /// Returns true at most once per gauge: only while a gauge is up and the manage ID reports
        /// pre-completion. It clears m_GaugeUp as it reports.
        /// </summary>
        public bool IsCompleteBuildEvt()
        {
            if (m_GaugeUp == true)
            {
                if (UserTownUtil.IsManageIDToPreComplete(m_ManageID) == true)
                {
                    m_GaugeUp = false;
                    return true;
                }
            }
            return false;
        }

	    //============================================	        
	    //	処理分岐
	    //============================================
	    void Update()
	    {
		    // Runs once per frame. The action package is updated after the switch in every state,
		    // including End.
		    switch(m_State)
		    {
			    case	eState.Init:
				    // PrepareMain is retried each frame only while the preparing flag is set,
				    // either by the base setup or by ReSetUpHandle.
				    if( m_IsPreparing == true)
				    {
					    if(PrepareMain()==true )
					    {
						    m_State = eState.Main;
					    }
				    }
				    break;
				    
			    case	eState.Main:
                    if (m_ModelMarkUp == true)
                    {
                        if (UserTownUtil.IsManageIDToPreComplete(m_ManageID) == true)
                        {
                            m_ModelMarkUp = false;
                        }
                    }

                    if (m_ReBindPos == true)
                    {
                        m_BindCtrl.CalcCharaPopIconPos(m_ManageID, m_LayerID, m_MakerPos);
                        m_ReBindPos = false;
                    }
                    // Asks the field-side building for its drop-item count. The pop is shown or
                    // updated only when that call succeeds and the count is non-zero.
                    FieldObjHandleBuild pbuild = FieldMapManager.GetBuildState(m_ManageID);
                    if (pbuild != null && 
                        pbuild.CalcDropItemListNum(ref m_ItemUpInfo) == true && 
                        m_ItemUpInfo.m_CalcNum != 0 )
                    {
                        // The first time, it builds the pop from a general object. The pop is
                        // parented to this handle without keeping world position, turned 180°
                        // about Y, rendered one layer above, and placed at marker height. Later
                        // frames only update the percentage.
                        if (m_ItemUp == false)
                        {
                            GameObject pnewobj;
                            Vector3 tpos = Vector3.zero;
                            tpos.y += m_MakerPos;

                            pnewobj = m_Builder.GetGeneralObj(eTownObjectType.BUILD_ITEM_POP);
                            pnewobj.transform.SetParent(this.transform, false);
                            pnewobj.transform.localEulerAngles = new Vector3(0, 180);
                            TownUtility.SetRenderLayer(pnewobj, m_LayerID + 1);

                            m_ItemPopModel = pnewobj.AddComponent<TownPartsPopObject>();
                            m_ItemPopModel.SetPopObject(m_Builder, pnewobj, this, tpos);
                            m_ItemPopModel.ChangeIcon(m_ItemType);
                            m_ItemPopModel.ChangePer(m_ItemUpInfo.m_CalcNum, m_ItemUpInfo.m_Max);

                        }
                        else
                        {
                            m_ItemPopModel.ChangePer(m_ItemUpInfo.m_CalcNum, m_ItemUpInfo.m_Max);
                        }

                        m_ItemUp = true;
                    }
                    break;

                case eState.Sleep:
                    break;

                case eState.EndStart:
                    // Waits one frame in EndStart before End destroys the handle.
                    m_State = eState.End;
                    break;

                case eState.End:
                    // This calls the base Destroy, not this class's override, so m_Action is still
                    // present for the PakageUpdate call below.
                    base.Destroy();
                    break;
            }
            m_Action.PakageUpdate();
	    }


        /// <summary>
        /// Starts a deferred teardown. It unregisters the field callback, and it resets the tree
        /// node to not building with manage ID −1. It also cuts the character link, drops the pop
        /// and ends the gauge. Update then finishes the teardown two frames later.
        /// </summary>
        public override void DestroyRequest()
        {
            FieldMapManager.EntryBuildState(m_ManageID, null);
            TownBuildLinkPoint pbuild = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(m_ManageID, -1);
            if (pbuild != null)
            {
                pbuild.SetBuilding(false);
                pbuild.ChangeManageID(-1L);
            }
            m_State = eState.EndStart;
            m_BindCtrl.BackLinkCut(m_Builder, m_ManageID, m_LayerID, -1);
            if (m_ItemPopModel != null )
            {
                m_ItemPopModel.DestroyRequest();
                m_ItemPopModel = null;
            }
            ITownPartsAction pact = m_Action.GetAction(typeof(TownPartsBuildGauge));
            if (pact != null)
            {
                TownPartsBuildGauge ptop = (TownPartsBuildGauge)pact;
                ptop.SetTerm();
            }
        }

        /// <summary>
        /// Immediate teardown. It releases every part action and nulls m_Action before the base
        /// Destroy.
        /// </summary>
        public override void Destroy()
        {
            m_State = eState.End;

            FieldMapManager.EntryBuildState(m_ManageID, null);

            if (m_Action != null)
            {
                m_Action.Release();
                m_Action = null;
            }
            if (m_ItemPopModel != null)
            {
                m_ItemPopModel.DestroyRequest();
                m_ItemPopModel = null;
            }
            base.Destroy();
        }

        /// <summary>
        /// Rebuilds the handle for a new or updated object in place. It reuses the current build
        /// access ID, layer and time key, recalculates the placement and resource ID as SetupHandle
        /// does, and then prepares the model resource.
        /// </summary>
        private void ReSetUpHandle(int objID, long fmanageid)
        {
            base.SetupHandle(objID, m_BuildAccessID, fmanageid, m_LayerID, m_TimeKey, false);

            TownObjectListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.GetParam(objID);

            m_MakerPos      = param.m_MarkerPos;
            m_BaseSize      = param.m_BaseSize;
            m_Offset.x      = param.m_OffsetX;
            m_Offset.y      = param.m_OffsetY;
            m_Offset.z      = 1.0f;

		    m_ResourceID	= param.m_ResourceID * 100;

            if ((param.m_Arg & 1) == 0)
            {
                // Build data is read only when the resource depends on level, using the same ×100
                // plus (level − 1) rule as SetupHandle.
                UserTownData.BuildObjectData data = UserTownUtil.GetTownBuildData(fmanageid);
                if (data != null && data.m_Lv != 0)
                    m_ResourceID += data.m_Lv - 1;
            }

            m_Category = (eTownObjectCategory)param.m_Category;

		    m_TownObjResource.SetupResource(this);			// リソースセットアップ
            m_TownObjResource.Prepare();					// Model 生成

            // These lines put the handle back into Init with preparing set, so Update calls
            // PrepareMain again for the new model. The gauge flags and item state are left
            // unchanged.
            m_IsPreparing = true;
		    m_IsAvailable = false;

 		    m_State = eState.Init;

            // The character bind is kept but moved to the new transform, marker height and manage
            // ID.
            m_BindCtrl.SetLinkBindKey(m_Transform, m_LayerID, m_MakerPos);
            m_BindCtrl.ChangeManageID(fmanageid);

        }

        //============================================	        
        //	外部操作	
        //============================================
        public override bool RecvEvent(ITownHandleAction pact)
        {
            // fret is never changed, so this method always returns false.
            bool fret = false;
	        switch(pact.m_Type)
	        {
	            // The repositioning is done on the next Main frame, not here.
	            case	eTownEventAct.ReFlesh:
                    m_ReBindPos = true;
	                break;

                case eTownEventAct.ChangeObject:
                    {
                        // Queues a part action that changes the model over time. ChangeModel, by
                        // contrast, swaps the model at once.
                        TownHandleActionChangeObj pevt = pact as TownHandleActionChangeObj;
                        TownPartsChangeModel pact2 = new TownPartsChangeModel(m_Obj, this, pevt.m_ObjectID, pevt.m_ManageID);
                        m_Action.EntryAction(pact2, 0);
                        break;
                    }

                case eTownEventAct.ChangeModel:
                    {
                        TownHandleActionModelObj pevt = pact as TownHandleActionModelObj;
                        DesModel();
                        ReSetUpHandle(pevt.m_ObjectID, pevt.m_ManageID);
                        break;
                    }

                case eTownEventAct.StepIn:
                    // Restores the base scale, which undoes any touch-scale enlargement.
                    m_Obj.transform.localScale = Vector3.one * m_BaseSize;
                    break;

                case eTownEventAct.StepOut:
                    break;

                case eTownEventAct.ReBuildMaker:
                    {
                        // Restarts the construction gauge with the initial flag false and the last
                        // argument true. It hides the model and sets m_GaugeUp, so a later touch
                        // can report completion through IsCompleteBuildEvt.
                        TownPartsBuildGauge taction = new TownPartsBuildGauge(m_Builder, m_Transform, m_ManageID, m_LayerID + 5, m_TimeKey, false, true);
                        GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.TOWN_BUILD_START, 1.0f, 0, -1, -1);
                        m_Action.EntryAction(taction, 0);
                        SetRenderFlg(m_Obj, false);
                        m_GaugeUp = true;
                        break;
                    }

                case eTownEventAct.OpenSelectUI:
                    {
                        TownPartsMaker ptparts = new TownPartsMaker(m_Builder, m_Transform, m_Obj, m_LayerID+10);
                        m_Action.EntryAction(ptparts, 0);
                        break;
                    }

                case eTownEventAct.CloseSelectUI:
                    {
                        ITownPartsAction pact2= m_Action.GetAction(typeof(TownPartsMaker));
                        if (pact2 != null)
                        {
                            TownPartsMaker pact3 = (TownPartsMaker)pact2;
                            pact3.SetEndMark();
                        }
                        break;
                    }

                case eTownEventAct.SelectTouch:
                    {
                        TownPartsModelBlink pact2;
                        TownHandleActionTouchSelect pact3 = pact as TownHandleActionTouchSelect;
                        
                        // Only one blink action is kept. Selecting adds one only if none is
                        // active, and deselecting marks the existing one to end.
                        pact2 = (TownPartsModelBlink)m_Action.GetAction(typeof(TownPartsModelBlink));
                        if (pact3.m_Select == true )
                        {
                            if( pact2 == null )
                            {
                                pact2 = new TownPartsModelBlink(m_Obj,0.3f,0.7f,1.5f);
                                m_Action.EntryAction(pact2, 0);
                            }
                        }
                        else
                        {
                            if (pact2 != null)
                            {
                                pact2.SetEndMark();
                            }
                        }
                        break;
                    }

                case eTownEventAct.SelectOff:
                    {
                        TownPartsModelBlink pact2;
                        pact2 = (TownPartsModelBlink)m_Action.GetAction(typeof(TownPartsModelBlink));
                        if (pact2 != null)
                        {
                            pact2.SetEndMark();
                        }
                        break;
                    }

                case eTownEventAct.MenuMode:
                    // Shows or hides the character bind and, if present, the drop-item pop,
                    // according to the menu mode.
                    TownHandleActionMenuMode pact4 = pact as TownHandleActionMenuMode;
                    m_BindCtrl.SetViewActive(pact4.m_Mode);
                    if (m_ItemPopModel != null)
                    {
                        m_ItemPopModel.SetViewActive(pact4.m_Mode);
                    }
                    break;


            }
	        return	fret;
        }
	    
        /// <summary>
        /// Ends the construction display. The gauge is completed and the model shown only if a
        /// gauge action exists. Any blink is ended, and the tree node is marked as building.
        /// </summary>
        public void SetCompleteGauge()
        {
            ITownPartsAction pact    = m_Action.GetAction(typeof(TownPartsBuildGauge));
            if( pact != null )
            {
		        TownPartsBuildGauge 	ptop = (TownPartsBuildGauge)pact;
                ptop.SetComplete();
                SetRenderFlg(m_Obj, true);
            }

            TownPartsModelBlink pact2;
            pact2 = (TownPartsModelBlink)m_Action.GetAction(typeof(TownPartsModelBlink));
            if (pact2 != null)
            {
                pact2.SetEndMark();
            }

            TownBuildLinkPoint pbuild = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(m_ManageID, -1);
            pbuild.SetBuilding(true);
        }

        /// <summary>
        /// Result handler for the drop-item command sent by CalcTouchEvent. Each Item entry queues
        /// its own result event. Money, Stamina and Point amounts are summed into pram[1..3] and
        /// queued once each after the loop, in that order.
        /// </summary>
        public void CallbackItemUpResult(IFldNetComModule phandle)
        {
            FldComBuildScript pcom = phandle as FldComBuildScript;
            ComItemUpState ptable = pcom.GetUpItemState();


            int i;
            int max = ptable.GetNewListNum();
            Vector3 pos;
            pos = m_Obj.transform.position; ;
            pos.y += m_MakerPos;

            ComItemUpState.UpCategory pcate;
            // Bit flags for the categories seen so far: 1 Item, 2 Money, 4 Stamina, 8 Point. These
            // make each effect play at most once per result. For example, two Money entries of 50
            // and 30 give one money effect and a single Money event of 80.
            int flg = 0;
            int[] pram = new int[4];
            for (i = 0; i < max; i++)
            {
                pcate = ptable.GetNewListAt(i);
                switch (pcate.m_Category)
                {
                    case ComItemUpState.eUpCategory.Item:
                        if ((flg & 1) == 0)
                        {
                            TownEffectPlayer peff = TownEffectManager.CreateEffect(1);

                            // The effect is placed slightly above marker height, on a fixed number
                            // of layers above the building.
                            peff.SetTrs(pos + new Vector3(0.0f, 0.2f, 0.0f),
                                Quaternion.identity, Vector3.one, m_LayerID + 30 );

                            flg |=  1;
                        }
                        MainComResultItem event1 = new MainComResultItem( pcate.m_No ,(int)pcate.m_Num );
                        m_Builder.StackEventQue(event1);
                        break;

                    case ComItemUpState.eUpCategory.Money:
                        if ((flg & 2) == 0)
                        {
                            TownEffectPlayer peff = TownEffectManager.CreateEffect(0);

                            peff.SetTrs(pos + new Vector3(0.0f, 0.2f, 0.0f),
                                Quaternion.identity, Vector3.one, m_LayerID + 30);

                            flg |= 2;
                        }
                        pram[1] += (int)pcate.m_Num;
                        break;

                    case ComItemUpState.eUpCategory.Stamina:
                        if ((flg & 4) == 0)
                        {
                            flg |= 4;
                        }
                        pram[2] += (int)pcate.m_Num;
                        break;

                    case ComItemUpState.eUpCategory.Point:
                        if ((flg & 8) == 0)
                        {
                            flg |= 8;
                        }
                        pram[3] += (int)pcate.m_Num;
                        break;
                }



            }
            // Only the summed categories are queued here. Item events were already queued inside
            // the loop.
            if (flg != 0)
            {
                if ((flg & 2) != 0)
                {
                    MainComResultPlayerItem event1 = new MainComResultPlayerItem(MainComResultPlayerItem.eCategory.Money,  pram[1]);
                    m_Builder.StackEventQue(event1);
                }
                if ((flg & 4) != 0)
                {
                    MainComResultPlayerItem event1 = new MainComResultPlayerItem(MainComResultPlayerItem.eCategory.Stamina, pram[2]);
                    m_Builder.StackEventQue(event1);
                }
                if ((flg & 8) != 0)
                {
                    MainComResultPlayerItem event1 = new MainComResultPlayerItem(MainComResultPlayerItem.eCategory.KRRPoint, pram[3]);
                    m_Builder.StackEventQue(event1);
                }
            }
        }


        /// <summary>
        /// Begin enlarges the model to 1.1 × base size through a single touch-scale action, and
        /// Cancel shrinks it back. End picks one outcome: collect ready drop items, open the Room
        /// UI, report build completion, or open the Buf UI. In every case it shrinks the model back
        /// afterwards.
        /// </summary>
        public override bool CalcTouchEvent(ITownObjectHandler.eTouchState fstate, TownBuilder pbuilder)
        {
            switch (fstate)
            {
                case ITownObjectHandler.eTouchState.Begin:
                    {
                        TownPartsTouchScale ptop = (TownPartsTouchScale)m_Action.GetAction(typeof(TownPartsTouchScale));
                        if (ptop == null)
                        {
                            ptop = new TownPartsTouchScale(m_Obj.transform, Vector3.one * m_BaseSize, Vector3.one * m_BaseSize * 1.1f, 0.1f);
                            m_Action.EntryAction(ptop, 0);
                        }
                        ptop.SetStepIn();
                        break;
                    }

                case ITownObjectHandler.eTouchState.Cancel:
                    {
                        TownPartsTouchScale ptop = (TownPartsTouchScale)m_Action.GetAction(typeof(TownPartsTouchScale));
                        if (ptop != null)
                        {
                            ptop.SetStepOut();
                        }
                        break;
                    }

                case ITownObjectHandler.eTouchState.End:
                    {
                        TownComUI pcui;

                        bool fmenu = true;
                        FieldObjHandleBuild pbuild = FieldMapManager.GetBuildState(m_ManageID);
                        // A pending drop-item pop takes priority. The command is sent, the pop is
                        // removed and m_ItemUp cleared, and no menu opens on this touch.
                        if (pbuild != null)
                        {
                            if (m_ItemUp == true )
                            {
                                pbuild.SendDropItemCom(CallbackItemUpResult);
                                GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.TOWN_CHARA_ICON_SELECT, 1.0f, 0, -1, -1);
                                if (m_ItemPopModel != null)
                                {
                                    m_ItemPopModel.DestroyRequest();
                                    m_ItemPopModel = null;
                                }
                                m_ItemUp = false;
                                fmenu = false;
                            }
                        }
                        if (fmenu == true)
                        {
                            if ((int)m_Category == 0)
                            {
                                // ルームの場合４つの特訓画面へ
                                pcui = new TownComUI(true);
				                pcui.m_SelectHandle = this;
                                pcui.m_OpenUI = eTownUICategory.Room;
                                pcui.m_BuildPoint = GetBuildAccessID();
				                pbuilder.StackEventQue(pcui);
                                GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_DECISION_1, 1.0f, 0, -1, -1);
                            }
                            else if (IsCompleteBuildEvt() == true)
                            {
                                TownComComplete pevent;
                                pevent = new TownComComplete(TownUtility.eResCategory.Buf);
					            pevent.m_BuildPoint	= GetBuildAccessID();
					            pevent.m_ManageID	= GetManageID();
				                pbuilder.StackEventQue(pevent);
                                GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.TOWN_BUILD_COMPLETE, 1.0f, 0, -1, -1);

                                pcui = new TownComUI(true);
				                pcui.m_SelectHandle = this;
                                pcui.m_OpenUI = eTownUICategory.Buf;
                                pcui.m_BuildPoint = GetBuildAccessID();
				                pbuilder.StackEventQue(pcui);

                                SetCompleteGauge();
                            }
                            else
                            {
                                pcui = new TownComUI(true);
				                pcui.m_SelectHandle = this;
                                pcui.m_BuildPoint = GetBuildAccessID();
				                pcui.m_OpenUI = eTownUICategory.Buf;
				                pbuilder.StackEventQue(pcui);
                                GameSystem.Inst.SoundMng.PlaySE(eSoundSeListDB.SYS_DECISION_1, 1.0f, 0, -1, -1);
                            }
                        }

                        TownPartsTouchScale ptop = (TownPartsTouchScale)m_Action.GetAction(typeof(TownPartsTouchScale));
                        if (ptop != null)
                        {
                            ptop.SetStepOut();
                        }
                        break;
                    }

            }
            return true;
        }

        /// <summary>
        /// Registered in SetupHandle as the field-side building's callback. Move and swap turn the
        /// field's build point into a move request. CompBuild finishes the gauge and unlocks the
        /// town buff-build mission action. LevelUp may swap the model.
        /// </summary>
        public void CallbackBufBuild(eCallBackType ftype, FieldObjHandleBuild pbase, bool fup)
        {
           switch (ftype)
            {
                case eCallBackType.MoveBuild:
                    {
                        TownBuildMoveBufParam pmove;
                        // The character link is cut first, and the link value it returns is
                        // carried in the move request.
                        int treelink = m_BindCtrl.BackLinkCut(m_Builder, m_ManageID, m_LayerID, -1);
                        pmove = new TownBuildMoveBufParam(m_BuildAccessID, pbase.m_BuildPoint, m_ManageID, m_ObjID, treelink, null);
                        m_Builder.BuildRequest(pmove);
                    }
                    break;

                case eCallBackType.SwapBuild:
                    {
                        TownBuildMoveBufParam pmove;

                        int treelink = m_BindCtrl.BackLinkCut(m_Builder, m_ManageID, m_LayerID, -1);

                        pmove = new TownBuildMoveBufParam(m_BuildAccessID, pbase.m_BuildPoint, m_ManageID, m_ObjID, treelink, null);
                        m_Builder.BuildRequest(pmove);

                        // Swap cuts the character link once more after the move request is sent.
                        m_BindCtrl.BackLinkCut(m_Builder, m_ManageID, m_LayerID, -1);

                    }
                    break;

                case eCallBackType.CompBuild:
                    SetCompleteGauge();
                    MissionManager.UnlockAction(eXlsMissionSeg.Town, eXlsMissionTownFuncType.BufBuild);
                    break;

                case eCallBackType.LevelUp:
                    CheckModelChange();
                    break;

                case eCallBackType.RemoveBuild:
                    {
                        TownBuildLinkPoint pbuild = m_Builder.GetBuildTree().GetBuildMngIDTreeNode(m_ManageID, -1);
                        if (pbuild != null)
                        {
                            // Hands the tree node's package back to build mode. Nothing happens
                            // when no node is linked to this manage ID.
                            pbuild.m_Pakage.BackBuildMode();
                        }
                    }
                break;

            }

        }

        /// <summary>
        /// Only objects whose model depends on level, shown by bit 0 of m_Arg being clear, get a
        /// model change. The change is queued as a frame event with three keyed steps that
        /// CallChangeModel handles.
        /// </summary>
        private void CheckModelChange()
        {
            if ((TownObjectListDB_Ext.GetParam(SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB, m_ObjID).m_Arg & 1) == 0)
            {
                TownPartsFrameEvent pact;

                pact = new TownPartsFrameEvent();

                // Keys 0 and 1 are stacked with 0, and key 2 with 43. The resource ID is
                // recalculated and the effect played before the model is swapped.
                pact.Stack(0, CallChangeModel, 0);
                pact.Stack(0, CallChangeModel, 1);
                pact.Stack(43, CallChangeModel, 2);

                pact.Play();
                m_Action.EntryAction(pact, 0);
            }
        }

        /// <summary>
        /// Runs one keyed step of a level-up model change. Key 0 recalculates m_ResourceID from the
        /// new level. Key 1 plays an effect at the model, if one exists. Key 2 destroys the model
        /// and re-enters Init through ReSetUpHandle. It always returns true.
        /// </summary>
        private bool CallChangeModel(int fkeyid)
        {
            bool fret = true;
            switch(fkeyid)
            {
                case 0:
                    TownObjectListDB_Param param = SingletonMonoBehaviour<GameSystem>.Inst.DbMng.TownObjListDB.GetParam(m_ObjID);
                    UserTownData.BuildObjectData data = UserTownUtil.GetTownBuildData(m_ManageID);
                    m_ResourceID = param.m_ResourceID * 100;
                    if (data != null && data.m_Lv != 0)
                        m_ResourceID += data.m_Lv - 1;
                    break;

                case 1:
                    if(m_Obj != null )
                    {
                        TownEffectPlayer peff = TownEffectManager.CreateEffect(3);
                        peff.SetTrs(m_Obj.transform.position,
	                        Quaternion.identity, Vector3.one, m_LayerID +30);
                    }
                    break;

                case 2:
                    DesModel();
                    ReSetUpHandle(m_ObjID, m_ManageID);
                    break;

            }
            return fret;
        }
	}
}
