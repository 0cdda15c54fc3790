/*
 * Previews a costume on the selected hero. It shows the costume's character model, compares combat
 * point and three role-based stats between the equipped costume and the previewed one, and lists
 * the costume item's bonus stat labels. SetCostumeData fills both stat calculators before
 * GetStatString reads them, and both rely on m_HeroData having been set by SetData. A stat popup
 * switches between a collapsed and an expanded position with tweens, blocking input while it moves
 * and binding the back button so Back collapses it. OnDisable resets the popup at once.
 */
using System.Collections.Generic;
using DG.Tweening;
using STDOTweenExtensions;
using UnityEngine;
using UnityEngine.UI;
using Debug = AL.Debug;
using Util = AL.Util;

public class UIHeroCostumeHandler : UICharacterSubPageHandler
{
    [SerializeField]
    CharacterDetailViewItem m_CharacterDetailViewItem;

    [SerializeField]
    EvoStarItem m_EvoStarItem;

    [SerializeField]
    STText m_CostumeStatText;

    [SerializeField]
    STText m_HeroText;

    [SerializeField]
    STText m_CombatPointText;

    [SerializeField]
    GameObject m_StatButton;

    [SerializeField]
    Transform m_StatBtnTransform;

    [SerializeField]
    STImage m_StatPopupInfoImage;

    [SerializeField]
    RectTransform m_StatPopupInfoRectTransform;

    /// <summary>
    /// Anchored Y positions of the popup: index 0 is collapsed, index 1 is expanded. The expanded
    /// height grows by their difference, so positions 0 and 200 add 200 to the height.
    /// </summary>
    [SerializeField]
    float[] m_StatPopupInfoPosYs;

    /// <summary>
    /// Popup image color for each state, indexed the same way as m_StatPopupInfoPosYs.
    /// </summary>
    [SerializeField]
    Color[] m_StatPopupInfoColors;

    /// <summary>
    /// Built from the equipped costume. The after-calculator uses the previewed costume, and the
    /// (+n)/(-n) labels are after minus before.
    /// </summary>
    protected StatCalculator m_StatCalculatorBefore = new();

    protected StatCalculator m_StatCalculatorAfter = new();

    /// <summary>
    /// 0 while collapsed and 1 while expanded; it also indexes both popup arrays.
    /// </summary>
    int m_StatPopupInfoYIndex;
    /// <summary>
    /// Collapsed height, read in Awake before any tween can change it.
    /// </summary>
    float m_StatPopupInfoSizeY;

    GiantHeroData m_HeroData;

    /// <summary>
    /// Minimum number of bonus stat labels needed to show the popup button.
    /// </summary>
    const int StatButtonCondition = 3;
    const float MoveDuration = 0.3f;

    protected override void Awake()
    {
        base.Awake();

        m_StatPopupInfoYIndex = 0;
        m_StatPopupInfoSizeY = m_StatPopupInfoRectTransform.sizeDelta.y;
    }

    public override void SetData(HeroListItem item)
    {
        // The hero is stored before the base call, so m_HeroData is already current for any
        // overridden member reached during that call.
        m_HeroData = item.GetHeroData();

        base.SetData(item);
    }

    public override void SetCostumeData(int idCostume)
    {
        var costumeData = Datatable.Inst.dtCostumeData[idCostume];

        // Frees the previously rendered character before the new one is shown.
        RenderTextureCamera.instance.ReleaseCharacterAsset();
        m_CharacterDetailViewItem.Show(costumeData.GetCharIDByCostume());

        m_StatCalculatorBefore.SetData(m_HeroData, null, AccountDataStore.instance.core.inventory, AccountDataStore.instance.researchSkill, m_HeroData.GetEquipCostumeID());
        m_StatCalculatorBefore.CalculateStat();

        m_StatCalculatorAfter.SetData(m_HeroData, null, AccountDataStore.instance.core.inventory, AccountDataStore.instance.researchSkill, idCostume);
        m_StatCalculatorAfter.CalculateStat();

        if (m_CombatPointText != null)
        {
            // For example, 12,500 after and 12,000 before gives "(+500)" in the up color, and
            // equal values give an empty suffix.
            var diff = m_StatCalculatorAfter.GetCombatPoint() - m_StatCalculatorBefore.GetCombatPoint();
            // The absolute value is formatted with thousands separators; the branches below add
            // the sign and the color.
            var diffString = System.Math.Abs(diff).ToString("N0");
            if (diff == 0d)
            {
                diffString = string.Empty;
            }
            else if (diff > 0d)
            {
                diffString = Util.StringFormat("<color=#{0}>{1}</color>", GlobalDataStore.Inst.GetGameColorString(ColorType.Up), Util.StringFormat("(+{0})", diffString));
            }
            else
            {
                diffString = Util.StringFormat("<color=#{0}>{1}</color>", GlobalDataStore.Inst.GetGameColorString(ColorType.Down), Util.StringFormat("(-{0})", diffString));
            }

            // The int cast drops any fractional part of the combat point.
            m_CombatPointText.text = Util.StringFormat("{0} {1}", Datatable.Inst.GetCombatPointString((int)m_StatCalculatorAfter.GetCombatPoint()), diffString);
        }

        m_HeroText.text = GetStatString();

        m_EvoStarItem.SetEvo(m_HeroData.evo);

        // A costume with no item entry gets the no-bonus text and a hidden popup button.
        if (Datatable.Inst.dtItemBase.ContainsKey(costumeData.ItemID))
        {
            var itemBaseData = Datatable.Inst.dtItemBase[costumeData.ItemID];
            var sb = Giant.Util.GetStringBuilder();
            var labels = new List<string>();
            itemBaseData.GetStatDescShowLabels(labels);
            foreach (var label in labels)
            {
                sb.Append(label);
                sb.AppendLine();
            }
            // Three or more labels show the button and two or fewer hide it.
            m_StatButton.SetActive(labels.Count >= StatButtonCondition);
            m_CostumeStatText.text = sb.ToString();
        }
        else
        {
            m_StatButton.SetActive(false);
            m_CostumeStatText.text = Datatable.Inst.GetUIText(UITextEnum.HERO_COSTUME_NO_BONUS_STAT);
        }
    }

    /// <summary>
    /// Chooses three child stats by the hero's role and writes one line per stat: the previewed
    /// value in the stat's color, then a colored change against the equipped costume. A role not
    /// listed in the switch gives an empty list and an empty string.
    /// </summary>
    string GetStatString()
    {
        List<CHILD_STAT> childStatList = new();

        var role = (ROLE)m_HeroData.role;
        switch (role)
        {
            case ROLE.TANK:
                childStatList.Add(CHILD_STAT.PHYSICAL_DEF);
                childStatList.Add(CHILD_STAT.MAGICAL_DEF);
                childStatList.Add(CHILD_STAT.MAX_HP);
                break;

            case ROLE.MELEE_DEAL:
                childStatList.Add(CHILD_STAT.PHYSICAL);
                childStatList.Add(CHILD_STAT.PHYSICAL_DEF);
                childStatList.Add(CHILD_STAT.MAX_HP);
                break;

            case ROLE.RANGE_DEAL:
                childStatList.Add(CHILD_STAT.PHYSICAL);
                childStatList.Add(CHILD_STAT.PHYSICAL_CRITICAL_CHANCE);
                childStatList.Add(CHILD_STAT.MAX_HP);
                break;

            case ROLE.MAGIC_DEAL:
            case ROLE.HEAL:
                childStatList.Add(CHILD_STAT.MAGICAL);
                childStatList.Add(CHILD_STAT.MAGICAL_CRITICAL_CHANCE);
                childStatList.Add(CHILD_STAT.MAX_HP);
                break;
        }

        var sb = Giant.Util.GetStringBuilder();

        for (var i = 0; i < childStatList.Count; i++)
        {
            var childStat = (int)childStatList[i];
            var colorType = Giant.Util.GetStatColorType(childStatList[i]);
            var currentStat = Util.StringFormat("{0} <color=#{1}>{2}</color>", Datatable.GetStatNameString(STAT_TYPE.CHILD_STAT, childStat), GlobalDataStore.Inst.GetGameColorString(colorType), m_StatCalculatorAfter.GetStatValueString(STAT_TYPE.CHILD_STAT, childStat));

            var diff = m_StatCalculatorAfter.GetStatValue(STAT_TYPE.CHILD_STAT, childStat) - m_StatCalculatorBefore.GetStatValue(STAT_TYPE.CHILD_STAT, childStat);
            // The text is built from the signed difference, then wrapped in a sign and a color
            // below.
            var diffString = Datatable.GetStatValueString2(STAT_TYPE.CHILD_STAT, childStat, diff);

            if (diff == 0d)
            {
                diffString = string.Empty;
            }
            else if (diff > 0d)
            {
                diffString = Util.StringFormat("<color=#{0}>{1}</color>", GlobalDataStore.Inst.GetGameColorString(ColorType.Up), Util.StringFormat("(+{0})", diffString));
            }
            else
            {
                diffString = Util.StringFormat("<color=#{0}>{1}</color>", GlobalDataStore.Inst.GetGameColorString(ColorType.Down), Util.StringFormat("(-{0})", diffString));
            }

            sb.AppendFormat(Util.StringFormat("{0} {1}", currentStat, diffString));
            // Skips the newline after the last stat so the text has no trailing blank line.
            if (i < childStatList.Count - 1)
            {
                sb.AppendLine();
            }
        }

        return sb.ToString();
    }

    public override void UpdateData()
    {
        base.UpdateData();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        RenderTextureCamera.instance.ReleaseCharacterAsset();
        // Collapses the popup so the page opens collapsed the next time.
        RestoreStatPopupInfo();
    }

    /// <summary>
    /// Toggles the popup between its two states. DOKill(false) stops running tweens without
    /// completing them, so a click during an animation starts the reverse from the current size and
    /// position.
    /// </summary>
    public void OnClickBtn_Stat()
    {
        m_StatPopupInfoRectTransform.DOKill(false);

        var sizeDelta = m_StatPopupInfoRectTransform.sizeDelta;
        if (m_StatPopupInfoYIndex == 0)
        {
            m_StatPopupInfoYIndex = 1;
            // With a collapsed height of 100 and positions 0 and 200, the expanded height becomes
            // 300.
            sizeDelta.y = m_StatPopupInfoSizeY + (m_StatPopupInfoPosYs[1] - m_StatPopupInfoPosYs[0]);
        }
        else
        {
            m_StatPopupInfoYIndex = 0;
            sizeDelta.y = m_StatPopupInfoSizeY;
        }

        // Input stays blocked until the position tween's completion callback releases it.
        InputBlocker.inst.SetBlock(this);

        // The color and size tweens run alongside the position tween; only the position tween
        // carries the completion callback.
        m_StatPopupInfoImage.DOColor(m_StatPopupInfoColors[m_StatPopupInfoYIndex], MoveDuration);
        m_StatPopupInfoRectTransform.DOSizeDelta(sizeDelta, MoveDuration).SetEase(Ease.Linear);
        m_StatPopupInfoRectTransform.DOAnchorPosY(m_StatPopupInfoPosYs[m_StatPopupInfoYIndex], MoveDuration).SetEase(Ease.Linear).OnCompleteAppend(() =>
        {
            InputBlocker.inst.ResetBlock(this);
            if (m_StatPopupInfoYIndex == 1)
            {
                // The button arrow is flipped while expanded, and Back is routed to this toggle so
                // it collapses the popup.
                m_StatBtnTransform.localEulerAngles = new Vector3(0f, 0f, 180f);
                BackButtonManager.Inst.SetBackButtonCB(OnClickBtn_Stat);
            }
            else
            {
                m_StatBtnTransform.localEulerAngles = Vector3.zero;
                BackButtonManager.Inst.SetBackButtonCB();
            }

        }).SetIsBlockInputEvent();
    }

    /// <summary>
    /// Resets the popup to the collapsed state at once, without tweens. The back callback is
    /// cleared only when expanded, because only the expanded state registers it.
    /// </summary>
    void RestoreStatPopupInfo()
    {
        if (m_StatPopupInfoYIndex != 0)
        {
            BackButtonManager.Inst.SetBackButtonCB();
        }

        m_StatPopupInfoYIndex = 0;
        m_StatBtnTransform.localEulerAngles = Vector3.zero;

        m_StatPopupInfoRectTransform.DOKill(false);
        // Releases the input block in case a killed tween never reached its completion callback.
        InputBlocker.inst.ResetBlock(this);
        m_StatPopupInfoImage.color = m_StatPopupInfoColors[0];
        var sizeDelta = m_StatPopupInfoRectTransform.sizeDelta;
        sizeDelta.y = m_StatPopupInfoSizeY;
        m_StatPopupInfoRectTransform.sizeDelta = sizeDelta;

        Vector2 anchoredPosition = m_StatPopupInfoRectTransform.anchoredPosition;
        anchoredPosition.y = m_StatPopupInfoPosYs[0];
        m_StatPopupInfoRectTransform.anchoredPosition = anchoredPosition;
    }
}
