// Stand-in for UnityEngine.SceneManagement.SceneManager: loads scenes from the builders registered with EngineLoop.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		public static void LoadScene(int sceneBuildIndex)
		{
			EngineLoop.QueueLoad(EngineLoop.SceneName(sceneBuildIndex), LoadSceneMode.Single, null);
		}

		public static void LoadScene(string sceneName)
		{
			EngineLoop.QueueLoad(sceneName, LoadSceneMode.Single, null);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			return EngineLoop.QueueLoad(sceneName, mode, op) ? op : null;
		}

		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			AsyncOperation op = new AsyncOperation();
			return EngineLoop.QueueUnload(sceneName, op) ? op : null;
		}

		public static Scene GetActiveScene()
		{
			return new Scene(EngineLoop.ActiveScene);
		}

		public static Scene GetSceneByName(string name)
		{
			return new Scene(EngineLoop.LoadedScene(name));
		}

		internal static void RaiseLoaded(SceneData scene, LoadSceneMode mode)
		{
			if (sceneLoaded != null)
			{
				sceneLoaded(new Scene(scene), mode);
			}
		}

		internal static void RaiseUnloaded(SceneData scene)
		{
			if (sceneUnloaded != null)
			{
				sceneUnloaded(new Scene(scene));
			}
		}

		internal static void RaiseActiveChanged(SceneData previous, SceneData next)
		{
			if (activeSceneChanged != null)
			{
				activeSceneChanged(new Scene(previous), new Scene(next));
			}
		}

		internal static void ClearEvents()
		{
			sceneLoaded = null;
			sceneUnloaded = null;
			activeSceneChanged = null;
		}
	}
}
