// Stands in for Unity's engine: UnityEngine.AssetBundle (the bundles hold no assets headless).
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		AssetBundle() { }

		// The game looks for the file first.
		public static AssetBundle LoadFromFile(string path) { return new AssetBundle(); }

		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			AssetBundleCreateRequest request = new AssetBundleCreateRequest(new AssetBundle());
			request.Complete();
			return request;
		}

		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }

		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle m_AssetBundle;

		internal AssetBundleCreateRequest(AssetBundle bundle) { m_AssetBundle = bundle; }

		public AssetBundle assetBundle { get { return m_AssetBundle; } }
	}
}
