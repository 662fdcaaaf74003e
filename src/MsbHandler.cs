/*
 * Drives a model's serialized handlers. Awake replaces null arrays with empty ones, caches the
 * renderers, emitters, animation and notifier, then initialises materials before meshes, cameras
 * and dynamics. Each LateUpdate runs the dynamics, then applies mesh and camera work parameters
 * after animation has written them. The remaining methods look up handlers by index or name and
 * forward camera attach calls.
 */
using UnityEngine;
using Galvitia;

/// <summary>
/// モデル管理クラス(MSB): メッシュ・マテリアル・カメラ・パーティクル・揺れものの各ハンドラを
/// 初期化し、毎フレーム作業用パラメータを反映する
/// </summary>
public class MsbHandler : MonoBehaviour
{
	[System.Serializable]
	public class MsbParticleEmitter
	{
		public string				m_Name;					// エミッター名
		public MsbMaterialHandler	m_MsbMaterialHandler;	// エミッターのマテリアル
	}

	public MsbObjectHandler[]				m_MsbObjectHandlerArray;
	public MsbMaterialHandler[]				m_MsbMaterialHandlerArray;
	public MsbCameraHandler[]				m_MsbCameraHandlerArray;
	public MsbParticleEmitter[]				m_MsbParticleEmitterArray;
	public MsbArticulatedDynamicsHandler[]	m_MsbADHandlerArray;
	public Animation						m_AnimationTarget;

	private GalvitiaParticleEmitter[]		m_ParticleEmitterArray;
	private Renderer[]						m_RendererCache;
	private GalvitiaAnimEventNotifier		m_AnimEventNotifier;

	void Awake()
	{
		// Empty arrays let every loop and Num getter run without null checks;
		// m_MsbParticleEmitterArray is not filled in, which is why it gets its own check below.
		if (m_MsbObjectHandlerArray == null) { m_MsbObjectHandlerArray = new MsbObjectHandler[0]; }
		if (m_MsbMaterialHandlerArray == null) { m_MsbMaterialHandlerArray = new MsbMaterialHandler[0]; }
		if (m_MsbCameraHandlerArray == null) { m_MsbCameraHandlerArray = new MsbCameraHandler[0]; }
		if (m_MsbADHandlerArray == null) { m_MsbADHandlerArray = new MsbArticulatedDynamicsHandler[0]; }
		if (m_AnimationTarget == null)
		{
			// An explicitly assigned Animation wins; otherwise the one on this object is used,
			// which may be null.
			m_AnimationTarget = GetComponent<Animation>();
		}
		m_AnimEventNotifier = GetComponent<GalvitiaAnimEventNotifier>();
		// The true argument includes inactive children, so hidden renderers and emitters are
		// cached too; these caches are not refreshed later.
		m_RendererCache = GetComponentsInChildren<Renderer>(true);
		m_ParticleEmitterArray = GetComponentsInChildren<GalvitiaParticleEmitter>(true);

		// マテリアルを先に作る(メッシュが名前で参照する)
		for (int i = 0; i < m_MsbMaterialHandlerArray.Length; i++)
		{
			m_MsbMaterialHandlerArray[i].Init();
		}
		if (m_MsbParticleEmitterArray != null)
		{
			for (int i = 0; i < m_MsbParticleEmitterArray.Length; i++)
			{
				if (m_MsbParticleEmitterArray[i].m_MsbMaterialHandler != null)
				{
					// Emitter materials are initialised together with the other materials, before
					// any object handler.
					m_MsbParticleEmitterArray[i].m_MsbMaterialHandler.Init();
				}
			}
		}
		for (int i = 0; i < m_MsbObjectHandlerArray.Length; i++)
		{
			// Each Init receives this MsbHandler as owner; the camera handler searches its
			// transform for its node.
			m_MsbObjectHandlerArray[i].Init(this);
		}
		for (int i = 0; i < m_MsbCameraHandlerArray.Length; i++)
		{
			m_MsbCameraHandlerArray[i].Init(this);
		}
		for (int i = 0; i < m_MsbADHandlerArray.Length; i++)
		{
			m_MsbADHandlerArray[i].Init(this);
		}
	}

	// デバッグ用: 同じオブジェクトに MsbWorkInspector があれば各ハンドラの作業用パラメータを並べる
	// (Awake は配列を空にするので、全ての Awake の後で詰める)
	void Start()
	{
		MsbWorkInspector inspector = GetComponent<MsbWorkInspector>();
		if (inspector == null)
		{
			return;
		}
		inspector.InitObjectWorkInfoArray(m_MsbObjectHandlerArray.Length);
		for (int i = 0; i < m_MsbObjectHandlerArray.Length; i++)
		{
			inspector.m_ObjWorkInfoArray[i].m_Name = m_MsbObjectHandlerArray[i].m_Name;
			inspector.m_ObjWorkInfoArray[i].m_SrcHndl = m_MsbObjectHandlerArray[i];
			inspector.m_ObjWorkInfoArray[i].m_Work = m_MsbObjectHandlerArray[i].GetWork();
		}
		inspector.InitMaterialWorkArray(m_MsbMaterialHandlerArray.Length);
		for (int i = 0; i < m_MsbMaterialHandlerArray.Length; i++)
		{
			inspector.m_MatWorkInfoArray[i].m_Name = m_MsbMaterialHandlerArray[i].m_Name;
			inspector.m_MatWorkInfoArray[i].m_SrcHndl = m_MsbMaterialHandlerArray[i];
			inspector.m_MatWorkInfoArray[i].m_Work = m_MsbMaterialHandlerArray[i].GetWork();
		}
		inspector.InitCameraWorkArray(m_MsbCameraHandlerArray.Length);
		for (int i = 0; i < m_MsbCameraHandlerArray.Length; i++)
		{
			inspector.m_CamWorkInfoArray[i].m_Name = m_MsbCameraHandlerArray[i].m_Name;
			inspector.m_CamWorkInfoArray[i].m_SrcHndl = m_MsbCameraHandlerArray[i];
			inspector.m_CamWorkInfoArray[i].m_Work = m_MsbCameraHandlerArray[i].GetWork();
		}
	}

	void OnDestroy()
	{
		for (int i = 0; i < m_MsbObjectHandlerArray.Length; i++)
		{
			// Only object handlers are destroyed here; materials, cameras and dynamics get no
			// teardown call.
			m_MsbObjectHandlerArray[i].Destroy();
		}
	}

	// アニメーション後に揺れもの・メッシュ・カメラを更新する
	void LateUpdate()
	{
		for (int i = 0; i < m_MsbADHandlerArray.Length; i++)
		{
			// The three dynamics steps run back to back for each handler, and all handlers finish
			// before meshes and cameras apply their parameters.
			m_MsbADHandlerArray[i].CalculateHierarchyMatrix();
			m_MsbADHandlerArray[i].DoWork();
			m_MsbADHandlerArray[i].Flush();
		}
		for (int i = 0; i < m_MsbObjectHandlerArray.Length; i++)
		{
			m_MsbObjectHandlerArray[i].UpdateParam();
		}
		for (int i = 0; i < m_MsbCameraHandlerArray.Length; i++)
		{
			m_MsbCameraHandlerArray[i].UpdateParam();
		}
	}

	public static Transform FindTransform(Transform t, string name)
	{
		// Depth-first pre-order search that includes t itself; with duplicate names the first one
		// met wins, so a parent is returned before a child of the same name. Null when nothing
		// matches.
		if (t.name == name)
		{
			return t;
		}
		for (int i = 0; i < t.childCount; i++)
		{
			Transform found = FindTransform(t.GetChild(i), name);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public int GetMsbObjectHandlerNum()
	{
		return m_MsbObjectHandlerArray.Length;
	}

	public MsbObjectHandler GetMsbObjectHandler(int idx)
	{
		// No range check: an index outside 0 to Num-1 throws IndexOutOfRangeException.
		return m_MsbObjectHandlerArray[idx];
	}

	public MsbObjectHandler GetMsbObjectHandlerByName(string name)
	{
		// Linear scan with exact, case-sensitive string equality; the first match wins and null
		// means none.
		for (int i = 0; i < m_MsbObjectHandlerArray.Length; i++)
		{
			if (m_MsbObjectHandlerArray[i].m_Name == name)
			{
				return m_MsbObjectHandlerArray[i];
			}
		}
		return null;
	}

	public int GetMsbMaterialHandlerNum()
	{
		return m_MsbMaterialHandlerArray.Length;
	}

	public MsbMaterialHandler GetMsbMaterialHandler(int idx)
	{
		return m_MsbMaterialHandlerArray[idx];
	}

	public MsbMaterialHandler GetMsbMaterialHandlerByName(string name)
	{
		for (int i = 0; i < m_MsbMaterialHandlerArray.Length; i++)
		{
			if (m_MsbMaterialHandlerArray[i].m_Name == name)
			{
				return m_MsbMaterialHandlerArray[i];
			}
		}
		return null;
	}

	public int GetMsbCameraHandlerNum()
	{
		return m_MsbCameraHandlerArray.Length;
	}

	public MsbCameraHandler GetMsbCameraHandler(int idx)
	{
		return m_MsbCameraHandlerArray[idx];
	}

	public int GetParticleEmitterNum()
	{
		return m_ParticleEmitterArray.Length;
	}

	public GalvitiaParticleEmitter GetParticleEmitter(int idx)
	{
		// Indexes the GalvitiaParticleEmitter components cached in Awake, not
		// m_MsbParticleEmitterArray.
		return m_ParticleEmitterArray[idx];
	}

	public Renderer[] GetRendererCache()
	{
		return m_RendererCache;
	}

	public Animation GetAnimationTarget()
	{
		return m_AnimationTarget;
	}

	public GalvitiaAnimEventNotifier GetAnimEventNotifier()
	{
		return m_AnimEventNotifier;
	}

	// 全メッシュの表示状態を元データに戻す
	public void SetDefaultVisibility()
	{
		for (int i = 0; i < m_MsbObjectHandlerArray.Length; i++)
		{
			// Only the work copies change and m_Src stays intact; Init must already have created
			// each work copy.
			m_MsbObjectHandlerArray[i].GetWork().m_bVisibility = m_MsbObjectHandlerArray[i].m_Src.m_bVisibility;
		}
	}

	public void AttachCamera(int idx, Camera camera)
	{
		// No range check on idx; attaching replaces any camera that handler already had.
		m_MsbCameraHandlerArray[idx].AttachCamera(camera);
	}

	public void DetachCamera()
	{
		// Detaches every camera handler, not only the one attached by index.
		for (int i = 0; i < m_MsbCameraHandlerArray.Length; i++)
		{
			m_MsbCameraHandlerArray[i].DetachCamera();
		}
	}
}
