/*
 * Fills a fixed array of stat rows for a stat-change panel from one of several sources: another
 * panel, parallel text lists, one core, or a before/after pair of cores. Rows past the source's
 * count are hidden. Each visible row draws itself from its index and the data, so stats beyond the
 * array length are never shown.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class StatChangeInfoItem : MonoBehaviour
{
    [SerializeField]
    private StatChangeInfoRawItem[] m_StatInfoRowItems;

    public void SetData(StatChangeInfoItem statInfoItem)
    {
        for (int i = 0; i < this.m_StatInfoRowItems.Length; i++)
        {
            // Rows beyond the source panel's array, or inactive there, are hidden; active ones
            // copy its texts and new-icon state.
            if (statInfoItem.m_StatInfoRowItems.Length <= i || !statInfoItem.m_StatInfoRowItems[i].gameObject.activeSelf)
            {
                this.m_StatInfoRowItems[i].gameObject.SetActive(false);
            }
            else
            {
                this.m_StatInfoRowItems[i].gameObject.SetActive(true);
                this.m_StatInfoRowItems[i].SetData(statInfoItem.m_StatInfoRowItems[i]);
                // Must follow the row's SetData, which turns the new icon off.
                this.m_StatInfoRowItems[i].SetNewIconActive(statInfoItem.m_StatInfoRowItems[i].IsNewIconActive());
            }
        }
    }

    public void SetData(List<string> titleTexts, List<string> beforeTexts, List<string> afterTexts, int newStatCount)
    {
        for (int i = 0; i < this.m_StatInfoRowItems.Length; i++)
        {
            this.m_StatInfoRowItems[i].gameObject.SetActive(i < titleTexts.Count);
            if (i < titleTexts.Count)
            {
                // beforeTexts and afterTexts are indexed by the title count, so they must be at
                // least as long as titleTexts.
                this.m_StatInfoRowItems[i].SetData(titleTexts[i], beforeTexts[i], afterTexts[i], true);
            }
            // Flags the last newStatCount rows as new: with 5 titles and newStatCount 2, rows 3
            // and 4 get it. Hidden rows past the titles also get true, since their difference is
            // zero or less.
            this.m_StatInfoRowItems[i].SetNewIconActive(titleTexts.Count - i <= newStatCount);
        }
    }

    public void SetData(GiantCoreData beforeCoreData, GiantCoreData afterCoreData)
    {
        // Uses no delay for stats that exist only in the after core.
        this.SetData(beforeCoreData, afterCoreData, 0f);
    }

    public void SetData(GiantCoreData beforeCoreData, GiantCoreData afterCoreData, float newStatShowDelayTime)
    {
        for (int i = 0; i < this.m_StatInfoRowItems.Length; i++)
        {
            // Row count follows the after core; the row itself handles a null or shorter before
            // core.
            this.m_StatInfoRowItems[i].gameObject.SetActive(i < afterCoreData.statCount);
            if (i < afterCoreData.statCount)
            {
                this.m_StatInfoRowItems[i].SetData(i, beforeCoreData, afterCoreData, newStatShowDelayTime);
            }
        }
    }

    public void SetData(GiantCoreData coreData)
    {
        for (int i = 0; i < this.m_StatInfoRowItems.Length; i++)
        {
            this.m_StatInfoRowItems[i].gameObject.SetActive(i < coreData.statCount);
            if (i < coreData.statCount)
            {
                this.m_StatInfoRowItems[i].SetData(i, coreData);
            }
        }
    }

    /// <summary>
    /// Each row shows the current value as the before text and "?" as the after text, with the
    /// arrow visible.
    /// </summary>
    public void SetAfterMarkDefaultInfo(GiantCoreData coreData)
    {
        for (int i= 0; i< this.m_StatInfoRowItems.Length; i++)
        {
            this.m_StatInfoRowItems[i].gameObject.SetActive(i < coreData.statCount);
            if (i < coreData.statCount)
            {
                this.m_StatInfoRowItems[i].SetData(i, coreData, "?");
            }
        }
    }
}
