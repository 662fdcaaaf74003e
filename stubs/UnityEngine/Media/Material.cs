// Stand-in for UnityEngine.Material: keeps its shader, properties and keywords; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		private Dictionary<string, object> m_Props = new Dictionary<string, object>();
		private HashSet<string> m_Keywords = new HashSet<string>();
		// A copy made by Instantiate still shares the tables; it takes its own on the first change.
		private Material m_TableOwner;

		internal Material()
		{
			m_TableOwner = this;
		}

		public Material(Shader shader)
			: this()
		{
			this.shader = shader;
		}

		public Material(Material source)
			: this()
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			m_Props = new Dictionary<string, object>(source.m_Props);
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetFloat(string name, float value)
		{
			OwnTables();
			m_Props[name] = value;
		}

		public float GetFloat(string name)
		{
			return Get<float>(name);
		}

		public int GetInt(string name)
		{
			return (int)Get<float>(name);
		}

		public void SetColor(string name, Color value)
		{
			OwnTables();
			m_Props[name] = value;
		}

		public Color GetColor(string name)
		{
			return Get<Color>(name);
		}

		public void SetVector(string name, Vector4 value)
		{
			OwnTables();
			m_Props[name] = value;
		}

		public void SetTexture(string name, Texture value)
		{
			OwnTables();
			m_Props[name] = value;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			OwnTables();
			m_Props[name + "_ST_Offset"] = value;
		}

		public void EnableKeyword(string keyword)
		{
			OwnTables();
			m_Keywords.Add(keyword);
		}

		public void DisableKeyword(string keyword)
		{
			OwnTables();
			m_Keywords.Remove(keyword);
		}

		private void OwnTables()
		{
			if (!ReferenceEquals(m_TableOwner, this))
			{
				m_Props = new Dictionary<string, object>(m_Props);
				m_Keywords = new HashSet<string>(m_Keywords);
				m_TableOwner = this;
			}
		}

		private T Get<T>(string name)
		{
			object value;
			return m_Props.TryGetValue(name, out value) && value is T ? (T)value : default(T);
		}
	}
}
