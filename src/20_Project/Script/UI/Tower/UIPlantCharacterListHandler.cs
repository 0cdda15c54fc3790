/*
 * A generic character list of plant items that adds a select mode to UICharacterListHandler. Open
 * stores the mode, runs the base Init once and lets a subclass build items in InitList. In Default
 * mode it also calls FindAutoTouch. In Edit mode, SetSelectAndUsedPlant flags items found in
 * usedPlants as used and touches the item matching idSelected. OnSelectItem refuses used items in
 * Edit mode but raises onClickListItem in every case.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Giant;

public class UIPlantCharacterListHandler<T> : UICharacterListHandler<T>
    where T : PlantCharListItem
{
    public event Action<T> onClickListItem;
    protected GiantTowerSelectMode m_SelectMode;

    public virtual void Open(GiantTowerSelectMode mode, int idSelected, Dictionary<int, int> usedPlants)
    {
        m_SelectMode = mode;

        if (!m_IsInited)
            Init();

        InitList(idSelected, usedPlants);

        if (mode == GiantTowerSelectMode.Default)
        {
            FindAutoTouch();
        }
    }

    public void ChangeOpen(int idSelected, Dictionary<int, int> usedPlants)
    {
        // Switches to another selection without rebuilding. The old selection is released, then
        // every existing item's used state is reapplied under the current mode.
        if (m_SelectedItem != null)
        {
            m_SelectedItem.Release();
            m_SelectedItem = null;
        }

        for (int i = 0; i < m_ItemsList.Count; ++i)
        {
            SetSelectAndUsedPlant(m_ItemsList[i], idSelected, usedPlants);
        }
    }

    /// <summary>
    /// Empty here; subclasses build their items and apply SetSelectAndUsedPlant.
    /// </summary>
    protected virtual void InitList(int idSelected, Dictionary<int, int> usedPlants) { }

    protected void SetSelectAndUsedPlant(T item, int idSelected, Dictionary<int, int> usedPlants)
    {
        int item_id = item.GetID();
        switch (m_SelectMode)
        {
            case GiantTowerSelectMode.Default:

                item.SetUsedPlant(false, 0);
                break;
            case GiantTowerSelectMode.Edit:
                if (item_id == idSelected)
                {
                    // The used flag is cleared before the touch, so the preselected plant is not
                    // treated as used.
                    item.SetUsedPlant(false, 0);
                    item.OnClickBtn_Touch();
                }
                else
                {
                    if (usedPlants != null && usedPlants.ContainsKey(item_id))
                    {
                        // The value stored in usedPlants for this item is passed along as the
                        // second argument.
                        item.SetUsedPlant(true, (int)usedPlants[item_id]);
                    }
                    else
                    {
                        item.SetUsedPlant(false, 0);
                    }
                }
                break;
        }
    }

    public void SelectItem(int id)
    {
        if (m_ItemsDict.ContainsKey(id) == false)
            return;

        var item = m_ItemsDict[id];

        // Calls the base selection directly, which bypasses the Edit-mode used check and the
        // onClickListItem event. In Edit mode it then clears the used flag.
        base.OnSelectItem(item);
        if (m_SelectMode == GiantTowerSelectMode.Edit)
            item.SetUsedPlant(false, 0);
    }

    protected override void OnSelectItem(T item)
    {
        switch (m_SelectMode)
        {
            case GiantTowerSelectMode.Default:
                base.OnSelectItem(item);
                break;
            case GiantTowerSelectMode.Edit:
                if (item.IsUsed() == false)
                    base.OnSelectItem(item);
                break;
        }

        // Raised even when Edit mode refused the selection of a used item.
        if (onClickListItem != null)
            onClickListItem(item);
    }
}
