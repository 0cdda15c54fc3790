/*
 * Keeps a list of pooled UICostLinker rows under a grid layout and resizes the grid's
 * RectTransform to fit them. Callers take rows from GetReuseItem and then call UpdateUI, and
 * Release returns every row to GameObjectPool and empties the list. Awake must run first, because
 * it caches the parent RectTransform that the other methods use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SystemRewardViewItem : MonoBehaviour
{
    [SerializeField]
    private GridLayoutGroup m_SystemRewardLayoutGroup;

    [SerializeField]
    private GameObject m_SystemRewardPrefab;

    private List<UICostLinker> m_SystemRewardItems = new List<UICostLinker>();
    private RectTransform m_SystemRewardParent;

    public UICostLinker this[int index]
    {
        get
        {
            // Indexes out of range return null instead of throwing.
            if (index < 0 ||
                index >= m_SystemRewardItems.Count) return null;

            return m_SystemRewardItems[index];
        }
    }

    private void Awake()
    {
        m_SystemRewardParent = m_SystemRewardLayoutGroup.GetComponent<RectTransform>();
    }

    public void Release()
    {
        for (int i = 0;i < m_SystemRewardItems.Count; i++)
        {
            GameObjectPool.Push(m_SystemRewardItems[i].gameObject);
        }
        m_SystemRewardItems.Clear();
    }

    public void UpdateUI()
    {
        int count = m_SystemRewardItems.Count;
        if (count <= 0)
        {
            m_SystemRewardParent.gameObject.SetActive(false);
            return;
        }
        m_SystemRewardParent.gameObject.SetActive(true);
        Vector2 sizeDelta = m_SystemRewardParent.sizeDelta;
        // The height is the cells plus the gaps between them plus the vertical padding. For
        // example, 3 cells of 100 with spacing 10 and padding of 20 at top and bottom give 300 +
        // 20 + 40 = 360.
        sizeDelta.y =
            m_SystemRewardLayoutGroup.cellSize.y * count +
            m_SystemRewardLayoutGroup.spacing.y * (count - 1) +
            m_SystemRewardLayoutGroup.padding.top +
            m_SystemRewardLayoutGroup.padding.bottom;
        m_SystemRewardParent.sizeDelta = sizeDelta;
    }

    public UICostLinker GetReuseItem()
    {
        var obj = GameObjectPool.Pop(m_SystemRewardPrefab, false, m_SystemRewardParent, false);
        var item = obj.GetComponent<UICostLinker>();
        m_SystemRewardItems.Add(item);
        return item;
    }
}
