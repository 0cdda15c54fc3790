/*
 * Base for character sub pages: every hook is an empty virtual, so a derived page overrides only
 * what it uses. SetData(CharListItem) picks one of three typed overloads from the item's runtime
 * type, and a null item resets the controls instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICharacterSubPageHandler : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public virtual void Close()
    {
    }

    public void SetData(CharListItem item)
    {
        if (item == null)
        {
            ResetControls();
            return;
        }

        Type type = item.GetType();
        // Exact type match: a subclass of any of the three list item types matches none of these
        // checks and is ignored, as is any other type.
        if (type.Equals(TypeOfHeroListItem))
        {
            SetData(item as HeroListItem);
            return;
        }
        if (type.Equals(TypeOfGiantListItem))
        {
            SetData(item as GiantListItem);
            return;
        }
        if (type.Equals(TypeOfTowerListItem))
        {
            SetData(item as TowerListItem);
            return;
        }
    }

    public virtual void SetData(HeroListItem item) { }
    public virtual void SetData(GiantListItem item) { }
    public virtual void SetData(TowerListItem item) { }

    public virtual void SetCostumeData(int idCostume) { }
    public virtual void SetSwapTargetHeroData(HeroListItem item) { }
    public virtual void SetSubPageType(int type) { }
    public virtual void SetCoreList(CoreList coreList) { }

    public virtual void SetTargetIDCore(CoreList coreList,int idCore) { }

    public virtual void SetOnClearSwapTarget(Action onClearSwapTarget) { }
    public virtual void SetOnClickEmptySlotItem(Action onClickEmptySlot) { }
    public virtual void SetOnClickSwapTargetSlotItem(Action<int, int> onClickTargetSlot) { }

    public virtual void SetOnClickCloseBtnAction(Action<int> action) { }

    public virtual void SetTargetSelected(bool value) { }

    public virtual void OnClickCoreItem(CoreList list, CoreListItem item) { }
    public virtual void OnLongClickCoreItem(CoreList list, CoreListItem item) { }

    public virtual void UpdateData() { }

    protected virtual void ResetControls() {}

    /// <summary>
    /// Type objects cached once per class for the comparisons in SetData.
    /// </summary>
    private static Type TypeOfHeroListItem = typeof(HeroListItem);
    private static Type TypeOfGiantListItem = typeof(GiantListItem);
    private static Type TypeOfTowerListItem = typeof(TowerListItem);
}
