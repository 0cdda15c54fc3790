/*
 * Renders one character's row in the statistics grid, with one text cell per requested stat type
 * showing the stat value and, for some types, that value's share of a related total on a second
 * line. Cells sit side by side and are made from the first serialized cell, which acts as the
 * template. Extra cells are created on demand, and surplus cells are hidden rather than removed,
 * so a row can be reused across tabs with different stat counts. InitValueTextWidth must run
 * before SetData, because the row width and each new cell's position are derived from the
 * template's width.
 */
using System.Collections.Generic;
using UnityEngine;
using AL;
using STExtensions;
using EnumExtensions;

/// <summary>
/// 콘텐츠 아이템
/// </summary>
public class GameStatisticsContentItem : STScrollRectItem
{
    /// <summary>
    /// The first entry is the layout template; later entries are created from it and placed at
    /// multiples of its width.
    /// </summary>
    [SerializeField]
    private List<STText> m_ValueTextList;

    /// <summary>
    /// Set by SetData. GetStatString, GetRate and SumStat all read from it, so they must not run
    /// before SetData.
    /// </summary>
    private GameStatData m_StatData = null;
    public GameStatData statData { get { return m_StatData; } }

    public void InitValueTextWidth(float width)
    {
        // Only the template cell is resized here. Cells created afterwards by MakeValueText take
        // their horizontal offset from this width.
        m_ValueTextList[0].rectTransform.sizeDelta = new Vector2(width, 0f);
    }

    public void SetData(GameStatData statData, GameStatType[] gameStatTypes)
    {
        m_StatData = statData;

        // Looping to the larger count handles both growing and shrinking. With 6 existing cells
        // and 12 types, 6 more are created; with 12 cells and 4 types, the last 8 are hidden.
        var maxCount = Mathf.Max(gameStatTypes.Length, m_ValueTextList.Count);
        for (var i = 0; i < maxCount; i++)
        {
            var valueText = GetValueText(i);
            if (i < gameStatTypes.Length)
            {
                valueText.gameObject.SetActive(true);
                valueText.text = GetStatString(gameStatTypes[i]);
                // The text color marks the side: my-team rows use the HP color, and every other
                // row uses the enemy HP color.
                if (statData.isMyTeam)
                {
                    valueText.color = GlobalDataStore.Inst.GetGameColor(ColorType.HP);
                }
                else
                {
                    valueText.color = GlobalDataStore.Inst.GetGameColor(ColorType.EnemyHP);
                }
            }
            else
            {
                valueText.gameObject.SetActive(false);
            }
        }

        // 한 줄의 최대 문자 갯수가 6개를 넘기면 Size가 움직이기에 미리 세팅
        var width = Mathf.CeilToInt((gameStatTypes.Length / 6f)) * 6 * m_ValueTextList[0].rectTransform.GetWidth();
        // The width is rounded up to whole groups of six cells. With 9 stat types and 100-wide
        // cells, CeilToInt(1.5) = 2 gives 2 * 6 * 100 = 1200, which is two full pages of the
        // column header.
        m_rectTransformRef.SetWidth(width);
        // The layout element's minimum width gets the same value, so a layout group does not give
        // the row less width than this.
        m_layoutElement.minWidth = width;
    }

    private STText GetValueText(int index)
    {
        // Missing indices are filled in order from the current count. A request for index 8 with 3
        // cells creates cells 3 through 8, so list indices match column positions.
        if (index >= m_ValueTextList.Count)
        {
            for (int i = m_ValueTextList.Count; i <= index; i++)
            {
                MakeValueText(i);
            }
        }

        return m_ValueTextList[index];
    }

    private STText MakeValueText(int index)
    {
        var valueText = Giant.Util.MakeItem<STText>(m_ValueTextList[0], m_ValueTextList[0].rectTransform.parent, false);
        // x = template width × index keeps cells on a fixed grid; for example, index 4 with
        // 100-wide cells sits at 400. The template's y is kept.
        valueText.rectTransform.anchoredPosition = new Vector2(m_ValueTextList[0].rectTransform.GetWidth() * index, m_ValueTextList[0].rectTransform.anchoredPosition.y);
        m_ValueTextList.Add(valueText);

        return valueText;
    }

    private string GetStatString(GameStatType statType)
    {
        // The value is followed by the rate suffix. Types without a rate get an empty suffix, so
        // only the value shows.
        return AL.Util.StringFormat("{0}{1}", m_StatData.GetStat(statType), GetRate(statType));
    }

    /// <summary>
    /// 펫별 합계 대비 - 통계에서 해당 부분이 표시 안되길래 그 부분은 합계로.
    /// </summary>
    private string GetRate(GameStatType statType)
    {
        // Every ratio uses this row's own stats, not totals across characters. Counts are divided
        // by a base count, so HitCount 30 of DamageCount 40 gives "(75%)". Damage and heal kinds
        // are divided by the sum of their sibling kinds, so the four skill-damage shares of one
        // row together cover that row's skill-damage sum.
        switch (statType)
        {
            case GameStatType.HitCount:
                return GetRateString(SumStat(GameStatType.HitCount), SumStat(GameStatType.DamageCount));
            case GameStatType.CriticalDamageCount:
                return GetRateString(SumStat(GameStatType.CriticalDamageCount), SumStat(GameStatType.DamageCount));
            case GameStatType.IgnoreDefCount:
                return GetRateString(SumStat(GameStatType.IgnoreDefCount), SumStat(GameStatType.DamageCount));

            case GameStatType.PhysicalDamage:
                return GetRateString(SumStat(GameStatType.PhysicalDamage), SumStat(GameStatType.PhysicalDamage, GameStatType.MagicalDamage));
            case GameStatType.MagicalDamage:
                return GetRateString(SumStat(GameStatType.MagicalDamage), SumStat(GameStatType.PhysicalDamage, GameStatType.MagicalDamage));
            case GameStatType.NormalSkillDamage:
                return GetRateString(SumStat(GameStatType.NormalSkillDamage), SumStat(GameStatType.NormalSkillDamage, GameStatType.TouchSkillDamage, GameStatType.AutoSkillDamage, GameStatType.FatalSkillDamage));
            case GameStatType.TouchSkillDamage:
                return GetRateString(SumStat(GameStatType.TouchSkillDamage), SumStat(GameStatType.NormalSkillDamage, GameStatType.TouchSkillDamage, GameStatType.AutoSkillDamage, GameStatType.FatalSkillDamage));
            case GameStatType.AutoSkillDamage:
                return GetRateString(SumStat(GameStatType.AutoSkillDamage), SumStat(GameStatType.NormalSkillDamage, GameStatType.TouchSkillDamage, GameStatType.AutoSkillDamage, GameStatType.FatalSkillDamage));
            case GameStatType.FatalSkillDamage:
                return GetRateString(SumStat(GameStatType.FatalSkillDamage), SumStat(GameStatType.NormalSkillDamage, GameStatType.TouchSkillDamage, GameStatType.AutoSkillDamage, GameStatType.FatalSkillDamage));

            // DefDamage is measured against Damaged plus DefDamage; 20 defended and 80 damaged
            // gives 20%.
            case GameStatType.DefDamage:
                return GetRateString(SumStat(GameStatType.DefDamage), SumStat(GameStatType.Damaged, GameStatType.DefDamage));

            case GameStatType.CriticalDamagedCount:
                return GetRateString(SumStat(GameStatType.CriticalDamagedCount), SumStat(GameStatType.DamagedCount));
            case GameStatType.DodgeCount:
                return GetRateString(SumStat(GameStatType.DodgeCount), SumStat(GameStatType.DamagedCount));

            case GameStatType.CriticalHealCount:
                return GetRateString(SumStat(GameStatType.CriticalHealCount), SumStat(GameStatType.HealCount));
            case GameStatType.NormalSkillHeal:
                return GetRateString(SumStat(GameStatType.NormalSkillHeal), SumStat(GameStatType.NormalSkillHeal, GameStatType.TouchSkillHeal, GameStatType.AutoSkillHeal, GameStatType.FatalSkillHeal));
            case GameStatType.TouchSkillHeal:
                return GetRateString(SumStat(GameStatType.TouchSkillHeal), SumStat(GameStatType.NormalSkillHeal, GameStatType.TouchSkillHeal, GameStatType.AutoSkillHeal, GameStatType.FatalSkillHeal));
            case GameStatType.AutoSkillHeal:
                return GetRateString(SumStat(GameStatType.AutoSkillHeal), SumStat(GameStatType.NormalSkillHeal, GameStatType.TouchSkillHeal, GameStatType.AutoSkillHeal, GameStatType.FatalSkillHeal));
            case GameStatType.FatalSkillHeal:
                return GetRateString(SumStat(GameStatType.FatalSkillHeal), SumStat(GameStatType.NormalSkillHeal, GameStatType.TouchSkillHeal, GameStatType.AutoSkillHeal, GameStatType.FatalSkillHeal));
            default:
                return string.Empty;
        }
    }

    private string GetRateString(double dividend, double divisor)
    {
        // A total that IsZero reports as zero yields "(0%)" instead of a division.
        if (divisor.IsZero())
        {
            return AL.Util.StringFormat("\n({0:0.#}%)", 0);
        }

        // The 0.# format keeps at most one decimal, so 2 of 3 gives "(66.7%)". The leading newline
        // puts the rate under the value.
        return AL.Util.StringFormat("\n({0:0.#}%)", dividend / divisor * 100d);
    }

    /// <summary>
    /// 2개 이상의 스탯 합치기
    /// </summary>
    private double SumStat(params GameStatType[] gameStatType)
    {
        double stat = 0d;
        // Each listed type is read once from m_StatData; a type listed twice would be added twice.
        for (int i = 0; i < gameStatType.Length; i++)
        {
            stat += m_StatData.GetStat(gameStatType[i]);
        }

        return stat;
    }
}
