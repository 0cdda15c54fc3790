/*
 * Shows a detail panel for the core the player clicks in a CoreList and keeps the list's selection
 * in step with it. The panel is a single pooled instance that m_CoreInfoItem creates lazily, and
 * it is hidden whenever this handler is disabled. After an evolution-element change or a
 * decomposition, the list is reloaded and the same index is clicked again, so the panel moves to
 * whichever core now sits there. An empty list hides the panel.
 */
using UnityEngine;

public class UICoreInfoSubPageHandler : UICharacterSubPageHandler
{
    [SerializeField]
    private GameObject m_InfoItemPrefab;
    private int m_IdSelectCore;
    private CoreInfoForPopupItem _coreInfoItem;
    /// <summary>
    /// On first access the prefab is registered with the pool if needed and one instance is popped
    /// under this transform; later accesses return that same instance.
    /// </summary>
    private CoreInfoForPopupItem m_CoreInfoItem
    {
        get
        {
            if (!GameObjectPool.ContainsKey(m_InfoItemPrefab))
            {
                GameObjectPool.RegisterPrefab(m_InfoItemPrefab.name, m_InfoItemPrefab, true);
            }
            if (_coreInfoItem == null)
            {
                _coreInfoItem = GameObjectPool.Pop(m_InfoItemPrefab, false, transform, false).GetComponent<CoreInfoForPopupItem>();
            }
            return _coreInfoItem;
        }
    }

    protected override void OnDisable()
    {
        if (_coreInfoItem != null)
        {
            _coreInfoItem.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unmarks the previous core if the list still has it, marks the clicked one, fills the panel
    /// and rebinds its three callbacks.
    /// </summary>
    public override void OnClickCoreItem(CoreList list, CoreListItem item)
    {
        if (m_IdSelectCore != 0)
        {
            var coreListItem = list.GetCoreListItemById(m_IdSelectCore);
            if (coreListItem != null)
            {
                coreListItem.SetSelectItem(CoreListItemSelectType.NotSelect);
            }
        }

        m_CoreInfoItem.gameObject.SetActive(true);
        m_IdSelectCore = item.coreData.idCore;
        list.SetIdSelect(m_IdSelectCore);
        item.SetSelectItem(CoreListItemSelectType.InfoSelect);
        m_CoreInfoItem.SetSubPageData(m_IdSelectCore);
        // The index is taken at click time, and the callbacks reuse it after the list reloads.
        var selectedIndex = list.GetIndexById(m_IdSelectCore);

        m_CoreInfoItem.SetOnChangeEvoElement((idCore) =>
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_CHANGE_EVO_ELEMENT_DESC_2);
            list.Init(CoreListType.Normal);
            list.ClickItem(selectedIndex);
            if (list.coreLists.Count == 0 && _coreInfoItem != null)
            {
                _coreInfoItem.gameObject.SetActive(false);
            }
        });

        m_CoreInfoItem.SetOnDecomposition(() =>
        {
            list.Init(CoreListType.Normal);
            list.ClickItem(selectedIndex);
            if(list.coreLists.Count == 0 && _coreInfoItem != null)
            {
                _coreInfoItem.gameObject.SetActive(false);
            }
        });

        // Smelting leaves the list as it is and only reloads the panel for the selected core.
        m_CoreInfoItem.SetOnSmeltCore((idCore) =>
        {
            m_CoreInfoItem.SetSubPageData(m_IdSelectCore);
            if (list.coreLists.Count == 0 && _coreInfoItem != null)
            {
                _coreInfoItem.gameObject.SetActive(false);
            }
        });
    }
}
