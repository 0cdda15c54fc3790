/*
 * Shows the current and next level of one guild research skill and sends its upgrade request. Show
 * unpacks the level, the max-level flag, the skill row and the cost row into InitData, which fills
 * the before and after panels and arms the cost button. On success the completion effect plays and
 * the SetOnCompleteUpgrade callback runs; on a guild-refresh error the guild data is fetched again
 * and the same callback runs.
 */
using System;
using UnityEngine;

public class GuildLaboratoryUpgradePopup : PopupUI
{
	[SerializeField]
	private GuildLaboratoryCostButtonItem m_GuildLaboratoryCostButtonItem;

	[SerializeField]
	private GameObject m_MaxLevelButtonObject;

	[SerializeField]
	private GameObject m_BeforeLockObject;

	[SerializeField]
	private GameObject m_BeforeUnlockObject;

	[SerializeField]
	private STText m_BeforeLevelText;

	[SerializeField]
	private STText m_BeforeStatText;

	[SerializeField]
	private GameObject m_AfterLockObject;

	[SerializeField]
	private GameObject m_AfterUnlockObject;

	[SerializeField]
	private STText m_AfterLevelText;

	[SerializeField]
	private STText m_AfterStatText;

	[SerializeField]
	private STText m_DescText;

	[SerializeField]
	private STText m_GuildHallLevelConditionText;

	[SerializeField]
	private STEffectGenerator m_CompleteEffectItem;

	private Action m_OnCompleteUpgrade;

	private int m_IDGBResearchSkill;

	public override void Show(params object[] values)
	{
		base.Show(values);
		// values must hold, in order, an int level, a bool max flag, a GBResearchSkill and a
		// GBResearchCost; the casts throw on anything else.
		InitData((int)values[0], (bool)values[1], (Datatable.GBResearchSkill)values[2], (Datatable.GBResearchCost)values[3]);
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	public GuildLaboratoryUpgradePopup SetOnCompleteUpgrade(Action onCompleteUpgrade)
	{
		m_OnCompleteUpgrade = onCompleteUpgrade;
		return this;
	}

	public void InitData(int level, bool isMaxLevel, Datatable.GBResearchSkill gbResearchSkill, Datatable.GBResearchCost gbResearchCost)
	{
		m_IDGBResearchSkill = gbResearchSkill.ID;
		// Level 0 means the skill is not yet learned, so the before side shows its locked state.
		bool flag = level != 0;
		m_BeforeLockObject.SetActive(!flag);
		m_BeforeUnlockObject.SetActive(flag);
		if (flag)
		{
			m_BeforeLevelText.text = Datatable.Inst.GetUIText(UITextEnum.LABORATORY_CURRENT_LEVEL, level);
			m_BeforeStatText.text = gbResearchSkill.StatValueString(level, useColor: false);
		}
		m_AfterLockObject.SetActive(isMaxLevel);
		m_AfterUnlockObject.SetActive(!isMaxLevel);
		if (!isMaxLevel)
		{
			int num = level + 1;
			m_AfterLevelText.text = Datatable.Inst.GetUIText(UITextEnum.LABORATORY_NEXT_LEVEL, num);
			m_AfterStatText.text = gbResearchSkill.StatValueString(num, useColor: false);
		}
		// At max level the cost button is replaced by the max-level button, whose click only shows
		// a message.
		m_MaxLevelButtonObject.SetActive(isMaxLevel);
		m_GuildLaboratoryCostButtonItem.gameObject.SetActive(!isMaxLevel);
		// An unlearned skill describes level 1, with the second argument marking that case.
		m_DescText.text = gbResearchSkill.DescByLevel((level == 0) ? 1 : level, level == 0);
		// The hall-level warning appears only when a next level exists and the guild level is
		// below the cost's EnableGuildLevel.
		m_GuildHallLevelConditionText.text = ((!isMaxLevel && AccountDataStore.instance.guildData.level < gbResearchCost.EnableGuildLevel) ? Datatable.Inst.GetUIText(UITextEnum.GUILD_UNLOCK_HALL_LEVEL_1, gbResearchCost.EnableGuildLevel) : string.Empty);
		if (!isMaxLevel)
		{
			m_GuildLaboratoryCostButtonItem.SetData(gbResearchCost, true).SetOnClick(OnClickUpgrade);
		}
	}

	private void OnClickUpgrade()
	{
		GiantHandler.Inst.doUpgradeGBResearchSkill(m_IDGBResearchSkill).SetSuccessAction(delegate
		{
			// The completion effect is set to hide itself when done, then shown.
			m_CompleteEffectItem.SetOnCompleteAction(delegate
			{
				m_CompleteEffectItem.gameObject.SetActive(value: false);
			});
			m_CompleteEffectItem.gameObject.SetActive(value: true);
			if (m_OnCompleteUpgrade != null)
			{
				m_OnCompleteUpgrade();
			}
		}).SetFailureAction(OnRequestFailure);
	}

	public void OnClickMaxLevel()
	{
		GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_LEVELUP_MAXLEVEL);
	}

	public void OnClickClose()
	{
		Hide();
	}

	private void OnRequestFailure(object error)
	{
		// Failures go through GiantHandler.DefaultRequestFailure with a follow-up that, for a
		// guild refresh error, reloads the guild data and then runs the completion callback so the
		// caller can redraw.
		GiantHandler.DefaultRequestFailure(error, delegate
		{
			if (Giant.Util.IsGuildRefreshError(error))
			{
				GiantHandler.Inst.doGetGuildData().SetSuccessAction(delegate
				{
					if (m_OnCompleteUpgrade != null)
					{
						m_OnCompleteUpgrade();
					}
				});
			}
		});
	}
}
