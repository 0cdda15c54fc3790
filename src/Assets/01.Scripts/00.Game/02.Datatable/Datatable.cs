/*
 * Answers lookups over the loaded data tables and formats their values for display. It covers hero
 * evolution slots, equipment trees, main quests, summon shops, purchasable goods, notification
 * badges, popups, UI and error text, stat strings, combat-power weights and season windows. Most
 * methods read dt dictionaries and combine them with account state from AccountDataStore.instance
 * and the clock in GiantHandler.Inst.serverTime, so results change with time and purchases. The
 * notification methods return Purple at once; otherwise each keeps a lower value by its own rule.
 * The three daily-goods methods share the same day arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class Datatable
{

	/// <summary>
	/// Scans every evolution row whose HeroCoreSlot matches. A matching row replaces the result
	/// when its key is below the value currently held, and the value stored is that row's
	/// HeroEvoNext. If no row matches, the method returns 1 through ErrorObject.
	/// </summary>
	public int GetCoreSlotOpenEvo(int slotIndex)
	{
		// Callers pass a zero-based index, while HeroCoreSlot is compared one-based, so slot 0
		// matches HeroCoreSlot 1.
		slotIndex = slotIndex + 1;

		var enumerator = dtHeroEvoUp.GetEnumerator();
		int resultKey = int.MaxValue;
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value.HeroCoreSlot == slotIndex)
			{
				if (resultKey > enumerator.Current.Key)
				{
					resultKey = enumerator.Current.Value.HeroEvoNext;
				}
			}
		}

		if (resultKey == int.MaxValue)
		{
			return ErrorObject(1, nameof(GetCoreSlotOpenEvo), slotIndex);
		}

		return resultKey;
	}

	/// <summary>
	/// Resolves in two steps: dtEquipTreeIDs[idItemTree][rank] gives an equip-tree ID, which is
	/// then looked up in dtEquipTree. Any missing level returns null.
	/// </summary>
	public EquipTree GetEquipTree(int idItemTree, int rank)
	{
		if (dtEquipTreeIDs.ContainsKey(idItemTree))
		{
			var subItems = dtEquipTreeIDs[idItemTree];
			if (subItems.ContainsKey(rank))
			{
				var idEquipTree = subItems[rank];
				if (dtEquipTree.ContainsKey(idEquipTree))
				{
					return dtEquipTree[idEquipTree];
				}
			}
		}

		return null;
	}

	public int GetMainQuestSearchID(int idMainQuest)
	{
		// 0 stands for an unknown quest, and GetMainQuestLeaderMonsterName treats a stage ID of 0
		// the same way.
		if (!dtMainQuest.ContainsKey(idMainQuest))
		{
			return 0;
		}

		return dtMainQuest[idMainQuest].SearchID;
	}

	public int GetMainQuestStageID(int idMainQuest)
	{
		if (!dtMainQuest.ContainsKey(idMainQuest))
		{
			return 0;
		}

		return dtMainQuest[idMainQuest].ObjStageID;
	}

	public string GetMainQuestLeaderMonsterName(int idMainQuest)
	{
		var idStage = GetMainQuestStageID(idMainQuest);
		if (idStage == 0 || !dtStageData.ContainsKey(idStage))
		{
			return null;
		}

		var stageData = dtStageData[idStage];
		return stageData.EnemyName();
	}

	/// <summary>
	/// Keeps a summon shop only if three checks pass: its time window is open (a StartTime of 0
	/// counts as open), its trigger shop has been bought at least once, and its purchase cap is not
	/// reached. The result is sorted by ascending SortOrder.
	/// </summary>
	public List<SummonShop> GetVisibleSummonShopList()
	{
		var list = new List<SummonShop>();

		var enumerator = dtSummonShop.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var summon = enumerator.Current.Value;
			if (IsVisibleByTime(summon.StartTime, summon.EndTime, true))
			{
				// && binds tighter than ||, so this reads "no trigger, or (trigger row exists and
				// has a purchase log)". A trigger ID that has no row hides the shop.
				if (summon.TriggerSummonShopID <= 0 || dtSummonShop.TryGetValue(summon.TriggerSummonShopID, out var triggerSummon) && triggerSummon.GetGoodsLogCount() > 0)
				{
					// A MaxSummonCount of zero or less means the count is unlimited.
					if (summon.MaxSummonCount <= 0 || summon.GetGoodsLogCount() < summon.MaxSummonCount)
					{
						list.Add(summon);
					}
				}
			}
		}

		list.Sort((item1, item2) => item1.SortOrder.CompareTo(item2.SortOrder));
		return list;
	}

	/// <summary>
	/// Checks both goods of every visible shop. Purple from any of them returns immediately; Red
	/// sticks once seen; every other value is ignored. For example, shops giving None, Red, None
	/// yield Red.
	/// </summary>
	public NotiType GetSummonShopNotification()
	{
		var retNoti = NotiType.None;

		var enumerator = GetVisibleSummonShopList().GetEnumerator();
		while (enumerator.MoveNext())
		{
			var summon = enumerator.Current;
			if (dtGoods.TryGetValue(summon.GoodsId_0, out var good))
			{
				var noti = good.GetGoodsNoti();
				switch (noti)
				{
					case NotiType.Red:
						retNoti = NotiType.Red;
						break;

					case NotiType.Purple:
						return NotiType.Purple;
				}
			}

			if (dtGoods.TryGetValue(summon.GoodsId_1, out good))
			{
				var noti = good.GetGoodsNoti();
				switch (noti)
				{
					case NotiType.Red:
						retNoti = NotiType.Red;
						break;

					case NotiType.Purple:
						return NotiType.Purple;
				}
			}
		}

		return retNoti;
	}

	public List<GoodsDesc> GetGoodsDescGroup(int idGoods)
	{
		if (!dtGoodsDescGroup.ContainsKey(idGoods))
		{
			// An unknown ID yields a new empty list, so callers can iterate without a null check.
			return ErrorObject(new List<GoodsDesc>(), nameof(GetGoodsDescGroup), idGoods);
		}

		return dtGoodsDescGroup[idGoods];
	}

	/// <summary>
	/// Goods with an in-app purchase ID count as invalid while IAP is not initialised. Two cases
	/// are exempt: daily goods whose state is not NotPurchased, and goal goods already in the
	/// purchase log. An ID missing from dtGoods throws from the indexer.
	/// </summary>
	public bool IsInvalidGoodsInfo(int idGoods)
	{
		var info = dtGoods[idGoods];
		if (info.InappID > 0 && !PlatformManager.Inst.IsIAPInit())
		{
			switch (info.Type)
			{
				case (int)PURCHASE_TYPE.DAILY:
					{
						var state = Inst.GetDailyGoodsCondition(idGoods);
						if (state == DailyGoodsState.NotPurchased)
						{
							return true;
						}
					}
					break;

				case (int)PURCHASE_TYPE.GOAL:
					{
						if (!AccountDataStore.instance.goodsLogs.ContainsKey(idGoods))
						{
							return true;
						}
					}
					break;

				default:
					{
						return true;
					}
			}
		}

		return false;
	}

	/// <summary>
	/// Day indexes count from purchasedTime, which is the log time minus MaxBuyCoolTime minutes.
	/// elapsedDay is the day of the last claim and recentDay is today. With DailyDuration 30:
	/// recentDay 30 gives NotPurchased (period over); recentDay 3 and elapsedDay 3 gives the
	/// cooldown (already claimed today); recentDay 3 and elapsedDay 2 gives AvailableReward.
	/// </summary>
	public DailyGoodsState GetDailyGoodsCondition(int idGoods)
	{
		if (!AccountDataStore.instance.goodsLogs.ContainsKey(idGoods))
		{
			return DailyGoodsState.NotPurchased;
		}

		var log = AccountDataStore.instance.goodsLogs[idGoods];
		var goods = dtGoods[idGoods];

		var dayToMillisec = 1000 * 60 * 60 * 24L;
		var currentTime = GiantHandler.Inst.serverTime;
		var lastClaimTime = AccountDataStore.instance.goodsLogs[idGoods].claimDaily;
		
		// MaxBuyCoolTime is in minutes; 60000L converts it to milliseconds in long arithmetic.
		var purchasedTime = log.time - (goods.MaxBuyCoolTime * 60000L);
		// Dividing as double and flooring makes a claim time earlier than purchasedTime give a
		// negative day instead of truncating toward zero.
		var elapsedDay = (int)Math.Floor((lastClaimTime - purchasedTime) / (double)dayToMillisec);
		var recentDay = (int)Math.Floor((currentTime - purchasedTime) / (double)dayToMillisec);

		if (goods.DailyDuration <= recentDay)
		{
			return DailyGoodsState.NotPurchased;
		}
		else if (recentDay <= elapsedDay)
		{
			return DailyGoodsState.DailyCoolTimeLimit;
		}
		else
		{
			return DailyGoodsState.AvailableReward;
		}
	}

	/// <summary>
	/// Uses the same day indexes as GetDailyGoodsCondition. Today's claim is excluded once it has
	/// been taken: with DailyDuration 30 and recentDay 3, the result is 26 if today is claimed and
	/// 27 if not. The result is 0 when nothing was bought or the period has ended.
	/// </summary>
	public int GetDailyGoodsRemainCount(int idGoods)
	{
		if (!AccountDataStore.instance.goodsLogs.ContainsKey(idGoods))
		{
			return 0;
		}

		var log = AccountDataStore.instance.goodsLogs[idGoods];
		var goods = dtGoods[idGoods];

		var dayToMillisec = 1000 * 60 * 60 * 24L;
		var currentTime = GiantHandler.Inst.serverTime;
		var lastClaimTime = AccountDataStore.instance.goodsLogs[idGoods].claimDaily;

		var purchasedTime = log.time - (goods.MaxBuyCoolTime * 60000L);
		var elapsedDay = (int)Math.Floor((lastClaimTime - purchasedTime) / (double)dayToMillisec);
		var recentDay = (int)Math.Floor((currentTime - purchasedTime) / (double)dayToMillisec);

		if (goods.DailyDuration <= recentDay)
		{
			return 0;
		}
		else if (recentDay <= elapsedDay)
		{
			return goods.DailyDuration - (recentDay + 1);
		}
		else
		{
			return goods.DailyDuration - recentDay;
		}
	}

	/// <summary>
	/// Returns a time only in the cooldown state: the start of the next day window, purchasedTime +
	/// (recentDay + 1) days in milliseconds. For recentDay 3 that is purchasedTime plus four days.
	/// Every other state returns -1.
	/// </summary>
	public long GetDailyGoodsNextGetTime(int idGoods)
	{
		var state = GetDailyGoodsCondition(idGoods);
		if (state == DailyGoodsState.DailyCoolTimeLimit)
		{
			var log = AccountDataStore.instance.goodsLogs[idGoods];
			var goods = dtGoods[idGoods];

			var dayToMillisec = 1000 * 60 * 60 * 24L;
			var currentTime = GiantHandler.Inst.serverTime;

			var purchasedTime = log.time - (goods.MaxBuyCoolTime * 60000L);
			var recentDay = (int)Math.Floor((currentTime - purchasedTime) / (double)dayToMillisec);

			return purchasedTime + ((recentDay + 1) * dayToMillisec);
		}
		else
		{
			return -1;
		}
	}

	public bool IsEnablePurchaseGoalCondition(int idGoodsGoal)
	{
		var _goalInfo = dtGoodsGoal[idGoodsGoal];

		// Only MAINQUEST and MASTERLEVEL conditions can succeed; any other condition value returns
		// false.
		switch ((PURCHASE_GOAL_CONDITION)_goalInfo.Condition)
		{
			case PURCHASE_GOAL_CONDITION.MAINQUEST:
				{
					if (AccountDataStore.instance.IsCompletedMainQuest(_goalInfo.ConditionParam))
					{
						// 메인퀘스트 조건을 충족한 상태
						return true;
					}
				}
				break;

			case PURCHASE_GOAL_CONDITION.MASTERLEVEL:
				{
					if (AccountDataStore.instance.user.level >= _goalInfo.ConditionParam)
					{
						// 마스터 레벨 조건을 충족한 상태
						return true;
					}
				}
				break;
		}

		return false;
	}

	public bool IsReadyToGetGoodsGoal(int idGoods)
	{
		if (dtGoods[idGoods].Type != (int)PURCHASE_TYPE.GOAL)
		{
			return false;
		}

		// Scans every row of dtGoodsGoal for this goods, so the cost grows with the goal table
		// size.
		var goalInfos = Inst.dtGoodsGoal.Where(i => i.Value.GoodsID == idGoods);

		foreach (var goalInfo in goalInfos)
		{
			if (GetGoalState(goalInfo.Value.ID) == PurchaseGoalState.ReadyToGet)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns true only when every goal row for the goods is Complete, which includes a GOAL goods
	/// with no goal rows at all.
	/// </summary>
	public bool IsCompleteGoodsGoal(int idGoods)
	{
		if (dtGoods[idGoods].Type != (int)PURCHASE_TYPE.GOAL)
		{
			return false;
		}

		var goalInfos = Inst.dtGoodsGoal.Where(i => i.Value.GoodsID == idGoods);

		foreach (var goalInfo in goalInfos)
		{
			if (GetGoalState(goalInfo.Value.ID) != PurchaseGoalState.Complete)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// States in order: NotOpen when the goods has no purchase log, Open when it is bought but the
	/// condition is unmet, ReadyToGet when the condition is met but claimGoal has no true entry,
	/// and Complete when the goal is claimed.
	/// </summary>
	public PurchaseGoalState GetGoalState(int idGoodsGoal)
	{
		var _goalInfo = dtGoodsGoal[idGoodsGoal];
		if (AccountDataStore.instance.goodsLogs.ContainsKey(_goalInfo.GoodsID))
		{
			if (IsEnablePurchaseGoalCondition(idGoodsGoal))
			{
				if (AccountDataStore.instance.goodsLogs[_goalInfo.GoodsID].claimGoal.ContainsKey(idGoodsGoal) && AccountDataStore.instance.goodsLogs[_goalInfo.GoodsID].claimGoal[idGoodsGoal])
				{
					// 조건을 충족하고, 보상을 받은 상태
					return PurchaseGoalState.Complete;
				}
				else
				{
					// 조건을 충족했고, 보상을 받지 못한 상태
					return PurchaseGoalState.ReadyToGet;
				}
			}
			else
			{
				// 조건을 충족하지 못한 상태
				return PurchaseGoalState.Open;
			}
		}
		else
		{
			return PurchaseGoalState.NotOpen;
		}
	}

	/// <summary>
	/// Skips costume goods. Purple returns immediately. Otherwise the first value other than None
	/// is kept, even if a later goods has a different one.
	/// </summary>
	public NotiType GetGoodsBoxNotification()
	{
		var enumerator = dtGoods.GetEnumerator();
		NotiType retValue = NotiType.None;

		while (enumerator.MoveNext())
		{
			var goods = enumerator.Current.Value;
			if (goods.Type == (int)PURCHASE_TYPE.COSTUME)
			{
				continue;
			}

			switch (goods.GetGoodsNoti())
			{
				case NotiType.Purple:
					return NotiType.Purple;

				default:
					if (retValue == NotiType.None)
					{
						retValue = goods.GetGoodsNoti();
					}
					break;
			}
		}

		return retValue;
	}

	public NotiType GetPurchaseSubCategoryNoti(int idSubCategory)
	{
		var notiType = NotiType.None;
		// The group-battle subcategory has no goods rows for this; its badge comes only from the
		// chest check.
		if (idSubCategory == Inst.settingData.PurchaseSubCategoryGroupBattle)
		{
			if (AccountDataStore.instance.IsNotiGroupBattleChest())
			{
				notiType = NotiType.Red;
			}
		}
		else
		{
			// An ID missing from dtPurchaseSubCategory throws from the indexer. The visible goods
			// then follow the same first-non-None rule as GetGoodsBoxNotification.
			var subCGData = Inst.dtPurchaseSubCategory[idSubCategory];
			var iter = Inst.GetVisibleGoodsList(subCGData.CategoryID, idSubCategory).GetEnumerator();
			while (iter.MoveNext())
			{
				switch (iter.Current.GetGoodsNoti())
				{
					case NotiType.Purple:
						return NotiType.Purple;

					default:
						if (notiType == NotiType.None)
							notiType = iter.Current.GetGoodsNoti();
						break;
				}
			}
		}

		return notiType;
	}

	public NotiType GetPurchaseCategoryNoti(int category)
	{
		var notiType = NotiType.None;
		var _purchaseType = (PURCHASE_GROUP)category;
		switch (_purchaseType)
		{
			case PURCHASE_GROUP.HIT_ITEM:
				{
					var iter = Inst.GetHitItemVisibleList().GetEnumerator();
					while (iter.MoveNext())
					{
						switch (iter.Current.GetGoodsNoti())
						{
							case NotiType.Purple:
								return NotiType.Purple;

							default:
								if (notiType == NotiType.None)
									notiType = iter.Current.GetGoodsNoti();
								break;
						}
					}
				}
				break;

			case PURCHASE_GROUP.GROUP_BATTLE:
				{
					if (AccountDataStore.instance.IsNotiGroupBattleChest())
						notiType = NotiType.Red;
				}
				break;

			default:
				{
					// A Red from the group-battle chest is set here, before the goods loop. The
					// loop only fills notiType while it is None, so that Red survives; only Purple
					// can replace it.
					if (dtPurchaseSubCategory.ContainsKey(settingData.PurchaseSubCategoryGroupBattle))
					{
						var _pscData = dtPurchaseSubCategory[settingData.PurchaseSubCategoryGroupBattle];
						if (_pscData.CategoryID == category && _pscData.IsVisible == 1)
						{
							if (AccountDataStore.instance.IsNotiGroupBattleChest())
							{
								notiType = NotiType.Red;
							}
						}
					}

					var iter = Inst.GetVisibleGoodsList(category).GetEnumerator();
					while (iter.MoveNext())
					{
						switch (iter.Current.GetGoodsNoti())
						{
							case NotiType.Purple:
								return NotiType.Purple;

							default:
								if (notiType == NotiType.None)
									notiType = iter.Current.GetGoodsNoti();
								break;
						}
					}
				}
				break;
		}

		return notiType;
	}

	public List<Goods> GetHitItemVisibleList()
	{
		List<Goods> list = new List<Goods>();
		// Hit-item rows are taken in ascending Key order. Each GoodsID must exist in dtGoods or
		// the indexer throws.
		var hitItemCategoryList = dtPurchaseHitCategory.Values.ToList();
		hitItemCategoryList.Sort((item1, item2) => item1.Key.CompareTo(item2.Key));

		var enumerator = hitItemCategoryList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var data = dtGoods[enumerator.Current.GoodsID];
			if (data.IsGoodsVisible())
				list.Add(data);
		}

		return list;
	}

	/// <summary>
	/// Filters by category, visibility and optional subcategory, then sorts by ascending Order.
	/// </summary>
	public List<Goods> GetVisibleGoodsList(int idCategory, int idSubCategory = -1)
	{
		var list = new List<Goods>();

		var enumerator = dtGoods.GetEnumerator();
		while (enumerator.MoveNext())
		{
			var goods = enumerator.Current.Value;
			// The subcategory filter applies only when both values are positive. Goods with
			// SubCategory 0 pass any filter, and the default of -1 turns the filter off.
			if (goods.SubCategory > 0 && idSubCategory > 0)
			{
				if (goods.SubCategory != idSubCategory)
					continue;
			}

			if (goods.Category == idCategory &&
				goods.IsGoodsVisible())
			{
				list.Add(goods);
			}
		}

		list.Sort((item1, item2) => item1.Order.CompareTo(item2.Order));
		return list;
	}

	/// <summary>
	/// Includes hidden goods, because no visibility check is made; the result is sorted by goods
	/// ID.
	/// </summary>
	public List<KeyValuePair<int, Goods>> GetPurchaseGoods(PURCHASE_GROUP category)
	{
		var newDic = dtGoods.Where(i => i.Value.Category == (int)category).ToList();
		newDic.Sort((item1, item2) => item1.Value.ID.CompareTo(item2.Value.ID));
		return newDic;
	}

	/// <summary>
	/// Cycles through available popups in ID order: it returns the first ID above idCurrent and
	/// wraps to the lowest ID after the last. With IDs 3, 5 and 9: current 5 gives 9, current 9
	/// gives 3 and current 0 gives 3. An empty or null list gives -1.
	/// </summary>
	public int GetNextCrmPopupID(int idCurrent)
	{
		var popupList = GetCrmPopupDetailList();
		if (popupList == null || popupList.Count <= 0)
		{
			return -1;
		}

		int idFirst = popupList.First().ID;

		var enumerator = popupList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (idCurrent < enumerator.Current.ID)
				return enumerator.Current.ID;
		}

		return idFirst;
	}

	/// <summary>
	/// Keeps a popup while at least one of its goods is not sold out. The whole method returns null
	/// as soon as any row names a goods ID missing from dtGoods.
	/// </summary>
	List<CRMPopupDetail> GetCrmPopupDetailList()
	{
		var list = new List<CRMPopupDetail>();

		var enumerator = dtCRMPopupDetail.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (!Inst.dtGoods.ContainsKey(enumerator.Current.Value.GoodsID0))
			{
				return null;
			}

			var goods_0 = Inst.dtGoods[enumerator.Current.Value.GoodsID0];
			if (enumerator.Current.Value.GoodsID1 > 0)
			{
				if (!Inst.dtGoods.ContainsKey(enumerator.Current.Value.GoodsID1))
				{
					return null;
				}

				var goods_1 = Inst.dtGoods[enumerator.Current.Value.GoodsID1];

				if (!goods_0.IsGoodsSoldOut() || !goods_1.IsGoodsSoldOut())
				{
					list.Add(enumerator.Current.Value);
				}
			}
			else
			{
				if (!goods_0.IsGoodsSoldOut())
				{
					list.Add(enumerator.Current.Value);
				}
			}
		}

		list.Sort((item1, item2) => item1.ID.CompareTo(item2.ID));
		return list;
	}

	/// <summary>
	/// Returns the position of the quest within the list grouped under idSearch, or -1 when either
	/// the group or the quest is absent.
	/// </summary>
	public int GetMainQuestIndex(int idSearch, int idMainQuest)
	{
		if (mainQuestStageIDGroup.TryGetValue(idSearch, out var subMap))
		{
			for (int i = 0; i < subMap.Count; i++)
			{
				if (idMainQuest == subMap[i].idMainQuest)
				{
					return i;
				}
			}
		}

		return ErrorObject(-1, nameof(GetMainQuestIndex));
	}

	public string GetUIText(UITextEnum textEnum, params object[] args)
	{
		// The enum value is the table key, so enum members must line up with dtUIText keys. A
		// missing key gives an empty string, and formatting runs only when arguments are passed.
		int textKey = (int)textEnum;
		if (dtUIText.ContainsKey(textKey))
		{
			if (args != null && args.Length > 0)
			{
				return AL.Util.StringFormat(dtUIText[textKey].Text, args);
			}
			else
			{
				return dtUIText[textKey].Text;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// A key may be "code/arg": the part before '/' is looked up and the part after fills {0}. If
	/// the code is unknown, a key that is wholly numeric such as "1234" shows the generic code text
	/// with that number. A key such as "1234/x" fails int.TryParse and shows the unknown-error
	/// text.
	/// </summary>
	public string GetServerErrorText(string key)
	{
		var splitKeys = key.Split('/');
		if (!dtServerErrorText.ContainsKey(splitKeys[0]))
		{
			if (int.TryParse(key, out int value))
			{
				return GetUIText(UITextEnum.SERVER_ERROR_CODE, key);
			}
			else
			{
				return GetUIText(UITextEnum.SERVER_ERROR_UNKNOWN);
			}
		}

		if (splitKeys.Length > 1)
		{
			return AL.Util.StringFormat(dtServerErrorText[splitKeys[0]].Text, splitKeys[1]);
		}
		else
		{
			return AL.Util.StringFormat(dtServerErrorText[splitKeys[0]].Text);
		}
	}

	public string GetCombatPointString(long combatPoint, bool isAverage = false)
	{
		// N0 adds group separators with no decimals, following the current culture.
		return GetUIText(isAverage ? UITextEnum.COMBAT_POINT_AVERAGE : UITextEnum.COMBAT_POINT, combatPoint.ToString("N0"));
	}

	/// <summary>
	/// Creates the list on the first use of a key, then appends; duplicates are kept.
	/// </summary>
	void AddListValue<TypeName>(Dictionary<int, List<TypeName>> dict, int key, TypeName data)
	{
		if (!dict.ContainsKey(key))
		{
			dict.Add(key, new List<TypeName>());
		}
		dict[key].Add(data);
	}

	/// <summary>
	/// Empties each list but keeps the keys, so later AddListValue calls reuse the existing lists.
	/// </summary>
	void ClearListValue<TypeName1, TypeName2>(Dictionary<TypeName1, List<TypeName2>> dict)
	{
		foreach (var targetDict in dict)
		{
			targetDict.Value?.Clear();
		}
	}

	/// <summary>
	/// Creates the inner dictionary on demand; a repeated subKey overwrites the earlier value.
	/// </summary>
	void AddDictValue<TypeName>(Dictionary<int, Dictionary<int, TypeName>> dict, int key, int subKey, TypeName data)
	{
		if (!dict.ContainsKey(key))
		{
			dict.Add(key, new Dictionary<int, TypeName>());
		}
		dict[key][subKey] = data;
	}

	void ClearDictValue<TypeName1, TypeName2, TypeName3>(Dictionary<TypeName1, Dictionary<TypeName2, TypeName3>> dict)
	{
		foreach (var targetDict in dict)
		{
			targetDict.Value?.Clear();
		}
	}

	/// <summary>
	/// Wraps the comma-separated text in brackets so MiniJSON parses it as an array, then converts
	/// it to List&lt;int&gt; with CastValue.
	/// </summary>
	List<int> GetTargetStringToList(string targets)
	{
		string json = AL.Util.StringFormat("[{0}]", targets);
		object result = MiniJSON.Json.Deserialize(json);
		return AL.Util.CastValue(TypeOfListInt, result) as List<int>;
    }

	/// <summary>
	/// Returns returnValue unchanged; the extra arguments are not used.
	/// </summary>
	ObjectType ErrorObject<ObjectType>(ObjectType returnValue, params object[] objects)
    {
		return returnValue;
    }


	/// <summary>
	/// Rate stats are the two critical-chance child stats and every independent stat.
	/// </summary>
	public static bool isRateStat(STAT_TYPE statType, int id)
	{
		switch (statType)
		{
			case STAT_TYPE.CHILD_STAT:
				{
					CHILD_STAT _id = (CHILD_STAT)id;
					if (_id == CHILD_STAT.PHYSICAL_CRITICAL_CHANCE ||
						_id == CHILD_STAT.MAGICAL_CRITICAL_CHANCE)
					{
						return true;
					}
				}
				break;
			case STAT_TYPE.INDEPENDENT_STAT:
				return true;
		}

		return false;
	}

	/// <summary>
	/// Only the listed cooldown and damaged-amplify stats return true; the amplify group falls
	/// through to false like any other ID.
	/// </summary>
	public static bool isAbsStat(STAT_TYPE statType, int id)
	{
		if (statType == STAT_TYPE.INDEPENDENT_STAT)
		{
			INDEPENDENT_STAT statId = (INDEPENDENT_STAT)id;
			switch (statId)
			{
				case INDEPENDENT_STAT.DAMAGE_AMPLIFY:
				case INDEPENDENT_STAT.PHYSICAL_DAMAGE_AMPLIFY:
				case INDEPENDENT_STAT.MAGICAL_DAMAGE_AMPLIFY:
				case INDEPENDENT_STAT.EVO_DAMAGE:
				case INDEPENDENT_STAT.EVO_HEAL:
					// +값은 노출해서는 안되는 스탯들
					break;

				case INDEPENDENT_STAT.COOLTIME:
				case INDEPENDENT_STAT.DAMAGED_AMPLIFY:
				case INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY:
				case INDEPENDENT_STAT.MAGICAL_DAMAGED_AMPLIFY:
				case INDEPENDENT_STAT.EVO_DAMAGED:
				case INDEPENDENT_STAT.NORMAL_COOLTIME:
				case INDEPENDENT_STAT.AUTO_COOLTIME:
				case INDEPENDENT_STAT.TOUCH_COOLTIME:
					// 절대값으로 노출되는 스탯들
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Only independent stats may show a plus sign, and the four damaged-amplify stats are
	/// excluded.
	/// </summary>
	public static bool isDisplayPlusStat(STAT_TYPE statType, int id)
	{
		if (statType == STAT_TYPE.INDEPENDENT_STAT)
		{
			INDEPENDENT_STAT statId = (INDEPENDENT_STAT)id;
			switch (statId)
			{
				case INDEPENDENT_STAT.DAMAGED_AMPLIFY:
				case INDEPENDENT_STAT.PHYSICAL_DAMAGED_AMPLIFY:
				case INDEPENDENT_STAT.MAGICAL_DAMAGED_AMPLIFY:
				case INDEPENDENT_STAT.EVO_DAMAGED:
					// -값은 노출하지 않는 것들
					return false;

				default:
					return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The text ID is the type's start enum plus the stat id, for example CHILD_STAT_START + 3. An
	/// unknown stat type gives null.
	/// </summary>
	public static string GetStatNameString(STAT_TYPE statType, int id)
	{
		var strId = UITextEnum.NONE;
		switch (statType)
		{
			case STAT_TYPE.PARENT_STAT:
				strId = UITextEnum.PARENT_STAT_START;
				break;

			case STAT_TYPE.CHILD_STAT:
				strId = UITextEnum.CHILD_STAT_START;
				break;

			case STAT_TYPE.INDEPENDENT_STAT:
				strId = UITextEnum.INDEPENDENT_STAT_START;
				break;
		}

		if (strId != UITextEnum.NONE)
		{
			return Inst.GetUIText(strId + id);
		}

		return null;
	}

	public static string GetStatValueString(STAT_TYPE statType, int id, bool withPlusMark, double statValue, out double resultValue)
	{
		var isRate = isRateStat(statType, id);
		var isAbs = isAbsStat(statType, id);
		var isPlus = withPlusMark && Datatable.isDisplayPlusStat(statType, id);
		
		// Casting to long drops the fraction first, so 12.7 becomes 12.
		resultValue = (long)statValue;

		// 음수에 대해 절대값으로만 표기하는 스탯
		if (isAbs)
		{
			resultValue = Math.Abs(resultValue);
		}

		// 쿨타임 감소 스탯
		if (isRate)
		{
			// Rate values are stored in tenths: 125 becomes 12.5 and shows as "12.5%", or "+12.5%"
			// when a plus is allowed. The out value carries the scaled number.
			resultValue = resultValue * 0.1f;
			return AL.Util.StringFormat(isPlus ? "+{0}%" : "{0}%", resultValue.ToString("0.#"));
		}
		else
		{
			return resultValue.ToString("N0");
		}
	}

	/// <summary>
	/// Unlike GetStatValueString, this always takes the absolute value, keeps fractions and never
	/// adds a plus sign.
	/// </summary>
	public static string GetStatValueString2(STAT_TYPE statType, int id, double statValue)
	{
		var isRate = isRateStat(statType, id);

		// 음수에 대해 절대값으로만 표기하는 스탯
		statValue = Math.Abs(statValue);

		// 쿨타임 감소 스탯
		if (isRate)
		{
			statValue = statValue * 0.1f;
			return AL.Util.StringFormat("{0}%", statValue.ToString("0.#"));
		}
		else
		{
			return statValue.ToString("N0");
		}
	}

	/// <summary>
	/// Expects an already scaled value and only adds the percent sign for rate stats.
	/// </summary>
	public static string GetResultStatValueString(STAT_TYPE statType, int id, double resultValue)
	{
		if (isRateStat(statType, id))
		{
			return AL.Util.StringFormat("{0}%", resultValue.ToString("0.#"));
		}
		else
		{
			return resultValue.ToString("N0");
		}
	}

	public static string GetStatString(STAT_TYPE statType, int id, double value, string format)
	{
		double resultValue;
		return GetStatString(statType, id, value, out resultValue, false, format);
	}

	public static string GetStatString(STAT_TYPE statType, int id, double value, bool isResultValue, string format)
	{
		double resultValue;
		return GetStatString(statType, id, value, out resultValue, isResultValue, format);
	}

	/// <summary>
	/// The format receives the stat name as {0} and the value text as {1}. resultValue stays equal
	/// to the input when isResultValue is true. A stat with no name text gives null.
	/// </summary>
	public static string GetStatString(STAT_TYPE statType, int id, double value, out double resultValue, bool isResultValue, string format)
	{
		resultValue = value;

		var statName = GetStatNameString(statType, id);
		if (string.IsNullOrEmpty(statName))
		{
			return null;
		}

		var valueString = isResultValue ? GetResultStatValueString(statType, id, value) : GetStatValueString(statType, id, false, value, out resultValue);
		return AL.Util.StringFormat(format,
			 statName,
			 valueString);
	}

	/// <summary>
	/// RATE turns a fraction into a percent (0.125 gives 12.5); TRATE turns tenths into units (125
	/// gives 12.5); other types stay unchanged. The output shows at most one decimal.
	/// </summary>
	public static string GetDisplayString(STAT_DISPLAY type, double value)
	{
		switch (type)
		{
			case STAT_DISPLAY.RATE:
				value *= 100F;
				break;

			case STAT_DISPLAY.TRATE:
				value *= 0.1;
				break;
		}

		return value.ToString("0.#");
	}

	public float GetCpWeightRate(int role, int idChar, int statType, int stat)
	{
		var list = dtCPWeightRate.Values.ToList();
		/*
			(0) 유닛 ID, Stat Type, Stat 이 셋 다 일치하는 요소가 있으면 최우선 
			(1) 유닛 메인 Role, Stat Type, Stat 이 셋 다 일치하는 요소
		*/

		CPWeightRate rate = null;
		// A row matching the exact character wins; only if none exists is the role-level row used.
		// When neither exists the weight is 0.
		rate = list.Find(item => item.CharID == idChar && item.StatType == statType && item.Stat == stat);
		
		if (rate == null)
		{
			rate = list.Find(item => item.Role == role && item.StatType == statType && item.Stat == stat);
		}

		if (rate != null)
			return rate.WeightRate;

		return 0F;
	}

	/// <summary>
	/// Parses with the current culture's rules and subtracts ServerTimeOffsetHour hours before
	/// converting to Unix time. An empty date gives 0.
	/// </summary>
	public static long GetServerTimeStamp(string date)
	{
		if (String.IsNullOrEmpty(date))
		{
			return 0;
		}
		// 원하는 시간 - 서버 시간 차이만큼 그 뺌
		return Giant.Util.GetUnixTimeFromDateTime(DateTime.Parse(date).AddHours(-Inst.settingData.ServerTimeOffsetHour));
	}

	/// <summary>
	/// An empty start date means always visible. The end bound is exclusive and is compared against
	/// server time.
	/// </summary>
	public static bool IsVisibleByDate(string startDate, string endDate)
	{
		if (String.IsNullOrEmpty(startDate))
		{
			return true;
		}

		var start = GetServerTimeStamp(startDate);
		var end = GetServerTimeStamp(endDate);

		return start <= GiantHandler.Inst.serverTime && GiantHandler.Inst.serverTime < end;
	}

	/// <summary>
	/// A startTime of 0 means no window and returns defaultValue. Otherwise start is inclusive and
	/// end is exclusive.
	/// </summary>
	public static bool IsVisibleByTime(long startTime, long endTime, bool defaultValue = false)
	{
		if (startTime == 0)
		{
			return defaultValue;
		}

		return startTime <= GiantHandler.Inst.serverTime && GiantHandler.Inst.serverTime < endTime;
	}

	public void UpdateSeason(SeasonInfoType type, SeasonInfo info)
	{
		// Season types other than these three are ignored.
		switch (type)
		{
			case SeasonInfoType.Pvp:
				UpdatePvpSeason(info);
				break;

			case SeasonInfoType.Duel:
				UpdateDuelSeason(info);
				break;
			
			case SeasonInfoType.WorldBoss:
				UpdateWorldBossSeason(info);
				break;
		}
	}

	/// <summary>
	/// Uses IsVisibleByTime with its default of false, so a season whose RewardStartTime is 0 never
	/// counts as being in its reward period.
	/// </summary>
	public bool IsRewardSeason(SeasonInfoType type, int idSeason)
	{
		switch (type)
		{
			case SeasonInfoType.Pvp:
				if (dtPvpSeason.TryGetValue(idSeason, out var pvp) && IsVisibleByTime(pvp.RewardStartTime, pvp.RewardEndTime))
				{
					return true;
				}
				break;

			case SeasonInfoType.Duel:
				if (dtDuelSeason.TryGetValue(idSeason, out var duel) && IsVisibleByTime(duel.RewardStartTime, duel.RewardEndTime))
				{
					return true;
				}
				break;

			case SeasonInfoType.WorldBoss:
				if(dtWorldBossSeason.TryGetValue(idSeason, out var worldboss) && IsVisibleByTime(worldboss.RewardStartTime, worldboss.RewardEndTime))
				{
					return true;
				}
				break;

			default:
				break;
		}
		
		return false;
	}
}
