/*
 * Records distinct names, then gives each an offset in a block of back-to-back names with one
 * extra unit after each; MakeNameOffsDB must run before GetOffs, and GetOffs needs a name that was
 * added.
 */
using System.Collections.Generic;
using System.IO;

namespace Galvitia
{
	public class MLD_Writer
	{
		public BinaryWriter			m_File;

		//---------------------------------------------------------------------
		public List<string>	m_NameDB;	//書き込んだ名前
		public List<int>	m_NameOffsDB;

		public MLD_Writer()
		{}

		public void AddName( string name )
		{
			if(!m_NameDB.Contains( name ))
			{
				m_NameDB.Add( name );
			}
		}

		/// <summary>
		/// Names "ab" and "c" with bodyOffs 100 give offsets 100 and 103 and a return value of 5.
		/// </summary>
		public int MakeNameOffsDB(int bodyOffs)
		{
			m_NameOffsDB	= new List<int>();

			int total = 0;
			for (int i = 0; i < m_NameDB.Count; i++)
			{
				m_NameOffsDB.Add(bodyOffs+total);
				total += m_NameDB[i].Length + 1;
			}

			return total;
		}

		public int GetOffs(string name)
		{
			int index = m_NameDB.FindIndex(name.Equals);
			return m_NameOffsDB[index];
		}
	}
}	//namespace Galvitia
