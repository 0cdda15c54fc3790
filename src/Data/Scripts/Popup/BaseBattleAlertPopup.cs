/*
 * Shows an alert after the base was raided: up to two looting log rows, a count of any further
 * raiders, and the resources that were lost. Show fills the controls from AccountDataStore, fires
 * the base-attacked tutorial trigger, and then finishes its animation. Hide clears the store's
 * looting log data, so the next alert is built only from logs added after that point.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseBattleAlertPopup : PopupUI
{
	[SerializeField]
	private Text[] m_TextEnemyLv;
	[SerializeField]
	private Text[] m_TextEnemyName;
	[SerializeField]
	private Text[] m_TextTime;

	[SerializeField]
	private GameObject[] m_LogListObject;
	[SerializeField]
	private UICostLinker[] m_CostLinker;
	[SerializeField]
	private Text	m_TextExtraUserCount;

	[SerializeField]
	private float	m_RewardPadding;

	public override void Show(params object[] values)
	{
		base.Show(values);

		InitControls();

		UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.BASE_BE_ATTACKED);

		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		AccountDataStore.instance.ClearLootingLogData();

		CompleteHideAnimation();
	}

	public void OnClickBtn_OK()
	{
		Hide();
	}

	void InitControls()
	{
		// Log keys are 1-based. Row i reads lootingLogs[i + 1], so keys 1 and 2 fill the two rows,
		// and a missing key hides its row.
		for (int i = 0; i < 2; ++i)
		{
			if (AccountDataStore.instance.lootingLogs.ContainsKey(i + 1))
			{
				m_LogListObject[i].SetActive(true);

				GiantPlantLogData data = AccountDataStore.instance.lootingLogs[i + 1];

				m_TextEnemyLv[i].text = data.enemyLevel.ToString();
				m_TextEnemyName[i].text = data.GetEnemyNickname();
				m_TextTime[i].text = Giant.Util.GetBeforeTimeString(data.raidStartTime);
			}
			else
			{
				m_LogListObject[i].SetActive(false);
			}
		}
		m_TextExtraUserCount.text = "";
		// Only the first two logs get rows. For example, 5 logs give an extra count of 3, which is
		// passed into the UI text format.
		if (AccountDataStore.instance.lootingLogs.Count > 2)
		{
			int extraUserCount = AccountDataStore.instance.lootingLogs.Count - 2;
			m_TextExtraUserCount.text = Datatable.Inst.GetUIText(UITextEnum.BASE_BATTLE_LOG_EXTRA_USER_COUNT, extraUserCount);
		}
		for (int i = 0; i < m_CostLinker.Length; i++)
		{
			m_CostLinker[i].gameObject.SetActive(false);
		}
		
		// Lost rewards are laid out leftward. Each shown linker is shifted by the running posX,
		// which then drops by that linker's width plus the padding. With padding 10 and a first
		// width of 40, the first shifts by -10 and the next by -60.
		float posX = -m_RewardPadding;
		PlantLostRewardData[] rewards;
		AccountDataStore.instance.GetLootingReward(out rewards);
		for (int i = 0; i < 3; ++i)
		{
			if (rewards[i].lost)
			{
				m_CostLinker[i].gameObject.SetActive(true);
				// Reward slot i is shown as RESOURCE value i + 1. Only slots whose lost flag is
				// set take up space in the layout.
				m_CostLinker[i].SetCostTypeAndValue((RESOURCE)(1 + i), rewards[i].count);
                m_CostLinker[i].transform.localPosition = new Vector3(m_CostLinker[i].transform.localPosition.x + posX, 0);
				posX -= m_CostLinker[i].GetWidth() + m_RewardPadding;
			}
		}
	}
}
