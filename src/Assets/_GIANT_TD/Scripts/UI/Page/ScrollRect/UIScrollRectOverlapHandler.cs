/*
 * Hides grid items whose row lies outside the visible window of a scroll content rect, so that
 * only nearby rows stay active. Init must run first: it computes how many rows fit and caches the
 * RectTransform. Items are then split into rows of MaxCountPerLine, either directly through
 * SetListItems or by buffering with SetListItem and flushing with Force. OnDrag then switches rows
 * on and off as the content offset moves.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScrollRectOverlapHandler : MonoBehaviour
{
    public enum ScrollWayType
    {
        Horizontal,
        Vertical,
        Both
    }
    
    public float ScrollRectHeight;
    public float LineHeight;
    public int      MaxCountPerLine;
    public ScrollWayType ScrollType;

    private int MaxLineCount;
    private int CurrentLineIndex;
    private RectTransform m_Rect;

    private List<GameObject> Lt_TempList = new List<GameObject>();
    private List<List<GameObject>> Lt_ObjectList = new List<List<GameObject>>();

    public void Init()
    {
        // For example, a height of 500 and a line height of 120 give 4.
        MaxLineCount = Mathf.FloorToInt(ScrollRectHeight / LineHeight);
        m_Rect = gameObject.GetComponent<RectTransform>();
    }

    public void SetListItem(GameObject _obj)
    {
        Lt_TempList.Add(_obj);
    }
    
    public void SetListItems(GameObject[] _objs)
    {
        Lt_ObjectList.Clear();
        var index = 0;
        Lt_ObjectList.Add(new List<GameObject>());
        for (int i = 0; i < _objs.Length; ++i)
        {
            if (Lt_ObjectList[index].Count.Equals(MaxCountPerLine))
            {
                ++index;
                Lt_ObjectList.Add(new List<GameObject>());
            }
            Lt_ObjectList[index].Add(_objs[i]);
        }

        // Setting the index to -1 means the OnDrag that follows normally sees a changed index and
        // applies visibility to the new rows.
        CurrentLineIndex = -1;
        OnDrag();
    }
    
    public void OnDrag()
    {
        if (Lt_ObjectList.Count <= 0)
            return;
        
        // Gets the top row index from the content's vertical offset. For example, an offsetMax.y
        // of 250 with a line height of 120 gives 2.
        var index = (int)(m_Rect.offsetMax.y / LineHeight);
        
        // if scrolling due to drag end
        if (!CurrentLineIndex.Equals(index))
        {
            CurrentLineIndex = index;
            for (int i = 0; i < Lt_ObjectList.Count; ++i)
            {
                // Rows from the top index through MaxLineCount rows below it stay active, both
                // ends included. With index 2 and MaxLineCount 4, rows 2 to 6 are shown.
                if (i < CurrentLineIndex || i > CurrentLineIndex + MaxLineCount)
                {
                    for (int j = 0; j < Lt_ObjectList[i].Count; ++j)
                    {
                        Lt_ObjectList[i][j].SetActive(false);
                    }
                }
                else
                {
                    for (int j = 0; j < Lt_ObjectList[i].Count; ++j)
                    {
                        Lt_ObjectList[i][j].SetActive(true);
                    }
                }
            }
        }
    }

    public void Force()
    {
        SetListItems(Lt_TempList.ToArray());
        Lt_TempList.Clear();
    }
}
