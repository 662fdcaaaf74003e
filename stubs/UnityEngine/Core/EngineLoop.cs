// Stand-in for Unity's player loop: scenes from registered builders, the MonoBehaviour life cycle,
// coroutines, Invoke and Destroy, stepped in fixed 1/30 s frames by the host (the Player or a test).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		private sealed class InvokeEntry
		{
			public MonoBehaviour m_Target;
			public string m_Method;
			public double m_Time;
			public float m_Repeat;
		}

		private sealed class SceneOp
		{
			public string m_Name;
			public LoadSceneMode m_Mode;
			public AsyncOperation m_Op;
			public bool m_Unload;
		}

		private enum Phase
		{
			Fixed,
			Update,
			EndOfFrame
		}

		private const int MaxFillDepth = 3;

		private static string s_DataFolder = Path.Combine(Path.GetTempPath(), "engine-data");
		private static List<string> s_SceneNames = new List<string>();
		private static Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		private static List<SceneData> s_Scenes = new List<SceneData>();
		private static SceneData s_Active;
		private static SceneData s_DontDestroy;
		private static SceneData s_Building;
		private static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		private static List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		private static List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		private static List<SceneOp> s_SceneOps = new List<SceneOp>();
		private static Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		// While > 0 (a scene build or an Instantiate), added behaviours wait in s_Pending for reference fill and Awake.
		private static int s_Deferring;
		private static List<MonoBehaviour> s_Pending = new List<MonoBehaviour>();
		private static Dictionary<MonoBehaviour, int> s_PendingDepth = new Dictionary<MonoBehaviour, int>();
		private static int s_FillDepth;

		// The folder under which PlayerPrefs and Application's paths persist.
		public static string DataFolder
		{
			get { return s_DataFolder; }
			set
			{
				s_DataFolder = value;
				PlayerPrefs.Reload();
			}
		}

		// The local folder that Resources.Load reads from.
		public static string AssetFolder { get; set; } = "assets";

		// Set by a scene builder to add what the scene file holds beyond the filled references; runs
		// once, after the references are filled and before the new behaviours wake.
		public static Action AfterFill;

		// Set by the start to add the components that a new behaviour always comes with on its prefab.
		public static Action<MonoBehaviour> Companions;

		public static int Frame
		{
			get { return Time.s_FrameCount; }
		}

		public static void RegisterScene(string name, Action build)
		{
			if (!s_Builders.ContainsKey(name))
			{
				s_SceneNames.Add(name);
			}
			s_Builders[name] = build;
		}

		public static void LoadFirstScene(string name)
		{
			LoadNow(name ?? s_SceneNames[0], LoadSceneMode.Single, null);
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static void Step()
		{
			Time.s_FrameCount++;
			s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
			StartPass();
			// FixedUpdate runs exactly once per step here, while Unity runs it zero or more times
			// a frame to keep pace with Time.fixedDeltaTime.
			CallAll("FixedUpdate");
			RunCoroutines(Phase.Fixed);
			StartPass();
			CallAll("Update");
			RunInvokes();
			RunCoroutines(Phase.Update);
			StartPass();
			CallAll("LateUpdate");
			// OnGUI is called once per step here; Unity calls it once for each GUI event, so
			// several times a frame.
			CallAll("OnGUI");
			RunCoroutines(Phase.EndOfFrame);
			RunDestroys();
			RunSceneOps();
			Time.s_Time += Time.deltaTime;
			Time.s_Realtime += Time.Step;
		}

		public static void Reset()
		{
			foreach (GameObject root in RootObjects())
			{
				MarkDestroyed(root);
			}
			s_SceneNames.Clear();
			s_Builders.Clear();
			s_Scenes.Clear();
			s_Active = null;
			s_DontDestroy = null;
			s_Building = null;
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroys.Clear();
			s_SceneOps.Clear();
			s_Deferring = 0;
			s_Pending.Clear();
			s_PendingDepth.Clear();
			Time.s_FrameCount = 0;
			Time.s_Time = 0;
			Time.s_Realtime = 0;
			Time.s_LevelLoadTime = 0;
			Time.timeScale = 1f;
			SceneManager.ClearEvents();
			PlayerPrefs.Reload();
		}

		// Live root objects of the loaded scenes, then those kept by DontDestroyOnLoad.
		public static List<GameObject> RootObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			foreach (SceneData scene in s_Scenes)
			{
				roots.AddRange(scene.m_Roots);
			}
			if (s_DontDestroy != null)
			{
				roots.AddRange(s_DontDestroy.m_Roots);
			}
			return roots;
		}

		// ---- scenes ----

		internal static SceneData ActiveScene
		{
			get
			{
				if (s_Active == null)
				{
					s_Active = new SceneData("");
					s_Scenes.Add(s_Active);
				}
				return s_Active;
			}
		}

		internal static SceneData LoadedScene(string name)
		{
			return s_Scenes.Find(s => s.m_Name == name);
		}

		internal static string SceneName(int buildIndex)
		{
			return buildIndex >= 0 && buildIndex < s_SceneNames.Count ? s_SceneNames[buildIndex] : null;
		}

		internal static bool QueueLoad(string name, LoadSceneMode mode, AsyncOperation op)
		{
			if (name == null || !s_Builders.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return false;
			}
			s_SceneOps.Add(new SceneOp { m_Name = name, m_Mode = mode, m_Op = op });
			return true;
		}

		internal static bool QueueUnload(string name, AsyncOperation op)
		{
			if (LoadedScene(name) == null)
			{
				Debug.LogError("Scene to unload is invalid");
				return false;
			}
			s_SceneOps.Add(new SceneOp { m_Name = name, m_Op = op, m_Unload = true });
			return true;
		}

		private static void RunSceneOps()
		{
			while (s_SceneOps.Count > 0)
			{
				SceneOp op = s_SceneOps[0];
				if (op.m_Op != null && !op.m_Op.allowSceneActivation)
				{
					op.m_Op.SetProgress(0.9f);
					return;
				}
				s_SceneOps.RemoveAt(0);
				if (op.m_Unload)
				{
					SceneData scene = LoadedScene(op.m_Name);
					if (scene != null)
					{
						Unload(scene);
					}
					op.m_Op.SetDone();
				}
				else
				{
					LoadNow(op.m_Name, op.m_Mode, op.m_Op);
				}
			}
		}

		private static void LoadNow(string name, LoadSceneMode mode, AsyncOperation op)
		{
			SceneData previous = s_Active;
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in s_Scenes.ToArray())
				{
					Unload(old);
				}
			}
			SceneData scene = new SceneData(name);
			s_Scenes.Add(scene);
			if (mode == LoadSceneMode.Single || s_Active == null)
			{
				s_Active = scene;
				Time.s_LevelLoadTime = Time.s_Time;
			}
			SceneData outer = s_Building;
			s_Building = scene;
			BeginDefer();
			try
			{
				s_Builders[name]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			s_Building = outer;
			EndDefer();
			if (s_Active == scene)
			{
				SceneManager.RaiseActiveChanged(previous, scene);
			}
			SceneManager.RaiseLoaded(scene, mode);
			if (op != null)
			{
				op.SetDone();
			}
			// as in Unity, an object destroyed while its scene woke (a second singleton's Awake) is gone before the scene's first frame
			RunDestroys();
		}

		private static void Unload(SceneData scene)
		{
			foreach (GameObject root in scene.m_Roots.ToArray())
			{
				DestroyNow(root);
			}
			s_Scenes.Remove(scene);
			if (s_Active == scene)
			{
				s_Active = s_Scenes.Count > 0 ? s_Scenes[0] : null;
			}
			SceneManager.RaiseUnloaded(scene);
		}

		// ---- hierarchy ----

		internal static void AddNewRoot(GameObject go)
		{
			SceneData scene = s_Building ?? ActiveScene;
			go.m_Scene = scene;
			scene.m_Roots.Add(go);
		}

		internal static void AddRoot(GameObject go, SceneData scene)
		{
			go.m_Scene = scene;
			if (scene != null)
			{
				scene.m_Roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go)
		{
			if (go.m_Scene != null)
			{
				go.m_Scene.m_Roots.Remove(go);
				go.m_Scene = null;
			}
		}

		internal static int RootIndex(GameObject go)
		{
			return go.m_Scene != null ? go.m_Scene.m_Roots.IndexOf(go) : 0;
		}

		internal static void MarkDontDestroy(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go == null || go.m_Scene == null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			if (s_DontDestroy == null)
			{
				s_DontDestroy = new SceneData("DontDestroyOnLoad");
			}
			RemoveRoot(go);
			AddRoot(go, s_DontDestroy);
		}

		private static bool IsLive(GameObject go)
		{
			return !go.m_Destroyed && go.RootScene != null;
		}

		private static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.m_Transform.m_Children)
			{
				Collect(child.m_GameObject, list);
			}
		}

		// Runs a change of active state or parent, then sends Awake/OnEnable/OnDisable where
		// activeInHierarchy changed.
		internal static void ChangeHierarchy(GameObject go, Action change)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			bool[] before = new bool[tree.Count];
			for (int i = 0; i < tree.Count; i++)
			{
				before[i] = IsLive(tree[i]) && tree[i].activeInHierarchy;
			}
			change();
			for (int i = 0; i < tree.Count; i++)
			{
				bool after = IsLive(tree[i]) && tree[i].activeInHierarchy;
				if (after && !before[i])
				{
					foreach (Component c in tree[i].m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && !s_PendingDepth.ContainsKey(mb))
						{
							Awake(mb);
							Enable(mb);
						}
					}
				}
				else if (before[i] && !after)
				{
					foreach (Component c in tree[i].m_Components.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null)
						{
							Disable(mb);
							StopCoroutines(mb, null, null);
						}
					}
				}
			}
		}

		// ---- life cycle ----

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || !IsLive(c.m_GameObject))
			{
				return;
			}
			s_Behaviours.Add(mb);
			if (s_Deferring > 0)
			{
				s_Pending.Add(mb);
				s_PendingDepth[mb] = s_FillDepth;
			}
			else if (c.m_GameObject.activeInHierarchy)
			{
				Awake(mb);
				Enable(mb);
			}
		}

		internal static void BeginDefer()
		{
			s_Deferring++;
		}

		// Ends a scene build or Instantiate: fills references of the new behaviours, then wakes them.
		internal static void EndDefer()
		{
			if (--s_Deferring > 0)
			{
				return;
			}
			s_Deferring++;
			int filled = 0;
			do
			{
				for (; filled < s_Pending.Count; filled++)
				{
					MonoBehaviour mb = s_Pending[filled];
					int depth = s_PendingDepth[mb];
					if (!mb.m_Destroyed)
					{
						// deeper than MaxFillDepth only the serializer's plain values (UnityEvents, arrays, lists) are made
						s_FillDepth = depth + 1;
						ReferenceFiller.Fill(mb, depth >= MaxFillDepth);
						s_FillDepth = 0;
					}
					if (Companions != null && !mb.m_Destroyed)
					{
						Companions(mb);
					}
				}
				Action after = AfterFill;
				AfterFill = null;
				if (after != null)
				{
					after();
				}
			}
			while (filled < s_Pending.Count);
			s_Deferring--;
			List<MonoBehaviour> pending = new List<MonoBehaviour>(s_Pending);
			s_Pending.Clear();
			s_PendingDepth.Clear();
			foreach (MonoBehaviour mb in pending)
			{
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
				{
					Awake(mb);
					Enable(mb);
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.m_Awoken && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				if (mb.enabled)
				{
					Enable(mb);
				}
				else
				{
					Disable(mb);
				}
			}
		}

		private static void Awake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake");
			}
		}

		private static void Enable(MonoBehaviour mb)
		{
			if (!mb.m_OnEnableCalled && mb.enabled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		private static void Disable(MonoBehaviour mb)
		{
			if (mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable");
			}
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_Destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy && IsLive(mb.m_GameObject);
		}

		private static void StartPass()
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Started && mb.m_Awoken && Runs(mb))
				{
					mb.m_Started = true;
					IEnumerator routine = Call(mb, "Start") as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(mb, routine);
					}
				}
			}
		}

		private static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Started && Runs(mb) && FindMethod(mb.GetType(), method) != null)
				{
					Call(mb, method);
				}
			}
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo m;
			if (!s_Methods.TryGetValue(key, out m))
			{
				for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				}
				s_Methods[key] = m;
			}
			return m;
		}

		// Calls a message method by name if the script has one; an exception is logged, as Unity does.
		private static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null)
			{
				return null;
			}
			try
			{
				return m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		internal static bool SendMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = null;
			for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour) && value != null; t = t.BaseType)
			{
				m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { value.GetType() }, null);
			}
			if (m == null)
			{
				m = FindMethod(mb.GetType(), name);
			}
			if (m == null)
			{
				return false;
			}
			try
			{
				m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float t)
		{
			s_Destroys.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
		}

		private static void RunDestroys()
		{
			List<KeyValuePair<Object, double>> due = s_Destroys.FindAll(d => d.Value <= Time.s_Time);
			s_Destroys.RemoveAll(d => d.Value <= Time.s_Time);
			foreach (KeyValuePair<Object, double> d in due)
			{
				if (Object.IsAlive(d.Key))
				{
					DestroyNow(d.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(go, tree);
				if (IsLive(go))
				{
					foreach (GameObject g in tree)
					{
						foreach (Component c in g.m_Components.ToArray())
						{
							SendDestroy(c as MonoBehaviour);
						}
					}
				}
				Transform parent = go.m_Transform.m_Parent;
				if (parent != null)
				{
					parent.m_Children.Remove(go.m_Transform);
				}
				else
				{
					RemoveRoot(go);
				}
				MarkDestroyed(go);
			}
			else if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
					return;
				}
				if (IsLive(comp.m_GameObject))
				{
					SendDestroy(comp as MonoBehaviour);
				}
				comp.m_GameObject.m_Components.Remove(comp);
				comp.m_Destroyed = true;
			}
			else
			{
				obj.m_Destroyed = true;
			}
		}

		private static void SendDestroy(MonoBehaviour mb)
		{
			if (mb != null && !mb.m_Destroyed)
			{
				Disable(mb);
				if (mb.m_Awoken)
				{
					Call(mb, "OnDestroy");
				}
				StopCoroutines(mb, null, null);
				CancelInvoke(mb, null);
			}
		}

		private static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
			}
			foreach (Transform child in go.m_Transform.m_Children)
			{
				MarkDestroyed(child.m_GameObject);
			}
		}

		internal static Object[] FindObjects(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject root in RootObjects())
			{
				List<GameObject> tree = new List<GameObject>();
				Collect(root, tree);
				foreach (GameObject go in tree)
				{
					if (!go.activeInHierarchy)
					{
						continue;
					}
					if (type.IsInstanceOfType(go))
					{
						found.Add(go);
					}
					foreach (Component c in go.m_Components)
					{
						if (type.IsInstanceOfType(c))
						{
							found.Add(c);
						}
					}
				}
			}
			// as in Unity, the array is one of the type asked for, so "as T[]" on it works
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (!mb.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(mb, routine);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (co.m_Owner == mb && (routine == null || co.m_Routine == routine) && (coroutine == null || co == coroutine))
				{
					co.m_Done = true;
				}
			}
		}

		// Runs a coroutine until its next wait (a nested IEnumerator runs inside it).
		private static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.m_Done = true;
					return;
				}
				if (!moved)
				{
					co.m_Stack.Pop();
					co.m_Done = co.m_Stack.Count == 0;
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator && !(wait is CustomYieldInstruction))
				{
					co.m_Stack.Push((IEnumerator)wait);
					continue;
				}
				co.m_Wait = wait;
				co.m_WaitFrame = Time.s_FrameCount;
				WaitForSeconds seconds = wait as WaitForSeconds;
				co.m_WaitUntil = seconds != null ? Time.s_Time + seconds.m_Seconds : 0;
				return;
			}
		}

		private static bool Ready(Coroutine co, Phase phase)
		{
			object wait = co.m_Wait;
			if (wait is WaitForFixedUpdate)
			{
				return phase == Phase.Fixed && Time.s_FrameCount > co.m_WaitFrame;
			}
			if (wait is WaitForEndOfFrame)
			{
				return phase == Phase.EndOfFrame;
			}
			if (phase != Phase.Update || Time.s_FrameCount <= co.m_WaitFrame)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.s_Time >= co.m_WaitUntil;
			}
			if (wait is CustomYieldInstruction)
			{
				return !((CustomYieldInstruction)wait).keepWaiting;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_Done;
			}
			return true;
		}

		private static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Owner.m_Destroyed)
				{
					co.m_Done = true;
				}
				if (!co.m_Done && Ready(co, phase))
				{
					Advance(co);
				}
			}
			s_Coroutines.RemoveAll(co => co.m_Done);
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { m_Target = mb, m_Method = method, m_Time = Time.s_Time + time, m_Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(e => e.m_Target == mb && (method == null || e.m_Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return s_Invokes.Exists(e => e.m_Target == mb && (method == null || e.m_Method == method));
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.m_Target.m_Destroyed)
				{
					s_Invokes.Remove(e);
				}
				else if (e.m_Time <= Time.s_Time && s_Invokes.Contains(e))
				{
					if (e.m_Repeat > 0f)
					{
						e.m_Time += e.m_Repeat;
					}
					else
					{
						s_Invokes.Remove(e);
					}
					Call(e.m_Target, e.m_Method);
				}
			}
		}
	}
}
