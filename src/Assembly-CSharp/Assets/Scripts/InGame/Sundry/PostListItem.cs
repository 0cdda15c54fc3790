/*
 * Fills one mailbox row from a post stored in AccountDataStore under a given id and reports the
 * row's item back to its owner. SetPostData must run first: it caches the post, then builds the
 * message from the post's type string, picks the icon and shows the remaining time. The click,
 * long-press and item-check members all read that cached post. The get-button click passes the row
 * itself to the stored callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PostListItem : STScrollRectItem, INeedCheckItem {

    [SerializeField]
    private STText m_MessageText;

    [SerializeField]
    private TimeTextLinker m_TimeText;

    [SerializeField]
    private RewardItemSlotItem m_ItemSlot;

    private Action<PostListItem> m_OnClickGetButtonAction;

    /// <summary>
    /// Null until SetPostData finds its id, so every member that reads it needs a successful
    /// SetPostData first.
    /// </summary>
    private GiantPostData m_PostData;
    public string idPost {
        get {
            return m_PostData._id;
        }
    }

    public long sendTime {
        get {
            return m_PostData.sendTime;
        }
    }

    public GiantPostData postData {
        get {
            return m_PostData;
        }
    }

    public void SetPostData(string idPost) {
        // An unknown id leaves the row untouched, still showing whatever post it held before.
        if (!AccountDataStore.instance.posts.ContainsKey(idPost)) {
            return;
        }

        m_PostData = AccountDataStore.instance.posts[idPost];

        // The type string maps case-sensitively: "bonusPurchase" gives Bonus, "purchase" gives
        // Purchase, either hive string gives HiveItem, and anything else falls back to the post's
        // own message text.
        var postType = GetPostType(m_PostData.postType);
        switch (postType) {
            case PostType.Bonus:
                SetPurchaseMessage(true);
                break;
            case PostType.Purchase:
                SetPurchaseMessage(false);
                break;
            case PostType.HiveItem:
                SetHiveItemMessage();
                break;
            default:
                SetDefaultMessage();
                break;
        }

        SetPostIcon(m_PostData);
        
        SetLeftTime(m_PostData.limitTime);
    }

    public void SetOnClickGetButtonAction(Action<PostListItem> onClickGetButtonAction) {
        m_OnClickGetButtonAction = m_OnClickGetButtonAction.AppendOrClear(onClickGetButtonAction);
    }

    private void SetPurchaseMessage(bool isBonus) {
        // The post's extra field holds the goods id here. If it is not in the goods table, the raw
        // message is shown instead.
        if (Datatable.Inst.dtGoods.TryGetValue(m_PostData.extra,out var goods)) {
            // Only gold or cash rewards can get the bonus wording. Every other item says the goods
            // arrived, even for a bonus post.
            if (m_PostData.idItem == ItemIdTable.GOLD || m_PostData.idItem == ItemIdTable.CASH) {
                m_MessageText.text = Datatable.Inst.GetUIText(isBonus ? UITextEnum.POST_GOODS_BONUS : UITextEnum.POST_GOODS_ARRIVED, goods.Name);
            }
            else {
                m_MessageText.text = Datatable.Inst.GetUIText(UITextEnum.POST_GOODS_ARRIVED, goods.Name);
            }
        }
        else {
            SetDefaultMessage();
        }
    }

    private void SetHiveItemMessage() {
        // Only a reason of exactly "p" counts as a promotion and gets the free-crystal text with
        // the post's value.
        if (IsHivePromotion(m_PostData.reason)) {
            m_MessageText.text = Datatable.Inst.GetUIText(UITextEnum.POST_FREE_CRISTAL_REWARD, m_PostData.value);
        } else {
            var isPlusMark = Datatable.Inst.IsPlusMark(m_PostData.idItem);
            var rewardMsg = Datatable.Inst.GetUIText(UITextEnum.POST_REWARD,
                Datatable.Inst.GetItemName(m_PostData.idItem));
            // Items marked as plus show "+value" and the rest show "xvalue". For example, 50 of a
            // plus-mark item renders as the reward text followed by "+50".
            m_MessageText.text = AL.Util.StringFormat(isPlusMark ? "<color=#{0}>{1}</color> +{2}" : "<color=#{0}>{1}</color> x{2}",
            GlobalDataStore.Inst.GetGameColorString(ColorType.Normal),
                rewardMsg,
                m_PostData.value);
        }
    }

    private void SetDefaultMessage() {
        m_MessageText.text = m_PostData.message;
    }

    private void SetPostIcon(GiantPostData postData) {
        // An item id of 0 means the post carries no item, so the generic post sprite replaces the
        // item slot.
        if (postData.idItem == 0) {
            m_ItemSlot.SetSprite(SpriteType.Icon_PostDefault, 0, 0);
        }
        else {
            m_ItemSlot.SetItem(m_PostData.idItem, m_PostData.value);
        }
    }

    private void SetLeftTime(long limitMillis) {
        // The remaining milliseconds are scaled to whole seconds and truncated. For example, a
        // limit 90,000 ms past server time gives 90. If that reaches the forever-time setting, a
        // fixed label replaces the countdown.
        if ((int) ((limitMillis - GiantHandler.Inst.serverTime) * 0.001f) >= Datatable.Inst.settingData.MailForeverTime) {
            m_TimeText.SetText(UITextEnum.POST_FOREVER_TIME);
        }
        else {
            m_TimeText.SetServerEndTime(limitMillis);
        }
    }

    public void OnClickGetButton() {
        m_OnClickGetButtonAction?.Invoke(this);
    }

    public void OnLongDownItem() {
        TooltipManager.Inst.ShowTooltip(TooltipType.Post, m_ItemSlot.rectTransformRef, m_PostData._id);
    }

    public void OnLongUpItem() {
        TooltipManager.Inst.HideTooltip(TooltipType.Item);
    }

    /// <summary>
    /// Reports the post's item id and count whether or not it has expired. The return value is true
    /// only while the post is unexpired.
    /// </summary>
    public bool OnNeedCheckItem(out int idItem, out int count) {
        idItem = m_PostData.idItem;
        count = m_PostData.value;

        return !m_PostData.isExpired;
    }

    static PostType GetPostType(string str) {
        if (String.IsNullOrEmpty(str)) return PostType.None;
        if (str.Equals("bonusPurchase"))
            return PostType.Bonus;
        if (str.Equals("purchase"))
            return PostType.Purchase;
        if (str.Equals("hiveItem") || str.Equals("hiveItemPaid"))
            return PostType.HiveItem;

        return PostType.None;
    }

    static bool IsHivePromotion(string str) {
        if (string.IsNullOrEmpty(str))
            return false;

        return str.Equals("p");
    }
}
