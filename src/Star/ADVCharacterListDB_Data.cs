/*
 * Serializable per-entry record of face placement values and pattern numbers, held in a character
 * entry's m_Datas.
 */
using System;

namespace Star
{
	[Serializable]
	public struct ADVCharacterListDB_Data
	{
		public int m_FaceReferenceImageType;
		public float m_FaceX;
		public float m_FaceY;
		public float m_FacePicX;
		public float m_FacePicY;
		public float m_FacePivotX;
		public float m_FacePivotY;
		public int m_DummyStandPic;
		public int m_FacePattern;
	}
}
