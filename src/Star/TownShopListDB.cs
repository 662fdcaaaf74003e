/*
 * Asset holding the town shop list entries, each identified by m_ID.
 */
using UnityEngine;

namespace Star
{
	public class TownShopListDB : ScriptableObject
	{
		public TownShopListDB_Param[] m_Params;
	}
}
