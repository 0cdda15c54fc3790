/*
 * Shows a single core's details in a pooled info item and forwards the caller's settings and
 * callbacks to it. While enabled, it listens to core inventory updates and refreshes the item when
 * the shown core changes. Optional previous and next buttons pass their direction to a caller
 * callback and replay the item's change animation.
 */
using System;
using UnityEngine;

public class CoreInfoPopup : PopupUI
{
    [SerializeField] private RectTransform m_RootRectTransform;
    [SerializeField] private bool m_IsLeft;
    [SerializeField] private GameObject m_InfoItemPrefab;
    [SerializeField] private GameObject m_MoveButtonsObject;

    private CoreInfoForPopupItem _coreInfoItem;
    /// <summary>
    /// Registers the prefab with the pool if it is missing, then pops the item once and caches it.
    /// Every member goes through this property, so whichever runs first creates the item.
    /// </summary>
    private CoreInfoForPopupItem m_CoreInfoItem
    {
        get
        {
            if (GameObjectPool.ContainsKey(m_InfoItemPrefab) == false)
            {
                GameObjectPool.RegisterPrefab(m_InfoItemPrefab.name, m_InfoItemPrefab);
            }

            if (_coreInfoItem == null)
            {
                _coreInfoItem = GameObjectPool.Pop(m_InfoItemPrefab, false, m_RootRectTransform).GetComponent<CoreInfoForPopupItem>();;
            }
            
            return _coreInfoItem;
        }
    }

    private System.Action<bool> m_OnClickOnClickMoveButton = null;

    /// <summary>
    /// The listener is attached while enabled and removed in OnDisable, so inventory changes only
    /// refresh the popup while it is active.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        AccountDataStore.instance.core.inventory.updateDelegate += UpdateCoreInfo;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        AccountDataStore.instance.core.inventory.updateDelegate -= UpdateCoreInfo;
    }

    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowPopup(values);
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        // Deactivating the object first runs OnDisable, which detaches the inventory listener
        // before the base hide.
        HidePopup(values);
        base.Hide(values);
        CompleteHideAnimation();
    }

    // Hide 처리하지 않고 UPDATE 하기 위해
    public void MoveCoreUpdate(params object[] values)
    {
        ShowPopup(values);
        m_MoveButtonsObject.SetActive(true);
    }

    public CoreInfoPopup SetWeightCombatPoint(int point)
    {
        m_CoreInfoItem.SetWeightCombatPoint(point);

        return this;
    }

    public CoreInfoPopup SetOnClickEquipOnButton(System.Action<CoreInfoForPopupItem> onClickEquipOnButton)
    {
        m_CoreInfoItem.SetOnClickEquipOnButton(onClickEquipOnButton);

        return this;
    }

    public CoreInfoPopup SetOnChangeInfo(System.Action<int> onChangeInfo)
    {
        m_CoreInfoItem.SetOnChangeInfo(onChangeInfo);

        return this;
    }

    /// <summary>
    /// ShowPopup hides the move buttons, so this must be called after Show for the buttons to stay
    /// visible.
    /// </summary>
    public CoreInfoPopup SetOnClickMoveButton(System.Action<bool> onClickOnClickMoveButton)
    {
        m_MoveButtonsObject.SetActive(true);
        m_OnClickOnClickMoveButton = onClickOnClickMoveButton;

        return this;
    }

    public CoreInfoPopup UpdateIDSlotEquipCore(int idSlotEquipCore)
    {
        m_CoreInfoItem.UpdateIdEquipedCore(idSlotEquipCore);

        return this;
    }

    /// <summary>
    /// Passes false for previous and true for next, so the caller can step through its own core
    /// list.
    /// </summary>
    public void OnClickPreviousButton()
    {
        if (m_OnClickOnClickMoveButton != null)
        {
            m_OnClickOnClickMoveButton(false);
        }
        m_CoreInfoItem.PlayChangeAnimation();
    }

    public void OnClickNextButton()
    {
        if (m_OnClickOnClickMoveButton != null)
        {
            m_OnClickOnClickMoveButton(true);
        }
        m_CoreInfoItem.PlayChangeAnimation();
    }

    private void ShowPopup(params object[] values)
    {
        m_CoreInfoItem
            .SetData(values)
            .SetOnClickHideButton(() =>
            {
                Hide();
            });
        // Move buttons start hidden on every show; SetOnClickMoveButton and MoveCoreUpdate turn
        // them back on.
        m_MoveButtonsObject.SetActive(false);
    }

    private void HidePopup(params object[] values)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only updates for the core currently shown trigger a refresh; all other keys are ignored.
    /// </summary>
    private void UpdateCoreInfo(int key, GiantCoreData data)
    {
        if (m_CoreInfoItem.coreData.idCore == key) 
        {
            m_CoreInfoItem.UpdateCoreData();
        }
    }
}
