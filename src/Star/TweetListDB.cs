/*
 * Asset holding the tweet entries, searched by ID in TweetListDB_Ext.
 */
using UnityEngine;

namespace Star
{
	public class TweetListDB : ScriptableObject
	{
		public TweetListDB_Param[] m_Params;
	}
}
