using UnityEngine;

/// <summary>
/// UI에 3D 캐릭터를 그리는 렌더 텍스처 카메라 (캐릭터는 m_CharacterRoot 아래에 놓인다)
/// </summary>
public class RenderTextureCamera : MonoBehaviour
{
	[SerializeField] private Transform m_CharacterRoot;

	public static RenderTextureCamera instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// 띄워둔 캐릭터를 내린다.
	/// </summary>
	public void ReleaseCharacterAsset()
	{
		foreach (Transform child in m_CharacterRoot)
		{
			Destroy(child.gameObject);
		}
	}
}
