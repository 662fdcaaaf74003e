/*
 * Swaps the wall on both floor managers for a new wall resource, as a staged request advanced by
 * each CalcRequest call. It first rewrites the user's wall placement data and sends a placement
 * update. It then builds two wall sprites, waits for both to load, fades them in over the current
 * walls for 0.2 seconds, and finally hands them to the floor managers.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// スクリプト再実行
    /// </summary>
    public class RoomComWallChange : IRoomEventCommand
    {
        public int m_ObjID;
        public RoomObjectMdlSprite m_NewModelMain;
        public RoomObjectMdlSprite m_NewModelSub;
        public int m_Step;
        public int m_Flag;
        public float m_Time;
        public int m_ChangeResID;
        public long m_ChangeMngID;

        public RoomComWallChange( int fchangeobj , bool fbuyobj )
        {
            m_Type = eRoomRequest.ChangeWall;
            m_Enable = true;
            m_ObjID = fchangeobj;
            m_Flag = 0;
            m_ChangeResID = 0;
            // These defaults are kept if step 0 cannot find the user's room data, the wall
            // placement or the owned wall object.
            m_ChangeMngID = -1;
        }

        public override bool CalcRequest( RoomBuilder pbuilder )
        {
            bool ret = false;
            IRoomFloorManager floor;
            switch(m_Step)
            {
            case 0:
                {
                    UserRoomData ud = UserRoomUtil.GetManageIDToUserRoomData(pbuilder.GetManageID());
                    if(ud != null)
                    {
                        {//現在所持オブジェクトマネージャODに変更適応する
                            UserRoomData.PlacementData pld = UserRoomUtil.GetCategoryToPlacementData(ud,eRoomObjectCategory.Wall);
                            if(pld != null)
                            {
                                {//ClearFlag処理
                                    // Runs before pld.m_ManageID is overwritten below, so
                                    // SetFreeLinkMngID receives the old wall's manage ID.
                                    UserRoomObjectData urod = UserRoomUtil.GetManageIDToUserRoomObjData(pld.m_ManageID);
                                    if(urod != null)
                                    {
                                        urod.SetFreeLinkMngID(pld.m_ManageID);
                                    }
                                }
                                UserRoomObjectData urot = UserRoomUtil.GetUserRoomObjData(eRoomObjectCategory.Wall,m_ObjID);
                                if(urot != null)
                                {
                                    // The placement data and this command both take the new manage
                                    // ID and resource ID, which step 1 uses to build the sprites.
                                    m_ChangeMngID = pld.m_ManageID = urot.GetFreeLinkMngID(true);
                                    m_ChangeResID = pld.m_ObjectID = urot.ResourceID;
                                }
                            }
                        }
                    }
                
                    {
                        RoomComBuildScript cbs = new RoomComBuildScript(pbuilder.GetManageID());
                        cbs.StackSendCmd(RoomComBuildScript.eCmd.ChangePlacement, 0, 0, null);
                        cbs.PlaySend();
                    }
                }

                m_Step++;
                break;
            case 1:
                {
                    floor = pbuilder.GetFloorManager(0);
                    // Drawn 10 layers below the wall layer and placed at 1000 on each axis while
                    // it loads.
                    m_NewModelMain = RoomObjectControllCreate.SetupMdlSimple(floor.CreateWallNode(),0,RoomUtility.GetWallLayer(0)-10,0,m_ChangeResID,m_ChangeMngID,true) as RoomObjectMdlSprite;
                    m_NewModelMain.transform.localPosition = Vector3.one*1000.0f;

                    floor = pbuilder.GetFloorManager(1);
                    m_NewModelSub = RoomObjectControllCreate.SetupMdlSimple(floor.CreateWallNode(),1,RoomUtility.GetWallLayer(1)-10,0,m_ChangeResID,m_ChangeMngID,true) as RoomObjectMdlSprite;
                    m_NewModelSub.transform.localPosition = Vector3.one*1000.0f;
                }
                m_Step++;
                break;
            case 2:
                {
                    if(m_NewModelMain.IsPreparing() == false)
                    {
                        // Bit 1 marks the main sprite ready and bit 2 the sub sprite. The bits
                        // stay set across calls, so the step advances only once both have been
                        // seen ready, giving 3.
                        m_Flag |= 1;
                    }
                    if(m_NewModelSub.IsPreparing() == false)
                    {
                        m_Flag |= 2;
                    }
    
                    if(m_Flag >= 3)
                    {
                        floor = pbuilder.GetFloorManager(0);

                        m_NewModelMain.transform.localPosition = floor.GetWall().transform.localPosition;
                        // Sorted 10 above the normal wall layer, so the fading sprite draws over
                        // the wall it replaces.
                        m_NewModelMain.SetSortingOrder( 0f , RoomUtility.GetWallLayer(0) + 10);
                        m_NewModelMain.SetBaseColor(floor.GetBaseColor());
                        m_NewModelMain.SetFadeIn(0.2f);
    
                        floor = pbuilder.GetFloorManager(1);
                        m_NewModelSub.transform.localPosition = floor.GetWall().transform.localPosition;
                        m_NewModelSub.SetSortingOrder( 0f , RoomUtility.GetWallLayer(1) + 10);
                        m_NewModelSub.SetBaseColor(floor.GetBaseColor());
                        m_NewModelSub.SetFadeIn(0.2f);

                        m_Step++;
                    }
                }
                break;
            case 3:
                m_Time += Time.deltaTime;

                // Waits the same 0.2 seconds as the fade, then restores the normal wall layer
                // before ChangeWall takes the sprite, and completes the command.
                if(m_Time >= 0.2f)
                {
                    m_NewModelMain.SetSortingOrder( 0f , RoomUtility.GetWallLayer(0));
                    floor = pbuilder.GetFloorManager(0);
                    floor.ChangeWall(m_NewModelMain);
                    m_NewModelMain = null;
    
                    m_NewModelSub.SetSortingOrder( 0f , RoomUtility.GetWallLayer(1));
                    floor = pbuilder.GetFloorManager(1);
                    floor.ChangeWall(m_NewModelSub);
                    m_NewModelSub = null;
                
                    m_Step++;
                    ret = true;
                    m_Enable    = false;
                }
                break;
            case 4:
                break;
            }

            return ret;
        }
    }
}
