/*
 * Unity asset that holds the rank rows as a serialized array.
 */
using UnityEngine;

namespace Star
{
	public class MasterRankDB : ScriptableObject
	{
		public MasterRankDB_Param[] m_Params;
	}
}
