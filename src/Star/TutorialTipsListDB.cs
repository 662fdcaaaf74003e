/*
 * Asset holding tutorial tip entries, read by index in TutorialTipsListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class TutorialTipsListDB : ScriptableObject
	{
		public TutorialTipsListDB_Param[] m_Params;
	}
}
