// Stand-in for Unity's serializer rules: public fields and [SerializeField] fields, no properties.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	internal class UnityJsonContract : DefaultContractResolver
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityJsonContract(),
			ObjectCreationHandling = ObjectCreationHandling.Replace
		};

		protected override List<MemberInfo> GetSerializableMembers(Type objectType)
		{
			List<MemberInfo> members = new List<MemberInfo>();
			for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Field types go unchecked; Unity also skips fields whose type it cannot
					// serialize, such as dictionaries.
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly)
					{
						members.Add(f);
					}
				}
			}
			return members;
		}

		// A component is filled field by field, also one that can be enumerated (an Animation's states).
		protected override JsonContract CreateContract(Type objectType)
		{
			return typeof(Component).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
		}

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			property.Readable = true;
			property.Writable = true;
			return property;
		}
	}
}
