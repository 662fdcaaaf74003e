// Stand-in for UnityEngine.Renderer: keeps its materials and settings; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] m_Materials = new Material[0];
		[System.NonSerialized]
		private bool m_Instanced;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Materials.Clone(); }
			set
			{
				m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_Instanced = false;
			}
		}

		// As in Unity, the renderer's own copies of its shared materials, made on first use.
		public Material material
		{
			get { return materials.Length > 0 ? m_Materials[0] : null; }
			set { sharedMaterial = value; m_Instanced = true; }
		}

		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					if (m_Materials.Length == 0)
					{
						m_Materials = new Material[] { new Material() };
					}
					for (int i = 0; i < m_Materials.Length; i++)
					{
						if (m_Materials[i] != null)
						{
							m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
						}
					}
					m_Instanced = true;
				}
				return (Material[])m_Materials.Clone();
			}
			set { sharedMaterials = value; m_Instanced = true; }
		}
	}
}
