/*
 * Shows a single character model under m_CharacterParent. Show loads the prefab for the data id,
 * places it at the local origin and keeps its Animator for PlayWinAnimation. ReleaseCharacter
 * destroys the instance and unloads that id.
 */
using UnityEngine;

// UI 에 3D 캐릭터 하나를 세워 보여준다 (캐릭터 프리팹은 에셋 번들에서 읽는다)
public class CharacterDetailViewItem : MonoBehaviour
{
	[SerializeField]
	private Transform m_CharacterParent = null;

	private GameObject m_Character = null;
	private Animator m_Animator = null;
	private int m_IDCharData = 0;

	// isForceReload : 같은 캐릭터를 보이고 있어도 새로 세운다
	public void Show(int idCharData, bool isForceReload = false)
	{
		gameObject.SetActive(true);

		// The same character is kept unless a reload is forced; a different id replaces it.
		if (m_Character != null && m_IDCharData == idCharData && isForceReload == false)
		{
			return;
		}

		ReleaseCharacter();

		// The id is stored before the load, so the character is unloaded on release even when no
		// instance was created.
		m_IDCharData = idCharData;

		GameObject prefab = null;
		AssetBundleManager.Inst.LoadAssetBundle<GameObject>(Datatable.Inst.dtCharData[idCharData].PrefabName, asset => prefab = asset);
		// An instance is made only if the load callback has set prefab before LoadAssetBundle
		// returns.
		if (prefab == null)
		{
			return;
		}

		m_Character = Instantiate(prefab, m_CharacterParent, false);
		m_Character.transform.localPosition = Vector3.zero;
		m_Character.transform.localRotation = Quaternion.identity;
		m_Animator = m_Character.GetComponentInChildren<Animator>();
	}

	public void PlayWinAnimation()
	{
		if (m_Animator != null)
		{
			m_Animator.SetTrigger(AnimParam.Win);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	// 숨기고 캐릭터와 그 번들도 내린다
	public void HideAndRelease()
	{
		Hide();
		ReleaseCharacter();
	}

	private void ReleaseCharacter()
	{
		if (m_Character != null)
		{
			Destroy(m_Character);
			m_Character = null;
			m_Animator = null;
		}

		// An id of 0 means nothing is loaded, so there is nothing to unload.
		if (m_IDCharData != 0)
		{
			AssetBundleManager.Inst.UnloadCharacter(m_IDCharData);
			m_IDCharData = 0;
		}
	}
}
