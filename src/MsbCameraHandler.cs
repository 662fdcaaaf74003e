/*
 * Copies a named camera node's pose and lens from a model onto an attached Unity Camera. Init
 * copies the serialized parameters into a separate work copy and finds the node under the owner;
 * UpdateParam then applies that work copy each frame and does nothing while no camera is attached.
 */
using UnityEngine;

/// <summary>
/// カメラ管理クラス(MSB): モデル内のカメラノードの位置とレンズを、付けられたカメラに反映する
/// </summary>
[System.Serializable]
public class MsbCameraHandler
{
	// 焦点距離から画角を求めるときのフィルムの縦幅(mm)
	private const float FILM_HEIGHT = 24.0f;

	[System.Serializable]
	public class MsbCameraParam
	{
		public float	m_FocalLength = 50.0f;		// 焦点距離(mm)
		public float	m_OrthographicsSize = 5.0f;	// 平行投影のサイズ

		public MsbCameraParam()
		{
		}

		public MsbCameraParam(MsbCameraParam src)
		{
			m_FocalLength		= src.m_FocalLength;
			m_OrthographicsSize	= src.m_OrthographicsSize;
		}
	}

	public string			m_Name;		// カメラノード名
	public MsbCameraParam	m_Src;		// パラメータ(オリジナル)

	private MsbCameraParam	m_Work;		// パラメータ(作業用)
	private Transform		m_Node;
	private Camera			m_Camera;

	public void Init(MsbHandler owner)
	{
		// Init must run before UpdateParam is called with a camera attached, since m_Work is only
		// created here.
		m_Work = new MsbCameraParam(m_Src);
		m_Node = MsbHandler.FindTransform(owner.transform, m_Name);
	}

	public MsbCameraParam GetWork()
	{
		return m_Work;
	}

	public void AttachCamera(Camera camera)
	{
		m_Camera = camera;
	}

	public void DetachCamera()
	{
		m_Camera = null;
	}

	public void UpdateParam()
	{
		if (m_Camera == null)
		{
			return;
		}
		if (m_Node != null)
		{
			m_Camera.transform.position = m_Node.position;
			m_Camera.transform.rotation = m_Node.rotation;
		}
		if (m_Camera.orthographic)
		{
			m_Camera.orthographicSize = m_Work.m_OrthographicsSize;
		}
		else if (m_Work.m_FocalLength > 0.0f)
		{
			// Vertical angle from a 24 mm film height: 50 mm gives 2*atan(12/50), about 27
			// degrees; a focal length of zero or less leaves fieldOfView unchanged.
			m_Camera.fieldOfView = 2.0f * Mathf.Atan2(FILM_HEIGHT * 0.5f, m_Work.m_FocalLength) * Mathf.Rad2Deg;
		}
	}
}
