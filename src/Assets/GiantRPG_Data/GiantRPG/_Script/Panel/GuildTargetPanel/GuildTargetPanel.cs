/*
 * Shows an enemy guild described by the GiantEPData passed to Show, lets the player share it as a
 * guild battle target, and offers a jump to the guild base scene. ShowPanel copies the guild's
 * name and level into the shared targetGuildBattleData. It also resets the share button's
 * grey-scale and the notice each time the panel opens.
 */
using AL;
using Giant;
using UnityEngine;
using UnityEngine.UI;

public class GuildTargetPanel : Panel
{
	[SerializeField]
	private STText m_GuildNameText;

	[SerializeField]
	private STText m_GuildLevelText;

	[SerializeField]
	private STPrefabGenerator m_GuildEnemyInfoSubPageGenerator;

	[SerializeField]
	private STGrayScaleGroup m_ShareBtnGrayScaleGroup;

	[SerializeField]
	private GameObject m_NotiObject;

	/// <summary>
	/// Created once by MakeSubPage and reused on later shows.
	/// </summary>
	private GuildEnemyInfoSubPage m_GuildEnemyInfoSubPage;

	private GiantEPData m_EpData;

	protected override void Show(params object[] values)
	{
		ShowPanel(values);
	}

	protected override void Hide(params object[] values)
	{
		HidePanel();
	}

	private void ShowPanel(params object[] args)
	{
		MakeSubPage();
		// The first argument must be a GiantEPData; any further arguments are ignored.
		m_EpData = (GiantEPData)args[0];
		GuildBattleData targetGuildBattleData = AccountDataStore.instance.targetGuildBattleData;
		targetGuildBattleData.name = m_EpData.name;
		targetGuildBattleData.level = m_EpData.level;
		m_GuildNameText.text = m_EpData.name;
		m_GuildLevelText.text = m_EpData.level.ToString();
		m_GuildEnemyInfoSubPage.SetData(m_EpData.gid, false);
		// Grey-scale and notice are reset to off for each target shown and turned on only by a
		// successful share.
		m_ShareBtnGrayScaleGroup.SetActive(value: false);
		m_NotiObject.SetActive(value: false);
		CompleteShowAnimation();
	}

	private void HidePanel()
	{
		CompleteHideAnimation();
	}

	public void OnClickShareBtn()
	{
		// A cleared target cannot be shared. Otherwise, having no current season or choosing the
		// player's own guild shows a popup instead of sending the request.
		if (!m_EpData.clear)
		{
			if (Datatable.Inst.GetCurrentGBSeason() < 0)
			{
				SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetServerErrorText("33050"));
			}
			else if (AccountDataStore.instance.IsOurGuild(m_EpData.gid))
			{
				SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.GUILD_ENEMY_SHARE_OUR_GUILD_MSG, UITextEnum.COMMON_OK);
			}
			else
			{
				GiantHandler.Inst.doShareTargetGuild(m_EpData.gid, m_EpData.idSearch, m_EpData.epNum).SetSuccessAction(delegate
				{
					GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.GUILD_ENEMY_SHARED_TARGET_GUILD);
					m_ShareBtnGrayScaleGroup.SetActive(value: true);
					m_NotiObject.SetActive(value: true);
				});
			}
		}
	}

	public void OnClickShortcutBtn()
	{
		AccountDataStore.instance.isGuildBattleJoin = true;
		BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.GuildBase);
	}

	private void MakeSubPage()
	{
		// Asks the generator only when no subpage exists yet.
		if (!(m_GuildEnemyInfoSubPage != null))
		{
			m_GuildEnemyInfoSubPage = m_GuildEnemyInfoSubPageGenerator.Get<GuildEnemyInfoSubPage>();
		}
	}
}
