/*
 * Deletes every town the player has on the server and then every town facility, sending one
 * request at a time. After PlaySend registers the module, the manager polls UpFunc. UpFunc first
 * fetches the town list, and its callback fills m_Table with the town IDs. Each DeleteUp step
 * sends one remove request and then waits in SetUpCheck until that request's callback sets the
 * step back to DeleteUp. When the town IDs run out, the facility list is fetched and the same loop
 * removes each facility. Finally the connecting icon is closed and the module ends. m_Table and
 * m_DelStep are shared by both phases and are reset by each list callback.
 */
using UnityEngine;

namespace Star
{
    public class TownComAllDelete : IFldNetComModule
    {
        public enum eStep
        {
            GetState = 0,
            WaitCheck,
            DeleteUp,
            SetUpCheck,
            GetObjState,
            DeleteObjUp,
            End,
        }

        private eStep m_Step;

        private long[] m_Table;
        private int m_DelStep;

        public TownComAllDelete() : base(IFldNetComManager.Instance)
        {
        }

        public void PlaySend()
        {
            m_NetMng.AddModule(this);
        }

        public bool SetUp()
        {
            TownComAPIGetAll api = new TownComAPIGetAll
            {
                playerId = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.ID
            };

            m_NetMng.SendCom(api, CallbackSetUp);
            return true;
        }

        private void CallbackSetUp(INetComHandle phandle)
        {
            // If the response is not a GetAll, m_Step stays at WaitCheck and UpFunc keeps
            // returning true without sending anything more.
            TownResponseTypes.GetAll data = phandle.GetResponse() as TownResponseTypes.GetAll;

            if (data != null)
            {
                m_DelStep = 0;
                m_Table = new long[data.managedTowns.Length];
                for (int i = 0; i < data.managedTowns.Length; i++)
                {
                    m_Table[i] = data.managedTowns[i].managedTownId;
                }

                m_Step = eStep.DeleteUp;
            }
        }

        public bool SetUpObjList()
        {
            TownComAPIObjGetAll api = new TownComAPIObjGetAll();

            m_NetMng.SendCom(api, CallbackObjSetUp);
            return true;
        }

        private void CallbackObjSetUp(INetComHandle phandle)
        {
            TownFacilityResponseTypes.GetAll data = phandle.GetResponse() as TownFacilityResponseTypes.GetAll;

            if (data != null)
            {
                m_DelStep = 0;
                m_Table = new long[data.managedTownFacilities.Length];
                for (int i = 0; i < data.managedTownFacilities.Length; i++)
                {
                    m_Table[i] = data.managedTownFacilities[i].managedTownFacilityId;
                }

                m_Step = eStep.DeleteObjUp;
            }
        }

        /// <summary>
        /// Returns true while work remains and false only once the End step has been reached.
        /// </summary>
        public override bool UpFunc()
        {
            bool bret = true;

            switch (m_Step)
            {
                case eStep.GetState:
                    SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Open();
                    SetUp();
                    m_Step = eStep.WaitCheck;
                    break;

                case eStep.WaitCheck:
                    break;

                case eStep.DeleteUp:
                    // The step is set to SetUpCheck before the send, so the reply to this request
                    // is what moves it back to DeleteUp. If nothing was left to send, the step is
                    // replaced with GetObjState instead.
                    m_Step = eStep.SetUpCheck;
                    if (!DefaultDeleteManage())
                    {
                        m_Step = eStep.GetObjState;
                    }

                    break;

                case eStep.SetUpCheck:
                    break;

                case eStep.GetObjState:
                    SetUpObjList();
                    m_Step = eStep.WaitCheck;
                    break;

                case eStep.DeleteObjUp:
                    m_Step = eStep.SetUpCheck;
                    if (!DefaultDeleteObjManage())
                    {
                        // This closes the connecting icon that was opened in GetState, once the
                        // last facility remove has finished.
                        SingletonMonoBehaviour<GameSystem>.Inst.ConnectingIcon.Close();
                        m_Step = eStep.End;
                    }

                    break;

                case eStep.End:
                    bret = false;
                    break;
            }

            return bret;
        }

        /// <summary>
        /// Sends the removal for m_Table[m_DelStep] and advances the index. For example, with three
        /// IDs the first three calls send requests and the fourth returns false. An empty table
        /// returns false at once, so the next phase starts straight away.
        /// </summary>
        public bool DefaultDeleteManage()
        {
            if (m_DelStep < m_Table.Length)
            {
                TownComAPIRemove api = new TownComAPIRemove();
                api.managedTownId = m_Table[m_DelStep];
                m_DelStep++;
                m_NetMng.SendCom(api, CallbackDeleteUp);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The response is not inspected, so any reply continues the loop to the next ID.
        /// </summary>
        private void CallbackDeleteUp(INetComHandle phandle)
        {
            m_Step = eStep.DeleteUp;
        }

        public bool DefaultDeleteObjManage()
        {
            if (m_DelStep < m_Table.Length)
            {
                TownComAPIObjRemove api = new TownComAPIObjRemove();
                api.managedTownFacilityId = m_Table[m_DelStep];
                m_DelStep++;
                m_NetMng.SendCom(api, CallbackDeleteObjUp);
                return true;
            }

            return false;
        }

        private void CallbackDeleteObjUp(INetComHandle phandle)
        {
            m_Step = eStep.DeleteObjUp;
        }
    }
}
