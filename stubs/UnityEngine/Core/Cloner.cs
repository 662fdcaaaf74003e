// Stand-in helper for Object.Instantiate: copies a hierarchy with its components, as Unity copies serialized data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private const int MaxDepth = 8;
		private static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent, bool worldSpace, bool hasPose, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).m_GameObject : null);
			// A null original is not checked here, while Unity's Instantiate throws an
			// ArgumentException for it.
			if (go == null)
			{
				Object copy = original.CloneShallow();
				Dictionary<object, object> none = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				// For an object outside a hierarchy, every writable field is copied, private and
				// [NonSerialized] ones too. Unity's Instantiate copies only the fields it
				// serializes.
				for (Type t = original.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(Fields))
					{
						object value = CopyValue(f.GetValue(original), none, 0);
						if (value != Skip && !f.IsInitOnly)
						{
							f.SetValue(copy, value);
						}
					}
				}
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> originals = new List<Component>();
			EngineLoop.BeginDefer();
			GameObject root = CloneTree(go, map, originals);
			root.name = go.name + "(Clone)";
			foreach (Component c in originals)
			{
				CopyFields(c, (Component)map[c], map);
			}
			if (parent != null)
			{
				root.m_Transform.m_Parent = parent;
				parent.m_Children.Add(root.m_Transform);
			}
			else
			{
				EngineLoop.AddNewRoot(root);
			}
			if (hasPose)
			{
				root.m_Transform.position = position;
				root.m_Transform.rotation = rotation;
			}
			else if (worldSpace && parent != null)
			{
				root.m_Transform.position = go.m_Transform.position;
				root.m_Transform.rotation = go.m_Transform.rotation;
			}
			if (root.RootScene != null)
			{
				foreach (Component c in originals)
				{
					EngineLoop.ComponentAdded((Component)map[c]);
				}
			}
			EngineLoop.EndDefer();
			return (Object)map[original];
		}

		private static GameObject CloneTree(GameObject go, Dictionary<object, object> map, List<Component> originals)
		{
			GameObject clone = new GameObject(go.name, true);
			clone.layer = go.layer;
			clone.tag = go.tag;
			clone.m_ActiveSelf = go.m_ActiveSelf;
			map[go] = clone;
			foreach (Component c in go.m_Components)
			{
				Component copy;
				if (c is Transform)
				{
					if (c is RectTransform)
					{
						clone.m_Transform.ReplaceWith(new RectTransform());
					}
					copy = clone.m_Transform;
				}
				else
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.m_GameObject = clone;
					clone.m_Components.Add(copy);
				}
				map[c] = copy;
				originals.Add(c);
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				GameObject childClone = CloneTree(child.m_GameObject, map, originals);
				childClone.m_Transform.m_Parent = clone.m_Transform;
				clone.m_Transform.m_Children.Add(childClone.m_Transform);
			}
			return clone;
		}

		// Copies what Unity serializes: for the engine's own types every field, for game types the
		// public and [SerializeField] ones; references into the copied hierarchy point into the copy.
		private static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			Transform st = src as Transform;
			if (st != null)
			{
				Transform dt = (Transform)dst;
				dt.m_LocalPosition = st.m_LocalPosition;
				dt.m_LocalRotation = st.m_LocalRotation;
				dt.m_LocalScale = st.m_LocalScale;
			}
			Behaviour sb = src as Behaviour;
			if (sb != null)
			{
				((Behaviour)dst).enabled = sb.enabled;
			}
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
			{
				CopyDeclared(t, src, dst, map, 0);
			}
		}

		private static void CopyDeclared(Type t, object src, object dst, Dictionary<object, object> map, int depth)
		{
			bool engine = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
				{
					continue;
				}
				object value = CopyValue(f.GetValue(src), map, depth);
				if (value != Skip)
				{
					f.SetValue(dst, value);
				}
			}
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
			{
				return null;
			}
			Type type = value.GetType();
			object mapped;
			if (value is Object)
			{
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if (type.IsValueType || value is string)
			{
				return value;
			}
			if (depth >= MaxDepth)
			{
				return Skip;
			}
			if (type.IsArray)
			{
				Array array = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object item = CopyValue(array.GetValue(i), map, depth + 1);
					if (item == Skip)
					{
						return Skip;
					}
					copy.SetValue(item, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object itemCopy = CopyValue(item, map, depth + 1);
					if (itemCopy == Skip)
					{
						return Skip;
					}
					copy.Add(itemCopy);
				}
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly)
			{
				object copy = type.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					CopyDeclared(t, value, copy, map, depth + 1);
				}
				return copy;
			}
			return Skip;
		}
	}
}
