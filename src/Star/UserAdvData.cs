/*
 * Keeps the list of adv IDs that have occurred, and treats -1 as always occurred.
 */
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

namespace Star
{
	public class UserAdvData
	{
		/// <summary>
		/// Built from a copy of the given array by the constructor or SetAdvIDs, keeping any
		/// duplicates in it; GetOccurredAdvIDs returns this list itself, so callers can change it.
		/// </summary>
		private List<int>	m_OccurredAdvList;

		//==================================================
		public UserAdvData( int[] advIDs )
		{
			//==================================================
			this.m_OccurredAdvList	= new List<int>( advIDs );
		}

		//==================================================
		public UserAdvData()
		{
			//==================================================
			this.m_OccurredAdvList = new List<int>();

		}


		//==================================================
		public List<int> GetOccurredAdvIDs()
		{
			//==================================================
			return this.m_OccurredAdvList;
		}

		//==================================================
		public void SetAdvIDs( int[] advIDs )
		{
			//==================================================
			this.m_OccurredAdvList	= new List<int>( advIDs );
		}

		//==================================================
		public void AddOccurredAdvID( int advID )
		{
			//==================================================
			if ( !this.m_OccurredAdvList.Contains( advID ) )
			{
				// Added only when absent, so repeated calls store an ID once.
				this.m_OccurredAdvList.Add( advID );
			}
		}

		//==================================================
		public bool IsOccurredAdv( int advID )
		{
			//==================================================
			if ( advID == -1 )
			{
				// -1 counts as already occurred without checking the list.
				return true;
			}

			return this.m_OccurredAdvList.Contains( advID );
		}
	}
}
