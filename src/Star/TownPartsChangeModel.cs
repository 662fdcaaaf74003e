/*
 * A town parts action that tells a building handler to swap its model. PartsUpdate accumulates
 * frame time until it reaches m_MaxTime, sends a TownHandleActionModelObj with the new resource ID
 * and the given manage ID, and then returns false on the following update.
 */
using UnityEngine;

namespace Star
{
    /// <summary>
    /// タウン建物が入れ替わる時のパーツ
    /// </summary>
	public class TownPartsChangeModel : ITownPartsAction
	{

        public enum eStep
        {
            FadeOut = 0, // 消え中 常に0
            ModelChange, // モデルを変更
            
        }

        
        float m_MaxTime;
        float m_Time;

        eStep m_Step;

        ITownObjectHandler m_Build;

        public GameObject m_DelObj;


        long m_ChangeManageID;
        int m_ChangeResID;      

        
        public TownPartsChangeModel(GameObject pdelobj,ITownObjectHandler pbuild,int fnewobjid
                                    ,long fmanageid)
		{
            m_Build            = pbuild;
            m_ChangeResID      = fnewobjid;
            m_ChangeManageID   = fmanageid;
            
         
            m_DelObj = pdelobj;

            m_Active = true;

            // With m_MaxTime at zero the first update always passes the time check, so the event
            // goes out on the first frame and the action ends on the second.
            m_MaxTime = 0.0f;
            m_Time = 0.0f;

            m_Step = eStep.FadeOut;
            
		}

        public override bool PartsUpdate()
        {
            switch (m_Step)
            {
                case eStep.FadeOut:
                    m_Time += Time.deltaTime;
                    if (m_Time >= m_MaxTime)
                    {
                        m_Step = eStep.ModelChange;
                        m_Build.RecvEvent(new TownHandleActionModelObj(m_ChangeResID,m_ChangeManageID));                                             
                    }

                    break;
                case eStep.ModelChange:
                    m_Active = false;

                    break;
            }


            return m_Active;
        }

	}
}
