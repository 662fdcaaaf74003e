/*
 * Syncs the player's town layout with the server. It fetches the town list and loads it with
 * WWWComUtil.SetTownBuildListKey. CheckTownBuildListKey then adds to the local build list each
 * default object, with category 0 and wake-up 0, that is missing from that list but present in the
 * local facility data. If anything was added, or no town ID exists yet, a DefaultBuildUp step is
 * queued. That step sends the build list string as a new town or as an update to MngID, and its
 * callback stores the returned ID. DefStepChk runs the queued steps in order and ends the module
 * when none are left.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
    public class TownComSetUp : IFldNetComModule
    {
        public enum eStep
        {
            GetState = 0,
            WaitCheck,
            DefaultBuildUp,
            SetUpCheck,
            DefStepChk,
            End,
        }

        private eStep m_Step;
        /// <summary>
        /// Steps waiting to run, taken from the front by DefStepChk; CheckTownBuildListKey adds at
        /// most one DefaultBuildUp per call.
        /// </summary>
        private List<eStep> m_DefaultStep;

        public TownComSetUp() : base(IFldNetComManager.Instance)
        {
            m_DefaultStep = new List<eStep>();
        }


        public bool SetUp()
        {
            TownComAPIGetAll api = new TownComAPIGetAll();
            api.playerId = SingletonMonoBehaviour<GameSystem>.Inst.UserDataMng.UserData.ID;

            m_NetMng.SendCom(api, CallbackSetUp);
            return true;
        }

        public bool DefaultBuildUp()
        {
            UserTownData pdat = UserDataUtil.TownData;

            // A MngID of -1 means the server has no town for this player yet, so a new one is
            // created and its ID comes back in the callback.
            if (pdat.MngID == -1)
            {
                TownComAPINewSet api = new TownComAPINewSet();

                api.gridData = UserTownUtil.CreateTownBuildListString();

                m_NetMng.SendCom(api, CallbackDefaultBuildUp);
            }
            else
            {
                TownComAPISet api = new TownComAPISet();

                api.managedTownId = pdat.MngID;
                api.gridData = UserTownUtil.CreateTownBuildListString();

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
                    SetUp();
                    m_Step = eStep.WaitCheck;
                    break;

                case eStep.WaitCheck:
                    break;

                case eStep.DefStepChk:
                    if (m_DefaultStep.Count == 0)
                    {
                        m_Step = eStep.End;
                    }
                    else
                    {
                        m_Step = m_DefaultStep[0];
                        m_DefaultStep.RemoveAt(0);
                    }

                    break;

                case eStep.DefaultBuildUp:
                    DefaultBuildUp();
                    // After the send, the module waits in SetUpCheck until CallbackDefaultBuildUp
                    // moves it on to DefStepChk.
                    m_Step = eStep.SetUpCheck;
                    break;

                case eStep.SetUpCheck:
                    break;

                case eStep.End:
                    bret = false;
                    break;
            }

            return bret;
        }

        private void CallbackSetUp(INetComHandle phandle)
        {
            TownResponseTypes.GetAll data = phandle.GetResponse() as TownResponseTypes.GetAll;

            if (data != null)
            {
                WWWComUtil.SetTownBuildListKey(data.managedTowns);
                CheckTownBuildListKey();
                // An empty queue means the local build list already matched the defaults and a
                // town ID was known, so nothing needs to be sent.
                if (m_DefaultStep.Count == 0)
                {
                    m_Step = eStep.End;
                }
                else
                {
                    m_Step = eStep.DefStepChk;
                }
            }
        }

        private void CallbackDefaultBuildUp(INetComHandle phandle)
        {
            TownResponseTypes.Set data = phandle.GetResponse() as TownResponseTypes.Set;

            if (data != null)
            {
                // Stores the server's town ID, so later syncs update this town instead of creating
                // another.
                UserDataUtil.TownData.UpManageID(data.managedTownId);
                m_Step = eStep.DefStepChk;
            }
        }

        private void CheckTownBuildListKey()
        {
            List<UserTownObjectData> pobjlist;
            DefaultObjectListDB pdb = FldDefaultObjectUtil.GetDB();

            // Becomes false as soon as any default object is added to the build list.
            bool bret = true;

            pobjlist = UserDataUtil.TownObjData;

            //Defaultでつくるべきもの
            for (int ii = 0; ii < pdb.m_Params.Length; ii++)
            {
                if ((pdb.m_Params[ii].m_Category == 0) &&
                    (pdb.m_Params[ii].m_WakeUp == 0))
                {
                    bool bchk = false;

                    // Default objects already in the build list are skipped.
                    for (int jj = 0; jj < UserDataUtil.TownData.GetBuildObjectDataNum(); jj++)
                    {
                        if (pdb.m_Params[ii].m_ObjectNo == UserDataUtil.TownData.GetBuildObjectDataAt(jj).m_ObjID)
                        {
                            bchk = true;
                            break;
                        }
                    }

                    if (bchk == false)
                    {
                        // An object is added only if the local facility data has it. For example,
                        // a default object 30 with no entry in TownObjData is left out of the
                        // build list.
                        for (int jj = 0; jj < pobjlist.Count; jj++)
                        {
                            if (pobjlist[jj].ObjID == pdb.m_Params[ii].m_ObjectNo)
                            {
                                UserTownData.BuildObjectData data =
                                    UserTownUtil.CreateUserTownBuildData(pobjlist[jj].m_ManageID,
                                        pobjlist[jj].BuildPoint, pobjlist[jj].ObjID, true, pobjlist[jj].BuildTime);
                                UserDataUtil.TownData.AddBuildObjectData(data);
                                bret = false;
                                break;
                            }
                        }
                    }
                }
            }

            // Even when nothing was added, a MngID of -1 still queues a send, so a new town gets
            // created.
            if ((bret == false) || (UserDataUtil.TownData.MngID == -1))
            {
                m_DefaultStep.Add(eStep.DefaultBuildUp);
            }
        }
    };
}
