/*
 * Build commands for field objects, each a subclass that sets its eCmd code and target IDs and may
 * carry a completion callback. FieldBuildCmdQue collects them and finds or removes them by exact
 * runtime type, first match only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Star
{
	public class FieldBuilCmdBase
	{
		//=======================================================================
		//!< 建築状態コード
		//=======================================================================
		public enum	eCmd
		{
			Add = 0,
			Move,
			Swap,
			Remove,
			LevelUp,
		}

		public eCmd			m_Cmd;
		public uint			m_AccessKey;
		public Action<bool>	m_Callback;

		/// <summary>
		/// Callers report the outcome here; nothing happens when no callback was attached.
		/// </summary>
		public void CheckCallback( bool fsuccess )
		{
			if( m_Callback != null ) {
				m_Callback(fsuccess);
			}
		}
	};

	public class FieldBuildCmdAdd : FieldBuilCmdBase
	{
		public int			m_BuildPoint;
		public long			m_ManageID;
		public int			m_ObjID;

		public FieldBuildCmdAdd( long fmanageid, int fpoint, int fobjid )
		{
			m_BuildPoint = fpoint;
			m_ManageID = fmanageid;
			m_ObjID = fobjid;
			m_Cmd = eCmd.Add;
		}
	};

	public class FieldBuildCmdRemove : FieldBuilCmdBase
	{
		public int			m_BuildPoint;
		public long			m_ManageID;

		public FieldBuildCmdRemove( long fmanageid, int fpoint )
		{
			m_BuildPoint = fpoint;
			m_ManageID = fmanageid;
			m_Cmd = eCmd.Remove;
		}
	};

	public class FieldBuildCmdLevelUp : FieldBuilCmdBase
	{
		public long			m_ManageID;

		public FieldBuildCmdLevelUp( long fmanageid )
		{
			m_ManageID = fmanageid;
			m_Cmd = eCmd.LevelUp;
		}
	};

	public class FieldBuildCmdQue
	{
		private List<FieldBuilCmdBase>	m_List = new List<FieldBuilCmdBase>();

		public FieldBuildCmdQue()
		{
		}

		public void AddComQue( FieldBuilCmdBase pque,  Action<bool> pcallback = null )
		{
			// Overwrites any callback already set on the command, including with null.
			pque.m_Callback = pcallback;
			m_List.Add( pque );
		}

		public FieldBuilCmdBase GetQue( System.Type ftype )
		{
			int	i;
			int	num = m_List.Count;
			for( i = 0; i < num; i++ )
			{
				// GetType equality matches only the exact class, not subclasses.
				if( m_List[i].GetType() == ftype )
				{
					return m_List[i];
				}
			}
			return null;
		}

		public void RemoveQue( System.Type ftype )
		{
			int	i;
			int	num = m_List.Count;
			for( i = 0; i < num; i++ )
			{
				if( m_List[i].GetType() == ftype )
				{
					// Only the first command of that type is removed.
					m_List.RemoveAt( i );
					break;
				}
			}
		}
	};
}
