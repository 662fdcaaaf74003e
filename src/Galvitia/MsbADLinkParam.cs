namespace Galvitia
{
	/// <summary>
	/// Source data of one articulated-dynamics link: the two joints it ties and its rest length.
	/// </summary>
	[System.Serializable]
	public class MsbADLinkParam
	{
		public eADLinkType	m_LinkType;
		public int			m_SrcADJointIdx;
		public int			m_DstADJointIdx;
		public float		m_Length;
		public float		m_Radius;

		public MsbADLinkParam()
		{
		}

		public MsbADLinkParam(MsbADLinkParam src)
		{
			m_LinkType = src.m_LinkType;
			m_SrcADJointIdx = src.m_SrcADJointIdx;
			m_DstADJointIdx = src.m_DstADJointIdx;
			m_Length = src.m_Length;
			m_Radius = src.m_Radius;
		}
	}
}
