/*
 * Base mission server API that MissionManager holds. CreateServerApi and DestroyServerApi delegate
 * to MissionServerApi. Every virtual member here is a default that does nothing or reports an idle
 * state: available, no list, no pre-completed missions.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Star
{
    public class IMissionServerApi : MonoBehaviour {

        public static IMissionServerApi CreateServerApi()
        {
            return MissionServerApi.CreateServer();
        }

        public static void DestroyServerApi()
        {
            MissionServerApi.DestroyServer();
        }

        public virtual bool IsAvailable()
        {
            return true;
        }


        /// <summary>
        /// Returns null here, but MissionManager.GetCategoryToMissionUIData iterates the result
        /// without a null check, so an override must supply a list.
        /// </summary>
        public virtual List<IMissionPakage> GetMissionList()
        {
            return null;
        }

        public virtual void StarApi()
        {
        }

        public virtual int GetPreCompNum()
        {
            return 0;
        }

        public virtual bool IsListUp()
        {
            return false;
        }

        public virtual bool IsPreComp()
        {
            return false;
        }

        public virtual IMissionPakage GetPreCompMission( PopupMaskFunc fmask )
        {
            return  null;
        }

        public virtual void UnlockAction( eXlsMissionSeg fcategory , int factionno)
        {
        }

        public virtual void CompleteMission( long fcompmangeid )
        {
            return;
        }

        public virtual void EntryRefreshCallback( RefreshCallback pcallback , int fkeyid )
        {
            return;
        }

        public virtual void ReleaseRefreshCallback( int fkeyid )
        {
            return;
        }

        public virtual void RebuildMissionList()
        {
        }
    }
}
