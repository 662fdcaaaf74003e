/*
 * Three room request commands, each driven by repeated CalcRequest calls from a RoomBuilder and
 * finishing by returning true and clearing m_Enable. The background and floor swaps share a step
 * machine: rewrite the placement in the user room data and send it at once without waiting, then
 * create the new sprite models sorted behind the current ones. Once the models finish preparing
 * they fade in, and after the fade they are handed to the builder or floor managers. The character
 * release polls its target each call until the target is no longer active.
 */
using UnityEngine;

namespace Star{
	//=============================================================================
	/**
	 * 背景交換リクエスト
	 */
	//=============================================================================
	public class RoomComBGChange : IRoomEventCommand
	{
		public int					m_ObjID;
		public RoomObjectMdlSprite	m_NewModel;
		public int					m_Step;
		public int					m_ChangeResID = 0;
		public long					m_ChangeMngID = -1;
		public float				m_Time;
		//-------------------------------------------------------------
		public RoomComBGChange (int fchangeobj, bool fbuyobj)
		{
			m_Type = eRoomRequest.ChangeBG;
			m_Enable = true;

			m_ObjID = fchangeobj;
			m_ChangeResID = 0;
			m_ChangeMngID = -1;
			m_Step = 0;
		}
		//-------------------------------------------------------------
		public RoomComBGChange(long fmanageid, int fresourceid)
		{
			m_Type = eRoomRequest.ChangeBG;
			m_Enable = true;

			m_ChangeResID = fresourceid;
			m_ChangeMngID = fmanageid;
			m_Step = 1;
		}
		//-------------------------------------------------------------
		public override bool CalcRequest (RoomBuilder pbuilder)
		{
			bool	ret = false;

			switch (m_Step)
			{
				case 0:
				{
					//	Categoryのリソース、IDを捨てる、保存
					UserRoomData	proomdat = UserRoomUtil.GetManageIDToUserRoomData (pbuilder.GetManageID ());

					if (proomdat != null)
					{
						// The current background's manage ID is released back to its object data,
						// then a free link ID is taken from the object chosen by m_ObjID and
						// written into both the placement and this command. If any lookup returns
						// null the IDs keep 0 and -1, and the command still sends and advances.
						UserRoomData.PlacementData	pplacedat = UserRoomUtil.GetCategoryToPlacementData (proomdat, eRoomObjectCategory.Background);

						if (pplacedat != null)
						{
							//	何もなかったので箱作る
							UserRoomObjectData	pobjectdat	= UserRoomUtil.GetManageIDToUserRoomObjData (pplacedat.m_ManageID);

							if (pobjectdat != null)
							{
								pobjectdat.SetFreeLinkMngID (pplacedat.m_ManageID);
							}

							// 新しく送るリソースの情報に書き換え
							pobjectdat	= UserRoomUtil.GetUserRoomObjData (eRoomObjectCategory.Background, m_ObjID);
							if (pobjectdat != null)
							{
								m_ChangeMngID = pplacedat.m_ManageID = pobjectdat.GetFreeLinkMngID (true);
								m_ChangeResID = pplacedat.m_ObjectID = pobjectdat.ResourceID;
							}
						}
					}

					//	変更は即反映、送信もして通信は見ない
					RoomComBuildScript	pcommand = new RoomComBuildScript (pbuilder.GetManageID ());
					pcommand.StackSendCmd (RoomComBuildScript.eCmd.ChangePlacement);
					pcommand.PlaySend ();
					
					m_Step++;
				}break;

				case 1:
				{	//	モデルをもらってくる
					// Built at ORDER_BG - 10, behind the live background at ORDER_BG, so it does
					// not cover it while loading.
					m_NewModel = RoomObjectControllCreate.SetupMdlSimple (
						RoomObjectControllCreate.CreateBGObject (),
						(int)pbuilder.GetTimeCategory (),
						RoomDefine.ORDER_BG - 10,
						LayerMask.NameToLayer ("BG"),
						m_ChangeResID,
						m_ChangeMngID,
						false						//	フリーにしない
					) as RoomObjectMdlSprite;

					m_Step++;
				}break;

				case 2:
				{	//	準備が終わるの待ち
					if (m_NewModel.IsPreparing () == false)
					{
						// Raised above the live background for the 0.3 fade, then dropped back to
						// ORDER_BG in step 3 when it replaces it.
						m_NewModel.SetSortingOrder (0, RoomDefine.ORDER_BG + 10);

						m_Step++;

						m_NewModel.SetFadeIn (0.3f);
						m_Time = 0.0f;
					}
				}break;

				case 3:
				{
					m_Time += Time.deltaTime;
					if (m_Time >= 0.3f)
					{
						m_NewModel.SetSortingOrder (0, RoomDefine.ORDER_BG);

						pbuilder.ChangeBG (m_NewModel);
						m_NewModel = null;

						m_Step++;
						ret = true;

						// There is no later case here, so any further call returns false.
						m_Enable = false;
					}
				}break;
			}
			return ret;
		}
	}

	//=============================================================================
	/**
	 * キャラクターのリリースリクエスト
	 */
	//=============================================================================
	public class RoomComCharaRelease : IRoomEventCommand
	{
		public IRoomObjectControll		m_Target;
		public int						m_Step;
		public RoomComCharaRelease(IRoomObjectControll pobj)
		{
			m_Target = pobj;
			m_Type = eRoomRequest.CharaRelease;
			m_Enable = true;
		}

		public override bool CalcRequest (RoomBuilder pbuild)
		{
			bool	ret = false;

			// UpdateObj runs on every call before the check, and the reference is dropped once the
			// target reports inactive.
			m_Target.UpdateObj();
			if (m_Target.IsActive () == false)
			{
				m_Enable = false;
				m_Target = null;
				ret = true;
			}
			return ret;
		}
	}

	//=============================================================================
	/**
	 * フロアの交換
	 */
	//=============================================================================
	public class RoomComFloorChange : IRoomEventCommand
	{
		public int					m_ObjID;
		public RoomObjectMdlSprite	m_NewModelMain;
		public RoomObjectMdlSprite	m_NewModelSub;
		public int					m_Step;
		public int					m_Flag;
		public float				m_Time;
		public int					m_ChangeResID = 0;
		public long					m_ChangeMngID = -1;
		//-------------------------------------------------------------
		public RoomComFloorChange (int fmodelno, bool fbuyobj)
		{
			m_Type = eRoomRequest.ChangeFloor;
			m_Enable = true;

			m_ObjID = fmodelno;
			m_ChangeResID = 0;
			m_ChangeMngID = -1;
		}
		//-------------------------------------------------------------
		public override bool CalcRequest (RoomBuilder pbuilder)
		{
			bool	ret = false;

			switch (m_Step)
			{
				case 0:
				{
					//	Categoryのリソース、IDを捨てる、保存
					UserRoomData	proomdat = UserRoomUtil.GetManageIDToUserRoomData (pbuilder.GetManageID ());
					
					if (proomdat != null)
					{
						UserRoomData.PlacementData	pplacedat = UserRoomUtil.GetCategoryToPlacementData (proomdat, eRoomObjectCategory.Floor);

						if(pplacedat != null){
							//	何もなかったので箱作る
							UserRoomObjectData	pobjectdat	= UserRoomUtil.GetManageIDToUserRoomObjData (pplacedat.m_ManageID);

							if(pobjectdat != null){
								pobjectdat.SetFreeLinkMngID (pplacedat.m_ManageID);
							}

							// 新しく送るリソースの情報に書き換え
							pobjectdat	= UserRoomUtil.GetUserRoomObjData (eRoomObjectCategory.Floor, m_ObjID);
							if(pobjectdat != null){
								m_ChangeMngID = pplacedat.m_ManageID = pobjectdat.GetFreeLinkMngID (true);
								m_ChangeResID = pplacedat.m_ObjectID	= pobjectdat.ResourceID;
							}
						}
					}

					//	変更は即反映、送信もして通信は見ない
					RoomComBuildScript	pcommand = new RoomComBuildScript (pbuilder.GetManageID ());
					pcommand.StackSendCmd (RoomComBuildScript.eCmd.ChangePlacement);
					pcommand.PlaySend ();
					
					m_Step++;
				}break;

				case 1:
				{	//	モデルをもらってくる
					IRoomFloorManager	pmanager = pbuilder.GetFloorManager (0);

					// One model per floor manager, groups 0 and 1, each sorted 10 below its
					// group's floor layer and parked at (1000, 1000, 1000) until ready.
					m_NewModelMain = RoomObjectControllCreate.SetupMdlSimple (
						pmanager.CreateFloorNode (),
						0,
						RoomUtility.GetFloorLayer(0) - 10,
						0,
						m_ChangeResID,
						m_ChangeMngID,
						false						//	フリーにしない
					) as RoomObjectMdlSprite;
					m_NewModelMain.transform.localPosition = Vector3.one * 1000.0f;

					pmanager = pbuilder.GetFloorManager (1);

					m_NewModelSub = RoomObjectControllCreate.SetupMdlSimple (
						pmanager.CreateFloorNode (),
						1,
						RoomUtility.GetFloorLayer(1) - 10,
						0,
						m_ChangeResID,
						m_ChangeMngID,
						false						//	フリーにしない
					) as RoomObjectMdlSprite;
					m_NewModelSub.transform.localPosition = Vector3.one * 1000.0f;

					m_Step++;
				}break;

				case 2:
				{	//	準備が終わるの待ち
					if (m_NewModelMain.IsPreparing () == false)
					{
						// Bit 0 marks the main model ready and bit 1 the sub; m_Flag holds only
						// these bits, so the >= 3 test passes only when both are set.
						m_Flag |= 1 << 0;
					}
					if (m_NewModelSub.IsPreparing () == false)
					{
						m_Flag |= 1 << 1;
					}

					if (m_Flag >= ( 1<<0 | 1<<1 ))
					{
						IRoomFloorManager	pmanager = pbuilder.GetFloorManager (0);
						// Each model takes the current floor's position and base color and sorts
						// 10 above it during the 0.2 fade.
						m_NewModelMain.transform.localPosition = pmanager.GetFloor ().transform.localPosition;
						m_NewModelMain.SetSortingOrder (0, RoomUtility.GetFloorLayer(0) + 10);
						m_NewModelMain.SetBaseColor (pmanager.GetBaseColor ());

						pmanager = pbuilder.GetFloorManager (1);
						m_NewModelSub.transform.localPosition = pmanager.GetFloor ().transform.localPosition;
						m_NewModelSub.SetSortingOrder (0, RoomUtility.GetFloorLayer(1) + 10);
						m_NewModelSub.SetBaseColor (pmanager.GetBaseColor ());

						//	差し替えのためのフェード
						m_NewModelMain.SetFadeIn (0.2f);
						m_NewModelSub.SetFadeIn (0.2f);

						m_Step++;
					}
				}break;

				case 3:
				{
					// m_Time is never reset here and starts at the field default of 0.
					m_Time += Time.deltaTime;
					if (m_Time >= 0.2f)
					{
						IRoomFloorManager	pmanager;

						m_NewModelMain.SetSortingOrder (0, RoomUtility.GetFloorLayer(0));
						pmanager = pbuilder.GetFloorManager (0);
						pmanager.ChangeFloor (m_NewModelMain);
						m_NewModelMain = null;

						m_NewModelSub.SetSortingOrder (0, RoomUtility.GetFloorLayer(1));
						pmanager = pbuilder.GetFloorManager (1);
						pmanager.ChangeFloor (m_NewModelSub);
						m_NewModelSub = null;

						m_Step++;
						ret = true;

						m_Enable = false;
					}
				}break;

				case 4:
				{
					// Calls after completion keep returning true.
					ret = true;
				}break;
			}
			return ret;
		}
	}
}
