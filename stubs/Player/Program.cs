// The start, standing in for the engine's player: registers the build's scenes, loads the first,
// runs frames and reads typed commands in place of touches.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	// The build's scenes in build order, each with the main components of its root objects. A scene
	// named "A_B" that is not listed holds one root object "B" with the component B, or AB where no
	// class B is in the build, or only the roots its scene data names where neither is.
	private static readonly string[][] SCENES =
	{
		new[] { "InitApplication", "InitApplication" },
		new[] { "Title", "GameSystem", "TitleMain", "InAppPurchaser" },
		new[] { "Download", "DownloadMain" },
		new[] { "Signup", "SignupMain" },
		new[] { "Town", "TownMain" },
		new[] { "Room", "RoomMain" },
		new[] { "Quest", "QuestMain" },
		new[] { "Edit", "EditMain" },
		new[] { "Battle", "BattleMain", "BattleSystem", "BattleUI" },
		new[] { "ADV", "ADVPlayer" },
		new[] { "Training", "TrainingMain" },
		new[] { "Gacha", "GachaMain" },
		new[] { "GachaPlay", "GachaPlayMain" },
		new[] { "Shop", "ShopMain" },
		new[] { "Menu", "MenuMain" },
		new[] { "Present", "PresentMain" },
		new[] { "MoviePlay", "MoviePlayMain" },
		new[] { "BattleDebug", "GameSystem", "BattleDebugMain", "BattleSystem", "BattleUI" },
		new[] { "CharaViewer", "GameSystem", "CharaViewerMain" },
		new[] { "CompareCharaViewer", "GameSystem", "CompareCharaViewerMain" },
		new[] { "EffectViewer", "GameSystem", "EffectViewerMain" },
		new[] { "CompareEffectViewer", "GameSystem", "CompareEffectViewerMain" },
		new[] { "PrefabEffectViewer", "GameSystem", "PrefabEffectViewerMain" },
		new[] { "EnemyViewer", "GameSystem", "EnemyViewerMain" },
		new[] { "ADVStandPicViewer", "GameSystem", "ADVStandPicViewer" },
		new[] { "SoundDebug", "GameSystem", "SoundDebugMain" },
		new[] { "MovieDebug", "GameSystem", "MovieDebugMain" },
		new[] { "LocalNotificationDebug", "LocalNotificationDebugMain" },
		new[] { "PushNotificationDebug", "PushNotificationDebugMain" },
		new[] { "TouchEffectDebug", "TouchEffectDebugMain" },
		new[] { "WebViewDebug", "GameSystem", "WebViewDebugMain" },
		new[] { "GardevioDebug", "GameSystem", "GardevioDebugMain" },
	};

	// What the scene files hold beyond the references that the engine fills. A root whose main class
	// is a UI class is a canvas. Each object with the first component of a COMPANIONS pair has the
	// second too. Each line of SceneData/SCENE.txt, "PATH A .f .g=P .h>P.M", adds the component A to the object at PATH (made
	// if missing), sets its still empty field f (or a field of a field, "f.x") to a new child as the
	// engine fills nearer references, points field g at the object at path P instead of the engine's
	// stand-in child (or sets it to a value such as false, a JSON value, read as Unity reads its fields, such as [1,2] for an array of
	// data, the objects at paths "P1,P2" for an array of components or GameObjects, or N blank pictures for "=N"), sets a property of an engine component ("f.clip=NAME") to a blank asset of that name, sets the object's tag with ".tag=T" (its name with ".name=N"), and
	// wires the event h to the public method M of the object at P (a persistent call, kept in copies).
	private static readonly string[][] COMPANIONS =
	{
		new[] { "InfiniteScroll", "ScrollRectEx" },
		new[] { "ASyncImage", "Image" },
		new[] { "ElementIcon", "Image" },
		new[] { "ClassIcon", "Image" },
	};

	public static int Main(string[] args)
	{
		string scene = null;
		string server = "http://127.0.0.1:8780/";
		string dataFolder = Path.Combine(Path.GetTempPath(), "star-player");
		string assetFolder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../assets"));
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--scene": scene = args[i + 1]; break;
				case "--server": server = args[i + 1].TrimEnd('/') + "/"; break;
				case "--data": dataFolder = args[i + 1]; break;
				case "--assets": assetFolder = args[i + 1]; break;
				default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		Directory.CreateDirectory(dataFolder);
		Galvitia.ProjDepend.SERVER_URL = server;
		EngineLoop.DataFolder = dataFolder;
		EngineLoop.AssetFolder = assetFolder;
		RegisterScenes();
		EngineLoop.Companions = AddCompanions;
		EngineLoop.LoadFirstScene(scene);
		EngineLoop.Step();
		Console.WriteLine("ready: ls | tap PATH | touch PATH | type PATH TEXT | call PATH METHOD [N] | run N | quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			try
			{
				switch (words[0])
				{
					case "ls": List(); break;
					case "tap": Tap(words.Length > 1 ? words[1] : ""); break;
					case "touch": TouchAt(words.Length > 1 ? words[1] : "", words.Length > 2 ? int.Parse(words[2]) : 1); break;
					case "type": Type(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : ""); break;
					case "call": Call(words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : ""); break;
					case "run": Run(words.Length > 1 ? int.Parse(words[1]) : 1); Console.WriteLine("frame " + EngineLoop.Frame); break;
					case "gui": UnityEngine.GUI.Press(line.Trim().Substring(4)); EngineLoop.Step(); Console.WriteLine("pressed " + line.Trim().Substring(4)); break;
					case "quit": return 0;
					default: Console.WriteLine("unknown command " + words[0]); break;
				}
			}
			catch (Exception e)
			{
				// the Player's own refusals by their message; what a tapped or called callback threw with its stack trace, as the log shows it
				Exception thrown = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				bool own = new System.Diagnostics.StackTrace(thrown).GetFrames().All(f => f.GetMethod()?.DeclaringType == null || f.GetMethod().DeclaringType.Assembly == typeof(Program).Assembly || f.GetMethod().DeclaringType.Assembly == typeof(object).Assembly);
				Console.WriteLine("error: " + (own ? thrown.Message : thrown.ToString()));
			}
		}
		return 0;
	}

	// Frames run at 30 a second of wall-clock time, as on a device, so that replies of the server
	// arrive after as many frames as they would there.
	private static void Run(int frames)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; i < frames; i++)
		{
			EngineLoop.Step();
			int wait = (int)((i + 1) * 1000 / 30 - clock.ElapsedMilliseconds);
			if (wait > 0)
			{
				System.Threading.Thread.Sleep(wait);
			}
		}
	}

	private static void RegisterScenes()
	{
		var names = new List<string>(SCENES.Select(s => s[0]));
		foreach (string[] s in SCENES)
		{
			string[] mains = s.Skip(1).ToArray();
			EngineLoop.RegisterScene(s[0], () =>
			{
				Build(s[0], mains);
				new GameObject("EventSystem").AddComponent<EventSystem>();
			});
		}
		foreach (var info in Star.SceneDefine.CHILD_SCENE_INFOS.Values)
		{
			string name = info.m_SceneName;
			if (!names.Contains(name))
			{
				string main = name.Substring(name.IndexOf('_') + 1);
				main = FindType(main) != null ? main : name.Replace("_", "");
				EngineLoop.RegisterScene(name, () => Build(name, FindType(main) != null ? new[] { main } : new string[0]));
				names.Add(name);
			}
		}
	}

	private static void Build(string scene, string[] mains)
	{
		// a debug scene's own GameSystem is the title's, with what the title's scene file holds for it
		EngineLoop.AfterFill = () =>
		{
			if (scene != "Title" && mains.Contains("GameSystem"))
			{
				AddSceneData("Title");
			}
			AddSceneData(scene);
		};
		foreach (string main in mains)
		{
			System.Type type = FindType(main);
			if (type == null)
			{
				Console.Error.WriteLine("scene builder: no class " + main + " in the build");
				continue;
			}
			GameObject go = new GameObject(main);
			if (type.Namespace != null && type.Namespace.StartsWith("Star.UI"))
			{
				go.AddComponent<RectTransform>();
			}
			go.AddComponent(type);
		}
		// a root object that the scene data names and no main class makes, such as a window the code finds by name
		foreach (string root in SceneDataLines(scene).Select(l => l.Split(' ')[0]).Where(p => !p.Contains('/') && !mains.Contains(p)).Distinct())
		{
			new GameObject(root);
		}
	}

	private static void AddCompanions(MonoBehaviour mb)
	{
		foreach (string[] pair in COMPANIONS.Where(p => FindType(p[0]).IsInstanceOfType(mb)))
		{
			System.Type second = FindType(pair[1]);
			if (mb.gameObject.GetComponent(second) == null)
			{
				mb.gameObject.AddComponent(second);
			}
		}
	}

	private static string[] SceneDataLines(string scene)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "SceneData", scene + ".txt");
		return File.Exists(file) ? File.ReadAllLines(file).Where(l => l.Length > 0 && !l.StartsWith("# ")).ToArray() : new string[0];
	}

	private static void AddSceneData(string scene)
	{
		foreach (string line in SceneDataLines(scene))
		{
			string[] words = line.Split(' ');
			GameObject go = EngineLoop.RootObjects().SelectMany(Walk).FirstOrDefault(g => PathOf(g) == words[0]);
			if (go == null && words[0].Contains('/') && !EngineLoop.RootObjects().Any(r => words[0].StartsWith(r.name + "/")))
			{
				// a root that this build of the scene leaves out (the tests build the title's GameSystem alone)
				continue;
			}
			if (go == null)
			{
				int slash = words[0].LastIndexOf('/');
				go = new GameObject(words[0].Substring(slash + 1));
				go.transform.SetParent(FindAny(words[0].Substring(0, slash)).transform, false);
			}
			foreach (string word in words.Skip(1))
			{
				if (!word.StartsWith("."))
				{
					// not onto an object that holds one already, such as the GameSystem kept from the title's first load
					if (go.GetComponent(FindType(word)) == null)
					{
						go.AddComponent(FindType(word));
					}
					continue;
				}
				if (word.StartsWith(".tag="))
				{
					go.tag = word.Substring(5);
					continue;
				}
				if (word.StartsWith(".name="))
				{
					go.name = word.Substring(6);
					continue;
				}
				if (word == ".active=false")
				{
					// a template the scene keeps switched off, as a prefab held by the scene would be
					go.SetActive(false);
					continue;
				}
				string[] parts = word.Substring(1).Split('=', '>');
				string[] names = parts[0].Split('.');
				object holder = go.GetComponents<MonoBehaviour>().First(mb => Field(mb, names[0]) != null), outer = null;
				System.Reflection.FieldInfo outerField = null;
				for (int i = 0; i + 1 < names.Length; i++)
				{
					outer = holder;
					outerField = Field(holder, names[i]);
					holder = outerField.GetValue(holder);
				}
				var found = (holder, f: Field(holder, names[names.Length - 1]));
				if (found.f == null)
				{
					// a property of an engine component, such as an Animation's clip: a blank asset of its type named by the value
					System.Reflection.PropertyInfo prop = holder.GetType().GetProperty(names[names.Length - 1]);
					UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(prop.PropertyType, true);
					asset.name = parts[1];
					prop.SetValue(holder, asset);
					continue;
				}
				System.Type type = found.f.FieldType;
				if (word.Contains('>'))
				{
					int dot = parts[1].LastIndexOf('.');
					GameObject target = FindAny(parts[1].Substring(0, dot));
					string method = parts[1].Substring(dot + 1);
					// "M(N)" gives the call a whole-number argument
					int? arg = method.EndsWith(")") ? int.Parse(method.Substring(method.IndexOf('(') + 1).TrimEnd(')')) : null;
					method = method.Split('(')[0];
					MonoBehaviour mb = target.GetComponents<MonoBehaviour>().First(m => m.GetType().GetMethod(method, arg == null ? System.Type.EmptyTypes : new[] { typeof(int) }) != null);
					if (found.f.GetValue(found.holder) == null)
					{
						// an event deeper than the engine fills: the scene file's serializer makes it
						found.f.SetValue(found.holder, Activator.CreateInstance(type));
					}
					((UnityEngine.Events.UnityEventBase)found.f.GetValue(found.holder)).AddPersistentListener(mb, method, arg);
					continue;
				}
				if (word.Contains('=') && type.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(type.GetElementType()))
				{
					string[] paths = parts[1].Split(',');
					int blanks;
					bool blank = int.TryParse(parts[1], out blanks);
					Array array = Array.CreateInstance(type.GetElementType(), blank ? blanks : paths.Length);
					for (int i = 0; i < array.Length; i++)
					{
						array.SetValue(blank ? Activator.CreateInstance(type.GetElementType(), true) : type.GetElementType() == typeof(GameObject) ? FindAny(paths[i]) : FindAny(paths[i]).GetComponent(type.GetElementType()), i);
					}
					found.f.SetValue(found.holder, array);
					continue;
				}
				GameObject child;
				if (word.Contains('=') && !typeof(UnityEngine.Object).IsAssignableFrom(type))
				{
					found.f.SetValue(found.holder, "[{".Contains(parts[1][0]) ? JsonUtility.FromJson(parts[1], type) : type.IsEnum ? Enum.Parse(type, parts[1]) : Convert.ChangeType(parts[1], type));
					continue;
				}
				if (word.Contains('='))
				{
					UnityEngine.Object old = found.f.GetValue(found.holder) as UnityEngine.Object;
					if (old != null)
					{
						UnityEngine.Object.DestroyImmediate(old is Component ? ((Component)old).gameObject : old);
					}
					child = FindAny(parts[1]);
				}
				else
				{
					child = new GameObject(found.f.Name);
					child.transform.SetParent(go.transform, false);
					if (go.transform is RectTransform)
					{
						child.AddComponent<RectTransform>();
					}
				}
				found.f.SetValue(found.holder, type == typeof(GameObject) ? child : (object)(child.GetComponent(type) ?? child.AddComponent(type)));
				if (outerField != null && outerField.FieldType.IsValueType)
				{
					// a reference inside a serialized struct: the struct was read as a copy, so it goes back to its holder
					outerField.SetValue(outer, holder);
				}
			}
		}
	}

	private static System.Reflection.FieldInfo Field(object holder, string name)
	{
		var flags = System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
		System.Reflection.FieldInfo f = null;
		for (System.Type t = holder.GetType(); f == null && t != null; t = t.BaseType)
		{
			f = t.GetField(name, flags);
		}
		return f;
	}

	private static GameObject FindAny(string path)
	{
		return EngineLoop.RootObjects().SelectMany(Walk).First(g => PathOf(g) == path);
	}

	private static readonly Dictionary<string, System.Type> s_Types = new Dictionary<string, System.Type>();

	private static System.Type FindType(string name)
	{
		if (s_Types.TryGetValue(name, out System.Type found))
		{
			return found;
		}
		System.Type[] types;
		try
		{
			types = typeof(Star.SceneDefine).Assembly.GetTypes();
		}
		catch (System.Reflection.ReflectionTypeLoadException e)
		{
			types = e.Types;
		}
		return s_Types[name] = types.Concat(typeof(Component).Assembly.GetTypes()).Where(t => t != null && t.Name == name && typeof(Component).IsAssignableFrom(t))
			.OrderBy(t => t.Namespace == "Star" ? 0 : 1).FirstOrDefault();
	}

	private static IEnumerable<GameObject> Walk(GameObject go)
	{
		yield return go;
		foreach (Transform child in go.transform)
		{
			foreach (GameObject g in Walk(child.gameObject))
			{
				yield return g;
			}
		}
	}

	private static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return path;
	}

	private static void List()
	{
		foreach (GameObject root in EngineLoop.RootObjects())
		{
			foreach (GameObject go in Walk(root).Where(g => g.activeInHierarchy))
			{
				var sb = new StringBuilder(PathOf(go));
				Text text = go.GetComponent<Text>();
				if (text != null && !string.IsNullOrEmpty(text.text))
				{
					sb.Append("  \"").Append(text.text.Replace("\n", "\\n")).Append('"');
				}
				Selectable sel = go.GetComponent<Selectable>();
				if (sel != null)
				{
					sb.Append(sel.IsInteractable() ? "  [" : "  (").Append(sel.GetType().Name).Append(sel.IsInteractable() ? "]" : ")");
				}
				else if (go.GetComponent<IPointerClickHandler>() != null)
				{
					Star.UI.CustomButton button = go.GetComponent<Star.UI.CustomButton>();
					// off: greyed out, or its input switched off (a claimed mission's button), both of which refuse a tap
					sb.Append(button != null && (!button.Interactable || !button.IsEnableInput) ? "  (tap)" : "  [tap]");
				}
				if (go.GetComponent<Star.UI.CustomButton>()?.IsDecided == true)
				{
					// a chosen switch or tab, which the game shows lit
					sb.Append("  decided");
				}
				InputField input = go.GetComponent<InputField>();
				if (input != null)
				{
					sb.Append("  input=\"").Append(input.text).Append('"');
				}
				Console.WriteLine(sb.ToString());
			}
		}
	}

	// "PATH#N" is the Nth (from 1, in the order ls lists them) of the active objects at PATH, as the
	// copies of one prefab share a path.
	private static GameObject Find(string path)
	{
		int hash = path.LastIndexOf('#');
		int nth = 1;
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth))
		{
			path = path.Substring(0, hash);
		}
		GameObject go = EngineLoop.RootObjects().SelectMany(Walk).Where(g => g.activeInHierarchy && PathOf(g) == path).Skip(nth - 1).FirstOrDefault();
		if (go == null)
		{
			throw new ArgumentException("nothing active at " + path);
		}
		return go;
	}

	private static void Tap(string path)
	{
		GameObject go = Find(path);
		var data = new PointerEventData(EventSystem.current);
		ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
		ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
		ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
		EngineLoop.Step();
		Console.WriteLine("tapped " + path);
	}

	// A finger on the screen point of the centre of the collider at PATH (or below it), through the
	// scene's camera: it begins, stays a frame (or N frames, a hold) and ends, so the game's own touch code picks what the
	// point shows.
	private static void TouchAt(string path, int hold)
	{
		// with no PATH, the middle of the screen: a touch anywhere, which a screen that waits for one takes
		Collider col = path.Length == 0 ? null : Find(path).GetComponentsInChildren<Collider>().FirstOrDefault(c => c.enabled);
		if (col == null && path.Length > 0)
		{
			throw new ArgumentException("no collider at " + path);
		}
		Vector3 p = col == null ? new Vector3(Screen.width / 2f, Screen.height / 2f) : (Camera.main ?? UnityEngine.Object.FindObjectsOfType<Camera>().First(c => c.isActiveAndEnabled)).WorldToScreenPoint(col.bounds.center);
		foreach (TouchPhase phase in new[] { TouchPhase.Began }.Concat(Enumerable.Repeat(TouchPhase.Stationary, hold)).Append(TouchPhase.Ended))
		{
			Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(p.x, p.y), phase = phase });
			EngineLoop.Step();
		}
		Input.SetTouches();
		EngineLoop.Step();
		Console.WriteLine("touched " + path + " at " + (int)p.x + "," + (int)p.y);
	}

	// A scene file wires many buttons to their callbacks; with no scene file, the callback is
	// called by name, as the wired button would.
	private static void Call(string path, string methodAndArg)
	{
		string[] parts = methodAndArg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string method = parts.Length > 0 ? parts[0] : "";
		object[] args = parts.Length > 1 ? new object[] { int.Parse(parts[1]) } : null;
		foreach (MonoBehaviour mb in Find(path).GetComponents<MonoBehaviour>())
		{
			System.Reflection.MethodInfo info = mb.GetType().GetMethod(method, args == null ? System.Type.EmptyTypes : new[] { typeof(int) });
			// a pointer callback that an EventTrigger would call gets the event data of a finger on the object
			System.Reflection.MethodInfo pointer = args == null ? mb.GetType().GetMethod(method, new[] { typeof(BaseEventData) }) : null;
			if (info != null || pointer != null)
			{
				(info ?? pointer).Invoke(mb, info != null ? args : new object[] { new PointerEventData(EventSystem.current) });
				EngineLoop.Step();
				Console.WriteLine("called " + mb.GetType().Name + "." + method);
				return;
			}
		}
		throw new ArgumentException("no method " + method + " at " + path);
	}

	private static void Type(string path, string text)
	{
		InputField input = Find(path).GetComponent<InputField>();
		if (input == null)
		{
			throw new ArgumentException("no input field at " + path);
		}
		input.text = text;
		input.onEndEdit.Invoke(text);
		EngineLoop.Step();
		Console.WriteLine("typed into " + path);
	}
}
