/*
 * Asset holding the field item drop list rows.
 */
using UnityEngine;

namespace Star
{
	public class FieldItemDropListDB : ScriptableObject
	{
		public FieldItemDropListDB_Param[] m_Params;
	}
}
