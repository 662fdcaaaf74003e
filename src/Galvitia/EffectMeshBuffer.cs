/*
 * Owns a list of per-primitive vertex and index regions, which other components take with
 * AddBuffer and give back with RemoveBuffer. Each frame, LateUpdate first calls the registered
 * hooks, which fill their regions and raise dirty flags, and then clears every flag. A flag
 * therefore marks a change only until the end of that frame's LateUpdate. The component registers
 * with EffectObjectManager on Awake and removes itself on OnDestroy when that manager exists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Galvitia
{
	/**
	 * @class EffectMeshBuffer
	 * @brief 複数のプリミティブが頂点バッファを借りる共有メッシュ
	 */
	public class EffectMeshBuffer : MonoBehaviour
	{
		public delegate void HookUpdate();

		public enum Topology
		{
			Triangles,
			Quads,
			Lines,
		}

		/**
		 * @class MeshBuffer
		 * @brief 1つのプリミティブが使う頂点・インデックスの領域
		 */
		public class MeshBuffer
		{
			public Vector3[]	vertices;
			public Vector2[]	UVs;
			public Vector2[]	SubUVs;
			public Color[]		colors;
			public int[]		indices;
			public bool			enabled;

			public bool			isDirtyVertices;
			public bool			isDirtyUVs;
			public bool			isDirtySubUVs;
			public bool			isDirtyColors;
			public bool			isDirtyIndices;

			/// <summary>
			/// Arrays are sized once here and never grown. All per-vertex arrays get vertexNum
			/// entries, and SubUVs stays null when useSubUVs is false.
			/// </summary>
			public MeshBuffer(int vertexNum, int indexNum, bool useSubUVs)
			{
				vertices = new Vector3[vertexNum];
				UVs = new Vector2[vertexNum];
				SubUVs = useSubUVs ? new Vector2[vertexNum] : null;
				colors = new Color[vertexNum];
				indices = new int[indexNum];
			}

			/// <summary>
			/// These only raise flags; the borrower writes the arrays directly.
			/// </summary>
			public void UpdateVertices()	{ isDirtyVertices = true; }
			public void UpdateUVs()			{ isDirtyUVs = true; }
			public void UpdateSubUVs()		{ isDirtySubUVs = true; }
			public void UpdateColors()		{ isDirtyColors = true; }
			public void UpdateIndices()		{ isDirtyIndices = true; }
		}

		public Topology m_MeshTopology = Topology.Triangles;

		[SerializeField]
		private bool m_UseSubUVs = true;							///< 2つ目のUVを使うか

		private List<MeshBuffer> m_BufferList = new List<MeshBuffer>();
		private HookUpdate m_OnWillRender = null;

		public bool isUsableSubUVsFix
		{
			get { return m_UseSubUVs; }
		}

		void Awake()
		{
			if (EffectObjectManager.Instance != null)
			{
				EffectObjectManager.Instance.RegisterMeshBufferComponent(this);
			}
		}

		void OnDestroy()
		{
			if (EffectObjectManager.Instance != null)
			{
				EffectObjectManager.Instance.RemoveMeshBufferComponent(this);
			}
		}

		public MeshBuffer AddBuffer(int vertexNum, int indexNum)
		{
			// Each call makes a fresh region, and m_UseSubUVs decides whether it gets a SubUVs
			// array.
			MeshBuffer buffer = new MeshBuffer(vertexNum, indexNum, m_UseSubUVs);
			m_BufferList.Add(buffer);
			return buffer;
		}

		public void RemoveBuffer(MeshBuffer buffer)
		{
			// Removing a buffer that is not in the list does nothing.
			m_BufferList.Remove(buffer);
		}

		public void AddHook_OnWillRender(HookUpdate hook)
		{
			// Uses delegate addition, so a hook added twice runs twice per frame and needs two
			// removals.
			m_OnWillRender += hook;
		}

		public void RemoveHook_OnWillRender(HookUpdate hook)
		{
			m_OnWillRender -= hook;
		}

		/**
		 * @brief 描画前: 借り手に頂点を更新させ、変更済みの印を消す(描画はエンジン側)
		 */
		void LateUpdate()
		{
			if (m_OnWillRender != null)
			{
				m_OnWillRender();
			}
			for (int i = 0; i < m_BufferList.Count; i++)
			{
				MeshBuffer buffer = m_BufferList[i];
				// Flags are cleared every frame, whether or not anything read them.
				buffer.isDirtyVertices = buffer.isDirtyUVs = buffer.isDirtySubUVs = buffer.isDirtyColors = buffer.isDirtyIndices = false;
			}
		}
	}
}
