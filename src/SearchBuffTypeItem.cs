/*
 * Shows one search-buff slot as either empty or active, and can pop up a detail panel for it.
 * SetType stores the slot type and edit flag, marks the empty button and calls Init, which reads
 * this type's buff from the account store and hands it to UpdateSearchBuff. UpdateSearchBuff
 * switches between the empty and active views and fills the count, level and item. For an empty
 * slot it instead lights an effect when a fitting item is owned. ShowDetail fills the detail
 * panel, calls the detail callback with true and starts a timed hide that calls it with false.
 */
using Giant;
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SearchBuffTypeItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_EmptyObject;

    [SerializeField]
    private GameObject m_ActiveObject;

    [SerializeField]
    private GameObject m_DetailObject;

    [SerializeField]
    private STImage m_EmptyImage;

    [SerializeField]
    private STButton m_EmptyButton;

    [SerializeField]
    private STButton m_BuffCancelButton;

    [SerializeField]
    private RewardItemSlotItem m_SlotItem;

    [SerializeField]
    private SpriteSet m_SearchBuffEmptyIconSpriteSet;

    [SerializeField]
    private STText m_LevelText;

    [SerializeField]
    private STText m_CountText;

    [SerializeField]
    private STText m_NameText;

    [SerializeField]
    private STText m_EffectText;

    [SerializeField]
    private STEffectGenerator m_EmptyEffectGenerator;

    /// <summary>
    /// Called with this slot's type when the empty button is pressed; nothing happens if it was
    /// never set.
    /// </summary>
    private Action<SEARCH_BUFF_TYPE> m_OnClickUse;

    /// <summary>
    /// Called with true and the slot type when the detail panel opens, and with false when the
    /// timed hide closes it.
    /// </summary>
    private Action<bool, SEARCH_BUFF_TYPE> m_OnClickDetail;

    private bool m_IsInitDetail;

    private bool m_IsEditBuff;

    private SEARCH_BUFF_TYPE m_SearchBuffType;

    /// <summary>
    /// Count from the last buff passed to UpdateSearchBuff, kept so the plain count text can be
    /// restored after the detail view.
    /// </summary>
    private int m_RemainBuffCount;

    /// <summary>
    /// Closes the detail panel and cancel button whenever the component is disabled, so the item
    /// never reappears with them still showing.
    /// </summary>
    private void OnDisable()
    {
        OnHideDetailUIInit();
    }

    /// <summary>
    /// Setters return this so they can be chained. SetType should come after the callbacks are set
    /// only if Init's results do not depend on them, which they don't here.
    /// </summary>
    public SearchBuffTypeItem SetType(SEARCH_BUFF_TYPE searchBuffType, bool isEditBuff)
    {
        this.m_SearchBuffType = searchBuffType;
        this.m_IsEditBuff = isEditBuff;
        // Offsets the marker by the buff type, so each slot type's empty button gets its own
        // marker.
        this.m_EmptyButton.SetMarker((24000 + (int)this.m_SearchBuffType), Array.Empty<int>());
        this.Init();
        return this;
    }

    public SearchBuffTypeItem SetOnClickEmpty(Action<SEARCH_BUFF_TYPE> onClickUse)
    {
        this.m_OnClickUse = onClickUse;
        return this;
    }

    public SearchBuffTypeItem SetOnClickDetail(Action<bool, SEARCH_BUFF_TYPE> onClickDetail)
    {
        this.m_OnClickDetail = onClickDetail;
        return this;
    }

    public void OnDetailButton()
    {
        this.ShowDetail();
    }

    public void OnClickEmptyButton()
    {
        if (this.m_OnClickUse != null)
        {
            this.m_OnClickUse(this.m_SearchBuffType);
        }
    }

    public void OnClickCancelButton()
    {
        this.CancelSearchBuff();
    }

    public void OnClickHideDetail()
    {
        // Cancels the pending timed hide before closing the panel; unlike the timed path, this
        // path does not call the detail callback with false.
        base.StopCoroutine("WaitHidePopup");
        this.OnHideDetailUIInit();
    }

    private void Init()
    {
        // Empty-slot sprites are laid out from 2000 by type, so a type whose integer value is 1
        // gets sprite 2000 and the next type gets 2001.
        this.m_EmptyImage.sprite = this.m_SearchBuffEmptyIconSpriteSet.GetSprite((SpriteType)(2000 + (int)this.m_SearchBuffType - 1));
        // Passes null when the store, its buff table or this type's entry is missing, which
        // UpdateSearchBuff treats as an empty slot.
        if (AccountDataStore.instance != null && AccountDataStore.instance.searchBuff != null && AccountDataStore.instance.searchBuff.ContainsKey((int)this.m_SearchBuffType))
        {
            this.UpdateSearchBuff(AccountDataStore.instance.searchBuff[(int)this.m_SearchBuffType]);
        }
        else
        {
            this.UpdateSearchBuff(null);
        }
    }

    public void UpdateSearchBuff(GiantSearchBuff searchBuff_)
    {
        GiantSearchBuff giantSearchBuff = searchBuff_;
        // Outside edit mode an empty slot hides the whole item and skips every other UI change.
        if (!this.m_IsEditBuff && giantSearchBuff == null)
        {
            base.gameObject.SetActive(false);
            return;
        }
        // Exactly one of the empty and active views is shown, and each update also closes the
        // detail panel and cancel button.
        this.m_EmptyObject.SetActive(giantSearchBuff == null);
        this.m_ActiveObject.SetActive(giantSearchBuff != null);
        this.m_DetailObject.SetActive(false);
        this.m_BuffCancelButton.gameObject.SetActive(false);
        if (giantSearchBuff != null)
        {
            // For an active buff, the count, level and item icon come from the buff record, and
            // the empty-slot effect is turned off.
            this.m_RemainBuffCount = giantSearchBuff.count;
            this.m_CountText.text = this.m_RemainBuffCount.ToString();
            this.m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, new object[]
            {
                giantSearchBuff.itemLevel,
                35
            });
            this.m_SlotItem.SetItem(giantSearchBuff.idItem, 0);
            this.m_EmptyEffectGenerator.gameObject.SetActive(false);
            return;
        }
        // The empty-slot effect lights only when the content is unlocked and the account owns at
        // least one item (count above zero) whose type fits this slot; the scan stops at the first
        // match.
        bool flag = false;
        if (Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.SEARCH_BUFF))
        {
            foreach (KeyValuePair<int, int> enumerator in AccountDataStore.instance.items)
            {
                if (enumerator.Value > 0)
                {
                    ITEM_TYPE itemType = Datatable.Inst.GetItemType(enumerator.Key);
                    if (this.IsEnableItemType(itemType, this.m_SearchBuffType))
                    {
                        flag = true;
                        break;
                    }
                }
            }
        }
        this.m_EmptyEffectGenerator.gameObject.SetActive(flag);
    }

    private bool IsEnableItemType(ITEM_TYPE itemType, SEARCH_BUFF_TYPE searchBuffType)
    {
        // Elixir slots accept only ELIXIR items and scroll slots only SCROLL items; any other slot
        // type accepts nothing.
        if (searchBuffType != SEARCH_BUFF_TYPE.SB_ELIXIR_TYPE)
        {
            return searchBuffType != SEARCH_BUFF_TYPE.SB_SCROLL_TYPE ? false : itemType == ITEM_TYPE.SCROLL;
        }
        return itemType == ITEM_TYPE.ELIXIR;
    }

    private void ShowDetail()
    {
        if (!this.m_IsInitDetail)
        {
            // Finds the active buff's item row, then the search-buff row keyed by its Val0, and
            // returns without opening the panel when that row is absent.
            Datatable.ItemBase itemBase = Datatable.Inst.dtItemBase[AccountDataStore.instance.searchBuff[(int)this.m_SearchBuffType].idItem];
            if (!Datatable.Inst.dtSearchBuff.ContainsKey(itemBase.Val0))
            {
                return;
            }
            Datatable.SearchBuff searchBuff = Datatable.Inst.dtSearchBuff[itemBase.Val0];
            this.m_NameText.text = itemBase.Name;
            // Name colour is picked by tier minus one, so a tier 3 item uses colour index 2; the
            // tooltip text is chosen by the item's Val1.
            this.m_NameText.color = GlobalDataStore.Inst.GetGameColor((ColorType)(0 + itemBase.Tier - 1));
            this.m_EffectText.text = searchBuff.TooltipByLevel(itemBase.Val1);
        }
        else
        {
            // Count is shown as remaining over the configured buff life, for example "3 / 10".
            this.m_CountText.text = AL.Util.StringFormat("{0} / {1}", new object[]
            {
                this.m_RemainBuffCount,
                Datatable.Inst.settingData.SearchBuffLife
            });
        }
        // The cancel button appears in the panel only in edit mode.
        this.m_BuffCancelButton.gameObject.SetActive(this.m_IsEditBuff);
        this.m_DetailObject.gameObject.SetActive(true);
        if (this.m_OnClickDetail != null)
        {
            this.m_OnClickDetail(true, this.m_SearchBuffType);
        }
        // Restarts the hide timer so a repeated tap extends the open time; stopping by name works
        // because the coroutine is started by the same string name.
        base.StopCoroutine("WaitHidePopup");
        base.StartCoroutine("WaitHidePopup");
    }

    private void CancelSearchBuff()
    {
        // The cancel request is sent to the server handler only when the user confirms the popup.
        SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.SEARCH_BUFF_CLEAR_CONFIRM_DESC).SetClickOKButtonAction(delegate
        {
            GiantHandler.Inst.doSearchBuffCancel((int)this.m_SearchBuffType);
        });
    }

    private IEnumerator WaitHidePopup()
    {
        // Waits in real time, so a changed Time.timeScale neither speeds up nor stalls the hide.
        yield return new WaitForSecondsRealtime(TooltipManager.Inst.HideWaitTime);
        if (this.m_OnClickDetail != null)
        {
            this.m_OnClickDetail(false, this.m_SearchBuffType);
        }
        this.OnHideDetailUIInit();
        yield break;
    }

    private void OnHideDetailUIInit()
    {
        // Restores the plain count that the detail view may have replaced.
        this.m_CountText.text = this.m_RemainBuffCount.ToString();
        this.m_DetailObject.gameObject.SetActive(false);
        this.m_BuffCancelButton.gameObject.SetActive(false);
    }
}
