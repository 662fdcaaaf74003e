using System;

namespace Star
{
	[Serializable]
	public struct CRIFileVersionDB_Param
	{
		public string m_FileName;
		public int m_Version;
	}
}
