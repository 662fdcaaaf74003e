/*
 * Component holding an inspector-set table that pairs a GameObject with an access key and an
 * animation name.
 */
using UnityEngine;
using System;

namespace Star
{
	public class McatFileHelper : MonoBehaviour
	{
		[Serializable]
		public struct MabFileState
		{
			public GameObject	m_MabFile;
			public int			m_AccessKey;
			public string		m_AnimeName;
		}

		[SerializeField]
		public  MabFileState[]	m_Table = null;

		public McatFileHelper()
		{
		}
	}

}
