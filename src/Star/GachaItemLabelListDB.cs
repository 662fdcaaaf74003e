/*
 * Unity asset that holds the item label rows as a serialized array.
 */
using UnityEngine;

namespace Star
{
	public class GachaItemLabelListDB : ScriptableObject
	{
		public GachaItemLabelListDB_Param[] m_Params;
	}
}
