/*
 * An asset listing the file version entries passed to the installer.
 */
using UnityEngine;

namespace Star
{
	public class CRIFileVersionDB : ScriptableObject
	{
		public CRIFileVersionDB_Param[] m_Params;
	}
}
