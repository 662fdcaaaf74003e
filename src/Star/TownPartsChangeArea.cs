/*
 * A town parts action that swaps the model at a build point, one step per PartsUpdate. The first
 * step sets the manage ID of the backed-up build point's tree node to -1. It then waits 0.1
 * seconds and sends the handler a TownHandleActionModelObj carrying the new object ID and the
 * handler's own manage ID. The action reports itself finished on the update after that event is
 * sent.
 */
using UnityEngine;


namespace Star
{
	public class TownPartsChangeArea : ITownPartsAction
	{
        public enum eStep
        {
            FadeOutIn = 0, // 交換始り
            FadeOut,  // 消え中
            ModelChange, // モデルを変更
        }


        TownBuilder m_Builder;

        float m_MaxTime;
        float m_Time;

        eStep m_Step;

        ITownObjectHandler m_Handle;        

        int m_NextObjectID;

        int m_BackBuildPoint; // エリア入れ替えるポイントのIｄをバックアップ


        
        public TownPartsChangeArea(TownBuilder pbuilder,ITownObjectHandler phandle,int fbackbuildpoint
            ,int fobjid)
		{
            m_Builder = pbuilder;
            m_BackBuildPoint = fbackbuildpoint;
            m_Handle = phandle;

            m_NextObjectID = fobjid;

            m_Active = true;

            m_Step = eStep.FadeOutIn;
        }

        public override bool PartsUpdate()
		{
            switch (m_Step)
            {
            case eStep.FadeOutIn:
                    {
                        TownBuildLinkPoint buildlink = m_Builder.GetBuildTree().GetBuildPointTreeNode(m_BackBuildPoint);
                        // If no tree node has the backed-up ID, the reset is skipped but the wait
                        // and the model event still happen.
                        if (buildlink != null)
                        {
                            buildlink.ChangeManageID(-1);
                        }
                        
                        m_Step = eStep.FadeOut;
                        m_MaxTime = 0.1f;
                        m_Time = 0.0f;
                    }
                    break;
            case eStep.FadeOut:
                    // The wait uses frame time, so a single long frame of 0.1 seconds or more
                    // passes the check at once.
                    m_Time += Time.deltaTime;
                    if(m_Time >= m_MaxTime)
                    {
                        m_Step = eStep.ModelChange;
                        TownHandleActionModelObj action = new TownHandleActionModelObj(m_NextObjectID,m_Handle.GetManageID());
                        m_Handle.RecvEvent(action);
                    }
                
                break;
            case eStep.ModelChange:
                    // Returning false here tells the caller the swap is done.
                    m_Active = false;

                break;
            }


            return m_Active;
		}

      

	}
}
