/*
 * A slot in the equipment swap view that shows either a hero or an empty placeholder. SetData
 * takes a HeroListItem from the generator when needed and shows the hero with its combat point.
 * SetEmpty hides and drops that item and shows a role icon instead. UpdateData rereads the shown
 * hero by ID, and the effect setters redraw the hero. The setters that return this can be chained.
 */
using System;
using UnityEngine;

// 장비 교환 슬롯 : 영웅 하나 또는 빈 자리(같은 역할의 영웅을 고르라는 표시)
public class HeroEquipSwapSlotItem : MonoBehaviour
{
	[SerializeField]
	private STPrefabGenerator m_HeroListItemGenerator = null;
	[SerializeField]
	private GameObject m_EmptyObj = null;
	[SerializeField]
	private STImage m_EmptyRoleImage = null;
	[SerializeField]
	private SpriteSet m_RoleSpriteSet = null;
	[SerializeField]
	private GameObject m_SelectObj = null;
	[SerializeField]
	private STText m_CombatPointText = null;
	[SerializeField]
	private GameObject m_ChangeEffectObj = null;

	private HeroListItem m_HeroListItem = null;
	private Action m_OnClickSlot = null;

	// 빈 슬롯이면 null
	public HeroListItem HeroListItem { get { return m_HeroListItem; } }

	public void SetData(GiantHeroData heroData)
	{
		// The item is reused across SetData calls. After SetEmpty drops the reference, the next
		// SetData asks the generator again.
		if (m_HeroListItem == null)
		{
			m_HeroListItem = m_HeroListItemGenerator.Get<HeroListItem>();
		}

		m_HeroListItem.gameObject.SetActive(true);
		m_HeroListItem.SetHeroData(heroData, false);
		m_EmptyObj.SetActive(false);
		m_CombatPointText.text = Datatable.Inst.GetCombatPointString((long)Giant.Util.GetMyHeroCombatPoint(heroData));
		m_ChangeEffectObj.SetActive(false);
	}

	public HeroEquipSwapSlotItem SetEmpty(int role)
	{
		if (m_HeroListItem != null)
		{
			m_HeroListItem.gameObject.SetActive(false);
			m_HeroListItem = null;
		}

		m_EmptyObj.SetActive(true);
		// Role 1 maps to SpriteCommonClass_000_01 and role 2 to the next SpriteType value, so the
		// role sprites must sit consecutively in the enum.
		m_EmptyRoleImage.sprite = m_RoleSpriteSet.GetSprite((SpriteType)((int)SpriteType.SpriteCommonClass_000_01 + role - 1));
		m_CombatPointText.text = string.Empty;
		m_ChangeEffectObj.SetActive(false);
		SetSelected(false);

		return this;
	}

	public HeroEquipSwapSlotItem SetOnClickSlot(Action onClickSlot)
	{
		m_OnClickSlot = onClickSlot;
		return this;
	}

	public void SetSelected(bool isSelected)
	{
		m_SelectObj.SetActive(isSelected);
	}

	// 교환한 뒤 영웅 데이터를 다시 읽는다
	public void UpdateData()
	{
		// Needs a hero on the slot; after SetEmpty, m_HeroListItem is null.
		SetData(AccountDataStore.instance.GetHeroData(m_HeroListItem.GetID()));
	}

	// 교환 결과 연출 : 바꾸기 전 영웅
	public void SetBeforeEffectData(GiantHeroData heroData, GiantHeroData swapHeroData)
	{
		SetData(heroData);
		SetSelected(false);
	}

	// 교환 결과 연출 : 바뀐 뒤 영웅 (바뀐 장비로 다시 보여주고 이펙트)
	public void SetAfterEffectData(GiantHeroData heroData, GiantHeroData swapHeroData)
	{
		SetData(heroData);
		m_ChangeEffectObj.SetActive(true);
	}

	public void OnClickSlot()
	{
		if (m_OnClickSlot != null)
		{
			m_OnClickSlot();
		}
	}
}
