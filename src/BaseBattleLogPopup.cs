/*
 * Lists the account's plant logs in a reusable scroll, largest key first. A revenge click then
 * opens the game form edit panel with that log's data. If the revenge raid info is not yet
 * updated, it is requested from the server first and the panel opens on success.
 */
using System.Linq;
using UnityEngine;

public class BaseBattleLogPopup : PopupUI
{
	[SerializeField]
	private BattleLogListItem	m_ListItemPrefab;		// 전투기록 아이템 프리팹
	[SerializeField]
	private STScrollRect		m_ScrollRect;			// 스크롤

	public override void Show(params object[] values)
	{
		base.Show(values);

		UpdateControls();

		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		m_ScrollRect.Clear();

		CompleteHideAnimation();
	}

	public void OnClickClose()
	{
		Hide();
	}

	private void UpdateControls()
	{
		var logList = AccountDataStore.instance.plantLogs.Keys.ToList();
		logList.Sort();

		// Keys are sorted ascending and walked from the last index, so items are added in
		// descending key order; an empty log map adds nothing.
		for (int i = logList.Count - 1; i >= 0; --i)
		{
			m_ScrollRect.GetReuseItem<BattleLogListItem>(m_ListItemPrefab, InitBattleLogListItem).SetData(AccountDataStore.instance.plantLogs[logList[i]]);
		}
	}

	private void InitBattleLogListItem(BattleLogListItem item)
	{
		item.onClickRevengeAction = OnClickRevengeButton;
	}

	private void MoveGameFormEditPanel(long uidBaseRaid)
	{
		// A missing or null log leaves the popup open and does nothing.
		if (!AccountDataStore.instance.plantLogs.TryGetValue(uidBaseRaid, out GiantPlantLogData log) || log == null)
			return;

		Hide();
		PanelManager.inst.PushPanel(PanelType.GameFormEdit, false, log.epData, Vector3.zero);
	}

	private void OnClickRevengeButton(long uidBaseRaid)
	{
		if (AccountDataStore.instance.IsUpdateRevengeRaidInfo(uidBaseRaid))
		{
			MoveGameFormEditPanel(uidBaseRaid);
		}
		else
		{
			GiantHandler.Inst.doRequestRevengeRaid(uidBaseRaid).SetSuccessAction(() =>
			{
				MoveGameFormEditPanel(uidBaseRaid);
			});
		}
	}
}
