/*
 * Shows the player's heroes as a sortable, filterable list and handles hero selection for several
 * game modes. OpenHeroList and OpenEquipSwapHeroList rebuild the items from the account store in
 * combat-point order. They apply preselected heroes and then reset the filter through
 * HeroFilterHandler. Team modes collect several picks in m_SelectedList up to m_MaxNumber. Equip
 * swap and gather use the base class's single selection. Every accepted tap is reported through
 * onClickHeroID and onClickHeroListItem. Store and server events keep item flags current while the
 * list's root object is active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//영웅 리스트 
public class HeroList : UICharacterListHandler<HeroListItem>
{
	//소트 타입
	enum HeroSortType
	{
		CombatPoint,
		Level,
		Evo,
	}

	public RectTransform rectTransformRef { get; private set; }

	[SerializeField] UnityEngine.GameObject m_RootObj;
	[SerializeField] SortButtonGroup m_SortButtonGroup;
	[SerializeField] HeroFilterHandler m_HeroFilterHandler;
	HeroSelectMode m_SelectMode;
	int m_SelectModeValue;
	HeroSelectType m_SelectType;
	int m_MaxNumber;
	

	GiantWorldBossData m_WorldBossData;
	/// <summary>
	/// Written when the equip-swap list opens.
	/// </summary>
	int m_FilterHero = 0;
	HeroSortType m_HeroSortType;

	List<GiantHeroData> m_HeroDatas;
	Comparison<GiantHeroData> m_Comparison;

	/// <summary>
	/// True means the current sort runs from high to low. It is reset to true whenever the list is
	/// rebuilt.
	/// </summary>
	bool m_isSortDescending = true;

	public event Action<int> onClickHeroID;
	public event Action<HeroListItem> onClickHeroListItem;

	/// <summary>
	/// Selected items in team modes. Release clears their visual state, and Close empties the list.
	/// </summary>
	private List<HeroListItem> m_SelectedList = new List<HeroListItem>();//선택된 아이템

	void Awake()
	{
		rectTransformRef = transform as RectTransform;

		AccountDataStore.instance.heroes.newDelegate += NewHeroData;
		AccountDataStore.instance.heroes.updateDelegate += UpdateHeroData;
		GiantHandler.Inst.updateUserDelegate += UpdateUserData;
	}

	void OnDestroy()
	{
		// The null check covers the account store being destroyed first on teardown; the
		// GiantHandler unsubscribe has no such check.
		if (AccountDataStore.instance != null)
		{
			AccountDataStore.instance.heroes.newDelegate -= NewHeroData;
			AccountDataStore.instance.heroes.updateDelegate -= UpdateHeroData;
		}
		GiantHandler.Inst.updateUserDelegate -= UpdateUserData;
	}

	void OnEnable()
	{
		// The buff subscription follows enable and disable, so buff changes refresh flags only
		// while this component is enabled.
		AccountDataStore.instance.updateBuffEventDelegate += UpdateData;
	}

	void OnDisable()
	{
		AccountDataStore.instance.updateBuffEventDelegate -= UpdateData;
	}

	public void RefreshData()
	{
		for (int i = 0; i < m_ItemsList.Count; ++i)
		{
			m_ItemsList[i].RefreshData();
		}

		UpdateData();
	}
	void NewHeroData(int key, GiantHeroData data)
	{
		// Only heroes that already have an item are updated. A new hero gets no item until the
		// list is rebuilt.
		if (m_ItemsDict.ContainsKey(key))
		{
			m_ItemsDict[key].SetHeroData(data, false);
		}
	}

	void UpdateHeroData(int key, GiantHeroData data)
	{
		// Updates are ignored while hidden. ReOpenHeroList refreshes every item when the list is
		// shown again.
		if (m_RootObj.activeInHierarchy == false)
		{
			return;
		}

		if (m_ItemsDict.ContainsKey(key))
		{
			m_ItemsDict[key].UpdateData();
            // The change may shift the hero's place in the current sort, so the items are
            // re-ordered.
            RearrangeListItem();
        }
	}

	void UpdateUserData(UserDataFlag updateUserDataFlag)
	{
		if (m_RootObj.activeInHierarchy == false)
		{
			return;
		}
		UpdateData();
	}
    //데이터를 업데이트 한다
    void UpdateData()
	{
		// Only Detail and GuildBattle refresh their flags here. Other modes keep the flags set
		// when InitList ran.
		switch (m_SelectMode)
		{
		case HeroSelectMode.Detail:
			for (int i = 0; i < m_ItemsList.Count; ++i)
			{
				m_ItemsList[i].CheckNotification();
				m_ItemsList[i].CheckAssignData();
			}
			break;
		case HeroSelectMode.GuildBattle:
			int minRank = Datatable.Inst.settingData.GBMinHeroRank;
			for (int i = 0; i < m_ItemsList.Count; ++i)
			{
				m_ItemsList[i].CheckAssignData();
				m_ItemsList[i].CheckUsableGuildData(minRank);
			}
			break;
		}
	}

	public void UpdateUI(List<int> selectedHeroList)
	{
		for (int i = 0; i < m_ItemsList.Count; ++i)
		{
			// Heroes in the given ids are marked Elite and all others are released. m_SelectedList
			// is not changed here.
			if (selectedHeroList.Contains(m_ItemsList[i].GetID()))
			{
				m_ItemsList[i].SetSelectType(HeroSelectType.Elite);
			}
			else
			{
				m_ItemsList[i].Release();
			}
		}
	}

	public void OpenHeroList(HeroSelectMode mode, int modeValue, int maxCount, SelectedHeroData[] datas,
	                         bool isCallAction, bool isAutoSelect, GiantWorldBossData worldBossData = null)
	{
		m_RootObj.SetActive(true);

		// Setup runs in order: mode values first, then one-time Init, then a full rebuild. After
		// that come the preselection and finally a filter reset, which also scrolls to the first
		// item.
		m_AutoTouch = true;

		m_SelectMode = mode;
		m_SelectModeValue = modeValue;
		m_WorldBossData = worldBossData;

		m_MaxNumber = maxCount;

		if (m_IsInited == false)
		{
			Init();
		}
		InitList();

		if (isAutoSelect)
		{
			// With auto-select on, given heroes are preselected, or with none given the base class
			// picks one itself. With auto-select off, nothing is preselected.
			if (datas != null)
			{
				InitSelectedList(datas, isCallAction);
			}
            else
			{
				FindAutoTouch();
			}

		}

		// Opening always clears any earlier role and group filter.
		m_HeroFilterHandler.Filtering(ROLE.NONE, GROUP.NONE);

	}

	public void OpenHeroList(HeroSelectMode mode, int modeValue, int maxCount, SelectedHeroData[] datas, bool isCallAction, bool isAutoSelect)
	{
		OpenHeroList(mode, modeValue, maxCount, datas, isCallAction, isAutoSelect, null);
	}

	public void OpenHeroList(HeroSelectMode mode, int modeValue, int maxCount, SelectedHeroData[] datas, bool isCallAction)
	{
		// Preselects the given heroes, or falls back to the base class's automatic pick when none
		// are given.
		OpenHeroList(mode, modeValue, maxCount, datas, isCallAction, true, null);
	}

	public void OpenHeroList(HeroSelectMode mode, int modeValue = 0, int maxCount = 0)
	{
		// Opens without preselection, callbacks or world boss data.
		OpenHeroList(mode, modeValue, maxCount, null, false, false, null);
	}

	public void OpenEquipSwapHeroList(ROLE role, HeroSelectMode mode, int filterHero, int targetHero)
	{
		m_RootObj.SetActive(true);
		m_FilterHero = filterHero;

		m_SelectType = HeroSelectType.Elite;
		m_SelectMode = mode;

		m_AutoTouch = false;
		
		// A target of 0 clears the highlight on the current item. Otherwise the current item's own
		// touch handler runs before the list is rebuilt.
		if (targetHero == 0)
		{
			if (m_SelectedItem != null)
			{
				m_SelectedItem.Selected(false);
			}
		}
		else
		{
			if (m_SelectedItem != null)
			{
				m_SelectedItem.OnClickBtn_Touch();
			}
		}
		
		// The target hero becomes a one-entry preselection. A target of 0 matches no item and so
		// selects nothing.
		SelectedHeroData[] datas = new SelectedHeroData[1]
		{
			new SelectedHeroData { idHero = targetHero, selectType = HeroSelectType.Default },
		};

		InitList();
		InitSelectedList(datas, true);

		// The list starts filtered to the given role, with no group filter.
		m_HeroFilterHandler.Filtering(role, GROUP.NONE);
	}

	public void ReOpenHeroList()
	{
		m_RootObj.SetActive(true);
		for (int i = 0; i < m_ItemsList.Count; ++i)
		{
			m_ItemsList[i].UpdateData();
		}
		UpdateData();
        RearrangeListItem();
        // Unlike OpenHeroList, this keeps the last sort and filter and reapplies them to the
        // refreshed items.
        m_HeroFilterHandler.Filtering();
	}

	public override void Close()
	{
		base.Close();
		// Selections are released after the base close, so picks never carry over into the next
		// open.
		for (int i = 0; i < m_SelectedList.Count; ++i)
		{
			m_SelectedList[i].Release();
		}
		m_SelectedList.Clear();

		m_RootObj.SetActive(false);
	}


	//리스트 초기화
	void InitList()
	{
        m_IsCostumeMode = false;
        // Only Detail mode also lists locked heroes, appended to the owned ones before sorting.
        m_HeroDatas = AccountDataStore.instance.GetAllHeroDatasList();
		if (m_SelectMode == HeroSelectMode.Detail)
		{
			var lockedHeroes = AccountDataStore.instance.GetLockedHeroDatas();
			m_HeroDatas.AddRange(lockedHeroes);
		}
		m_HeroSortType = HeroSortType.CombatPoint;
		m_isSortDescending = true;
		// Every rebuild starts from combat point descending, and the sort buttons are synced when
		// present.
		m_Comparison = GiantHeroData.SortCombatPointDescending;

		if (m_SortButtonGroup != null)
		{
			m_SortButtonGroup.SetSelect((int)m_HeroSortType, m_isSortDescending);
		}

		m_HeroDatas.Sort(m_Comparison);

		// Items are created in sorted order. Index i is the sorted position, which feeds the
		// second marker value.
		ClearListItem();
		int minRank = Datatable.Inst.settingData.GBMinHeroRank;
        for (int i = 0; i < m_HeroDatas.Count; ++i)
        {
            int heroId = m_HeroDatas[i].idHero;
            HeroListItem item = AddListItem(heroId);

            item.SetHeroData(m_HeroDatas[i], false);
            // For hero id 5 at position 0 the markers are 1100005, 2100001 and -5.
            item.SetButtonMarker(1100000 + heroId,
                                                            2100001 + i,   
                                                            -heroId     );

            // Every mode first resets or sets its notification and usability flags. Restricted
            // modes then apply their own usability check with the mode value, boss data, guild
            // rank or duel value.
            switch (m_SelectMode)
			{
			case HeroSelectMode.Detail:
				item.CheckNotification();
				item.ResetUsableData();
				item.CheckAssignData();
				break;
			case HeroSelectMode.Battle:
			case HeroSelectMode.Gather:
				item.ResetNotification();
				item.ResetUsableData();
				item.CheckAssignData();
				break;
			case HeroSelectMode.GroupBattle:
				item.ResetNotification();
				item.ResetUsableData();
				item.CheckAssignData();
				item.CheckUsableData(m_SelectModeValue);
				break;
			case HeroSelectMode.WorldBoss:
				item.ResetNotification();
				item.ResetUsableData();
				item.CheckAssignData();
				item.CheckUsableData(m_WorldBossData);
				break;
			case HeroSelectMode.GuildBattle:
				item.ResetNotification();
				item.ResetUsableData();
				item.CheckAssignData();
				item.CheckUsableGuildData(minRank);
				break;
			case HeroSelectMode.Duel:
				item.ResetNotification();
				item.ResetUsableData();
				item.CheckAssignData();
				item.CheckUsableDuelData(m_SelectModeValue);
				break;
			default:
				item.ResetNotification();
				item.ResetUsableData();
				break;
			}
		}
		GoOnTopList();
	}

	void InitSelectedList(SelectedHeroData[] datas, bool isCallAction)
	{
		for (int i = 0; i < datas.Length; ++i)
		{
			int id = datas[i].idHero;

			// Ids without an item, for example filtered out or locked heroes outside Detail mode,
			// are skipped.
			if (m_ItemsDict.ContainsKey(id))
			{
				HeroListItem item = m_ItemsDict[id];
				switch (m_SelectMode)
				{
				// These modes use the base single selection, so with several entries the last one
				// stays selected.
				case HeroSelectMode.Gather:
				case HeroSelectMode.HeroEquipSwap:
					item.Selected(true);
					base.OnSelectItem(item);
					break;
				case HeroSelectMode.Battle:
				case HeroSelectMode.PVP:
				case HeroSelectMode.GroupBattle:
				case HeroSelectMode.WorldBoss:
				case HeroSelectMode.GuildBattle:
				case HeroSelectMode.Duel:
					// A duplicate id is skipped by continue, so it neither changes the selection
					// nor fires the callbacks.
					if (m_SelectedList.Contains(item))
					{
						continue;
					}
					item.SetSelectType(datas[i].selectType);
					m_SelectedList.Add(item);
					break;
				}

				// Callbacks fire for each applied entry in every mode, including modes that change
				// no selection here.
				if (isCallAction)
				{
					CallAction(id, item);
				}
			}
		}
	}

	public void SetSelectType(HeroSelectType type)
	{
		m_SelectType = type;
	}

	public void SelectItem(int idHero)
	{
		if (m_ItemsDict.ContainsKey(idHero) == false)
		{
			return;
		}

		switch (m_SelectMode)
		{
		// External selection by id works only in equip swap mode and is ignored in all others.
		case HeroSelectMode.HeroEquipSwap:
			base.OnSelectItem(m_ItemsDict[idHero]);
			break;
		default:
			break;
		}
	}

	public void ReleaseItem(int idHero)
	{
		if (m_ItemsDict.ContainsKey(idHero) == false)
		{
			return;
		}

		// Only team modes track picks, so release by id does nothing in other modes.
		switch (m_SelectMode)
		{
		case HeroSelectMode.Battle:
		case HeroSelectMode.PVP:
		case HeroSelectMode.GroupBattle:
		case HeroSelectMode.WorldBoss:
		case HeroSelectMode.GuildBattle:
		case HeroSelectMode.Duel:
			HeroListItem item = m_ItemsDict[idHero];
			item.Release();
			if (m_SelectedList.Contains(item))
			{
				m_SelectedList.Remove(item);
			}
			break;
		default:
			break;
		}
	}

	protected override void OnSelectItem(HeroListItem item)
	{
		GiantHeroData data = item.GetHeroData();

		switch (m_SelectMode)
		{
		case HeroSelectMode.HeroEquipSwap:
			base.OnSelectItem(item);
			break;
		case HeroSelectMode.Battle:
		case HeroSelectMode.PVP:
		case HeroSelectMode.GroupBattle:
		case HeroSelectMode.WorldBoss:
		case HeroSelectMode.GuildBattle:
		case HeroSelectMode.Duel:
			// A broken hero in guild battle opens the recovery popup instead of toggling. The
			// selection is left as is and no callback fires yet.
			if (m_SelectMode == HeroSelectMode.GuildBattle && data.isBroken)
			{
				CallRecoveryGBBroken(item, m_SelectedList.Contains(item));
				return;
			}
            else if (m_SelectedList.Contains(item))
			{
				// PVP keeps at least one pick: with one hero selected, tapping it shows a popup
				// and it stays selected.
				if (m_SelectMode == HeroSelectMode.PVP && m_SelectedList.Count <= 1)
				{
					SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(UITextEnum.PVP_AT_LEAST_ONE_SLOT_LEFT));
					return;
				}
				else
				{
					item.Release();
					m_SelectedList.Remove(item);
				}
			}
			else if (m_SelectedList.Count < m_MaxNumber)
			{
				item.SetSelectType(m_SelectType);
				m_SelectedList.Add(item);
			}
			else
			{
				item.Release();
			}
			break;
		case HeroSelectMode.Gather:
			// Heroes already dispatched to gather cannot be chosen, and no callback fires.
			if (data.isGatherDispatch)
			{
				GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_DISABLE_HERO_GATHER);
				return;
			}
			else
			{
				base.OnSelectItem(item);
			}
			break;
		}

		// Reached by every mode with no early return, including modes without a case above.
		CallAction(data.idHero, item);
	}

	void CallRecoveryGBBroken(HeroListItem item, bool isRelease)
	{
		GiantHeroData data = item.GetHeroData();
		// The cost is worked out from the server time and the hero's broken end time, using the
		// configured instant-complete cost.
		int flagment = Giant.Util.GetCompleteCost(GiantHandler.Inst.serverTime, data.brokenEndTime, Datatable.Inst.settingData.InstantCompleteCostOnHeroCoolTime);
		SystemPopupManager.Inst.ShowTwoButtonCostPopup(UITextEnum.COMMON_BROKEN_RECOVERY, (int)eGOODS_TYPE.GT_FLAGMENT, flagment)
		.SetClickOKButtonAction(()=>{
			// OK only sends the recovery request. The selection is left for later data updates.
			GiantHandler.Inst.doRecoveryGBBroken(data.idHero);
		})
		.SetClickCancelButtonAction(()=> {
			// Cancel drops the hero from the team only if it was selected when tapped, and then
			// reports the change.
			if (isRelease)
			{
				item.Release();
				m_SelectedList.Remove(item);
				CallAction(data.idHero, item);
			}
		});
	}

	void CallAction(int idHero, HeroListItem item)
	{
		if (onClickHeroID != null)
		{
			onClickHeroID(idHero);
		}
		if (onClickHeroListItem != null)
		{
			onClickHeroListItem(item);
		}
	}

	protected override int Sort(HeroListItem data1, HeroListItem data2)
	{
		// Base re-ordering uses whichever comparison the last sort click or rebuild chose.
		return m_Comparison(data1.GetHeroData(), data2.GetHeroData());
	}

	void Sort(HeroSortType type, Comparison<GiantHeroData> descendingComparison, Comparison<GiantHeroData> ascendingComparison)
	{
		// Tapping the active sort flips direction, and a new sort starts descending. From combat
		// point descending, a combat point tap gives ascending, then a level tap gives level
		// descending.
		if (m_HeroSortType == type)
		{
			m_isSortDescending = !m_isSortDescending;
		}
		else
		{
			m_isSortDescending = true;
		}

		m_HeroSortType = type;

		if (m_isSortDescending)
		{
			m_Comparison = descendingComparison;
		}
		else
		{
			m_Comparison = ascendingComparison;
		}

		m_SortButtonGroup.SetSelect((int)m_HeroSortType, m_isSortDescending);

		RearrangeListItem();
		// Re-ordering comes before re-filtering so that the filtered view follows the new order.
		m_HeroFilterHandler.Filtering();
	}

    public void SetCostumeMode(bool val)
    {
        m_IsCostumeMode = val;
        // Turning costume mode on also scrolls the list back to the top.
        if(val) GoOnTopList();
    }


	public void OnClickBtn_SortByCombatPoint()
	{
		Sort(HeroSortType.CombatPoint,
			GiantHeroData.SortCombatPointDescending,
			GiantHeroData.SortCombatPointAscending);
	}

	public void OnClickBtn_SortByLevel()
	{
		Sort(HeroSortType.Level,
			GiantHeroData.SortLevelDescending,
			GiantHeroData.SortLevelAscending);
	}

	public void OnClickBtn_SortByEvo()
	{
		Sort(HeroSortType.Evo,
			GiantHeroData.SortEvoDescending,
			GiantHeroData.SortEvoAscending);
	}
}
