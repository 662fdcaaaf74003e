/*
 * An asset holding the rows of the room object table, which the lookups in RoomObjectListUtil scan
 * one by one.
 */
using UnityEngine;

namespace Star
{
	public class RoomObjectListDB : ScriptableObject
	{
		public RoomObjectListDB_Param[] m_Params;
	}
}
