/*
 * Describes the requests to the town and town-facility server endpoints. Each class derives from
 * INetComHandle, and its constructor only sets the API path, the Request flag and the response
 * type that callers later cast GetResponse to. The public fields hold the request parameters.
 * Callers build an instance, fill in its fields and pass it to SendCom together with a callback.
 * The two get_all requests set Request to false, and every other request sets it to true.
 */
using Star;


#region 街情報実態のタイプ

namespace Star
{
    /// <summary>
    /// TownComAllDelete and TownComSetUp fill playerId from the user data ID and read managedTowns
    /// from the response.
    /// </summary>
    public class TownComAPIGetAll : INetComHandle
    {
        public long playerId;

        public TownComAPIGetAll()
        {
            ApiName = "player/town/get_all";
            Request = false;
            ResponseType = typeof(TownResponseTypes.GetAll);
        }
    }

    /// <summary>
    /// Uses the same path as TownComAPINewSet, but it carries an existing managedTownId whose grid
    /// is replaced. The setup modules choose this class when a town ID is already stored.
    /// </summary>
    public class TownComAPISet : INetComHandle
    {
        public long managedTownId;
        public string gridData;

        public TownComAPISet()
        {
            ApiName = "player/town/set";
            Request = true;
            ResponseType = typeof(TownResponseTypes.Set);
        }
    }

    /// <summary>
    /// Has no town ID; the setup modules send it when the stored ID is -1 and then save the
    /// managedTownId returned in the Set response.
    /// </summary>
    public class TownComAPINewSet : INetComHandle
    {
        public string gridData;

        public TownComAPINewSet()
        {
            ApiName = "player/town/set";
            Request = true;
            ResponseType = typeof(TownResponseTypes.Set);
        }
    }

    /// <summary>
    /// The town remove request uses TownResponseTypes.Set as its response type; TownComAllDelete
    /// ignores the response.
    /// </summary>
    public class TownComAPIRemove : INetComHandle
    {
        public long managedTownId;

        public TownComAPIRemove()
        {
            ApiName = "player/town/remove";
            Request = true;
            ResponseType = typeof(TownResponseTypes.Set);
        }
    }
}

#endregion

#region 街の施設系
namespace Star
{
    /// <summary>
    /// Takes no parameters; it is used both to check for missing default facilities and to list the
    /// facilities to delete.
    /// </summary>
    public class TownComAPIObjGetAll : INetComHandle
    {
        public TownComAPIObjGetAll()
        {
            ApiName = "player/town_facility/get_all";
            Request = false;
            ResponseType = typeof(TownFacilityResponseTypes.GetAll);
        }
    }

    /// <summary>
    /// TownComObjSetUp fills only the facility ID, buildPointIndex and openState, so buildTime and
    /// actionNo keep their default values.
    /// </summary>
    public class TownComAPIObjbuildPointSet : INetComHandle
    {
        public long managedTownFacilityId;
        public int buildPointIndex;
        public int openState;
        public long buildTime;
        public int actionNo;

        public TownComAPIObjbuildPointSet()
        {
            ApiName = "player/town_facility/build_point/set";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Buildpointset);
        }
    }

    /// <summary>
    /// Sends state entries for several facilities in one request, as an array of
    /// WWWTypes.TownFacilitySetState.
    /// </summary>
    public class TownComAPIObjbuildPointSetAll : INetComHandle
    {
        public WWWTypes.TownFacilitySetState[] townFacilitySetStates;

        public TownComAPIObjbuildPointSetAll()
        {
            ApiName = "player/town_facility/build_point/set_all";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Buildpointsetall);
        }
    }

    /// <summary>
    /// Carries the same fields as the level-up request, except buildTime in place of actionTime,
    /// and goes to the prepare_level_up endpoint.
    /// </summary>
    public class TownComAPIObjPreLeveUp : INetComHandle
    {
        public long managedTownFacilityId;
        public int nextLevel;
        public int openState;
        public long buildTime;

        public TownComAPIObjPreLeveUp()
        {
            ApiName = "player/town_facility/prepare_level_up";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Preparelevelup);
        }
    }

    /// <summary>
    /// TownComObjSetUp sends this request with nextLevel set to the facility's current local level
    /// and fills only the ID, level and open state.
    /// </summary>
    public class TownComAPIObjLeveUp : INetComHandle
    {
        public long managedTownFacilityId;
        public int nextLevel;
        public int openState;
        public long actionTime;

        public TownComAPIObjLeveUp()
        {
            ApiName = "player/town_facility/level_up";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Levelup);
        }
    }

    /// <summary>
    /// Differs from the plain level-up request by the extra remainingTime field and its
    /// gem_level_up path.
    /// </summary>
    public class TownComAPIObjGemLeveUp : INetComHandle
    {
        public long managedTownFacilityId;
        public int nextLevel;
        public int openState;
        public long actionTime;
        public long remainingTime;

        public TownComAPIObjGemLeveUp()
        {
            ApiName = "player/town_facility/gem_level_up";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Gemlevelup);
        }
    }

    /// <summary>
    /// Sends an item number, an amount and an action time for one facility to item_up.
    /// </summary>
    public class TownComAPIObjItemUp : INetComHandle
    {
        public long managedTownFacilityId;
        public int itemNo;
        public int amount;
        public long actionTime;

        public TownComAPIObjItemUp()
        {
            ApiName = "player/town_facility/item_up";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Itemup);
        }
    }

    /// <summary>
    /// Both fields are strings: TownComObjSetUp sends the object number as text and "1" as the
    /// amount, and then parses managedTownFacilityIds from the response as a single long.
    /// </summary>
    public class TownComAPIObjAdd : INetComHandle
    {
        public string facilityId;
        public string amount;

        public TownComAPIObjAdd()
        {
            ApiName = "player/town_facility/add";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Add);
        }
    }

    /// <summary>
    /// Sends a batch of purchase entries as an array of WWWTypes.TownFacilityBuyState.
    /// </summary>
    public class TownComAPIObjBuyAll : INetComHandle
    {
        public WWWTypes.TownFacilityBuyState[] townFacilityBuyStates;

        public TownComAPIObjBuyAll()
        {
            ApiName = "player/town_facility/buy_all";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Buyall);
        }
    }

    /// <summary>
    /// TownComAllDelete sends this request once for each facility ID it collected.
    /// </summary>
    public class TownComAPIObjRemove : INetComHandle
    {
        public long managedTownFacilityId;

        public TownComAPIObjRemove()
        {
            ApiName = "player/town_facility/remove";
            Request = true;
            ResponseType = typeof(TownFacilityResponseTypes.Remove);
        }
    }
}
#endregion
