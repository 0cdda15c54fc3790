/*
 * A lazily created singleton that loads assets from bundle files under StreamingAssets and caches
 * each opened bundle by lowercased name with a reference count. Cached requests go through
 * LoadAsset, which opens or reuses the bundle, raises its count and scans its assets for a
 * matching name; a missing name or file yields null. UnloadCharacter lowers the count for a
 * character's prefab bundle and unloads it at zero. The Temp loader skips the cache and leaves the
 * bundle with its callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 에셋 번들에서 에셋(프리팹, 얼굴 스프라이트, 아이콘, 사운드)을 읽는다.
/// 번들은 게임 폴더(StreamingAssets/Android/번들 이름)에 있는 것만 쓴다 (다운로드 없음).
/// 번들이 없는 에셋은 아트가 없는 것이므로 null 을 넘긴다.
/// </summary>
public class AssetBundleManager
{
	const string BUNDLE_FOLDER = "Android";

	private static AssetBundleManager m_Inst = null;
	public static AssetBundleManager Inst
	{
		get
		{
			if (m_Inst == null)
			{
				m_Inst = new AssetBundleManager();
			}
			return m_Inst;
		}
	}

	private Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();

	private string GetBundlePath(string bundleName)
	{
		// Names are lowercased here and in GetLoadedAssetBundle, so "Hero_A" and "hero_a" reach
		// the same file and cache entry.
		return Path.Combine(Application.streamingAssetsPath, BUNDLE_FOLDER, bundleName.ToLower());
	}

	private AssetBundle LoadBundleFile(string bundleName)
	{
		string path = GetBundlePath(bundleName);
		// Checking existence first turns a missing bundle into null instead of a load attempt on a
		// bad path.
		if (!File.Exists(path))
		{
			return null;
		}
		return AssetBundle.LoadFromFile(path);
	}

	private LoadedAssetBundle GetLoadedAssetBundle(string bundleName)
	{
		string key = bundleName.ToLower();
		LoadedAssetBundle loaded;
		if (!m_LoadedAssetBundles.TryGetValue(key, out loaded))
		{
			AssetBundle bundle = LoadBundleFile(key);
			if (bundle == null)
			{
				return null;
			}
			loaded = new LoadedAssetBundle(bundle);
			// Only bundles that opened are cached, so a missing bundle is looked for again on the
			// next request.
			m_LoadedAssetBundles.Add(key, loaded);
		}
		return loaded;
	}

	private static T FindAsset<T>(AssetBundle bundle, string assetName) where T : Object
	{
		// Loads every asset of type T in the bundle and returns the first whose name matches
		// exactly. Asset names are case-sensitive, unlike the lowercased bundle names.
		T[] assets = bundle.LoadAllAssets<T>();
		for (int i = 0; i < assets.Length; i++)
		{
			if (assets[i].name == assetName)
			{
				return assets[i];
			}
		}
		return null;
	}

	private T LoadAsset<T>(string bundleName, string assetName) where T : Object
	{
		if (string.IsNullOrEmpty(bundleName) || string.IsNullOrEmpty(assetName))
		{
			return null;
		}

		LoadedAssetBundle loaded = GetLoadedAssetBundle(bundleName);
		if (loaded == null)
		{
			return null;
		}

		// The count rises on each request that finds the bundle, whether or not the asset name
		// matches.
		loaded.refCount++;
		return FindAsset<T>(loaded.assetBundle, assetName);
	}

	/// <summary>
	/// 에셋 이름과 같은 이름의 번들에서 바로 읽는다.
	/// </summary>
	public void LoadAssetBundle<T>(string assetName, Action<T> cb) where T : Object
	{
		cb(LoadAsset<T>(assetName, assetName));
	}

	public void LoadAssetBundle<T>(string bundleName, string assetName, Action<T> cb) where T : Object
	{
		cb(LoadAsset<T>(bundleName, assetName));
	}

	/// <summary>
	/// 다음 프레임에 넘긴다.
	/// </summary>
	public void AsyncLoadAssetBundle(string assetName, Action<Object> cb)
	{
		Global.Inst.PushTask(() => {
			cb(LoadAsset<Object>(assetName, assetName));
		});
	}

	/// <summary>
	/// 보관하지 않는 번들: 받는 쪽이 번들을 Unload 한다.
	/// </summary>
	public void AsyncLoadAssetBundleTemp<T>(string bundleName, string assetName, Action<AssetBundle, T> cb) where T : Object
	{
		Global.Inst.PushTask(() => {
			AssetBundle bundle = LoadBundleFile(bundleName);
			// The caller gets the bundle even when the asset is not found and must unload it; a
			// null bundle comes with a null asset.
			cb(bundle, bundle != null ? FindAsset<T>(bundle, assetName) : null);
		});
	}

	/// <summary>
	/// 캐릭터 프리팹의 번들을 더 쓰는 곳이 없으면 내린다.
	/// </summary>
	public void UnloadCharacter(int idCharData)
	{
		Datatable.CharData charData;
		if (!Datatable.Inst.dtCharData.TryGetValue(idCharData, out charData))
		{
			return;
		}

		string key = charData.PrefabName.ToLower();
		LoadedAssetBundle loaded;
		if (!m_LoadedAssetBundles.TryGetValue(key, out loaded))
		{
			return;
		}

		// After three loads the count is 3, and the bundle unloads on the third call. Unload(true)
		// also destroys assets already loaded from it.
		loaded.refCount--;
		if (loaded.refCount <= 0)
		{
			loaded.assetBundle.Unload(true);
			m_LoadedAssetBundles.Remove(key);
		}
	}

	public Sprite GetFaceSprite(string faceImage)
	{
		return LoadAsset<Sprite>(faceImage, faceImage);
	}

	public Sprite GetBuffIcon(string icon)
	{
		return LoadAsset<Sprite>(icon, icon);
	}

	public void SetFaceTexture(string faceImage, STRawImage rawImage, ImageFillOrigin origin = ImageFillOrigin.Top)
	{
		Giant.Util.SetFaceSprite(rawImage, GetFaceSprite(faceImage), origin);
	}

	public void ChangeFaceTexture(string faceImage, STRawImage rawImage)
	{
		SetFaceTexture(faceImage, rawImage);
	}
}
