/*
 * One formation slot that shows either a hero card or an empty placeholder, reports clicks with
 * its slot index, and shows a hero tooltip on a long press. Init sets the slot index, the click
 * callback and the empty-state text and colors. Each Set* method calls ResetData first, so the
 * selection marker, the stored hero id and the auto-skill setting are cleared before the new
 * content appears. Only SetData with isMyData stores the hero id. That id turns on the tooltip and
 * the per-hero auto-skill toggle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameFormEditCharListItem : MonoBehaviour
{
	[SerializeField]
	private AutoEnableSkillSettingItem m_AutoSkillSettingItem;

	[SerializeField]
	private STImage m_EmptyImage;

	[SerializeField]
	private GameObject m_EmptyObj;

	[SerializeField]
	private Text m_EmptyText;

	[SerializeField]
	private GameCharListItem m_GameCharListItem;

	[SerializeField]
	private GameObject m_SelectObject;

	private int slotIndex;

	private event Action<int> clickAction;

	/// <summary>
	/// Nonzero only after SetData(data, true); every other setter leaves it 0 through ResetData.
	/// </summary>
	private int m_IDMyHero;

	/// <summary>
	/// Defaults to true when there is no toggle or the slot does not hold the player's own hero.
	/// </summary>
	public bool isAutoSkillEnable
	{
		get
		{
			if (!(m_AutoSkillSettingItem == null) && m_IDMyHero != 0)
			{
				return m_AutoSkillSettingItem.isOn;
			}
			return true;
		}
	}

	public void Init(bool isElite, int slotIndex, Action<int> clickAction)
	{
		this.clickAction = clickAction;
		this.slotIndex = slotIndex;
		// Elite slots get the support empty text in the Armor color; other slots get the butler
		// text in the Sword color.
		m_EmptyText.text = Datatable.Inst.GetUIText((!isElite) ? UITextEnum.GATHER_BUTLER_EMPTY : UITextEnum.GATHER_SUPPORT_EMPTY);
		m_EmptyText.color = GlobalDataStore.Inst.GetGameColor(isElite ? ColorType.Armor : ColorType.Sword);
		m_EmptyImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Empty);
	}

	public GameFormEditCharListItem SetData(GiantHeroData data, bool isMyData = true)
	{
		ResetData();
		if (isMyData)
		{
			m_IDMyHero = data.idHero;
		}
		else
		{
			m_IDMyHero = 0;
		}
		m_GameCharListItem.gameObject.SetActive(true);
		m_GameCharListItem.SetHeroData(data);
		m_EmptyObj.SetActive(false);
		return this;
	}

	public void SetPvpHero(int idHero, UserHero userData)
	{
		ResetData();
		m_GameCharListItem.gameObject.SetActive(true);
		m_EmptyObj.SetActive(false);
		m_GameCharListItem.SetHeroData(userData.lv, userData.rank, userData.evo, idHero);
		// A die value of 1 shows the hero grayed out.
		SetGrayScale(userData.die == 1);
	}

	public void SetTargetHeroData(GiantHeroData userDeck)
	{
		ResetData();
		m_GameCharListItem.gameObject.SetActive(true);
		m_EmptyObj.SetActive(false);
		m_GameCharListItem.SetHeroData(userDeck.level, userDeck.rank, userDeck.evo, userDeck.idHero);
	}

	/// <summary>
	/// Blanks the text that Init set and uses the Disable color, so Init must run again to restore
	/// the normal empty look.
	/// </summary>
	public void SetEmpty()
	{
		ResetData();
		m_EmptyImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Disable);
		m_EmptyText.text = string.Empty;
	}

	public void SetGrayScale(bool isGrayScale)
	{
		m_GameCharListItem.SetGrayScale(isGrayScale);
	}

	public void CheckUsableData(GiantHeroData heroData, bool isPenalty, GiantWorldBossData worldBossData, int minRank)
	{
		m_GameCharListItem.CheckUsableData(heroData, isPenalty, worldBossData, minRank);
	}

	public void CheckUsableDuelData(GiantHeroData heroData, int groupBuff)
	{
		m_GameCharListItem.CheckUsableDuelData(heroData, groupBuff);
	}

	public void ResetData()
	{
		if (m_SelectObject != null)
		{
			m_SelectObject.SetActive(false);
		}
		m_IDMyHero = 0;
		m_GameCharListItem.gameObject.SetActive(false);
		m_EmptyObj.SetActive(true);
		if (m_AutoSkillSettingItem != null)
		{
			m_AutoSkillSettingItem.SetIDHero(0);
		}
	}

	public void SetSelect(bool value)
	{
		if (m_SelectObject != null)
		{
			m_SelectObject.SetActive(value);
		}
	}

	public void SetAutoSkillEnableSetting(bool isOn, bool isElite)
	{
		if (m_AutoSkillSettingItem != null)
		{
			// Passes the stored hero id, so call this after SetData; after ResetData it passes 0.
			m_AutoSkillSettingItem.SetData(isOn, isElite, m_IDMyHero);
		}
	}

	public void ShowAutoSkillEnableSettingItem(bool isShow)
	{
		if (m_AutoSkillSettingItem != null)
		{
			m_AutoSkillSettingItem.ShowItem(isShow);
		}
	}

	public void OnClickButton()
	{
		if (this.clickAction != null)
		{
			// Reports the slot index that was given to Init.
			this.clickAction.Invoke(slotIndex);
		}
	}

	public void OnLongDownItem()
	{
		if (m_IDMyHero != 0)
		{
			// The tooltip is anchored to the empty image's rect, which covers the slot whether or
			// not it is empty.
			TooltipManager.Inst.ShowTooltip(TooltipType.Hero, m_EmptyImage.rectTransform, m_IDMyHero);
		}
	}

	public void OnLongUpItem()
	{
		if (m_IDMyHero != 0)
		{
			TooltipManager.Inst.HideTooltip(TooltipType.Hero);
		}
	}
}
