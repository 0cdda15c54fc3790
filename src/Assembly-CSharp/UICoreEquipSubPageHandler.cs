/*
 * Runs a hero's core-equipment sub-page. SetData builds the pooled hero and slot items once, marks
 * each slot as enabled or locked from the hero's core slot count, shows per-slot combat points and
 * toggles the unequip-all and recommend buttons. Clicking a core in the list opens a left info
 * popup, and clicking or long-clicking an equipped slot opens a right popup for that slot's core.
 * Equip, recommend and unequip-all requests go through GiantHandler, and on success they call
 * ReInitUI, which reruns SetData with the stored hero item. Both popup references are cleared in
 * their hide actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Giant;
using UnityEngine;

public class UICoreEquipSubPageHandler : UICharacterSubPageHandler
{
	[SerializeField]
	private CoreInfoPopup m_CoreInfoPopupLeftPrefab;

	[SerializeField]
	private CoreInfoPopup m_CoreInfoPopupRightPrefab;

	[SerializeField]
	private GameObject m_CoreSlotItemPrefab;

	/// <summary>
	/// One slot item is popped under each parent, so this array's length sets the number of slots.
	/// </summary>
	[SerializeField]
	private Transform[] m_CoreSlotItemParentTransform;

	[SerializeField]
	private STText m_HeroCombatPointText;

	/// <summary>
	/// Indexed in step with m_SlotItems in SetData, so it must not be longer than the slot array.
	/// </summary>
	[SerializeField]
	private GameObject[] m_CoreCombatPointObjects;

	[SerializeField]
	private STText[] m_CoreCombatPointTexts;

	/// <summary>
	/// Indexed by slot index when an equip succeeds.
	/// </summary>
	[SerializeField]
	private STEffectGenerator[] m_EquipEffects;

	[SerializeField]
	private GameObject m_HeroListItemPrefab;

	[SerializeField]
	private Transform m_HeroListItemParentTransform;

	[SerializeField]
	private GameObject m_UnEquipAllButton;

	[SerializeField]
	private GameObject m_EquipRecommededButton;

	private CoreSlotItem[] m_SlotItems;

	private Action m_OnClickEmptySlot;

	private CoreSlotItem m_SelectSlotItem;

	private int m_IDHero;

	/// <summary>
	/// Id of the core in the selected slot, or 0 when that slot is empty.
	/// </summary>
	private int m_IDSelectSlotCore;

	private int m_SlotIndex;

	private int m_EnableSlotCount;

	/// <summary>
	/// Slot whose core the right popup shows. CheckNextEquipCore cycles it.
	/// </summary>
	private int m_ShowSlotInfoIndex;

	private HeroListItem m_HeroItem;

	/// <summary>
	/// Set by the core list click handlers. It must be set before the left popup is shown, because
	/// that popup's scroll lock and move buttons use it.
	/// </summary>
	private CoreList m_CoreList;

	private CoreInfoPopup m_LeftCoreInfoPopup;

	private CoreInfoPopup m_RightCoreInfoPopup;

	protected override void OnEnable()
	{
		for (int i = 0; i < this.m_EquipEffects.Length; i++)
		{
			this.m_EquipEffects[i].gameObject.SetActive(value: false);
		}
		// The handler is removed in OnDisable, so hero updates only reach this page while it is
		// enabled.
		AccountDataStore.instance.heroes.updateDelegate += OnChangeHero;
	}

	protected override void OnDisable()
	{
		AccountDataStore.instance.heroes.updateDelegate -= OnChangeHero;
	}

	public override void SetData(HeroListItem item)
	{
		// Switching to another hero hides both popups and drops their references, so a popup for
		// the old hero is never updated in place.
		if (item.GetID() != m_IDHero)
		{
			HideCoreInfoPopup();
			m_LeftCoreInfoPopup = null;
			m_RightCoreInfoPopup = null;
		}
		GiantHeroData heroData = item.GetHeroData();
		if (m_HeroItem == null)
		{
			// The hero item is created once and reused for later heroes.
			m_HeroItem = GameObjectPool.Pop(m_HeroListItemPrefab, false, m_HeroListItemParentTransform).GetComponent<HeroListItem>();
		}
		m_HeroItem.SetHeroData(heroData);
		m_IDHero = item.GetID();
		if (m_SlotItems == null)
		{
			m_SlotItems = new CoreSlotItem[m_CoreSlotItemParentTransform.Length];
			for (int i = 0; i < m_CoreSlotItemParentTransform.Length; i++)
			{
				m_SlotItems[i] = GameObjectPool.Pop(m_CoreSlotItemPrefab, false, m_CoreSlotItemParentTransform[i]).GetComponent<CoreSlotItem>();
				// Markers are numbered from 1701, so slot 2 gets 1703.
				m_SlotItems[i].SetButtonMarker(1701 + i);
			}
		}
		// Slots at an index at or above this count are locked. For example, with 4 slots and a
		// count of 2, slots 0 and 1 are usable and slots 2 and 3 are locked.
		m_EnableSlotCount = heroData.heroCoreSlot;
		for (int j = 0; j < m_SlotItems.Length; j++)
		{
			if (j < m_EnableSlotCount)
			{
				m_SlotItems[j].SetHeroSlotData(heroData, j).SetOnClickSlot(OnClickSlotItem).SetOnLongClickSlot(OnLongClickSlotItem);
			}
			else
			{
				m_SlotItems[j].SetLockSlot(j);
			}
		}
		for (int k = 0; k < m_CoreCombatPointObjects.Length; k++)
		{
			if (m_SlotItems[k].coreData != null)
			{
				m_CoreCombatPointObjects[k].SetActive(value: true);
				m_CoreCombatPointTexts[k].text = m_SlotItems[k].coreData.combatPointStr;
			}
			else
			{
				m_CoreCombatPointObjects[k].SetActive(value: false);
			}
		}
		// num counts enabled slots that hold a core and num2 counts enabled slots that are empty.
		// Unequip-all shows if any slot is filled, and recommend shows if any slot is empty.
		int num = 0;
		int num2 = 0;
		for (int l = 0; l < m_SlotItems.Length; l++)
		{
			if (l < m_EnableSlotCount && m_SlotItems[l].coreData == null)
			{
				num2++;
			}
			if (l < m_EnableSlotCount && m_SlotItems[l].coreData != null)
			{
				num++;
			}
		}
		m_UnEquipAllButton.SetActive(num > 0);
		m_EquipRecommededButton.SetActive(num2 > 0);
		// Clearing the selection stops the next call from deselecting a stale item. Passing
		// isInitUI false selects the slot without opening the right popup or firing the empty-slot
		// callback.
		m_SelectSlotItem = null;
		// Selects the first enabled empty slot, or slot 0 when every enabled slot is filled.
		OnClickSlotItem(m_SlotItems[SelectEmptySlotIndex()], isInitUI: false);
		m_HeroCombatPointText.text = Datatable.Inst.GetCombatPointString((long)Util.GetMyHeroCombatPoint(item.GetHeroData()));
	}

	public override void Close()
	{
		HideCoreInfoPopup();
		m_LeftCoreInfoPopup = null;
		m_RightCoreInfoPopup = null;
		base.Close();
	}

	public override void OnClickCoreItem(CoreList list, CoreListItem item)
	{
		m_CoreList = list;
		ShowLeftCoreInfoPopup(item.coreData);
	}

	public override void OnLongClickCoreItem(CoreList list, CoreListItem item)
	{
		m_CoreList = list;
		ShowLeftCoreInfoPopup(item.coreData);
	}

	private void OnClickMoveCoreButton(bool isNext)
	{
		ShowLeftCoreInfoPopup(m_CoreList.GetMoveCore(isNext));
	}

	private void ShowLeftCoreInfoPopup(GiantCoreData coreData)
	{
		if (m_LeftCoreInfoPopup != null)
		{
			// If the left popup is already open, it is reused and given the new core id together
			// with the selected slot's core id.
			m_LeftCoreInfoPopup.MoveCoreUpdate(new object[2]
			{
				coreData.idCore,
				m_IDSelectSlotCore
			});
			return;
		}
		// The list stops scrolling while the left popup is open, and the popup's hide action turns
		// scrolling back on.
		m_CoreList.SetEnableScroll(isEnable: false);
		m_LeftCoreInfoPopup = GlobalPopupManager.Inst.ShowPopup(m_CoreInfoPopupLeftPrefab, new object[2]
		{
			coreData.idCore,
			m_IDSelectSlotCore
		}).SetOnChangeInfo(OnChangeInfo)
			.SetOnClickEquipOnButton(OnClickEquipOnButton)
			.SetOnClickMoveButton(OnClickMoveCoreButton)
			.SetHidePopupAction((Action)delegate
			{
				m_CoreList.SetEnableScroll(isEnable: true);
				m_LeftCoreInfoPopup = null;
			});
	}

	public override void SetOnClickEmptySlotItem(Action onClickEmptySlot)
	{
		m_OnClickEmptySlot = onClickEmptySlot;
	}

	private void OnClickSlotItem(CoreSlotItem item)
	{
		OnClickSlotItem(item, isInitUI: true);
	}

	private void OnClickSlotItem(CoreSlotItem item, bool isInitUI)
	{
		// item.slotIndex is read before the null check below, so item must not be null.
		m_SlotIndex = item.slotIndex;
		if (m_SelectSlotItem != null)
		{
			m_SelectSlotItem.SetSelect(isSelect: false);
		}
		m_SelectSlotItem = item.SetSelect(isSelect: true);
		if (item != null && item.coreData != null)
		{
			m_IDSelectSlotCore = item.coreData.idCore;
			if (isInitUI)
			{
				ShowRightInfoPopup(item);
			}
		}
		else
		{
			m_IDSelectSlotCore = 0;
		}
		// An open left popup is told the new slot's core id, so it compares against the current
		// slot.
		if (m_LeftCoreInfoPopup != null)
		{
			m_LeftCoreInfoPopup.UpdateIDSlotEquipCore(m_IDSelectSlotCore);
		}
		// Fires on every user click on a slot, whether or not the slot is empty.
		if (isInitUI && m_OnClickEmptySlot != null)
		{
			m_OnClickEmptySlot();
		}
	}

	private void ReInitUI()
	{
		// Uses the pooled hero item stored by SetData, so SetData must have run first.
		SetData(m_HeroItem);
	}

	private void HideCoreInfoPopup()
	{
		GlobalPopupManager.Inst.HidePopup<CoreInfoPopup>(m_CoreInfoPopupLeftPrefab);
		GlobalPopupManager.Inst.HidePopup<CoreInfoPopup>(m_CoreInfoPopupRightPrefab);
	}

	private void OnClickEquipOnButton(CoreInfoForPopupItem item)
	{
		// Equips into m_SlotIndex, the slot that was clicked last.
		GiantHandler.Inst.doEquipCore(m_HeroItem.GetID(), item.coreData.idCore, m_SlotIndex).SetSuccessAction(delegate
		{
			HideCoreInfoPopup();
			// Turning the effect off and then on restarts it.
			m_EquipEffects[m_SlotIndex].gameObject.SetActive(value: false);
			m_EquipEffects[m_SlotIndex].gameObject.SetActive(value: true);
			ReInitUI();
			UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.ANY_CORE_EQUIP);
		});
	}

	public void OnClickBtnEquipRecommendedCore()
	{
		List<int> equipSlotList = new List<int>();
		GiantHeroData heroData = m_HeroItem.GetHeroData();
		// Counts the hero's core entries with a non-zero value, meaning the slots the hero data
		// lists as equipped.
		int heroEnableCoreSlotCount = heroData.core.Where((KeyValuePair<int, int> item) => item.Value > 0).ToList().Count;
		List<KeyValuePair<int, long>> list = new List<KeyValuePair<int, long>>();
		using (List<GiantCoreData>.Enumerator enumerator = AccountDataStore.instance.core.inventory.Values.ToList().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				long coreCombatWeightPoint = Util.GetCoreCombatWeightPoint(enumerator.Current, heroData);
				list.Add(new KeyValuePair<int, long>(enumerator.Current.idCore, coreCombatWeightPoint));
			}
		}
		// Sorts in descending order, so the highest-weighted core comes first.
		list.Sort((KeyValuePair<int, long> item1, KeyValuePair<int, long> item2) => item2.Value.CompareTo(item1.Value));
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		for (int i = 0; i < m_SlotItems.Length; i++)
		{
			// Slots whose core the account store still marks as equipped are kept as they are.
			if (m_SlotItems[i].coreData != null && m_SlotItems[i].coreData.idCore > 0)
			{
				GiantCoreData coreData = AccountDataStore.instance.GetCoreData(m_SlotItems[i].coreData.idCore);
				if (coreData != null && coreData.isEquip)
				{
					dictionary.Add(i, m_SlotItems[i].coreData.idCore);
				}
			}
		}
		// Each enabled slot that was not kept takes the highest-weighted core that is unequipped
		// and allowed by Datatable. That core is then removed from the list so it is never placed
		// twice.
		for (int j = 0; j < m_EnableSlotCount; j++)
		{
			if (dictionary.ContainsKey(j))
			{
				continue;
			}
			for (int k = 0; k < list.Count; k++)
			{
				GiantCoreData coreData2 = AccountDataStore.instance.GetCoreData(list[k].Key);
				if (m_SlotItems[j].coreData == null && !coreData2.isEquip && Datatable.Inst.IsEnableEquipCore(coreData2.idDtCore))
				{
					dictionary.Add(j, coreData2.idCore);
					equipSlotList.Add(j);
					list.RemoveAt(k--);
					break;
				}
			}
		}
		// Stops when no core was added and some slots are still unfilled. For example, with 3
		// enabled slots, 1 equipped core and no eligible cores, the dictionary holds 1 entry,
		// which matches the hero's count, so only the message is shown.
		if (heroEnableCoreSlotCount == dictionary.Count && dictionary.Count < m_EnableSlotCount)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.CORE_NO_EQUIPABLE_CORE));
			return;
		}
		// Every slot left unassigned, locked slots included, is sent as 0, so the request covers
		// every slot.
		for (int l = 0; l < m_SlotItems.Length; l++)
		{
			if (!dictionary.ContainsKey(l))
			{
				dictionary.Add(l, 0);
			}
		}
		// After a successful request, the page is rebuilt first and then the effect is replayed on
		// each newly filled slot.
		GiantHandler.Inst.doSetHeroCores(m_IDHero, dictionary).SetSuccessAction(delegate
		{
			ReInitUI();
			for (int m = 0; m < equipSlotList.Count; m++)
			{
				m_EquipEffects[equipSlotList[m]].gameObject.SetActive(value: false);
				m_EquipEffects[equipSlotList[m]].gameObject.SetActive(value: true);
			}
		});
	}

	public void OnClickBtnUnEquipCoreAll()
	{
		// Sets every slot to 0, which clears all cores in one request.
		Dictionary<int, int> dictionary = new Dictionary<int, int>();
		for (int i = 0; i < m_SlotItems.Length; i++)
		{
			dictionary.Add(i, 0);
		}
		GiantHandler.Inst.doSetHeroCores(m_IDHero, dictionary).SetSuccessAction(delegate
		{
			ReInitUI();
		});
	}

	private void OnLongClickSlotItem(CoreSlotItem item)
	{
		ShowRightInfoPopup(item);
	}

	private void OnMoveSlotItem(bool isNext)
	{
		ShowRightInfoPopup(m_SlotItems[CheckNextEquipCore(m_HeroItem.GetHeroData().core, isNext)]);
	}

	/// <summary>
	/// Steps the index and wraps it around the hero's core map, which is read by key from 0 to
	/// Count-1. For example, with 4 entries, moving next from 3 gives 0. Slots whose value is 0 are
	/// skipped by calling again in the same direction.
	/// </summary>
	private int CheckNextEquipCore(Dictionary<int, int> equipCoreData, bool isNext)
	{
		if (isNext)
		{
			m_ShowSlotInfoIndex++;
		}
		else
		{
			m_ShowSlotInfoIndex--;
		}
		if (m_ShowSlotInfoIndex >= m_HeroItem.GetHeroData().core.Count)
		{
			m_ShowSlotInfoIndex = 0;
		}
		else if (m_ShowSlotInfoIndex < 0)
		{
			m_ShowSlotInfoIndex = m_HeroItem.GetHeroData().core.Count - 1;
		}
		if (m_HeroItem.GetHeroData().core[m_ShowSlotInfoIndex] == 0)
		{
			return CheckNextEquipCore(equipCoreData, isNext);
		}
		return m_ShowSlotInfoIndex;
	}

	private void ShowRightInfoPopup(CoreSlotItem item)
	{
		if (!(item == null) && item.coreData != null)
		{
			// Remembers the slot so the move buttons can cycle from it.
			m_ShowSlotInfoIndex = item.slotIndex;
			if (m_RightCoreInfoPopup != null)
			{
				// The right popup gets the slot's own core id in both positions.
				m_RightCoreInfoPopup.MoveCoreUpdate(new object[2]
				{
					item.coreData.idCore,
					item.coreData.idCore
				});
			}
			else
			{
				m_RightCoreInfoPopup = GlobalPopupManager.Inst.ShowPopup(m_CoreInfoPopupRightPrefab, new object[2]
				{
					item.coreData.idCore,
					item.coreData.idCore
				}).SetOnClickMoveButton(OnMoveSlotItem)
					.SetOnClickEquipOnButton(OnClickEquipOnButton)
					.SetOnChangeInfo(OnChangeInfo)
					.SetHidePopupAction((Action)delegate
					{
						// Hiding the right popup clears its reference and rebuilds the page.
						m_RightCoreInfoPopup = null;
						ReInitUI();
					});
			}
		}
	}

	/// <summary>
	/// Returns the slot key that holds idCore for the given hero, or -1 when no slot holds it.
	/// </summary>
	private int FindIndex(int idHero, int idCore)
	{
		foreach (KeyValuePair<int, int> item in AccountDataStore.instance.heroes[idHero].core)
		{
			if (item.Value == idCore)
			{
				return item.Key;
			}
		}
		return -1;
	}

	private int SelectEmptySlotIndex()
	{
		for (int i = 0; i < m_SlotItems.Length; i++)
		{
			if (i < m_EnableSlotCount && m_SlotItems[i].coreData == null)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Reacts only to updates for the hero on display, and then only by hiding the right popup if
	/// it is open.
	/// </summary>
	private void OnChangeHero(int idHero, GiantHeroData heroData)
	{
		if (idHero != m_IDHero)
		{
			return;
		}
		CoreInfoPopup rightCoreInfoPopup = m_RightCoreInfoPopup;
		if (rightCoreInfoPopup != null)
		{
			GlobalPopupManager.Inst.HidePopup<CoreInfoPopup>(m_CoreInfoPopupRightPrefab);
		}
	}

	/// <summary>
	/// The core id is ignored, so any change rebuilds the whole page.
	/// </summary>
	private void OnChangeInfo(int idCore)
	{
		ReInitUI();
	}
}
