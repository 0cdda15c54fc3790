/*
 * Shows one raid-defense record: attacker nickname and level, building, reward, remaining HP,
 * elapsed time and defense result. It also shows a revenge button that passes the record's raid
 * uid to onClickRevengeAction unless revenge was already taken.
 */
using System;
using UnityEngine;

// 베이스 전투 기록 아이템 : 약탈하러 온 상대, 방어 결과, 복수
public class BattleLogListItem : STScrollRectItem
{
	[SerializeField]
	private STText m_NicknameText = null;
	[SerializeField]
	private STText m_LevelText = null;
	[SerializeField]
	private STText m_PlantNameText = null;
	[SerializeField]
	private STText m_RewardText = null;
	[SerializeField]
	private STText m_HpPercentText = null;
	[SerializeField]
	private STText m_TimeText = null;
	[SerializeField]
	private GameObject m_DefenseSuccessObj = null;
	[SerializeField]
	private GameObject m_DefenseFailObj = null;
	[SerializeField]
	private STText m_RevengeText = null;
	[SerializeField]
	private STGrayScaleGroup m_RevengeGrayScaleGroup = null;

	// 복수 버튼을 누르면 기지 전투 uid 를 넘긴다
	public Action<long> onClickRevengeAction = null;

	private GiantPlantLogData m_LogData = null;

	public BattleLogListItem SetData(GiantPlantLogData logData)
	{
		m_LogData = logData;

		m_NicknameText.text = logData.GetEnemyNickname();
		Giant.Util.SetCommonLevel(m_LevelText, logData.enemyLevel);
		m_PlantNameText.text = Datatable.Inst.GetBuildingName(logData.idPlant);
		// "N0" adds group separators with no decimals, so 12345 shows as 12,345.
		m_RewardText.text = logData.reward.ToString("N0");
		// hpPercent is a fraction; 0.456 becomes 46%.
		m_HpPercentText.text = AL.Util.StringFormat("{0}%", Mathf.RoundToInt(logData.hpPercent * 100f));
		m_TimeText.text = Giant.Util.GetBeforeTimeString(logData.raidStartTime);

		m_DefenseSuccessObj.SetActive(logData.isSuccessDefense);
		m_DefenseFailObj.SetActive(!logData.isSuccessDefense);

		// 복수에 성공했으면 성공, 아니면 복수 버튼 글자
		m_RevengeText.text = Datatable.Inst.GetUIText(logData.isRevenge && logData.isSuccessRevenge ? UITextEnum.BASE_BATTLE_LOG_REVENGE_SUCCESS : UITextEnum.BASE_BATTLE_LOG_REVENGE_NORMAL);
		// Grays the revenge button once revenge has been attempted, whether or not it succeeded.
		m_RevengeGrayScaleGroup.SetActive(logData.isRevenge);

		return this;
	}

	public void OnClickRevengeButton()
	{
		// An already-revenged record shows a message instead of calling the callback.
		if (m_LogData.isRevenge)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.BASE_BATTLE_LOG_ALREADY_REVENGE_MESSAGE);
			return;
		}

		if (onClickRevengeAction != null)
		{
			onClickRevengeAction(m_LogData.uidBaseRaid);
		}
	}
}
