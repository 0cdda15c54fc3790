/*
 * Shows one exploration area. The ID passed to Show drives the area name, the main quest clear
 * count, the monster list, the stage star table and the reward item list. Hide releases the
 * monster list generator before finishing.
 */
using UnityEngine;

public class ExplorationAreaMonsterInfoPanel : Panel
{
	[SerializeField]
	private STPrefabGenerator m_AreaMonsterListPrefabGenerator;

	[SerializeField]
	private STPrefabGenerator m_AreaStageStarTablePrefabGenerator;

	[SerializeField]
	private STText m_AreaNameText;

	[SerializeField]
	private STText m_TargetClearCount;

	[SerializeField]
	private STScrollRect m_RewardItemScrollRect;

	[SerializeField]
	private GameObject m_RewardItemEmptyGameObject;

	[SerializeField]
	private RewardItemSlotItem m_RewardItemSlotItemPrefab;

	private AreaMonsterList m_AreaMonsterList;

	private AreaStageStarTable m_AreaStageStarTableItem;

	protected override void Show(params object[] values)
	{
		// Only the first argument is read, as the area ID; with no arguments the panel is not set
		// up.
		if (values.Length != 0)
		{
			ShowPanel((int)values[0]);
		}
	}

	protected override void Hide(params object[] values)
	{
		HidePanel();
	}

	private void ShowPanel(int idSearch)
	{
		m_AreaMonsterList = m_AreaMonsterListPrefabGenerator.Get<AreaMonsterList>();
		m_AreaStageStarTableItem = m_AreaStageStarTablePrefabGenerator.Get<AreaStageStarTable>();
		UpdateData(idSearch);
		CompleteShowAnimation();
	}

	private void HidePanel()
	{
		m_AreaMonsterList = null;
		m_AreaMonsterListPrefabGenerator.Release();
		CompleteHideAnimation();
	}

	private void UpdateData(int idSearch)
	{
		m_AreaNameText.text = Datatable.Inst.GetAreaName(idSearch);
		int num = AccountDataStore.instance.GetClearMainQuestCount(idSearch);
		int num2 = AccountDataStore.instance.GetMaxMainQuestCount(idSearch);
		// Renders as the label followed by cleared / maximum, for example "label 3 / 10".
		m_TargetClearCount.text = AL.Util.StringFormat("{0} {1} / {2}", Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_TARGET_CLEAR), num, num2);
		m_AreaMonsterList.SetData(idSearch);
		m_AreaStageStarTableItem.SetData(idSearch);
		SetRewardItemList(idSearch);
	}

	private void SetRewardItemList(int idSearch)
	{
		// The list is cleared first so rows from an earlier area do not remain. The empty marker
		// turns on only when the area has a reward entry containing no items.
		m_RewardItemScrollRect.Clear();
		if (Datatable.Inst.dtStageRewardItemGroup.ContainsKey(idSearch))
		{
			System.Collections.Generic.List<int> list = Datatable.Inst.dtStageRewardItemGroup[idSearch];
			m_RewardItemEmptyGameObject.SetActive(list.Count <= 0);
			for (int i = 0; i < list.Count; i++)
			{
				m_RewardItemScrollRect.GetReuseItem<RewardItemSlotItem>(m_RewardItemSlotItemPrefab).SetItem(list[i]);
			}
		}
	}
}
