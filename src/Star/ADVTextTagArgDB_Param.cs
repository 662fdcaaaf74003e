/*
 * Serializable row holding one reference name string.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVTextTagArgDB_Param
	{
		public string m_ReferenceName;
	}
}
