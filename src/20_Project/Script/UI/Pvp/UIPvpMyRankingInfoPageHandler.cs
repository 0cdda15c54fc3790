/*
 * Fills the player's PvP summary from AccountDataStore and Datatable. It shows the current point,
 * grade and grade name colour, points needed for the next grade, current rank, best grade, best
 * rank with its crown, and best point. It also shows either the matches still needed for the
 * weekly reward or the saved PvP deck. Awake must have created the hero slots before SetData runs.
 * Both SetRank and SetData refresh the rank change indicator through UpdateRankUpDown.
 */
using System.Collections.Generic;
using UnityEngine;
using Giant;

public class UIPvpMyRankingInfoPageHandler : MonoBehaviour
{
    /// <summary>
    /// A rank at or below this value counts as absent, and the change indicator is hidden.
    /// </summary>
    private const int INVALID_DATA = 0;

    [SerializeField] private GameObject m_HeroListPrefab;
    [SerializeField] private Transform m_HeroListParent;

    [SerializeField] private GameObject m_EmptyObjectTop;
    [SerializeField] private GameObject m_ActiveObjectTop;
    [SerializeField] private GameObject m_UpDownParent;
    [SerializeField] private GameObject m_Point4NextGrade;
    [SerializeField] private STImage m_IconUpDown;
    [SerializeField] private SpriteSet m_IconSignSpriteSet;
    [SerializeField] private SpriteSet m_CrownIconSpriteSet;
    [SerializeField] private STText m_TextResetAlert;
    [SerializeField] private STText m_TextRank;
    [SerializeField] private STText m_TextPoint;
    [SerializeField] private STText m_TextBestRank;
    [SerializeField] private STText m_TextBestPoint;
    [SerializeField] private STText m_TextPoint4NextGrade;
    [SerializeField] private STText m_TextUpDown;
    [SerializeField] private STText m_TextAttackCount;
    [SerializeField] private STText m_TextRankGrade;
    [SerializeField] private PvpGradeItem m_PvpGradeItem;
    [SerializeField] private PvpGradeItem m_PvpBestGradeItem;
    [SerializeField] private STImage m_PvpBestRankCrown;
    [SerializeField] private GameObject m_GameFormEditCharListItemPrefab;
    [SerializeField] private Transform m_GameFormEditCharListItemParentTransform;
    /// <summary>
    /// One slot per MaxEliteHeroNum, created once in Awake and reused by every SetData.
    /// </summary>
    private List<GameFormEditCharListItem> m_ListHeroItem;

    void Awake()
    {
        m_ListHeroItem = new List<GameFormEditCharListItem>();
        for (int i = 0; i < Datatable.Inst.settingData.MaxEliteHeroNum; ++i)
        {
            var newItem = Util.MakeItem<GameFormEditCharListItem>(m_GameFormEditCharListItemPrefab, m_GameFormEditCharListItemParentTransform);
            m_ListHeroItem.Add(newItem);
        }
    }

    public void SetData()
    {
        var point = AccountDataStore.instance.pvpSeasonInfo.point;
        int pvpGrade = Datatable.Inst.GetPvpGradeByPoint(point);
        var ranking = AccountDataStore.instance.user.pvpHeroRanking;

        m_TextUpDown.text = string.Empty;

        m_TextPoint.text = point.ToString();
        m_PvpGradeItem.SetData(pvpGrade);

        if (Datatable.Inst.dtPvpGrade.ContainsKey(pvpGrade))
        {
            var gradeData = Datatable.Inst.dtPvpGrade[pvpGrade];

            m_TextRankGrade.text = gradeData.Name;
            // The grade colour is found by offsetting Pvp_Bronze by the grade's Class.
            m_TextRankGrade.color = GlobalDataStore.Inst.GetGameColor((ColorType)(ColorType.Pvp_Bronze + gradeData.Class));
        }

        // Grade IDs are treated as consecutive, so any grade below Count has a next grade at
        // pvpGrade + 1. For example, if the next grade needs 1200 and the player has 1050, "+150"
        // is shown.
        if (pvpGrade < Datatable.Inst.dtPvpGrade.Count)
        {
            int id = pvpGrade + 1;
            var nextGradeData = Datatable.Inst.dtPvpGrade[id];

            var point4Next = nextGradeData.AccumPoint - point;
            m_TextPoint4NextGrade.text = AL.Util.StringFormat("+{0}", point4Next.ToString());
            m_Point4NextGrade.SetActive(true);
        }
        else
        {
            m_TextPoint4NextGrade.text = string.Empty;
            m_Point4NextGrade.SetActive(false);
        }
        SetRank(ranking);

        var resetPoint = Datatable.Inst.settingData.PvpResetPoint;
        m_TextResetAlert.text = Datatable.Inst.GetUIText(UITextEnum.PVP_RESET_ALERT, resetPoint, resetPoint);
        m_PvpBestGradeItem.SetData(AccountDataStore.instance.user.pvpHeroMaxGrade);
        // The best-rank crown sprite comes from the weekly reward row for the best rank.
        m_PvpBestRankCrown.sprite = m_CrownIconSpriteSet.GetSprite((SpriteType)Util.GetPvpWeeklyRewardByRank(AccountDataStore.instance.user.pvpHeroMaxRanking).MedalImage);
        m_TextBestRank.color = GlobalDataStore.Inst.GetGameColor(Util.GetRankColor(AccountDataStore.instance.user.pvpHeroMaxRanking));
        // A best rank of 0 or below, or a best point of 0, is shown as "-".
        if (AccountDataStore.instance.user.pvpHeroMaxRanking > 0)
            m_TextBestRank.text = AccountDataStore.instance.user.pvpHeroMaxRanking.ToString();
        else
            m_TextBestRank.text = "-";

        if (AccountDataStore.instance.user.pvpHeroMaxPoint == 0)
            m_TextBestPoint.text = "-";
        else
            m_TextBestPoint.text = AccountDataStore.instance.user.pvpHeroMaxPoint.ToString();


        bool isShowDeck = false;

        // For example, 10 required matches with 7 played leaves 3, shown highlighted. Once diff
        // reaches 0 or less, the saved deck is shown instead.
        var diff = Datatable.Inst.settingData.PvpWeeklyRewardMatchCount - AccountDataStore.instance.pvpSeasonInfo.matchCount;
        // 아직 보상을 받지 않음
        if (diff > 0)
        {
            var countText = AL.Util.StringFormat("<color=#{0}>{1}</color>",
                GlobalDataStore.Inst.GetGameColorString(ColorType.Highlight),
                diff.ToString());
            m_TextAttackCount.text = Datatable.Inst.GetUIText(UITextEnum.PVP_RANK_GOAL_COUNT, countText);
        }
        else
        {
            var pvpFormData = DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Pvp);
            isShowDeck = true;

            m_TextAttackCount.text = string.Empty;

            // Fills the first five slots. A null saved form, a zero ID or a locked hero leaves
            // that slot empty.
            for (int i = 0; i < 5; i++)
            {
                if (pvpFormData != null && i < pvpFormData.idHeroes.Length && pvpFormData.idHeroes[i] > 0)
                {
                    var heroData = AccountDataStore.instance.GetHeroData(pvpFormData.idHeroes[i]);
                    if (!heroData.isLocked)
                        m_ListHeroItem[i].SetData(heroData, true);
                    else
                        m_ListHeroItem[i].SetEmpty();
                }
                else
                {
                    m_ListHeroItem[i].SetEmpty();
                }
            }
        }
        m_ActiveObjectTop.SetActive(isShowDeck);
        m_EmptyObjectTop.SetActive(!isShowDeck);
        UpdateRankUpDown(ranking);
    }

    private void UpdateRankUpDown(int rank)
    {
        int tempRank = 0;

        // diffRank is positive when rank is numerically lower than tempRank. For example, 10 - 7
        // gives 3, which shows an up arrow with 3.
        int diffRank = tempRank - rank;
        if (tempRank <= INVALID_DATA || rank <= INVALID_DATA)
        {
            m_UpDownParent.SetActive(false);
        }
        else if (diffRank > 0)
        {
            m_UpDownParent.SetActive(true);
            m_IconUpDown.sprite = m_IconSignSpriteSet.GetSprite(SpriteType.IconSign_ArrowHorizontal_01);
            m_IconUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Up);
            // The same arrow sprite is rotated 90 degrees for up and 270 for down. The down case
            // shows the absolute difference.
            m_IconUpDown.transform.localEulerAngles = new Vector3(0, 0, 90);
            m_TextUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Up);
            m_TextUpDown.text = diffRank.ToString();
        }
        else if (diffRank < 0)
        {
            m_UpDownParent.SetActive(true);
            m_IconUpDown.sprite = m_IconSignSpriteSet.GetSprite(SpriteType.IconSign_ArrowHorizontal_01);
            m_IconUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Down);
            m_IconUpDown.transform.localEulerAngles = new Vector3(0, 0, 270);
            m_TextUpDown.text = Mathf.Abs(diffRank).ToString();
            m_TextUpDown.color = GlobalDataStore.Inst.GetGameColor(ColorType.Down);
        }
        else
        {
            m_UpDownParent.SetActive(false);
        }
    }

    private void SetRank(int rank)
    {
        // The rank text and its colour both come from the same rank value.
        m_TextRank.text = Util.GetRankFormat(rank);
        m_TextRank.color = GlobalDataStore.Inst.GetGameColor(Util.GetRankColor(rank));

        // 내 랭킹 상승 & 하락 로직
        UpdateRankUpDown(rank);
    }
}
