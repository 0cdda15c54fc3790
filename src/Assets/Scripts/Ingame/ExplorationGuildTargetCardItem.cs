/*
 * Guild target card that shows the guild name and level, a beta-season marker, and a clear object
 * with a gray group. Taps on guild targets are blocked with a popup when the player has no guild
 * membership or the season index is below zero. These checks run before the base clear rule.
 */
using UnityEngine;
using STExtensions;
using Giant;
using UnityEngine.UI;

public class ExplorationGuildTargetCardItem : ExplorationCardItem
{
    #region Serialize
    [SerializeField]
    STText m_GuildNameText;

    [SerializeField]
    STText m_GuildLevelText;

    [SerializeField]
    GameObject m_ClearObject;

    [SerializeField]
    GameObject m_BetaSeasonObject;

    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;
    #endregion

    #region Property
    #endregion

    #region Unity Method
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;
        switch (category)
        {
            case EP_CATEGORY.GUILD_TARGET:
            {
                SetGuildTargetData();
                break;
            }
        }
    }
    #endregion

    #region Private Method
    /// <summary>
    /// The guild check runs first, so its popup can appear even on cleared cards; after that, the
    /// base rule blocks cleared cards silently.
    /// </summary>
    protected override bool IsBlockClickItem()
    {
        if(IsBlockCheckGuildTarget() == true)
        {
            return true;
        }

        return base.IsBlockClickItem();
    }

    private void SetGuildTargetData()
    {
        m_BetaSeasonObject.SetActive(Datatable.Inst.isGBBetaSeason);
        m_ClearObject.SetActive(epData.clear);

        m_GrayScaleGroup.SetActive(m_epData.clear);

        m_GuildNameText.text = epData.name;
        m_GuildLevelText.text = epData.level.ToString();
    }

    private bool IsBlockCheckGuildTarget() 
    {
        if (m_epData.category != (int)EP_CATEGORY.GUILD_TARGET)
        {
            return false;
        }

        if (AccountDataStore.instance.IsOnGuildMembership() == false)
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(UITextEnum.GUILD_NON_SIGNUP_MESSAGE, UITextEnum.COMMON_OK);
            return true;
        }

        // A season index below zero counts as no running season. The popup text comes from the
        // server error table.
        if (Datatable.Inst.GetCurrentGBSeason() < 0)
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetServerErrorText("33050"));
            return true;
        }

        return false;
    }
    #endregion
}
