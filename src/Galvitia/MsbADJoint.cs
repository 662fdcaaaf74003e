/*
 * Each frame, Prepare reloads the node's animated local transform, and a free joint is then pushed
 * by gravity and air friction in ExternalForce. After the solve, Finalyze reads the solved
 * position back and derives velocity. Flush then writes the rotation and stretched position to the
 * Transform. Locked joints, the root included, always track the animation. World matrices are
 * built from the parent's, so a parent's MakeMatrix must run before its children's.
 */
using UnityEngine;

namespace Galvitia
{
	/// <summary>
	/// One joint of an articulated-dynamics chain: a simulated world position moved by velocity
	/// and gravity, and the hierarchy matrix that the IK solve turns toward it; Flush writes the
	/// solved rotation back to the node.
	/// </summary>
	public class MsbADJoint
	{
		/// <summary>
		/// Marks the Transform a joint moves.
		/// </summary>
		public class HierarchyNode : MonoBehaviour
		{
			public Transform GetTransform()
			{
				return transform;
			}
		}

		/// <summary>
		/// Local transform of the joint and the world matrix built from its parent's.
		/// </summary>
		public class AD_HIE_CALC
		{
			public HierarchyNode	m_HierarchyNode;
			public AD_HIE_CALC		m_HieCalcParent;
			public Vector3			m_Position;
			public Quaternion		m_Rotation = Quaternion.identity;
			public Vector3			m_Scale = Vector3.one;
			public float			m_ScaleOfDistance = 1.0f;	// 親からの距離の伸び率
			public Matrix4x4		m_Matrix = Matrix4x4.identity;

			public void MakeMatrix()
			{
				// Only the translation is scaled by m_ScaleOfDistance, which stretches the
				// distance from the parent without scaling the node.
				Matrix4x4 local = Matrix4x4.TRS(m_Position * m_ScaleOfDistance, m_Rotation, m_Scale);
				if (m_HieCalcParent != null)
				{
					// The parent matrix must already be current for this frame; it is read here,
					// not rebuilt.
					m_Matrix = m_HieCalcParent.m_Matrix * local;
				}
				else
				{
					// ルートはシーン上の親ノードにつく
					Transform parent = m_HierarchyNode.GetTransform().parent;
					m_Matrix = (parent != null) ? parent.localToWorldMatrix * local : local;
				}
			}

			// ノードの今の(アニメーション後の)ローカル変換を読む
			public void Load(bool bRotation)
			{
				Transform t = m_HierarchyNode.GetTransform();
				m_Position = t.localPosition;
				m_Scale = t.localScale;
				// Free joints skip the rotation so that their simulated rotation survives the
				// animation.
				if (bRotation)
				{
					m_Rotation = t.localRotation;
				}
			}
		}

		private MsbArticulatedDynamicsHandler	m_Owner;
		private MsbADJointParam					m_Param;
		private AD_HIE_CALC						m_ADHieCalc = new AD_HIE_CALC();
		private Vector3							m_WorldPosition;
		private Vector3							m_OldWorldPosition;
		private Vector3							m_Velocity;
		private bool							m_bIKLinkStretch;

		public void Init(MsbArticulatedDynamicsHandler owner, MsbADJointParam param)
		{
			m_Owner = owner;
			m_Param = param;

			Transform root = owner.GetOwner().transform;
			// If the named node is not found, the owner root is used instead.
			Transform t = MsbHandler.FindTransform(root, param.m_Name);
			if (t == null)
			{
				t = root;
			}
			HierarchyNode node = t.GetComponent<HierarchyNode>();
			if (node == null)
			{
				// The marker is added once and reused when several joints or later runs reach the
				// same node.
				node = t.gameObject.AddComponent<HierarchyNode>();
			}
			m_ADHieCalc.m_HierarchyNode = node;
			m_ADHieCalc.Load(true);
		}

		public bool IsRoot()
		{
			// A parent index of -1 marks the root.
			return m_Param.m_ParentIdxOfADHierarchy == -1;
		}

		public bool IsLock()
		{
			// The root is always locked.
			return IsRoot() || m_Param.m_bLock;
		}

		// 衝突形状は持たないので常に false
		public bool IsCollided()
		{
			return false;
		}

		public int GetParentIdxOfADHierarchy()
		{
			return m_Param.m_ParentIdxOfADHierarchy;
		}

		public int GetNumberOfIKGroup()
		{
			return m_Param.m_NumberOfIKGroup;
		}

		public float GetMass()
		{
			return m_Param.m_Mass;
		}

		public void SetParent(MsbADJoint parent)
		{
			m_ADHieCalc.m_HieCalcParent = parent.m_ADHieCalc;
		}

		public AD_HIE_CALC GetADHieCalc()
		{
			return m_ADHieCalc;
		}

		public HierarchyNode GetHierarchyNode()
		{
			return m_ADHieCalc.m_HierarchyNode;
		}

		public Vector3 GetWorldPosition()
		{
			return m_WorldPosition;
		}

		public void SetWorldPosition(Vector3 pos)
		{
			m_WorldPosition = pos;
		}

		public void SetOldWorldPosition(Vector3 pos)
		{
			m_OldWorldPosition = pos;
		}

		public void EnableIKLinkStrecth(bool b)
		{
			m_bIKLinkStretch = b;
		}

		public bool IsIKLinkStretch()
		{
			return m_bIKLinkStretch;
		}

		// 計算状態をノードの今の状態から作り直す
		public void StartFromScratch()
		{
			m_ADHieCalc.Load(true);
			m_ADHieCalc.m_ScaleOfDistance = 1.0f;
			m_ADHieCalc.MakeMatrix();
			// Column 3 of the world matrix is its translation, which is the joint's world
			// position.
			m_WorldPosition = m_ADHieCalc.m_Matrix.GetColumn(3);
			m_OldWorldPosition = m_WorldPosition;
			m_Velocity = Vector3.zero;
		}

		/// <summary>
		/// Fixed joints follow the animation; free joints keep their simulated rotation and are
		/// shifted by the root movement that is discarded.
		/// </summary>
		public void Prepare(Vector3 hierarchyRootOffset, bool bStartFromScratch)
		{
			m_ADHieCalc.Load(IsLock());
			if (IsLock())
			{
				m_ADHieCalc.MakeMatrix();
				m_WorldPosition = m_ADHieCalc.m_Matrix.GetColumn(3);
			}
			else
			{
				// Free joints are shifted directly by the root offset instead of being rebuilt
				// from the animation.
				m_WorldPosition += hierarchyRootOffset;
			}
			if (bStartFromScratch)
			{
				m_Velocity = Vector3.zero;
			}
			// The old position is reset so the next Finalyze measures only this step's motion.
			m_OldWorldPosition = m_WorldPosition;
		}

		// 重力と空気抵抗で速度を変えて位置を進める
		public void ExternalForce(float fDt)
		{
			if (IsLock())
			{
				return;
			}
			m_Velocity += m_Param.m_Gravity * fDt;
			// Example: a coefficient of 0.1 keeps 90% of the velocity per step, and 1 or more
			// stops the joint.
			m_Velocity *= Mathf.Clamp01(1.0f - m_Owner.GetAirFrictionCoef());
			m_WorldPosition += m_Velocity * fDt;
		}

		// 解いた行列の位置に合わせ、移動量から速度を求める
		public void Finalyze(float fDtRepci, bool bAfterIKSolve)
		{
			if (IsLock() || bAfterIKSolve)
			{
				// Locked joints and post-solve passes take their position from the solved matrix;
				// otherwise the force-stepped position stands.
				m_WorldPosition = m_ADHieCalc.m_Matrix.GetColumn(3);
			}
			if (!IsLock())
			{
				// fDtRepci is one over the step. Example: a move of 0.02 with fDtRepci 60 gives a
				// speed of 1.2.
				m_Velocity = (m_WorldPosition - m_OldWorldPosition) * fDtRepci;
			}
		}

		public void Flush(bool isAnimationBlend)
		{
			Transform t = m_ADHieCalc.m_HierarchyNode.GetTransform();
			Quaternion rotation = m_ADHieCalc.m_Rotation;
			if (isAnimationBlend)
			{
				// A blend ratio of 0 keeps the simulated rotation, and 1 takes the node's current
				// animated rotation.
				rotation = Quaternion.Slerp(rotation, t.localRotation, m_Owner.GetAnimBlendRatio());
			}
			t.localRotation = rotation;
			// The node's local position changes whenever m_ScaleOfDistance is not 1.
			t.localPosition = m_ADHieCalc.m_Position * m_ADHieCalc.m_ScaleOfDistance;
		}
	}
}
