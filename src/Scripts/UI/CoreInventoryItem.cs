/*
 * Shows the core inventory count and whether the inventory can be extended. The count refreshes
 * whenever the inventory store reports a new or updated core, and the full state is re-read after
 * the extend popup closes.
 */
using UnityEngine;

public class CoreInventoryItem : MonoBehaviour
{
    [SerializeField] private STText m_CountText = null;
    [SerializeField] private STGrayScaleGroup m_GrayScaleGroup = null;
    [SerializeField] private STButton m_UpButton = null;
    [SerializeField] private GameObject m_InventoryExtendNotiObject = null;
    [SerializeField] private CoreInventoryExtendPopup m_CoreInventoryExtendPopupPrefab = null;

    private bool m_IsEnableInventoryExtend = false;

    void Awake()
    {
        // Every handler added here is removed in OnDestroy, so the store does not keep calling a
        // destroyed component.
        AccountDataStore.instance.core.inventory.updateDelegate += OnUpdate;
        AccountDataStore.instance.core.inventory.newDelegate += OnUpdate;
        InitUI();
    }

    void OnDestroy()
    {
        AccountDataStore.instance.core.inventory.updateDelegate -= OnUpdate;
        AccountDataStore.instance.core.inventory.newDelegate -= OnUpdate;
    }

    public void OnClickInventoryUpButton()
    {
        if (!m_IsEnableInventoryExtend)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_INVENTORY_LEVEL_MAX_MSG);
            return;
        }

        // When the popup hides, InitUI re-reads the extend flag and count, since the extension may
        // have changed both.
        GlobalPopupManager.Inst.ShowPopup<CoreInventoryExtendPopup>(m_CoreInventoryExtendPopupPrefab).SetHidePopupAction(() =>  {
            InitUI();
        });
    }

    void InitUI()
    {
        var giantCore = AccountDataStore.instance.core;

        m_IsEnableInventoryExtend = giantCore.isEnableInventoryUp;
        SetCountText();
        SetExtendNotiObject();
        // The button is grayed out when no further extension is possible.
        m_GrayScaleGroup.SetActive(!giantCore.isEnableInventoryUp);
    }

    void SetCountText()
    {
        if (m_CountText != null)
        {
            m_CountText.text = AccountDataStore.instance.core.countString;
        }
    }

    void SetExtendNotiObject()
    {
        if (m_InventoryExtendNotiObject != null)
        {
            m_InventoryExtendNotiObject.SetActive(m_IsEnableInventoryExtend);
        }
    }

    /// <summary>
    /// Only the count is refreshed here; the extend flag and notice are updated only through
    /// InitUI.
    /// </summary>
    private void OnUpdate(int key, GiantCoreData data)
    {
        SetCountText();
    }
}
