/// <summary>
/// Shows a world boss card. For STAGE_WORLDBOSS cards, SetData runs the base setup and then turns
/// the clear marker and gray-scale group on or off from the card's clear flag. For category 21, a
/// click is blocked, with a one-button error popup, when the card has no world boss data or the
/// world boss season is not running. In every other case the base class decides whether the click
/// is blocked.
/// </summary>
public class ExplorationWorldBossCardItem : ExplorationCardItem
{
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_ClearObject;

    [UnityEngine.SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;

    /// <summary>
    /// 카드 정보 설정.
    /// </summary>
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;

        if (category == EP_CATEGORY.STAGE_WORLDBOSS)
        {
            SetWorldBossData();
        }
    }

    protected override bool IsBlockClickItem()
    {
        if (IsBlockCheckWorldBossBattle() == true)
        {
            return true;
        }

        return base.IsBlockClickItem();
    }

    /// <summary> 월드 보스 카드 데이터 셋팅 </summary>
    private void SetWorldBossData()
    {
        m_ClearObject.SetActive(epData.clear);
        m_GrayScaleGroup.SetActive(m_epData.clear);
    }

    private bool IsBlockCheckWorldBossBattle()
    {
        // 월드 보스가 아닌경우 체크 할 필요 없음.
        if (m_epData.category != 21)
        {
            return false;
        }

        bool isBlock = m_epData.worldBossData == null || AccountDataStore.instance.worldBossSeasonInfo.IsOnSeason() == false;

        if (isBlock == true)
        {
            SystemPopupManager.Inst.ShowOneButtonPopup(Datatable.Inst.GetServerErrorText("36003"));
        }

        return isBlock;
    }
}
