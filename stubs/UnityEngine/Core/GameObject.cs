// Stand-in for UnityEngine.GameObject: a node of the scene hierarchy holding components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// Owning scene of a root object; null for an asset (a prefab held by a loader), which never runs.
		internal SceneData m_Scene;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		// asset = true makes a prefab-like object outside every scene (for asset loaders).
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset)
			{
				EngineLoop.AddNewRoot(this);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is accepted as a tag here and CompareTag only compares strings, whereas Unity
		/// rejects a tag that is not defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool CompareTag(string tag)
		{
			return this.tag == tag;
		}

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		internal SceneData RootScene
		{
			get
			{
				Transform t = m_Transform;
				while (t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t.m_GameObject.m_Scene;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf != value)
			{
				EngineLoop.ChangeHierarchy(this, () => m_ActiveSelf = value);
			}
		}

		/// <summary>
		/// Nothing here stops a second Transform from being created and added beside m_Transform,
		/// whereas Unity refuses to add a Transform to a GameObject, which always has exactly one.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform) || componentType.IsSubclassOf(typeof(RectTransform)))
			{
				if (!(m_Transform is RectTransform))
				{
					m_Transform.ReplaceWith(new RectTransform());
				}
				return m_Transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1 })
				{
					if (t != null && GetComponent(t) == null)
					{
						AddComponent(t);
					}
				}
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineLoop.ComponentAdded(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(list, false, false);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				Collect(list, true, includeInactive);
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			T[] all = GetComponentsInParent<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (includeInactive || t.m_GameObject.activeInHierarchy)
				{
					t.m_GameObject.Collect(list, false, false);
				}
			}
			return list.ToArray();
		}

		private void Collect<T>(List<T> list, bool children, bool includeInactive)
		{
			foreach (Component c in m_Components)
			{
				if (c is T)
				{
					list.Add((T)(object)c);
				}
			}
			if (children)
			{
				foreach (Transform child in m_Transform.m_Children)
				{
					if (includeInactive || child.m_GameObject.m_ActiveSelf)
					{
						child.m_GameObject.Collect(list, true, includeInactive);
					}
				}
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null);
		}

		// Calls the named method (taking the value, or nothing) on every script here, as Unity does.
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			if (activeInHierarchy)
			{
				foreach (Component c in m_Components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					received |= mb != null && EngineLoop.SendMessage(mb, methodName, value);
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Finds an active object by name, or by path "a/b/c" from a root ("/a/b" is rooted).
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject root in EngineLoop.RootObjects())
			{
				if (!root.m_ActiveSelf)
				{
					continue;
				}
				GameObject found = null;
				if (path.IndexOf('/') >= 0)
				{
					int slash = path.IndexOf('/');
					if (root.name == path.Substring(0, slash))
					{
						Transform t = root.m_Transform.Find(path.Substring(slash + 1));
						found = t != null ? t.m_GameObject : null;
					}
				}
				else
				{
					found = FindActive(root.m_Transform, path);
				}
				if (found != null && found.activeInHierarchy)
				{
					return found;
				}
			}
			return null;
		}

		private static GameObject FindActive(Transform t, string name)
		{
			if (!t.m_GameObject.m_ActiveSelf)
			{
				return null;
			}
			if (t.m_GameObject.name == name)
			{
				return t.m_GameObject;
			}
			foreach (Transform child in t.m_Children)
			{
				GameObject found = FindActive(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}
}
