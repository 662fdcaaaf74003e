// Stand-in helper for serialized references: no scene or prefab file sets them here, so a component
// brought in by a scene builder or Instantiate gets a new object in each still-null reference field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ReferenceFiller
	{
		private const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static void Fill(MonoBehaviour mb, bool plainOnly = false)
		{
			for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !ReferenceEquals(f.GetValue(mb), null)
						|| (plainOnly && typeof(Object).IsAssignableFrom(f.FieldType)))
					{
						continue;
					}
					object value = Create(f.FieldType, f.Name, mb);
					if (value != null)
					{
						f.SetValue(mb, value);
					}
				}
			}
		}

		private static object Create(Type type, string name, MonoBehaviour owner)
		{
			if (type.IsArray)
			{
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(type);
			}
			if (!typeof(Object).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract && type != typeof(string)
				&& (type.IsSerializable || typeof(Events.UnityEventBase).IsAssignableFrom(type)) && type.GetConstructor(Type.EmptyTypes) != null)
			{
				// the serializer creates the serializable plain classes it holds, such as UnityEvents
				return Activator.CreateInstance(type);
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
			{
				return null;
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
				{
					return null;
				}
				GameObject child = new GameObject(name);
				child.m_Transform.SetParent(owner.m_GameObject.m_Transform, false);
				if (owner.m_GameObject.m_Transform is RectTransform)
				{
					// a child in a UI hierarchy is a UI object too
					child.AddComponent<RectTransform>();
				}
				if (type == typeof(GameObject))
				{
					return child;
				}
				return type == typeof(Transform) ? child.m_Transform : child.AddComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				return ScriptableObject.CreateInstance(type);
			}
			if (type.GetConstructor(Fields, null, Type.EmptyTypes, null) == null)
			{
				return null;
			}
			try
			{
				return Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException)
			{
				return null;
			}
		}
	}
}
