/*
 * Unity asset that holds the item table as a serialized row array.
 */
using UnityEngine;

namespace Star
{
	public class ItemListDB : ScriptableObject
	{
		public ItemListDB_Param[] m_Params;
	}
}
