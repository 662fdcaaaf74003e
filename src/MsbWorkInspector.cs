/*
 * Holds three serializable arrays that show in Unity's Inspector a name, a source handler and its
 * work parameters for objects, materials and cameras. Awake clears all three. Each Init method
 * replaces one array with num fresh entries whose handler and work references are null.
 */
using UnityEngine;

/// <summary>
/// MSBデバッグ用ビューワークラス
/// </summary>
[System.Serializable]
public class MsbWorkInspector : MonoBehaviour
{
	[System.Serializable]
	public class MsbObjectWorkInfo
	{
		public string					m_Name;
		public MsbObjectHandler         m_SrcHndl;
		public MsbObjectHandler.MsbObjectParam m_Work;
	}

	[System.Serializable]
	public class MsbMaterialWorkInfo
	{
		public string					m_Name;
		public MsbMaterialHandler       m_SrcHndl;
		public MsbMaterialHandler.MsbMaterialParam m_Work;
	}

	[System.Serializable]
	public class MsbCameraWorkInfo
	{
		public string					m_Name;
		public MsbCameraHandler			m_SrcHndl;
		public MsbCameraHandler.MsbCameraParam m_Work;
	}
	
    public MsbObjectWorkInfo[]	  	 m_ObjWorkInfoArray;
    public MsbMaterialWorkInfo[]  	 m_MatWorkInfoArray;
    public MsbCameraWorkInfo[]    	 m_CamWorkInfoArray;

	private void Awake()
    {
        // Until an Init method runs, all three arrays stay null.
        m_ObjWorkInfoArray = null;
		m_MatWorkInfoArray = null;
		m_CamWorkInfoArray = null;
	}

	public void InitObjectWorkInfoArray(int num)
	{
		// A num of 0 gives an empty array, and a negative num throws when the array is created.
		m_ObjWorkInfoArray = new MsbObjectWorkInfo[num];
		for( int i=0; i<num; i++)
		{
			m_ObjWorkInfoArray[i] = new MsbObjectWorkInfo();
			m_ObjWorkInfoArray[i].m_SrcHndl = null;
			m_ObjWorkInfoArray[i].m_Work = null;
		}
	}

	public void InitMaterialWorkArray(int num)
	{
		m_MatWorkInfoArray = new MsbMaterialWorkInfo[num];
		for( int i=0; i<num; i++)
		{
			m_MatWorkInfoArray[i] = new MsbMaterialWorkInfo();
			m_MatWorkInfoArray[i].m_SrcHndl = null;
			m_MatWorkInfoArray[i].m_Work = null;
		}
	}

	public void InitCameraWorkArray(int num)
	{
		m_CamWorkInfoArray = new MsbCameraWorkInfo[num];
		for( int i=0; i<num; i++)
		{
			m_CamWorkInfoArray[i] = new MsbCameraWorkInfo();
			m_CamWorkInfoArray[i].m_SrcHndl = null;
			m_CamWorkInfoArray[i].m_Work = null;
		}
	}
}
