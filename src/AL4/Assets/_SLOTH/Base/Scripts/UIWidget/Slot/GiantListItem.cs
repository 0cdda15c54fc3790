/*
 * Shows one giant in a character list. It keeps the GiantGiantData it was given and feeds its face
 * image and level to the base item. It can also mark a giant as broken in guild battle, with a
 * cool-time object and a long-click handler.
 */
using UnityEngine;

public class GiantListItem : PlantCharListItem
{
    [SerializeField] private GameObject m_CoolTimeObject;

    private GiantGiantData m_MyData = null;

    public GiantGiantData GetGiantData() { return m_MyData; }
    public int GetLevel() { return m_MyData.level; }

    public string GetName() { return Datatable.Inst.dtGiantData[m_MyData.idGiant].Name; }

    /// <summary>
    /// Ordering is delegated entirely to the underlying data objects.
    /// </summary>
    public int CompareTo(GiantListItem item)
    {
        return m_MyData.CompareTo(item.m_MyData);
    }

    public bool isGuildBattleBroken()
    {
        return m_MyData.isGuildBattleBroken;
    }

    public void SetGiantData(GiantGiantData data)
    {
        m_MyData = data;
        UpdateControl();
    }

    /// <summary>
    /// SetGiantData clears the cool-time object and onLongClick through UpdateControl, so both are
    /// set after it. The method returns this so calls can chain.
    /// </summary>
    public GiantListItem SetGuildBattleItem(GiantGiantData data, System.Action<CharListItem> onLongClick)
    {
        SetGiantData(data);
        this.onLongClick = onLongClick;
        m_CoolTimeObject.SetActive(isGuildBattleBroken());
        return this;
    }

    /// <summary>
    /// Reloads fresh data for the same giant id from AccountDataStore, clearing the guild-battle
    /// state first.
    /// </summary>
    public override void UpdateData()
    {
        m_CoolTimeObject.SetActive(false);
        onLongClick = null;
        SetGiantData(AccountDataStore.instance.GetGiantData(m_MyData.idGiant));
    }

    public override int GetID()
    {
        return m_MyData.idGiant;
    }

    public override CHARACTER_TYPE GetCharType()
    {
        return CHARACTER_TYPE.GIANT;
    }

    /// <summary>
    /// Every data change resets the cool-time object and long-click handler before redrawing the
    /// face and level.
    /// </summary>
    private void UpdateControl()
    {
        m_CoolTimeObject.SetActive(false);
        onLongClick = null;
        SetData(m_MyData.faceImage, m_MyData.level, false, true);
    }

    public void CheckNotification()
    {
        m_NotiObj.SetActive(m_MyData.isLevelUpNotification);
    }
}
