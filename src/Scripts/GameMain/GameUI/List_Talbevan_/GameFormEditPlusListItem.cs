/*
 * A formation-edit slot shows either a tower, an empty placeholder or an add button. Every setter
 * returns the item itself, so callers can chain SetData, SetIndex, SetSelect and the callback
 * setters. When the id is non-zero, the slot gets a GameTowerListItem from its prefab generator
 * and fills it from either an owned tower or a table entry. A tap always calls the click callback.
 * A long press calls its callback only when idTower is non-zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameFormEditPlusListItem : MonoBehaviour {

    [SerializeField]
    private STPrefabGenerator m_PrefabGenerator;

    [SerializeField]
    private GameObject m_EmptyObject;

    [SerializeField]
    private GameObject m_AddObject;

    [SerializeField]
    private GameObject m_ActiveObject;

    [SerializeField]
    private GameObject m_SelectObject;

    public int slotIndex;

    public int idTower;

    private GameTowerListItem m_GameTowerListItem;

    private Action<GameFormEditPlusListItem> m_OnClickItem;
    private Action<GameFormEditPlusListItem> m_OnLongClickItem;

    /// <summary>
    /// 列表项数据设置
    /// </summary>
    public GameFormEditPlusListItem SetData(int idTower, bool isAddObject = false)
    {
        // Exactly one of the three objects is shown. For example, id 0 with isAddObject true shows
        // only the add object, and id 0 with false shows only the empty one.
        bool isActive = idTower != 0;
        this.idTower = idTower;

        m_ActiveObject.SetActive(isActive);
        m_EmptyObject.SetActive(!isActive && !isAddObject);
        m_AddObject.SetActive(!isActive && isAddObject);
        if (!isActive)
            return this;

        // The tower entry is fetched only for a filled slot. Empty slots return before this.
        m_GameTowerListItem = m_PrefabGenerator.Get<GameTowerListItem>();
        m_GameTowerListItem.SetData(idTower);

        return this;
    }

    /// <summary>
    /// 硬编码数据设置
    /// </summary>
    public GameFormEditPlusListItem SetData(int idDTTower, int level, bool isAddObject = false)
    {
        bool isActive = idDTTower != 0;
        // idTower is set to 0 because a table id is not an owned tower id. As a result,
        // OnLongDownItem never fires for slots filled through this overload.
        this.idTower = 0;

        m_ActiveObject.SetActive(isActive);
        m_EmptyObject.SetActive(!isActive && !isAddObject);
        m_AddObject.SetActive(!isActive && isAddObject);
        // Unlike the owned-tower overload, this one always clears the selection highlight.
        m_SelectObject.SetActive(false);
        if (!isActive)
            return this;

        m_GameTowerListItem = m_PrefabGenerator.Get<GameTowerListItem>();
        m_GameTowerListItem.SetData(idDTTower, level);
        return this;
    }

    public GameFormEditPlusListItem SetOnClickItem(Action<GameFormEditPlusListItem> onClickItem)
    {
        m_OnClickItem = onClickItem;
        return this;
    }

    public GameFormEditPlusListItem SetLongOnClickItem(Action<GameFormEditPlusListItem> onLongClickItem)
    {
        m_OnLongClickItem = onLongClickItem;
        return this;
    }

    public GameFormEditPlusListItem SetSelect(bool isSelect)
    {
        m_SelectObject.SetActive(isSelect);
        return this;
    }

    public GameFormEditPlusListItem SetIndex(int index)
    {
        slotIndex = index;
        return this;
    }

    public void OnClickItem()
    {
        if (m_OnClickItem != null)
            m_OnClickItem(this);
    }

    public void OnLongDownItem()
    {
        // A long press on an empty slot, or on a slot filled from table data, is ignored.
        if (idTower != 0 && m_OnLongClickItem != null)
            m_OnLongClickItem(this);
    }

    public void OnLongUpItem()
    {
    }
}
