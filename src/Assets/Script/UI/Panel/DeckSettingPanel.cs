/*
 * Edits one hero formation. Show takes the battle type, form type, slot index, saved form data and
 * EP data. ShowPanel sizes the elite and support slots and opens a pooled hero list. Each tap in
 * that list or on a slot rewrites the two hero-ID lists, and UpdateFormationUI then re-sorts them
 * and redraws the slots and the average combat power. Hide writes everything back into the form
 * data and saves it, uploading a changed PvP defense deck first.
 */
using System.Collections.Generic;
using Giant;
using UnityEngine;

public class DeckSettingPanel : Panel
{
	[SerializeField]
	private STText m_TypeText;

	[SerializeField]
	private Transform m_EliteParent;

	[SerializeField]
	private Transform m_SupportParent;

	[SerializeField]
	private GameObject m_GameFormEditCharListItemPrefab;

	[SerializeField]
	private Transform m_HeroListParent;

	[SerializeField]
	private GameObject m_HeroListPrefab;

	[SerializeField]
	private STText m_CombatPointText;

	[SerializeField]
	private GameObject m_AutoSkillEnableSettingButton;

	[SerializeField]
	private GameObject m_AutoSkillEnableOnImage;

	[SerializeField]
	private GameObject m_AutoSkillEnableOffImage;

	[SerializeField]
	private GameObject m_AutoExplorationObject;

	[SerializeField]
	private CoreListFilterButtonItem m_AutoExplorationButton;

	[SerializeField]
	private STPrefabGenerator m_DuelRulePrefabGenerator;

	private HeroList m_HeroList;

	private DuelRuleItem m_DuelRuleItem;

	/// <summary>
	/// Combat power per hero ID, filled lazily by GetMyHeroCombatPoint and cleared in Hide. The
	/// form type stays fixed while it is filled, so cached ratios stay valid.
	/// </summary>
	private Dictionary<int, double> myCombatPoints = new Dictionary<int, double>();

	private List<GameFormEditCharListItem> m_EliteListItems = new List<GameFormEditCharListItem>();

	private List<GameFormEditCharListItem> m_SupportListItems = new List<GameFormEditCharListItem>();

	/// <summary>
	/// Hero ID per elite slot, with 0 for an empty slot. It holds m_MaxEliteHeroNum entries while
	/// shown and is re-sorted by every UpdateFormationUI.
	/// </summary>
	private List<int> m_EliteHeroIDs = new List<int>();

	private List<int> m_SupportHeroIDs = new List<int>();

	private int m_EliteHeroCount;

	private bool m_isShowAutoSkillEnable;

	private int m_MaxEliteHeroNum;

	private int m_MaxSupportHeroNum;

	private GameFormBattleType m_GameFormBattleType;

	private GameFormType m_GameFormType;

	private int m_GameFormIndex;

	private bool m_isGameFormAutoIndex;

	private GiantEPData m_EpData;

	private GameFormData m_GameFormData;

	protected override void Show(params object[] values)
	{
		// All six arguments are required in this order; with fewer, nothing is set up. values[3]
		// may be null, in which case ShowPanel creates fresh form data.
		if (values != null && 6 <= values.Length)
		{
			m_GameFormBattleType = (GameFormBattleType)values[0];
			m_GameFormType = (GameFormType)values[1];
			m_GameFormIndex = (int)values[2];
			m_GameFormData = (GameFormData)values[3];
			m_isGameFormAutoIndex = (bool)values[4];
			m_EpData = (GiantEPData)values[5];
			ShowPanel();
		}
	}

	protected override void Hide(params object[] values)
	{
		// Slots are copied back in layout order: elite IDs fill idHeroes from index 0, and support
		// IDs follow from m_MaxEliteHeroNum. With 5 elite slots, support slot 2 lands in
		// idHeroes[7].
		for (int i = 0; i < m_MaxEliteHeroNum; i++)
		{
			m_GameFormData.idHeroes[i] = m_EliteHeroIDs[i];
		}
		for (int j = 0; j < m_MaxSupportHeroNum; j++)
		{
			m_GameFormData.idHeroes[m_MaxEliteHeroNum + j] = m_SupportHeroIDs[j];
		}
		// The flags are read from the list items, so this must run before ReleaseListItem pools
		// them. An index k below m_MaxEliteHeroNum maps to elite item k; any other k maps to
		// support item k minus that count.
		for (int k = 0; k < m_GameFormData.isAutoSkillEnables.Length; k++)
		{
			m_GameFormData.isAutoSkillEnables[k] = ((k >= m_MaxEliteHeroNum) ? m_SupportListItems[k - m_MaxEliteHeroNum].isAutoSkillEnable : m_EliteListItems[k].isAutoSkillEnable);
		}
		// Normal battles save by form type, index and auto-index flag. Other battle types save by
		// battle type and EP group, using group 0 when no EP data was passed.
		if (m_GameFormBattleType == GameFormBattleType.Normal)
		{
			DeviceSaveManager.Inst.SaveGameFormData(m_GameFormType, m_GameFormData, m_GameFormIndex, m_isGameFormAutoIndex);
		}
		else
		{
			int number = ((m_EpData != null) ? m_EpData.myGroup : 0);
			DeviceSaveManager.Inst.SaveGameFormData(m_GameFormBattleType, number, m_GameFormData, m_GameFormIndex);
		}
		// Unsubscribing before pooling keeps a reused hero list from calling back into this panel.
		// Nulling the field makes the next ShowPanel pop a new one.
		if (m_HeroList != null)
		{
			m_HeroList.onClickHeroListItem -= OnClickHeroListItem;
			m_HeroList.Close();
			GameObjectPool.Push(m_HeroList.gameObject);
			m_HeroList = null;
		}
		ReleaseListItem();
		m_EliteHeroIDs.Clear();
		m_SupportHeroIDs.Clear();
		myCombatPoints.Clear();
		// Only a PvP defense deck that differs from the server copy is uploaded, and then the hide
		// finishes only when the request succeeds.
		if (m_GameFormType == GameFormType.PvpDefense && IsChangePvpDefenseDeck())
		{
			GiantHandler.Inst.doSetPvpDeck(Util.GetDeckList(m_GameFormData.idHeroes)).SetSuccessAction(CompleteHideAnimation);
		}
		else
		{
			CompleteHideAnimation();
		}
	}

	public void OnClickAutoSettingButton()
	{
		m_isShowAutoSkillEnable = !m_isShowAutoSkillEnable;
		for (int i = 0; i < m_EliteListItems.Count; i++)
		{
			m_EliteListItems[i].ShowAutoSkillEnableSettingItem(m_isShowAutoSkillEnable);
		}
		for (int j = 0; j < m_SupportListItems.Count; j++)
		{
			m_SupportListItems[j].ShowAutoSkillEnableSettingItem(m_isShowAutoSkillEnable);
		}
		SetAutoSkillEnableButton(m_isShowAutoSkillEnable);
	}

	/// <summary>
	/// Acts only while the auto-index flag is false. It sets the flag, and the checkbox shows the
	/// inverse of that flag.
	/// </summary>
	private void OnClickAutoExplorationButton(CoreListFilterButtonItem item)
	{
		if (!m_isGameFormAutoIndex)
		{
			m_isGameFormAutoIndex = !m_isGameFormAutoIndex;
			item.SetCheckBox(IsAutoExplorationSet());
		}
	}

	private bool IsAutoExplorationSet()
	{
		return !m_isGameFormAutoIndex;
	}

	private void SetAutoSkillEnableButton(bool isShowAutoSkillEnable)
	{
		m_AutoSkillEnableOnImage.SetActive(isShowAutoSkillEnable);
		m_AutoSkillEnableOffImage.SetActive(!isShowAutoSkillEnable);
	}

	private void ShowPanel()
	{
		// Every form type takes its elite slot count from settings. Only Deck10 and Arena get
		// support slots; all other forms keep 0.
		m_MaxEliteHeroNum = Datatable.Inst.settingData.MaxEliteHeroNum;
		m_MaxSupportHeroNum = 0;
		switch (m_GameFormType)
		{
		case GameFormType.Deck5:
			m_TypeText.text = Datatable.Inst.GetUIText(UITextEnum.GAMEFORMSETTING_TAB1);
			break;
		case GameFormType.Deck10:
			m_TypeText.text = Datatable.Inst.GetUIText(UITextEnum.GAMEFORMSETTING_TAB2);
			m_MaxSupportHeroNum = Datatable.Inst.settingData.MaxSupportHeroNum;
			break;
		case GameFormType.Pvp:
			m_TypeText.text = Datatable.Inst.GetUIText(UITextEnum.GAMEFORMSETTING_TAB3);
			break;
		case GameFormType.GroupBattle:
			m_TypeText.text = m_EpData.nickname;
			break;
		case GameFormType.Arena:
			m_TypeText.text = Datatable.Inst.GetUIText(UITextEnum.ARENA_TITLE);
			m_MaxSupportHeroNum = Datatable.Inst.settingData.MaxArenaSupportHeroNum;
			break;
		case GameFormType.Duel:
			m_TypeText.text = Datatable.Inst.GetUIText(UITextEnum.DUEL_TITLE);
			break;
		case GameFormType.PvpDefense:
			m_TypeText.text = Datatable.Inst.GetUIText(UITextEnum.PVP_DEFENSE);
			break;
		}
		if (m_GameFormType == GameFormType.Duel)
		{
			MakeDuelRuleItem();
			ShowDuelRuleItem(isShow: true);
			m_DuelRuleItem.SetData(AccountDataStore.instance.duelSeasonInfo);
		}
		else
		{
			ShowDuelRuleItem(isShow: false);
		}
		// The auto exploration toggle appears only for Deck5, Deck10 and Pvp forms, and only once
		// the configured area exists for the account.
		switch (m_GameFormType)
		{
		case GameFormType.Deck5:
		case GameFormType.Deck10:
		case GameFormType.Pvp:
			if (AccountDataStore.instance.IsExistArea(Datatable.Inst.settingData.AutoExplorationEnableArea))
			{
				m_AutoExplorationObject.SetActive(true);
				m_AutoExplorationButton.SetOnClickItem(OnClickAutoExplorationButton).SetCheckBox(IsAutoExplorationSet());
			}
			else
			{
				m_AutoExplorationObject.SetActive(false);
			}
			break;
		default:
			m_AutoExplorationObject.SetActive(false);
			break;
		}
		// List items are created before the form data is read, so UpdateFormationUI has slots to
		// fill. The auto-skill editors start hidden on each show.
		MakeListItem();
		m_isShowAutoSkillEnable = false;
		SetAutoSkillEnableButton(m_isShowAutoSkillEnable);
		// The auto-skill button is available outside Duel and PvP defense once the configured area
		// exists. When it is unavailable, every auto-skill flag in saved form data is forced on
		// below.
		bool flag = m_GameFormType != GameFormType.Duel && m_GameFormType != GameFormType.PvpDefense && AccountDataStore.instance.IsExistArea(Datatable.Inst.settingData.AutoSettingEnableArea);
		m_AutoSkillEnableSettingButton.gameObject.SetActive(flag);
		int num = m_MaxEliteHeroNum + m_MaxSupportHeroNum;
		SelectedHeroData[] array = null;
		// With no saved data, a new form is created and every slot starts at ID 0. array stays
		// null, so the hero list opens with nothing preselected.
		if (m_GameFormData == null)
		{
			m_GameFormData = EnumExtensions.GameFormExtensions.GetNewGameFormData(m_GameFormType);
			for (int i = 0; i < m_MaxEliteHeroNum; i++)
			{
				m_EliteHeroIDs.Add(0);
			}
			for (int j = 0; j < m_MaxSupportHeroNum; j++)
			{
				m_SupportHeroIDs.Add(0);
			}
		}
		else
		{
			// Saved IDs below m_MaxEliteHeroNum go to the elite list and the rest go to support.
			// The select type sent to the hero list splits at 5, matching the slot numbering in
			// MakeListItem.
			array = new SelectedHeroData[num];
			for (int k = 0; k < num; k++)
			{
				SelectedHeroData item = default(SelectedHeroData);
				item.idHero = m_GameFormData.idHeroes[k];
				item.selectType = ((k >= 5) ? HeroSelectType.Supporter : HeroSelectType.Elite);
				array[k] = item;
				if (k < m_MaxEliteHeroNum)
				{
					m_EliteHeroIDs.Add(item.idHero);
				}
				else
				{
					m_SupportHeroIDs.Add(item.idHero);
				}
			}
			if (!flag)
			{
				for (int l = 0; l < m_GameFormData.isAutoSkillEnables.Length; l++)
				{
					m_GameFormData.isAutoSkillEnables[l] = true;
				}
			}
		}
		MakeHeroList();
		m_HeroList.SetSelectType(HeroSelectType.Elite);
		m_HeroList.onClickHeroListItem += OnClickHeroListItem;
		// The hero list mode follows the battle type. World boss always auto-selects, while Duel
		// and the normal Battle mode auto-select only when saved heroes were supplied.
		switch (m_GameFormBattleType)
		{
		case GameFormBattleType.WorldBoss:
			m_HeroList.OpenHeroList(HeroSelectMode.WorldBoss, 0, num, array, isCallAction: false, isAutoSelect: true, m_EpData.worldBossData);
			break;
		case GameFormBattleType.GuildBattle:
			m_HeroList.OpenHeroList(HeroSelectMode.GuildBattle, 0, num, array, isCallAction: false);
			break;
		case GameFormBattleType.GroupBattle:
			m_HeroList.OpenHeroList(HeroSelectMode.GroupBattle, m_EpData.myGroup, num, array, isCallAction: false);
			break;
		case GameFormBattleType.Duel:
			m_HeroList.OpenHeroList(HeroSelectMode.Duel, AccountDataStore.instance.duelSeasonInfo.GetGroupBuff(), num, array, isCallAction: false, array != null);
			break;
		default:
			if (m_GameFormType == GameFormType.PvpDefense)
			{
				m_HeroList.OpenHeroList(HeroSelectMode.PVP, 0, num, array, isCallAction: false);
			}
			else
			{
				m_HeroList.OpenHeroList(HeroSelectMode.Battle, 0, num, array, isCallAction: false, array != null);
			}
			break;
		}
		UpdateFormationUI(isInit: true);
		CompleteShowAnimation();
	}

	private void MakeDuelRuleItem()
	{
		if (!(m_DuelRuleItem != null))
		{
			m_DuelRuleItem = m_DuelRulePrefabGenerator.Get<DuelRuleItem>();
		}
	}

	private void ShowDuelRuleItem(bool isShow)
	{
		m_DuelRulePrefabGenerator.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Elite items get slot indices 0 upward and support items get 5 upward. SelectFormMemberSlot
	/// uses that split to tell the two lists apart.
	/// </summary>
	private void MakeListItem()
	{
		for (int i = 0; i < m_MaxEliteHeroNum; i++)
		{
			GameFormEditCharListItem component = GameObjectPool.Pop(m_GameFormEditCharListItemPrefab, false, m_EliteParent).GetComponent<GameFormEditCharListItem>();
			component.Init(isElite: true, i, SelectFormMemberSlot);
			m_EliteListItems.Add(component);
		}
		for (int j = 0; j < m_MaxSupportHeroNum; j++)
		{
			GameFormEditCharListItem component2 = GameObjectPool.Pop(m_GameFormEditCharListItemPrefab, false, m_SupportParent).GetComponent<GameFormEditCharListItem>();
			component2.Init(isElite: false, j + 5, SelectFormMemberSlot);
			m_SupportListItems.Add(component2);
		}
	}

	/// <summary>
	/// Gray scale and the auto-skill editor are reset before pooling, because later shows reuse
	/// these items with whatever state was left in place.
	/// </summary>
	private void ReleaseListItem()
	{
		for (int i = 0; i < m_EliteListItems.Count; i++)
		{
			m_EliteListItems[i].SetGrayScale(isGrayScale: false);
			m_EliteListItems[i].ShowAutoSkillEnableSettingItem(isShow: false);
			GameObjectPool.Push(m_EliteListItems[i].gameObject);
		}
		for (int j = 0; j < m_SupportListItems.Count; j++)
		{
			m_SupportListItems[j].SetGrayScale(isGrayScale: false);
			m_SupportListItems[j].ShowAutoSkillEnableSettingItem(isShow: false);
			GameObjectPool.Push(m_SupportListItems[j].gameObject);
		}
		m_EliteListItems.Clear();
		m_SupportListItems.Clear();
	}

	/// <summary>
	/// Rebuilds selectList in GiantHeroData.SortByProtect order from each ID's hero data. It
	/// returns the summed power of entries whose idHero is not 0, so empty slots get reordered but
	/// add nothing.
	/// </summary>
	private double SortSelectHeroList(List<int> selectList)
	{
		double num = 0.0;
		GiantHeroData result = default(GiantHeroData);
		List<GiantHeroData> list = new List<GiantHeroData>();
		for (int i = 0; i < selectList.Count; i++)
		{
			list.Add(AccountDataStore.instance.GetHeroData(selectList[i]));
		}
		list.Sort(GiantHeroData.SortByProtect);
		selectList.Clear();
		for (int j = 0; j < list.Count; j++)
		{
			result = list[j];
			selectList.Add(result.idHero);
			if (result.idHero != 0)
			{
				num += GetMyHeroCombatPoint(result);
			}
		}
		return num;
	}

	/// <summary>
	/// Results are memoized per hero ID. The ratio is 1, except in group battle, where heroes
	/// outside the player's group get 0.1, and in duel, where heroes in the season's buff group get
	/// the configured advantage.
	/// </summary>
	private double GetMyHeroCombatPoint(GiantHeroData heroData)
	{
		if (myCombatPoints.ContainsKey(heroData.idHero))
		{
			return myCombatPoints[heroData.idHero];
		}
		float advantageRatio = 1f;
		switch (m_GameFormType)
		{
		case GameFormType.GroupBattle:
			if (heroData.group != m_EpData.myGroup)
			{
				advantageRatio = 0.1f;
			}
			break;
		case GameFormType.Duel:
			if (heroData.group == AccountDataStore.instance.duelSeasonInfo.GetGroupBuff())
			{
				advantageRatio = Datatable.Inst.settingData.DuelBattleAdvantage;
			}
			break;
		}
		double myHeroCombatPoint = Util.GetMyHeroCombatPoint(heroData, advantageRatio);
		myCombatPoints.Add(heroData.idHero, myHeroCombatPoint);
		return myHeroCombatPoint;
	}

	/// <summary>
	/// Both lists are sorted first, so after any change a hero's slot follows the sort order rather
	/// than where it was placed.
	/// </summary>
	private void UpdateFormationUI(bool isInit = false)
	{
		int groupBuff = AccountDataStore.instance.duelSeasonInfo.GetGroupBuff();
		double num = 0.0;
		num += SortSelectHeroList(m_EliteHeroIDs);
		num += SortSelectHeroList(m_SupportHeroIDs);
		m_EliteHeroCount = 0;
		GiantWorldBossData worldBossData = null;
		int num2 = 0;
		if (m_EpData != null)
		{
			worldBossData = m_EpData.worldBossData;
			if (m_EpData.isGuildBattle)
			{
				num2 = Datatable.Inst.settingData.GBMinHeroRank;
			}
		}
		for (int i = 0; i < m_EliteListItems.Count; i++)
		{
			if (m_EliteHeroIDs[i] != 0)
			{
				GiantHeroData heroData = AccountDataStore.instance.GetHeroData(m_EliteHeroIDs[i]);
				// Elite slot i reads auto-skill flag i. Support slots below read flag
				// m_MaxEliteHeroNum + j, the same layout Hide writes. Indices past the array show
				// as off.
				bool isShow = i < m_GameFormData.isAutoSkillEnables.Length && m_GameFormData.isAutoSkillEnables[i];
				m_EliteListItems[i].SetData(heroData).SetAutoSkillEnableSetting(isShow, isElite: true);
				m_EliteListItems[i].SetGrayScale(IsNotUsableHero(heroData));
				if (m_GameFormBattleType == GameFormBattleType.Duel)
				{
					m_EliteListItems[i].CheckUsableDuelData(heroData, groupBuff);
				}
				else
				{
					m_EliteListItems[i].CheckUsableData(heroData, IsPenaltyHero(heroData), worldBossData, num2);
				}
				m_EliteHeroCount++;
			}
			else
			{
				m_EliteListItems[i].ResetData();
				m_EliteListItems[i].SetGrayScale(isGrayScale: false);
			}
		}
		int num3 = 0;
		for (int j = 0; j < m_SupportListItems.Count; j++)
		{
			if (m_SupportHeroIDs[j] != 0)
			{
				GiantHeroData heroData2 = AccountDataStore.instance.GetHeroData(m_SupportHeroIDs[j]);
				bool isShow2 = m_MaxEliteHeroNum + j < m_GameFormData.isAutoSkillEnables.Length && m_GameFormData.isAutoSkillEnables[m_MaxEliteHeroNum + j];
				m_SupportListItems[j].SetData(heroData2).SetAutoSkillEnableSetting(isShow2, isElite: false);
				m_SupportListItems[j].SetGrayScale(IsNotUsableHero(heroData2));
				if (m_GameFormBattleType == GameFormBattleType.Duel)
				{
					m_SupportListItems[j].CheckUsableDuelData(heroData2, groupBuff);
				}
				else
				{
					m_SupportListItems[j].CheckUsableData(heroData2, IsPenaltyHero(heroData2), worldBossData, num2);
				}
				num3++;
			}
			else
			{
				m_SupportListItems[j].ResetData();
				m_SupportListItems[j].SetGrayScale(isGrayScale: false);
			}
		}
		// Shows the average power per filled slot. (long)num is divided as an integer, so a total
		// of 10001.7 over 2 heroes shows 5000; an empty formation shows 0.
		m_CombatPointText.text = Datatable.Inst.GetCombatPointString((m_EliteHeroCount + num3 > 0) ? ((long)num / (m_EliteHeroCount + num3)) : 0);
		m_HeroList.SetSelectType((m_EliteHeroCount < 5) ? HeroSelectType.Elite : HeroSelectType.Supporter);
	}

	private bool IsPenaltyHero(GiantHeroData heroData)
	{
		if (m_GameFormType == GameFormType.GroupBattle && m_EpData.myGroup != heroData.group)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A hero already in either list is removed, leaving its slot at 0. Otherwise it takes the
	/// first empty elite slot among indices 0 to 4, then the first empty support slot. If every
	/// slot is full, nothing changes and there is no redraw.
	/// </summary>
	private void OnClickHeroListItem(HeroListItem item)
	{
		int iD = item.GetID();
		bool flag = false;
		if (m_EliteHeroIDs.Contains(iD))
		{
			m_EliteHeroIDs[m_EliteHeroIDs.IndexOf(iD)] = 0;
			item.Release();
			flag = true;
		}
		else if (m_SupportHeroIDs.Contains(iD))
		{
			m_SupportHeroIDs[m_SupportHeroIDs.IndexOf(iD)] = 0;
			item.Release();
			flag = true;
		}
		else
		{
			for (int i = 0; i < 5; i++)
			{
				if (m_EliteHeroIDs[i] == 0)
				{
					flag = true;
					m_EliteHeroIDs[i] = iD;
					item.SetSelectType(HeroSelectType.Elite);
					break;
				}
			}
			if (!flag)
			{
				for (int j = 0; j < m_SupportHeroIDs.Count; j++)
				{
					if (m_SupportHeroIDs[j] == 0)
					{
						flag = true;
						m_SupportHeroIDs[j] = iD;
						item.SetSelectType(HeroSelectType.Supporter);
						break;
					}
				}
			}
		}
		if (flag)
		{
			UpdateFormationUI();
		}
	}

	private bool IsNotUsableHero(GiantHeroData heroData)
	{
		if (m_GameFormBattleType == GameFormBattleType.Duel)
		{
			if (!heroData.isGatherDispatch)
			{
				return AccountDataStore.instance.duelSeasonInfo.IsBannedHero(heroData.idHero);
			}
			return true;
		}
		return heroData.isGatherDispatch;
	}

	/// <summary>
	/// Slots below 5 are elite; the rest map to support index slotIndex minus 5, and out-of-range
	/// slots are ignored. PvP defense refuses to clear an elite slot while at most one elite hero
	/// remains.
	/// </summary>
	public void SelectFormMemberSlot(int slotIndex)
	{
		int item;
		if (slotIndex < 5)
		{
			if (slotIndex >= m_EliteHeroIDs.Count)
			{
				return;
			}
			if (m_GameFormType == GameFormType.PvpDefense && m_EliteHeroCount <= 1)
			{
				SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetUIText(UITextEnum.PVP_AT_LEAST_ONE_SLOT_LEFT));
				return;
			}
			item = m_EliteHeroIDs[slotIndex];
			m_EliteHeroIDs[slotIndex] = 0;
		}
		else
		{
			slotIndex -= 5;
			if (slotIndex >= m_SupportListItems.Count)
			{
				return;
			}
			item = m_SupportHeroIDs[slotIndex];
			m_SupportHeroIDs[slotIndex] = 0;
		}
		m_HeroList.ReleaseItem(item);
		UpdateFormationUI();
	}

	private void MakeHeroList()
	{
		// A hero list is popped from the pool only when none is held. It is moved to the first
		// sibling so it draws beneath the parent's other children.
		if (!(m_HeroList != null))
		{
			m_HeroList = GameObjectPool.Pop(m_HeroListPrefab, false, m_HeroListParent).GetComponent<HeroList>();
			m_HeroList.rectTransformRef.SetAsFirstSibling();
		}
	}

	/// <summary>
	/// Compares each slot with the server's pvpDeck, which is keyed by slot index. A missing key
	/// leaves value at 0, so an empty slot matches an absent entry.
	/// </summary>
	private bool IsChangePvpDefenseDeck()
	{
		for (int i = 0; i < m_GameFormData.idHeroes.Length; i++)
		{
			AccountDataStore.instance.user.pvpDeck.TryGetValue(i, out var value);
			if (m_GameFormData.idHeroes[i] != value)
			{
				return true;
			}
		}
		return false;
	}
}
