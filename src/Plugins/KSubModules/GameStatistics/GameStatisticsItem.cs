/*
 * Drives the statistics panel: it merges both teams' stat data into one array, shows it in a
 * GameStatisticsTable with the stat-type list of the selected tab, and applies a my-team/enemy
 * filter. The filter state is held only in whether the two check images are active. FilterTable
 * passes that state to the table, and SetFilterState mirrors it in a colored label. SetData resets
 * the tab and filter, then builds the table; tab clicks rebuild the table for the new list and
 * keep the filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EnumExtensions;
using STExtensions;

/// <summary>
/// 통계 컨테이너
/// </summary>
public class GameStatisticsItem : MonoBehaviour
{
    /// <summary>
    /// There is one stat-type list per tab, indexed by the tab index, and each list's order is the
    /// column order in the table. Tab indices must stay within these four lists.
    /// </summary>
    private static List<GameStatType[]> GameStatisticsData = new List<GameStatType[]>()
    {
        new GameStatType[]
        {
            GameStatType.Damage,
            GameStatType.Damaged,

            GameStatType.Heal,
            GameStatType.Healed,

            GameStatType.NormalSkillCount,
            GameStatType.FatalSkillCount,
            GameStatType.TouchSkillCount,
            GameStatType.AutoSkillCount,

            GameStatType.Kill,
        },

        new GameStatType[]
        {
            GameStatType.Damage,
            GameStatType.DPS,

            GameStatType.DamageCount,
            GameStatType.HitCount,
            GameStatType.CriticalDamageCount,
            GameStatType.IgnoreDefCount,

            GameStatType.PhysicalDamage,
            GameStatType.MagicalDamage,
            GameStatType.NormalSkillDamage,
            GameStatType.TouchSkillDamage,
            GameStatType.AutoSkillDamage,
            GameStatType.FatalSkillDamage,
        },

        new GameStatType[]
        {
            GameStatType.Damaged,
            GameStatType.DefDamage,

            GameStatType.DamagedCount,
            GameStatType.CriticalDamagedCount,
            GameStatType.DodgeCount,
            GameStatType.Aggro1Count,
        },

        new GameStatType[]
        {
            GameStatType.Heal,
            GameStatType.HPS,

            GameStatType.HealCount,
            GameStatType.CriticalHealCount,

            GameStatType.NormalSkillHeal,
            GameStatType.TouchSkillHeal,
            GameStatType.AutoSkillHeal,
            GameStatType.FatalSkillHeal,

            GameStatType.Healed,
            GameStatType.HealedCount,
            GameStatType.BuffCount,
            GameStatType.DebuffCount,
        },
    };

    [SerializeField]
    private TabButtonGroup m_TabButtonGroup;
    [SerializeField]
    private GameStatisticsTable m_Table;
    [SerializeField]
    private STImage m_FilterStateImage;
    [SerializeField]
    private STText m_FilterStateText;
    [SerializeField]
    private STImage m_MyTeamCheckImage;
    [SerializeField]
    private STImage m_enemyCheckImage;

    /// <summary>
    /// Invoked by OnClickHideButton; this class does not hide the panel itself.
    /// </summary>
    private Action m_OnClickHideButtonAction = null;

    /// <summary>
    /// Holds my-team entries first, then enemy entries. MakeData builds it once, and it is reused
    /// after that.
    /// </summary>
    private GameStatData[] m_StatDatas = null;

    private int m_CurrentTabIndex = 0;

    private void Awake()
    {
        // Registered in Awake, so tab clicks go to OnClickTabButtonGroup from the start.
        m_TabButtonGroup.Init(OnClickTabButtonGroup);
    }

    public void SetOnClickHideButtonAction(Action onClickHideButtonAction)
    {
        m_OnClickHideButtonAction = m_OnClickHideButtonAction.AppendOrClear(onClickHideButtonAction);
    }

    public void SetData(GameStatData[] myStatDatas, GameStatData[] enemyStatDatas)
    {
        // Init must come first. It selects tab 0 and turns both checks on, so UpdateTable builds
        // tab 0 and FilterTable shows both teams.
        Init();
        MakeData(myStatDatas, enemyStatDatas);
        UpdateTable();

        SetFilterState();
    }

    private void Init()
    {
        m_CurrentTabIndex = 0;
        m_TabButtonGroup.UpdateSelectTabButtonUI(m_CurrentTabIndex);

        m_MyTeamCheckImage.gameObject.SetActive(true);
        m_enemyCheckImage.gameObject.SetActive(true);

        SetFilterState();
    }

    /// <summary>
    /// 좌측 테이블 데이터 생성
    /// </summary>
    private void MakeData(GameStatData[] myStatDatas, GameStatData[] enemyStatDatas)
    {
        // Once the array is merged it is kept. Later calls leave m_StatDatas as first built and do
        // not read the new arguments.
        if (m_StatDatas != null)
        {
            return;
        }

        // For example, 5 allies and 4 enemies give a 9-entry array with the enemies at indices 5
        // to 8.
        m_StatDatas = new GameStatData[myStatDatas.Length + enemyStatDatas.Length];

        for (int i = 0; i < myStatDatas.Length; i++)
        {
            m_StatDatas[i] = myStatDatas[i];
        }

        for (int i = 0; i < enemyStatDatas.Length; i++)
        {
            m_StatDatas[i + myStatDatas.Length] = enemyStatDatas[i];
        }
    }

    /// <summary>
    /// 테이블 갱신
    /// </summary>
    private void UpdateTable()
    {
        // The table's SetData clears and rebuilds the rows. FilterTable must follow, because the
        // table rebuilds its row header only when a filter or sort is applied.
        m_Table.SetData(m_StatDatas, GameStatisticsData[m_CurrentTabIndex]);

        FilterTable();
    }

    private void FilterTable()
    {
        m_Table.SetFilter(m_MyTeamCheckImage.gameObject.activeSelf, m_enemyCheckImage.gameObject.activeSelf);
    }

    private void SetFilterState()
    {
        var isMyTeam = m_MyTeamCheckImage.gameObject.activeSelf;
        var isEnemy = m_enemyCheckImage.gameObject.activeSelf;

        // With both checks on, the label shows the "all" text; with exactly one on, it shows that
        // side. Neither-checked has no branch, because OnClickFilterTeamButton keeps at least one
        // check on.
        if (isMyTeam && isEnemy)
        {
            m_FilterStateImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.Complete);
            m_FilterStateText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_ALL);
        }
        else if (isMyTeam)
        {
            m_FilterStateImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.HP);
            m_FilterStateText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_STATISTICS_FILTER_MYTEAM);
        }
        else if (isEnemy)
        {
            m_FilterStateImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.EnemyHP);
            m_FilterStateText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_STATISTICS_FILTER_ENEMY);
        }
    }

    private void OnClickTabButtonGroup(int index)
    {
        // Only the stat list changes. The filter checks stay as they are, and UpdateTable
        // reapplies them.
        m_CurrentTabIndex = index;
        UpdateTable();
    }

    public void OnClickFilterTeamButton(STImage checkImage)
    {
        // checkImage is the check image the button passes in, and its active state is the filter
        // flag for that side.
        checkImage.gameObject.SetActive(!checkImage.gameObject.activeSelf);

        // Unchecking the last remaining side is undone and nothing else is updated, so at least
        // one side always stays visible.
        if (!m_MyTeamCheckImage.gameObject.activeSelf && !m_enemyCheckImage.gameObject.activeSelf)
        {
            checkImage.gameObject.SetActive(true);
            return;
        }

        FilterTable();
        SetFilterState();
    }

    public void OnClickHideButton()
    {
        // Does nothing when no action has been set.
        if (m_OnClickHideButtonAction != null)
            m_OnClickHideButtonAction();
    }
}
