// Stand-in for Unity's asset import: makes assets from the plain files and bundle entries used here.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	internal static class AssetFactory
	{
		// One entry of a bundle's "assets": {"type": "TextAsset", "text": "..." | "bytes": "<base64>"},
		// {"type": "GameObject" | "Sprite" | "Texture2D" | "Material" | "AnimationClip", "length": s},
		// or {"type": "<full C# type of a ScriptableObject>", "data": {...}}. A GameObject (a prefab) may hold
		// "components": ["<full C# type>", ...], "children": {"<name>": <GameObject entry>, ...},
		// "active": false, "layer": n, "text": "..." for its Text, and "fields": {"<component type>": {...}}
		// for the serialized values of its components.
		internal static Object FromEntry(string name, JObject entry)
		{
			string type = (string)entry["type"];
			Object asset;
			switch (type)
			{
				case "TextAsset":
					string b64 = (string)entry["bytes"];
					asset = new TextAsset(b64 != null ? Convert.FromBase64String(b64) : Encoding.UTF8.GetBytes((string)entry["text"] ?? ""));
					break;
				case "GameObject":
					asset = MakePrefab(name, entry);
					break;
				case "Sprite":
					asset = new Sprite();
					break;
				case "Texture2D":
					asset = new Texture2D(64, 64);
					break;
				case "Material":
					asset = new Material();
					break;
				case "AnimationClip":
					asset = new AnimationClip { length = (float?)entry["length"] ?? 0f };
					break;
				default:
					asset = FromData(type, entry["data"] as JObject);
					break;
			}
			asset.name = name;
			return asset;
		}

		// A file under Resources: ".prefab" is a blank GameObject, ".asset" holds one entry as above,
		// a picture is a blank Sprite or Texture2D, and any other file is a TextAsset.
		internal static Object FromFile(string path, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			string ext = Path.GetExtension(path).ToLowerInvariant();
			Object asset;
			if (ext == ".prefab")
			{
				asset = new GameObject(name, true);
			}
			else if (ext == ".asset")
			{
				asset = FromEntry(name, JObject.Parse(File.ReadAllText(path)));
			}
			else if (ext == ".png" || ext == ".jpg" || ext == ".tga")
			{
				asset = type == typeof(Texture2D) || type == typeof(Texture) ? (Object)new Texture2D(64, 64) : new Sprite();
			}
			else
			{
				asset = new TextAsset(File.ReadAllBytes(path));
			}
			asset.name = name;
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		// A prefab stays an asset: its scripts are added but never run until it is instantiated.
		private static GameObject MakePrefab(string name, JObject entry)
		{
			GameObject go = new GameObject(name, true);
			go.m_ActiveSelf = (bool?)entry["active"] ?? true;
			go.layer = (int?)entry["layer"] ?? 0;
			foreach (JToken typeName in (entry["components"] as JArray) ?? new JArray())
			{
				Type type = FindType((string)typeName);
				if (type == null || !typeof(Component).IsAssignableFrom(type))
				{
					throw new InvalidDataException("unknown component type: " + typeName);
				}
				go.AddComponent(type);
			}
			if (entry["text"] != null)
			{
				go.GetComponent<UI.Text>().text = (string)entry["text"];
			}
			foreach (JProperty child in (entry["children"] as JObject)?.Properties() ?? new JProperty[0])
			{
				Transform t = MakePrefab(child.Name, (JObject)child.Value).m_Transform;
				t.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(t);
			}
			foreach (JProperty fields in (entry["fields"] as JObject)?.Properties() ?? new JProperty[0])
			{
				JsonSerializerSettings settings = new JsonSerializerSettings
				{
					ContractResolver = UnityJsonContract.Settings.ContractResolver,
					ObjectCreationHandling = ObjectCreationHandling.Replace,
					Converters = { new EntryConverter(go) }
				};
				JsonConvert.PopulateObject(fields.Value.ToString(), go.GetComponent(FindType(fields.Name)), settings);
			}
			return go;
		}

		// An object held in a component's fields: a component by its path below the prefab object ("" for
		// the object itself), or an asset (a clip, a sprite...) as an entry as above with its "name".
		private class EntryConverter : JsonConverter
		{
			private readonly GameObject m_Owner;

			public EntryConverter(GameObject owner)
			{
				m_Owner = owner;
			}

			public override bool CanConvert(Type objectType)
			{
				return typeof(Object).IsAssignableFrom(objectType);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.String)
				{
					string path = (string)reader.Value;
					Transform t = path.Length == 0 ? m_Owner.m_Transform : m_Owner.m_Transform.Find(path);
					return objectType == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(objectType);
				}
				JObject entry = JObject.Load(reader);
				return FromEntry((string)entry["name"], entry);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}

		private static Object FromData(string typeName, JObject data)
		{
			Type type = FindType(typeName);
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				throw new InvalidDataException("unknown asset type: " + typeName);
			}
			ScriptableObject so = ScriptableObject.CreateInstance(type);
			if (data != null)
			{
				JsonConvert.PopulateObject(data.ToString(), so, UnityJsonContract.Settings);
			}
			ISerializationCallbackReceiver receiver = so as ISerializationCallbackReceiver;
			if (receiver != null)
			{
				receiver.OnAfterDeserialize();
			}
			return so;
		}

		// A type by its full name, searched across the loaded assemblies.
		private static Type FindType(string fullName)
		{
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(fullName);
				if (t != null)
				{
					return t;
				}
			}
			return null;
		}
	}
}
