/*
 * Fills one arena hero slot: a null hero or one at level 0 shows the empty placeholder, otherwise
 * the filled view gets role icon, face texture, name, level text and, when the evolution star item
 * is assigned, the evolution stars.
 */
using UnityEngine;

public class ArenaHeroInfoItem : MonoBehaviour
{
	[SerializeField] private GameObject m_EmptyObject = null;
	[SerializeField] private GameObject m_NotEmptyObject = null;
	[SerializeField] private STText m_NameText = null;
	[SerializeField] private STText m_LevelText = null;
	[SerializeField] private STImage m_RoleImage = null;
	[SerializeField] private STRawImage m_FaceRawImage = null;
	[SerializeField] private SpriteSet m_RoleIconSpriteSet = null;
	[SerializeField] private EvoStarItem m_EvoStarItem = null;
	
	public void SetData(GiantHeroData heroData)
	{
		var empty = heroData == null;
		if (!empty && heroData.level == 0)
		{
			empty = true;
		}

		m_EmptyObject.SetActive(empty);
		m_NotEmptyObject.SetActive(!empty);

		if (empty)
		{
			return;
		}

		// Role numbers start at 1, so role 1 picks sprite 301 and role 3 picks 303.
		m_RoleImage.sprite = m_RoleIconSpriteSet.GetSprite((SpriteType)(301+(heroData.role-1)));
		AssetBundleManager.Inst.ChangeFaceTexture(heroData.faceImage, m_FaceRawImage);
		m_NameText.text = heroData.name;
		m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, heroData.level);

		// 하위 호환
		if (m_EvoStarItem != null)
		{
			m_EvoStarItem.SetEvo(heroData.evo);
		}
	}
}
