// Stands in for Unity's engine: UnityEngine.SceneManagement (scenes are the content the host registered by name).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name) { m_Name = name; }

		public string name { get { return m_Name ?? ""; } }
	}

	public class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(PlayerLoop.s_ActiveScene.name); }

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		// The scene loads at the start of the next frame; a scene the host did not register gives null, as in Unity.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!PlayerHost.OnSceneRequested(sceneName))
				return null;
			AsyncOperation operation = new AsyncOperation();
			PlayerLoop.RequestLoad(sceneName, mode, operation);
			return operation;
		}

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler == null)
				return;
			try
			{
				handler(scene, mode);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void ClearHandlers() { sceneLoaded = null; }
	}
}
