/*
 * Maps an asset name to its bundle: assetDatas gives an index into assetbundleNames, and an
 * unknown name returns an empty string.
 */
using System.Collections.Generic;

public class AssetBundleDatabase
{
    public string[] assetbundleNames;
    public Dictionary<string, int> assetDatas;
    public List<string> faceSpriteAtlasNames;

    public string GetAssetBundleName(string assetName)
    {
        if (assetDatas.ContainsKey(assetName) == true)
            return assetbundleNames[assetDatas[assetName]];

        return string.Empty;
    }

    public string GetFaceAssetBundleName(int index)
    {
        // The face index picks an atlas name, which then takes the same name lookup.
        string atlasName = faceSpriteAtlasNames[index];
        return GetAssetBundleName(atlasName);
    }
}
