using UnityEngine;

namespace Galvitia
{
	/// <summary>
	/// Source data of one articulated-dynamics joint: the node it moves, its place in the
	/// hierarchy and its physical values.
	/// </summary>
	[System.Serializable]
	public class MsbADJointParam
	{
		public string	m_Name;							// 動かすノード(Transform)の名前
		public int		m_ParentIdxOfADHierarchy = -1;	// 親ジョイントの番号(-1:ルート)
		public int		m_NumberOfIKGroup;				// ルートから続くIKグループのジョイント数(ルートのみ)
		public float	m_Mass = 1.0f;					// 質量
		public bool		m_bLock;						// アニメーションに固定
		public Vector3	m_Gravity = new Vector3(0.0f, -9.8f, 0.0f);	// 重力加速度
	}
}
