// Stands in for Unity's engine: UnityEngine.SceneManagement (scenes are the content the host registered by name).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
	}

	public struct Scene
	{
		readonly string m_Name;

		internal Scene(string name) { m_Name = name; }

		public string name { get { return m_Name; } }
	}

	public class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		// The scene loads at the start of the next frame; a scene the host did not register gives null, as in Unity.
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!PlayerHost.OnSceneRequested(sceneName))
				return null;
			AsyncOperation operation = new AsyncOperation();
			PlayerLoop.RequestLoad(sceneName, operation);
			return operation;
		}

		internal static void RaiseSceneLoaded(string name)
		{
			UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler == null)
				return;
			try
			{
				handler(new Scene(name), LoadSceneMode.Single);
			}
			catch (System.Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void ClearHandlers() { sceneLoaded = null; }
	}
}
