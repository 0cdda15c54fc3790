/*
 * Shows one core's details in a popup or a sub-page and handles its action buttons. SetData or
 * SetSubPageData loads the core from AccountDataStore through SetPopupData. That method rebuilds
 * the list item and info item, decides which buttons are visible, and stores the equip context,
 * lock-button and decomposition flags in fields so later refreshes reuse them. A button handler
 * either checks a condition and shows a message, opens another popup, or sends a GiantHandler
 * request. On success, that request refreshes the view and fires the callback registered through
 * the chainable Set... methods.
 */
using System;
using UnityEngine;
using AL;

public class CoreInfoForPopupItem : MonoBehaviour
{
    [SerializeField] private STImage m_RootImage = null;
    [SerializeField] private STText m_EquipButtonText = null;
    [SerializeField] private STButton m_MountButton = null;
    [SerializeField] private STButton m_HideButton = null;
    [SerializeField] private STButton m_EnchantButton = null;
    [SerializeField] private STButton m_StatChange = null;
    [SerializeField] private STButton m_EvolutionButton = null;
    [SerializeField] private STButton m_LikeButton = null;
    [SerializeField] private STButton m_SmeltButton = null;
    [SerializeField] private STButton m_DecompositionButton = null;
    [SerializeField] private STGrayScaleGroup m_LikeGrayScale = null;
    [SerializeField] private GameObject m_CoreListItemPrefab = null;
    [SerializeField] private Transform m_CoreListItemParentTransform = null;
    [SerializeField] private GameObject m_ChangeEvoElementButton;
    [SerializeField] private STImage m_LikeImage = null;
    [SerializeField] private SpriteSet m_CoreLikeSpriteSet = null;
    [SerializeField] private Animator m_ChangeInfoAnimator = null;
    [SerializeField] private STPrefabGenerator m_CoreInfoPrefabGenerator = null;
    [SerializeField] private CoreStatChangePopup m_CoreStatChangePopupPrefab = null;
    [SerializeField] private CoreSmeltPopup m_CoreSmeltPopupPrefab = null;

    /// <summary>
    /// Reassigned on every SetPopupData. The click handlers read it directly, so a core must have
    /// been loaded before any button is used.
    /// </summary>
    [HideInInspector] public GiantCoreData coreData = null;

    /// <summary>
    /// Both child items are created on the first successful load and reused by every later load.
    /// </summary>
    CoreListItem m_CoreListItem = null;
    CoreInfoItem m_CoreInfoItem = null;

    Action<CoreInfoForPopupItem> m_OnClickEquipOnButton = null;
    Action<int> m_OnChangeInfo = null;
    Action<int> m_OnChangeEvoElement = null;
    Action<int> m_OnSmeltCore = null;
    Action m_OnDecompositionCore = null;
    Action m_OnClickHideButton = null;


    /// <summary>
    /// This is the equip context passed to SetPopupData. A value of -1 hides the mount button
    /// unless the core is already equipped, 0 selects the equip label, and any other value selects
    /// the change label.
    /// </summary>
    int m_IDEquipedCore;
    bool m_IsEnableLockButton;
    /// <summary>
    /// Holds the caller's flag already combined with coreData.IsDecomposition(). Refreshes pass
    /// this stored value back, so once it is false it stays false until the next SetData or
    /// SetSubPageData call.
    /// </summary>
    bool m_IsEnableDecomposition = false;
    /// <summary>
    /// Captured once in Awake and restored on each load, which undoes any scale change made to the
    /// list item parent in the meantime.
    /// </summary>
    Vector3 m_OriginalScale;

    void Awake()
    {
        m_OriginalScale = m_CoreListItemParentTransform.localScale;
    }

    /// <summary>
    /// The call is dispatched on the argument count and the exact runtime type of the second value.
    /// For example, SetData(12, 0) loads core 12 with equip context 0, SetData(12, false) loads it
    /// with the lock button disabled, and a boxed long matches neither branch. Any other count
    /// skips loading but still applies the popup layout.
    /// </summary>
    public CoreInfoForPopupItem SetData(params object[] values)
    {
        if (values == null)
        {
            return this;
        }

        if (values.Length == 1)
        {
            SetPopupData((int)values[0]);
        }
        else if (values.Length == 2)
        {
            if (values[1].GetType() == typeof(int))
            {
                SetPopupData((int)values[0], (int)values[1]);
            }
            else if (values[1].GetType() == typeof(bool))
            {
                SetPopupData((int)values[0], (bool)values[1]);
            }
        }
        // In popup mode the root image is opaque and the hide button is shown.
        SetSubPageUI(false);

        return this;
    }

    public void SetWeightCombatPoint(int point)
    {
        // Needs m_CoreInfoItem, which exists only after a successful load.
        m_CoreInfoItem.SetCombatWeightPoint(point);
    }

    public CoreInfoForPopupItem SetSubPageData(int id)
    {
        // Sub-page mode uses no equip context, keeps the lock button enabled, and allows
        // decomposition if the core permits it.
        SetPopupData(id, -1, true, true);
        SetSubPageUI(true);
        return this;
    }

    public CoreInfoForPopupItem SetOnClickEquipOnButton(Action<CoreInfoForPopupItem> onClickEquipOnButton)
    {
        m_OnClickEquipOnButton = onClickEquipOnButton;
        return this;
    }

    public CoreInfoForPopupItem SetOnClickHideButton(Action onClickHideButton)
    {
        m_OnClickHideButton = onClickHideButton;
        return this;
    }

    public CoreInfoForPopupItem SetOnChangeInfo(Action<int> onChangeInfo)
    {
        m_OnChangeInfo = onChangeInfo;
        return this;
    }

    public CoreInfoForPopupItem SetOnChangeEvoElement(Action<int> changeInfo)
    {
        m_OnChangeEvoElement = changeInfo;
        return this;
    }

    public CoreInfoForPopupItem SetOnSmeltCore(Action<int> changeInfo)
    {
        m_OnSmeltCore = changeInfo;
        return this;
    }

    public CoreInfoForPopupItem SetOnDecomposition(Action changeInfo)
    {
        m_OnDecompositionCore = changeInfo;
        return this;
    }

    public void OnClickEnchantButton()
    {
        // Uses the same check that controls the button's visibility. After moving to the tab, the
        // popup closes through the hide callback.
        if(!coreData.GetIsEnableSelect(CoreListType.CoreEnchantBase))
        {
            return;
        }
        OnClickMoveButton(CoreDetailPageSubTabType.Enchant);
        OnClickHideButton();
    }

    public void OnClickEvolutionButton()
    {
        if (!coreData.GetIsEnableSelect(CoreListType.CoreEvolutionBase))
        {
            return;
        }

        OnClickMoveButton(CoreDetailPageSubTabType.NormalEvolution);
        OnClickHideButton();
    }

    public void OnClickChangeEvoElementButton()
    {
        // A locked core is rejected before an equipped one, and each case shows its own message.
        if (coreData.isLock)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE_IN_LOCK);
            return;
        }

        if (coreData.isEquip)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE_IN_EQUIPMENT);
            return;
        }

        // If no evo-element item exists for this group and evo, the method does nothing and shows
        // no message.
        var itemData = Datatable.Inst.GetEvoElementItem(coreData.dtCharData.Group, coreData.evo);
        if (itemData is null)
        {
            return;
        }

        var changeEvoString = Datatable.Inst.GetUIText(UITextEnum.COMMON_EVO_FORMAT, coreData.evo);
        var itemName = AL.Util.StringFormat("{0} {1}", itemData.Name, changeEvoString);

        var changingMessage = Datatable.Inst.GetUIText(UITextEnum.CORE_CHANGE_EVO_ELEMENT_DESC_1, itemName);

        // The request is sent only after the player confirms. On success the view is not reloaded
        // here; the evo-element callback receives the core id instead.
        SystemPopupManager.Inst.ShowTwoButtonPopup(changingMessage)
        .SetClickOKButtonAction(() =>
        {
            GiantHandler.Inst.doChangeOldCore(coreData.idCore).SetSuccessAction(() => {
                m_OnChangeEvoElement?.Invoke(coreData.idCore);
            });
        });
        
        
    }

    public void OnClickStatChange()
    {
        if (coreData.isEmptyStat)
        {
            return;
        }
        // When the popup reports a stat change, OnChangeInfo reloads this view and notifies
        // m_OnChangeInfo.
        GlobalPopupManager.Inst.ShowPopup<CoreStatChangePopup>(m_CoreStatChangePopupPrefab, coreData).SetOnChangeStat(OnChangeInfo);
    }

    void OnClickMoveButton(CoreDetailPageSubTabType subTabType)
    {
        // If the Core panel is already current, its sub-tab is switched in place. Otherwise a new
        // Core panel is pushed. Both paths pass the tab index and the core id.
        if (PanelManager.inst.currentPanelData.type == PanelType.Core)
        {
            PanelManager.inst.currentPanelData.panel.ShowPanelByManager(null, (int)subTabType, coreData.idCore);
        }
        else
        {
            PanelManager.inst.PushPanel(PanelType.Core, false, subTabType, coreData.idCore);
        }
    }

    public void OnClickSmeltButton()
    {
        // The action runs whenever the smelt popup hides. It reloads this view with the stored
        // flags and then passes the core id to the smelt callback.
        GlobalPopupManager.Inst.ShowPopup<CoreSmeltPopup>(m_CoreSmeltPopupPrefab, coreData.idCore)
        .SetHidePopupAction(() =>  {
            SetPopupData(coreData.idCore, m_IDEquipedCore, m_IsEnableLockButton, m_IsEnableDecomposition);
            m_OnSmeltCore?.Invoke(coreData.idCore);
        });
    }

    public void OnClickDecompositionButton()
    {
        // Decomposition is refused for equipped cores first and then for locked cores, each with
        // its own message.
        if (coreData.isEquip)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_NOT_SELECT_REASON_13);
            return;
        }

        if (coreData.isLock)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_NOT_SELECT_REASON_14);
            return;
        }

        SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.CORE_DECOMPOSITION_MSG)
        .SetClickOKButtonAction(() =>
        {
            // On success this shows the reward result, notifies the owner, and closes the popup,
            // in that order.
            GiantHandler.Inst.doDecomposeCore(coreData.idCore).SetSuccessAction(() =>
            {
                GlobalOverlayPopupManager.Inst.ShowRewardResultPopup(RewardResultPopupType.Decomposition);
                m_OnDecompositionCore?.Invoke();
                OnClickHideButton();
            });
        });
    }

    public void UpdateCoreData()
    {
        SetPopupData(coreData.idCore, m_IDEquipedCore, m_IsEnableLockButton, m_IsEnableDecomposition);
    }

    /// <summary>
    /// Only the equip context changes; the lock and decomposition flags keep their stored values.
    /// </summary>
    public void UpdateIdEquipedCore(int idEquipedCore)
    {
        SetPopupData(coreData.idCore, idEquipedCore, m_IsEnableLockButton, m_IsEnableDecomposition);
    }

    public void PlayChangeAnimation()
    {
        // Turning the object off and on with the animator enabled makes the animation start again
        // on each call. SetPopupData disables the animator again on the next load.
        m_ChangeInfoAnimator.gameObject.SetActive(false);
        m_ChangeInfoAnimator.enabled = true;
        m_ChangeInfoAnimator.gameObject.SetActive(true);
    }

    public void OnClickMountButton()
    {
        // An equipped core is unequipped from its hero slot, found by FindIndex. An unequipped
        // core is handed to the equip callback together with this item.
        if (coreData.isEquip)
        {
            GiantHandler.Inst.doCancelEquipCore(coreData.useHero, FindIndex(coreData.useHero, coreData.idCore)).SetSuccessAction(() =>
            {
                OnChangeInfo();
            });
        }
        else
        {
            m_OnClickEquipOnButton?.Invoke(this);
        }
    }

    public void OnClickLikeButton()
    {
        // The lock toggle is refused, with a message, when the load disabled the lock button.
        // Otherwise the request flips the current lock state and refreshes on success.
        if(!m_IsEnableLockButton)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_LOCK_NOT_CHANGE_STATE_MSG);
            return;
        }

        if(coreData.isLock)
        {
            GiantHandler.Inst.doUnlockCore(coreData.idCore).SetSuccessAction(() =>
            {
                OnChangeInfo();
            });
        }
        else
        {
            GiantHandler.Inst.doLockCore(coreData.idCore).SetSuccessAction(() =>
            {
                OnChangeInfo();
            });
        }
    }

    public void OnClickHideButton()
    {
        m_OnClickHideButton?.Invoke();
    }

    /// <summary>
    /// The shorter overloads default to no equip context (-1), an enabled lock button, and no
    /// decomposition.
    /// </summary>
    void SetPopupData(int id)
    {
        SetPopupData(id, -1, true, false);
    }

    void SetPopupData(int id, bool isEnableLockButton)
    {
        SetPopupData(id, -1, isEnableLockButton, false);
    }

    void SetPopupData(int id, int idEquipedCore)
    {
        SetPopupData(id, idEquipedCore, true, false);
    }

    void SetPopupData(int id, int idEquipedCore, bool isEnableLockButton, bool isDecomposition)
    {
        // If the store has no core for this id, coreData becomes null and the method returns,
        // leaving the previous UI on screen.
        coreData = AccountDataStore.instance.GetCoreData(id);
        if (coreData == null)
        {
            return;
        }

        if (coreData.dtCharData == null)
        {
            return;
        }

        m_CoreListItemParentTransform.localScale = m_OriginalScale;
        m_ChangeInfoAnimator.enabled = false;
        m_LikeImage.sprite = coreData.isLock ? m_CoreLikeSpriteSet.GetSprite(SpriteType.Core_Like) : m_CoreLikeSpriteSet.GetSprite(SpriteType.Core_DisLike);

        m_IsEnableLockButton = isEnableLockButton;
        // The like button is grayed out whenever locking is disabled for this load.
        m_LikeGrayScale.SetActive(!m_IsEnableLockButton);
        m_IDEquipedCore = idEquipedCore;
        
        if (m_CoreListItem == null)
        {
            m_CoreListItem = GameObjectPool.Pop(m_CoreListItemPrefab, false, m_CoreListItemParentTransform, false).GetComponent<CoreListItem>();
        }
        m_CoreListItem.SetData(coreData, CoreListType.Normal);
        
        if (m_CoreInfoItem == null)
        {
            m_CoreInfoItem = m_CoreInfoPrefabGenerator.Get<CoreInfoItem>();
        }
        
        m_CoreInfoItem.SetData(coreData);
        // The mount button shows when the core is already equipped, or when an equip context was
        // given and the datatable allows equipping this core. For example, with context -1 and an
        // unequipped core, it stays hidden.
        bool isActiveEquip = coreData.isEquip || (idEquipedCore != -1 && Datatable.Inst.IsEnableEquipCore(coreData.idDtCore));

        m_MountButton.gameObject.SetActive(isActiveEquip);
        
        // Release wins over the context. Otherwise context 0 gives the equip label, and any other
        // id gives the change label.
        if (isActiveEquip)
        {
            if (coreData.isEquip)
            {
                m_MountButton.SetMarker(1802);
                m_EquipButtonText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_RELEASE);
            }
            else if(idEquipedCore == 0)
            {
                m_MountButton.SetMarker(1801);
                m_EquipButtonText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_EQUIP);
            }
            else
            {
                m_MountButton.SetMarker(1803);
                m_EquipButtonText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_CHANGE);
            }
        }

        // Stat change is hidden for cores with no stats and for UNIQUE cores.
        m_StatChange.gameObject.SetActive(!coreData.isEmptyStat && coreData.coreType != CORE_TYPE.UNIQUE);

        m_EnchantButton.gameObject.SetActive(coreData.GetIsEnableSelect(CoreListType.CoreEnchantBase));
        m_EvolutionButton.gameObject.SetActive(coreData.GetIsEnableSelect(CoreListType.CoreEvolutionBase));
        // This button appears only for HERO or MIGHTY cores whose ver is 0.
        m_ChangeEvoElementButton.SetActive(coreData.ver == 0 && (coreData.coreType == CORE_TYPE.HERO || coreData.coreType == CORE_TYPE.MIGHTY));

        m_SmeltButton.gameObject.SetActive(coreData.GetIsEnableSelect(CoreListType.CoreSmelt));

        // The caller's flag and the core's own check must both hold.
        m_IsEnableDecomposition = isDecomposition && coreData.IsDecomposition();
        m_DecompositionButton.gameObject.SetActive(m_IsEnableDecomposition);
    }

    void SetSubPageUI(bool isSubPage)
    {
        // Only the alpha changes: 0 on a sub-page, 1 in a popup. The image's RGB values are kept.
        m_RootImage.color = new Color(m_RootImage.color.r, m_RootImage.color.g, m_RootImage.color.b, isSubPage ? 0f : 1f);
        m_HideButton.gameObject.SetActive(!isSubPage);
    }

    private int FindIndex(int idHero, int idCore)
    {
        // Scans the hero's core map for the entry whose value is this core id and returns that
        // entry's key as the slot. It returns -1 if no entry matches.
        foreach (var data in AccountDataStore.instance.heroes[idHero].core)
        {
            if (data.Value == idCore)
                return data.Key;
        }
        return -1;
    }

    /// <summary>
    /// Every successful request in this class funnels through here: the view reloads with the
    /// stored flags, then the owner receives the core id.
    /// </summary>
    private void OnChangeInfo()
    {
        SetPopupData(coreData.idCore, m_IDEquipedCore, m_IsEnableLockButton, m_IsEnableDecomposition);
        m_OnChangeInfo?.Invoke(coreData.idCore);
    }
}
