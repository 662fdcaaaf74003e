/*
 * Replaces a placed room object with a different model, one step per CalcRequest call. It creates
 * the new object at the old one's spot, removes the old one and sends a placement update, then
 * reports completion once the new model has finished preparing.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// スクリプト再実行
    /// </summary>
    public class RoomComModelChange : IRoomEventCommand
    {
        public int m_ObjID;
        public IRoomObjectControll m_Target;
        public IRoomObjectControll m_NewModel;
        public int m_Step;
        public long m_ManageID;

        public RoomComModelChange()
        {
            m_Type = eRoomRequest.ChangeModel;
            m_Enable = true;
        }

        /// <summary>
        /// Must be called before the first CalcRequest, because step 0 reads the target's category,
        /// direction, block position and floor.
        /// </summary>
        public void SetUpChangeModel( IRoomObjectControll pbase , long fbasemanageid , int fchangeobj )
        {
            m_ObjID = fchangeobj;
            m_ManageID = fbasemanageid;
            m_Target = pbase;
        }

        public override bool CalcRequest( RoomBuilder pbuild )
        {
            bool ret = false;
            switch(m_Step)
            {
            case 0:
                // The new object is built before RemoveObject because its placement is read from
                // m_Target, which is cleared right after.
                m_NewModel = pbuild.InstantiateObject( RoomObjectListUtil.CategoryIDToAccessKey(m_Target.ObjCategory,m_ObjID) , m_Target.GetDir(), 
                    m_Target.BlockData.PosX, m_Target.BlockData.PosY , m_Target.FloorID , m_ManageID );
                m_Step++;

                pbuild.RemoveObject( m_Target );
                m_Target = null;

                {
                    RoomComBuildScript cbs = new RoomComBuildScript(pbuild.GetManageID());
                    cbs.StackSendCmd(RoomComBuildScript.eCmd.ChangePlacement, 0, 0, null);
                    cbs.PlaySend();
                }
                break;
            case 1:
                // Stays in step 1 and returns false until preparing ends; then m_Enable is cleared
                // so RoomEventQue.Flush drops the command.
                if(!m_NewModel.IsPreparing())
                {
                    m_NewModel = null;
                    ret = true;
                    m_Enable    = false;
                    m_Step++;
                }
                break;
            case 2:
                break;
            }

            return ret;
        }
    }
}
