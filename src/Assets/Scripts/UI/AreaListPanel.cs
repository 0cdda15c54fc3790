/*
 * Lists the search areas of one region and scrolls to the account's current area. When asked to
 * animate, it plays the unlock animation for each area that can be unlocked, one after another.
 * The area IDs come from the region's comma-separated Search_Area string. During the unlock
 * sequence the panel blocks input and registers itself as the playing animation object.
 * FinishAreaOpenAnimation releases both, whether the sequence ends normally or a request fails.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using STExtensions;

public class AreaListPanel : Panel
{
    [SerializeField]
    private STText m_RegionNameText;

    [SerializeField]
    private GameObject m_UnlockGuideObject;

    [SerializeField]
    private STScrollRect m_ScrollRect;

    [SerializeField]
    private AreaListItem m_ItemAreaListPrefab;

    private Datatable.Search_Region m_RegionData;
    
    public Datatable.Search_Region RegionData
    {
        get => m_RegionData;
        set => m_RegionData = value;
    }
    
    protected override void Show(params object[] values)
    {
        // Expects an int region ID and a bool animation flag. Missing or wrongly typed arguments
        // throw on the casts.
        ShowPanel((int)values[0], (bool)values[1]);
        UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.IS_AREALIST);
    }

    protected override void Hide(params object[] values)
    {
        SavePanelData((m_RegionData.ID), true);
        CompleteHideAnimation();
    }
    
    private void ShowPanel(int idSearch, bool isAnimation)
    {
        CompleteShowAnimation();
        m_RegionData = Datatable.Inst.dtSearch_Region[idSearch];
        m_RegionNameText.text = m_RegionData.Name;
        UpdateUI();
        CurrentAreaIDSet();
        if (isAnimation) CheckUnLockArea();
    }

    /// <summary>
    /// Moves the content only vertically, by the offset the first current-area item needs to fit
    /// the viewport. With no match, the scroll position stays where it is.
    /// </summary>
    private void CurrentAreaIDSet()
    {
        int count = m_ScrollRect.count;
        AreaListItem item = null;
        for (int i = 0; i < count; i++)
        {
            var areaItem = m_ScrollRect[i] as AreaListItem;
            if (AccountDataStore.instance.IsCurrentIDSearch(areaItem.Search_Area))
            {
                item = areaItem;
                break;
            }
        }

        if (item != null)
        {
            Vector2 targetPos = item.GetVisibleRectMoveDeltaValue(RectTransformExtensions.GetWorldRect(m_ScrollRect.viewport));
            Vector2 tempPos = m_ScrollRect.content.anchoredPosition;
            tempPos.y += targetPos.y;
            m_ScrollRect.content.anchoredPosition = tempPos;
        }
    }

    private void UpdateUI()
    {
        m_ScrollRect.Clear();
        // Whitespace is stripped before splitting, so "101, 102" yields 101 and 102. An empty
        // token, such as one left by a trailing comma, makes int.Parse throw.
        var listSearchAreaIds = m_RegionData.Search_Area.RemoveWhiteSpace().Split(',');
        for (int i = 0; i < listSearchAreaIds.Length; i++)
        {
            int idSearch = int.Parse(listSearchAreaIds[i]);
            var model = Datatable.Inst.dtSearch_Area[idSearch];

            var item = m_ScrollRect.GetReuseItem(m_ItemAreaListPrefab);
            item.SetData(this, model, i);
        }

        // The guide stays hidden until the unlock check, or the end of the unlock animations,
        // decides whether to show it.
        m_UnlockGuideObject.SetActive(false);
    }

    public void CheckUnLockArea()
    {
        // Stopping by name first keeps at most one check running when this is called again.
        StopCoroutine("CheckUnlockAreaEnumerator");
        StartCoroutine("CheckUnlockAreaEnumerator");
    }

    private IEnumerator CheckUnlockAreaEnumerator()
    {
        List<AreaListItem> idAreas = new List<AreaListItem>();
        int count = m_ScrollRect.count;
        for(int i=0; i < count; ++i)
        {
            var areaItem = m_ScrollRect[i] as AreaListItem;
            if (AccountDataStore.instance.IsPossibleUnlockArea(areaItem.Search_Area))
            {
                idAreas.Add(areaItem);
            }
        }

        if (idAreas.Count > 0)
        {
            PanelManager.inst.SetPlayAnimationObject(gameObject);
            InputBlocker.inst.SetBlock(gameObject);
            // Waits until the end of the frame before visibility is measured and the first
            // animation starts.
            yield return new WaitForEndOfFrame();
            ShowAreaOpenAnimation(idAreas);
        }
        else
        {
            // With nothing unlockable in this list, the guide shows only if the table reports some
            // search area that can be unlocked.
            m_UnlockGuideObject.SetActive(Datatable.Inst.IsExistPossibleUnlockSearchArea());
        }
    }

    /// <summary>
    /// Works through the list from the head. Each success removes idAreas[0] and recurses, so an
    /// empty list ends the sequence. A failure stops the sequence, leaving the remaining items
    /// unplayed, and passes the error to the default handler.
    /// </summary>
    private void ShowAreaOpenAnimation(List<AreaListItem> idAreas)
    {
        if(idAreas.Count < 1)
        {
            FinishAreaOpenAnimation();
            return;
        }
        System.Action<int> unlockAction = (i) =>
        {
            idAreas[i].UnlockAnimation(() =>
            {
                idAreas.RemoveAt(i);

                ShowAreaOpenAnimation(idAreas);
            }, 
            (object error) =>
            {
                FinishAreaOpenAnimation();
                GiantHandler.DefaultRequestFailure(error);
                return;
            });
        };
        // A head item that is not fully inside the viewport is scrolled in first and then
        // unlocked.
        if (idAreas[0].IsFullVisible(RectTransformExtensions.GetWorldRect(m_ScrollRect.viewport)))
        {
            unlockAction(0);
        }
        else
        {
            MoveRectIn(idAreas[0], () =>
            {
                unlockAction(0);
            });
        }
    }

    private void FinishAreaOpenAnimation()
    {
        InputBlocker.inst.ResetBlock(this.gameObject);
        PanelManager.inst.ResetPlayAnimationObject(this.gameObject);
        m_UnlockGuideObject.SetActive(Datatable.Inst.IsExistPossibleUnlockSearchArea());
        HudManager.inst.CheckBackButtonAnimation();
    }

    /// <summary>
    /// Tweens the content's y position over 0.5 seconds by the item's move delta, keeping x at its
    /// start value, then calls endAction.
    /// </summary>
    public void MoveRectIn(AreaListItem item, System.Action endAction)
    {
        Vector2 diff = item.GetVisibleRectMoveDeltaValue(RectTransformExtensions.GetWorldRect(m_ScrollRect.viewport));
        Vector2 from = m_ScrollRect.content.anchoredPosition;
        Vector2 tempPos = from;
        DOVirtual.Float(from.y, from.y + diff.y, 0.5f, (y) =>
        {
            tempPos.y = y;
            m_ScrollRect.content.anchoredPosition = tempPos;
        }).OnComplete(() =>
        {
            endAction();
        });
    }
}
