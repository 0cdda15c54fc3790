/*
 * Server event handlers, each taking the event's param dictionary and applying it. Server time is
 * rebased, and account fields are merged into AccountDataStore. Rewards are appended to the
 * store's reward lists. Buff events are changed and then announced through the store's update
 * delegate. Enchant and deck results are forwarded to the matching GiantHandler delegates, and
 * that step is skipped when nothing has subscribed.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// 서버 응답/푸시 : evt<Cmd>(IDictionary)
public partial class GiantHandler
{
	public void evtTime(IDictionary dic)
	{
		// serverTime adds the stopwatch's elapsed ms to this value, so the watch restarts at the
		// same moment; e.g. time 1,000,000 and 300 ms later serverTime reads 1,000,300.
		m_ServerTime = Convert.ToInt64(dic["time"]);
		m_ServerTimeWatch.Restart();
	}

	// 계정 데이터 갱신 : key = AccountDataStore의 필드 이름
	public void evtUpdate(IDictionary dic)
	{
		// Passes isClear false, while the full load in evtLogin passes true.
		UpdateAccount(dic, false);
	}

	#region Reward
	public void evtReward(IDictionary dic)
	{
		// Each entry of list is converted to GiantRewardData and appended; Request empties these
		// rewards when a new request starts.
		foreach (var item in (IList)dic["list"])
			AccountDataStore.instance.AddReward((GiantRewardData)AL.Util.CastValue(typeof(GiantRewardData), item));
	}

	public void evtMaxOverReward(IDictionary dic)
	{
		foreach (var item in (IList)dic["list"])
			AccountDataStore.instance.AddMaxOverReward((GiantRewardData)AL.Util.CastValue(typeof(GiantRewardData), item));
	}

	public void evtLimitOverReward(IDictionary dic)
	{
		foreach (var item in (IList)dic["list"])
			AccountDataStore.instance.AddLimitOverReward((GiantRewardData)AL.Util.CastValue(typeof(GiantRewardData), item));
	}
	#endregion

	#region BuffEvent (핫타임)
	public void evtGenerateBuffEvent(IDictionary dic)
	{
		// Every buff-event handler changes the store first and then fires the update delegate, so
		// listeners see the new state.
		AccountDataStore.instance.GenerateBuffEvent(dic);
		AccountDataStore.instance.ExecuteUpdateBuffEventDelegate();
	}

	public void evtModifyBuffEvent(IDictionary dic)
	{
		AccountDataStore.instance.MotifyBuffEvent(dic);
		AccountDataStore.instance.ExecuteUpdateBuffEventDelegate();
	}

	public void evtRemoveBuffEvent(IDictionary dic)
	{
		AccountDataStore.instance.RemoveBuffEvent(dic["_id"]);
		AccountDataStore.instance.ExecuteUpdateBuffEventDelegate();
	}

	public void evtRestartBuffEvent(IDictionary dic)
	{
		AccountDataStore.instance.RestartBuffEvent(dic["_id"]);
		AccountDataStore.instance.ExecuteUpdateBuffEventDelegate();
	}

	public void evtStopBuffEvent(IDictionary dic)
	{
		AccountDataStore.instance.StopBuffEvent(dic["_id"]);
		AccountDataStore.instance.ExecuteUpdateBuffEventDelegate();
	}
	#endregion

	// 거점전 복수전 정보 : 해당 약탈 로그의 ep에 넣는다
	public void evtRevengeRaid(IDictionary dic)
	{
		GiantPlantLogData log;
		// A raid id not found in plantLogs means the event is ignored.
		if (!AccountDataStore.instance.plantLogs.TryGetValue(Convert.ToInt64(dic["uidBaseRaid"]), out log))
			return;

		// The dictionary is merged into the log's existing baseRaid with isClear true, and the
		// result replaces it.
		log.epData.baseRaid = (GiantEPBaseRaidData)AL.Util.UpdateValue(typeof(GiantEPBaseRaidData), log.epData.baseRaid, dic, true);
	}

	// doPvpHeroDeckInfo / doArenaDeckInfo / doDuelDeckInfo
	public void evtDeckInfo(IDictionary dic)
	{
		var deckInfo = (DeckInfo)AL.Util.CastValue(typeof(DeckInfo), dic);
		if (deckInfoDelegate != null)
			deckInfoDelegate(deckInfo);
	}

	public void evtExtraBossResetTime(IDictionary dic)
	{
		AccountDataStore.instance.extraBossResetSvrTime = Convert.ToInt64(dic["time"]);
		if (extraBossResetTimeDelegate != null)
			extraBossResetTimeDelegate();
	}

	public void evtCoreEnchantResult(IDictionary dic)
	{
		var results = (List<GiantCoreEnchantResult>)AL.Util.CastValue(typeof(List<GiantCoreEnchantResult>), dic["list"]);
		if (onCoreEnchantEndDelegate != null)
			onCoreEnchantEndDelegate(results);
	}

	public void evtInscriptionEnchantResult(IDictionary dic)
	{
		bool isSuccess = Convert.ToBoolean(dic["success"]);
		if (onInscriptionEnchantEndDelegate != null)
			onInscriptionEnchantEndDelegate(isSuccess);
	}
}
