/*
 * Saves a debug town layout to the server. On its first update it sends the debug grid string,
 * either as a new town when TownData.DebugMngID is -1 or as an update of that town otherwise, and
 * then waits. The callback stores the returned town ID in DebugMngID and moves the step to End, so
 * the next UpFunc returns false.
 */
using UnityEngine;

namespace Star
{
    public class TownComDebugSetUp : IFldNetComModule
    {
        public enum eStep
        {
            GetState = 0,
            WaitCheck,
            End,
        }

        private eStep m_Step;

        public TownComDebugSetUp(int fmode = 0) : base(IFldNetComManager.Instance)
        {
        }

        public void PlaySend()
        {
            m_NetMng.AddModule(this);
        }

        public bool DefaultBuildUp()
        {
            UserTownData pdat = UserDataUtil.TownData;

            if (pdat.DebugMngID == -1)
            {
                TownComAPINewSet api = new TownComAPINewSet();

                api.gridData = UserTownUtil.CreateTownDebugPlayString();

                m_NetMng.SendCom(api, CallbackDefaultBuildUp);
            }
            else
            {
                TownComAPISet api = new TownComAPISet();

                api.managedTownId = pdat.DebugMngID;
                api.gridData = UserTownUtil.CreateTownDebugPlayString();

                m_NetMng.SendCom(api, CallbackDefaultBuildUp);
            }

            return true;
        }

        public override bool UpFunc()
        {
            bool bret = true;

            switch (m_Step)
            {
                case eStep.GetState:
                    // The step is set before the send, so the callback's change to End is not
                    // overwritten afterwards.
                    m_Step = eStep.WaitCheck;
                    DefaultBuildUp();
                    break;

                case eStep.WaitCheck:
                    break;

                case eStep.End:
                    bret = false;
                    break;
            }

            return bret;
        }

        private void CallbackDefaultBuildUp(INetComHandle phandle)
        {
            TownResponseTypes.Set data = phandle.GetResponse() as TownResponseTypes.Set;

            // If the response is not a Set, the module stays in WaitCheck and keeps running.
            if (data != null)
            {
                UserDataUtil.TownData.DebugMngID = data.managedTownId;
                m_Step = eStep.End;
            }
        }
    }

}
