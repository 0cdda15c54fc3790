/*
 * Pairs a loaded asset bundle with a reference counter that starts at zero.
 */
using UnityEngine;

public class LoadedAssetBundle
{
    public AssetBundle assetBundle;
    public int refCount;

    public LoadedAssetBundle(AssetBundle assetbundle)
    {
        assetBundle = assetbundle;
        refCount = 0;
    }

}
