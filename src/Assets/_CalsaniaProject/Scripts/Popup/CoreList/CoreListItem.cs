/*
 * Displays one core slot in a core list: face, evolution stars, rank, enchant text, and lock,
 * equip and selection markers. It works in two modes. One SetData takes owned core data and grays
 * the slot when the core cannot be picked for the list type. The other shows only a data-table
 * core as a reward preview. Click and long-click go to callbacks set through the chained setters,
 * and CheckEnableClick tells the owner whether a click may proceed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 코어 리스트 아이템 : 코어 얼굴, 진화, 등급, 강화, 잠금/장착, 선택 상태
public class CoreListItem : STScrollRectItem
{
	[SerializeField]
	private GameObject m_ContentObj = null;
	[SerializeField]
	private STRawImage m_FaceRawImage = null;
	[SerializeField]
	private EvoStarItem m_EvoStarItem = null;
	[SerializeField]
	private STText m_RankText = null;
	[SerializeField]
	private STText m_EnchantText = null;
	[SerializeField]
	private GameObject m_LockObj = null;
	[SerializeField]
	private GameObject m_EquipObj = null;
	[SerializeField]
	private GameObject m_InfoSelectObj = null;
	[SerializeField]
	private GameObject m_MaterialSelectObj = null;
	[SerializeField]
	private GameObject m_BaseSelectObj = null;
	[SerializeField]
	private GameObject m_RankEffectObj = null;
	[SerializeField]
	private GameObject m_BonusEffectObj = null;
	[SerializeField]
	private STGrayScaleGroup m_GrayScaleGroup = null;
	[SerializeField]
	private STButton m_Button = null;

	/// <summary>
	/// Null in reward-preview mode; ShowCoreData then hides the content, and OnLongClickItem
	/// ignores long presses.
	/// </summary>
	private GiantCoreData m_CoreData = null;
	private CoreListType m_CoreListType = CoreListType.Normal;
	/// <summary>
	/// Passed with the list type into the core's selectability checks, so the same core can be
	/// usable in one list and grayed in another.
	/// </summary>
	private int m_IDTarget = 0;

	private Action<CoreListItem> m_OnClickItem = null;
	private Action<CoreListItem> m_OnLongClickItem = null;

	public GiantCoreData coreData { get { return m_CoreData; } }
	public STButton thisButton { get { return m_Button; } }

	public CoreListItem SetData(GiantCoreData data, CoreListType type = CoreListType.Normal, int idTarget = 0)
	{
		m_CoreData = data;
		m_CoreListType = type;
		m_IDTarget = idTarget;

		ShowCoreData();
		return this;
	}

	// 가진 코어가 아닌 보상 표시 : 데이터 테이블의 코어로 외형만
	public CoreListItem SetData(int idDTCore, int rank, int evo, int idItem)
	{
		// Clears core data so a later UpdateUI hides this slot instead of showing a previously
		// bound core.
		m_CoreData = null;

		Datatable.Core dtCore = Datatable.Inst.dtCore[idDTCore];
		ShowCore(Datatable.Inst.dtCharData[dtCore.CharID].FaceImage, rank, evo, 0);

		m_LockObj.SetActive(false);
		m_EquipObj.SetActive(false);
		SetSelectItem(CoreListItemSelectType.NotSelect);
		SetGrayScale(false);
		return this;
	}

	// 코어 데이터가 바뀌었을 때 다시 읽어서 보여준다
	public void UpdateUI()
	{
		if (m_CoreData != null && AccountDataStore.instance.core.inventory.ContainsKey(m_CoreData.idCore))
		{
			// Refetches by id only while the inventory still holds the core; otherwise the old
			// object is shown again.
			m_CoreData = AccountDataStore.instance.GetCoreData(m_CoreData.idCore);
		}

		ShowCoreData();
	}

	private void ShowCoreData()
	{
		if (m_CoreData == null)
		{
			m_ContentObj.SetActive(false);
			return;
		}

		ShowCore(m_CoreData.dtCharData.FaceImage, m_CoreData.rank, m_CoreData.evo, m_CoreData.enchant);

		m_LockObj.SetActive(m_CoreData.isLock);
		m_EquipObj.SetActive(m_CoreData.isEquip);

		// 지금 리스트에서 쓸 수 없는 코어는 흑백
		SetGrayScale(!m_CoreData.GetIsEnableSelect(m_CoreListType, false, m_IDTarget));
	}

	private void ShowCore(string faceImage, int rank, int evo, int enchant)
	{
		m_ContentObj.SetActive(true);

		AssetBundleManager.Inst.SetFaceTexture(faceImage, m_FaceRawImage);
		m_EvoStarItem.SetEvo(evo);

		// The rank indexes both enums: rank 3 takes the text three members after COMMON_RANK_00
		// and the color two members after Rank1.
		m_RankText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_RANK_00 + rank);
		m_RankText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Rank1 + rank - 1);
		m_EnchantText.text = Giant.Util.GetCoreEnchantString(enchant);

		// Hides both effect objects on every redraw; callers that want them must turn them on
		// after showing the data.
		ShowRnakEffectObject(false);
		ShowBonusEffectObject(false);
	}

	// 장착/잠금 때문에 고를 수 없는 코어면 이유를 알리고 false
	public bool CheckEnableClick()
	{
		if (m_CoreData == null)
		{
			return false;
		}

		// Only bits 13 and 14 block the click here; a flag with any other bits set still returns
		// true. Bit 13 is checked first, so when both are set, only reason 13 is shown.
		int flag = m_CoreData.GetEnableSelectFlag(m_CoreListType, false, m_IDTarget);
		if ((flag & (1 << 13)) != 0)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_NOT_SELECT_REASON_13);
			return false;
		}
		if ((flag & (1 << 14)) != 0)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_NOT_SELECT_REASON_14);
			return false;
		}

		return true;
	}

	public void SetSelectItem(CoreListItemSelectType selectType)
	{
		m_InfoSelectObj.SetActive(selectType == CoreListItemSelectType.InfoSelect);
		m_MaterialSelectObj.SetActive(selectType == CoreListItemSelectType.MaterialSelect);
		// The synthesis and hero-evolution-set selections share the same base marker object.
		m_BaseSelectObj.SetActive(selectType == CoreListItemSelectType.SynthesisSelect || selectType == CoreListItemSelectType.HeroEvolutionSetSelect);
	}

	public void SetSelectItem(int idCore, int idSelectBase, List<int> idSelectMaterials)
	{
		// The base check comes first, so a core id that is both the base and in the material list
		// shows as base.
		if (idCore == idSelectBase)
		{
			SetSelectItem(m_CoreListType == CoreListType.HeroEvolutionSet ? CoreListItemSelectType.HeroEvolutionSetSelect : CoreListItemSelectType.SynthesisSelect);
		}
		else if (idSelectMaterials != null && idSelectMaterials.Contains(idCore))
		{
			SetSelectItem(CoreListItemSelectType.MaterialSelect);
		}
		else
		{
			SetSelectItem(CoreListItemSelectType.NotSelect);
		}
	}

	public void SetButtonMarker(int marker, params int[] addMarkers)
	{
		m_Button.SetMarker(marker, addMarkers);
	}

	public void SetGrayScale(bool isGrayScale)
	{
		m_GrayScaleGroup.SetActive(isGrayScale);
	}

	public void ShowRnakEffectObject(bool isShow)
	{
		m_RankEffectObj.SetActive(isShow);
	}

	public void ShowBonusEffectObject(bool isShow)
	{
		m_BonusEffectObj.SetActive(isShow);
	}

	public CoreListItem SetOnClickItem(Action<CoreListItem> onClickItem)
	{
		m_OnClickItem = onClickItem;
		return this;
	}

	public CoreListItem SetOnLongClickItem(Action<CoreListItem> onLongClickItem)
	{
		m_OnLongClickItem = onLongClickItem;
		return this;
	}

	public void OnClickItem()
	{
		if (m_OnClickItem != null)
		{
			m_OnClickItem(this);
		}
	}

	public void OnLongClickItem()
	{
		// Requires core data, so reward-preview slots ignore long presses while normal clicks
		// still reach the callback.
		if (m_CoreData != null && m_OnLongClickItem != null)
		{
			m_OnLongClickItem(this);
		}
	}
}
