/*
 * Handle action carrying a layer ID for a link-cut position event.
 */
namespace Star
{
	public class TownHandleActionLinkCut : ITownHandleAction
	{
		public int m_LayerID;

		public TownHandleActionLinkCut(int flayerid)
		{
			m_Type = eTownEventAct.LinkCutPos;
			m_LayerID = flayerid;
		}
	}
}
