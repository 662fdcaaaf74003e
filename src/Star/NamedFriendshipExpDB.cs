/*
 * Asset holding the friendship experience rows read through NamedFriendshipExpDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class NamedFriendshipExpDB : ScriptableObject
	{
		public NamedFriendshipExpDB_Param[] m_Params;
	}
}
