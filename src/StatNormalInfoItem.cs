/*
 * Fills a fixed set of stat rows from one core, one row per stat up to the array size, hiding the
 * rest; stats past the array length are not shown.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class StatNormalInfoItem : MonoBehaviour
{
    [SerializeField]
    private StatNormalInfoRawItem[] m_StatInfoRawItems;

    public void SetData(GiantCoreData coreData)
    {
        for (int i = 0; i < this.m_StatInfoRawItems.Length; i++)
        {
            this.m_StatInfoRawItems[i].gameObject.SetActive(i < coreData.statCount);
            if (i < coreData.statCount)
            {
                this.m_StatInfoRawItems[i].SetData(i, coreData);
            }
        }
    }
}
