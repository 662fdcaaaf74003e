/*
 * An inspector-editable list that pairs each name with a pixel format and U and V repeat flags.
 */
using UnityEngine;

public class MibHandler : MonoBehaviour
{
	[System.Serializable]
	public class MibInfo
	{
		public string				m_Name;
		public Galvitia.ePixelFormat	m_PixelFormat;
		public bool					m_bRepeatU;
		public bool					m_bRepeatV;
	}
	
	public MibInfo[]		m_MibInfoArray;
}
