using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 게임 로 이미지 : 에셋 번들에서 텍스처를 읽어 보여준다
/// </summary>
public class STRawImage : RawImage
{
	public void AsyncLoadTexture(string path, Action<Texture> loadedAction = null)
	{
		AssetBundleManager.Inst.LoadAssetBundle<Texture>(path, loadedTexture =>
		{
			texture = loadedTexture;
			if (loadedAction != null) { loadedAction(loadedTexture); }
		});
	}

	public void SetSprite(Sprite sprite)
	{
		texture = sprite != null ? sprite.texture : null;
	}
}
