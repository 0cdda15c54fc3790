/*
 * Renders one line of a gotcha box's contents list from a goods-description row. SetItem decides
 * between describing a whole goods entry and describing a single item with a count. It picks
 * colors by importance or currency type. It then adds a daily or instant label for daily boxes
 * and, last, a first-bonus suffix.
 */
using UnityEngine;

public class GotchaBoxDetailListItem : STScrollRectItem {
    [SerializeField]
    private STText m_GoodNameText;

    [SerializeField]
    private GameObject m_MainItemObject;

    public void SetItem(bool isDailyItem, int idGoodsDesc, bool isFirstBonus) {
        Datatable.GoodsDesc goodsDesc = Datatable.Inst.dtGoodsDesc[idGoodsDesc];
        int isMainItem = goodsDesc.IsMainItem;
        // The main-item marker shows for a main item or for a row flagged as first bonus in the
        // table. This is separate from the isFirstBonus argument, which only affects the text.
        m_MainItemObject.SetActive(isMainItem == 1 || goodsDesc.IsFirstBonus == 1);

        // A positive goods reference means the row points at a goods entry. Otherwise it is an
        // item id with a quantity.
        if (goodsDesc.GoodsRefID > 0) {
            SetGoodsItem(goodsDesc.GoodsRefID, goodsDesc.ItemVal, isMainItem == 1, isDailyItem, goodsDesc.IsPaid);
        }
        else {
            SetCount(goodsDesc.ItemID, goodsDesc.ItemVal, isMainItem == 1, isDailyItem, goodsDesc.IsPaid);
        }

        // This must run after the setters above because they assign the text outright. Appending
        // earlier would be overwritten.
        if (isFirstBonus) m_GoodNameText.text += Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FIRST_BONUS);
    }

    private void SetGoodsItem(int idGoods, int count, bool isMainItem, bool isDailyItem, int isPaid = -1) {
        Datatable.Goods goods = Datatable.Inst.dtGoods[idGoods];
        // Main items are drawn in the attack color and others in the normal color, for example
        // "<color=#…>Name</color> x3" for a count of 3.
        string colorStr = isMainItem
            ? GlobalDataStore.Inst.GetGameColorString(ColorType.Attack)
            : GlobalDataStore.Inst.GetGameColorString(ColorType.Normal);
        string rewardMsg = string.Empty;

        rewardMsg = AL.Util.StringFormat("<color=#{0}>{1}</color> x{2}", colorStr, goods.Name, count);

        if (isDailyItem) {
            // isPaid of exactly 0 marks the daily portion. Any other value, including the -1
            // default, is labelled instant.
            if (isPaid == 0) {
                m_GoodNameText.text = AL.Util.StringFormat("{0} <color=#{1}>{2}</color>", rewardMsg,
                    GlobalDataStore.Inst.GetGameColorString(ColorType.Highlight),
                    Datatable.Inst.GetUIText(UITextEnum.PURCHASE_GOODS_DAILY_TYPE));
            }
            else {
                m_GoodNameText.text = AL.Util.StringFormat("{0} <color=#{1}>{2}</color>", rewardMsg,
                    GlobalDataStore.Inst.GetGameColorString(ColorType.Complete),
                    Datatable.Inst.GetUIText(UITextEnum.PURCHASE_GOODS_INSTANT_TYPE));
            }
        }
        else {
            m_GoodNameText.text = rewardMsg;
        }
    }

    private void SetCount(int idItem, int count, bool isMainItem, bool isDailyItem, int isPaid = -1) {
        // Stays empty when idItem is 0 or less, so the color tag is built with no color value.
        string colorStr = string.Empty;
        var itemType = Datatable.Inst.GetItemType(idItem);
        var isPlusMark = Datatable.Inst.IsPlusMark(idItem);

        if (idItem > 0) {
            // Experience, gold, ether and cash always use their own currency colors whatever
            // isMainItem says. Only other item types use the main/normal split.
            switch (itemType) {
                case ITEM_TYPE.MASTER_EXP:
                    colorStr = GlobalDataStore.Inst.GetGameColorString(ColorType.BaseExp);
                    break;
                case ITEM_TYPE.GOLD:
                    colorStr = GlobalDataStore.Inst.GetGameColorString(ColorType.Gold);
                    break;
                case ITEM_TYPE.ETHER:
                    colorStr = GlobalDataStore.Inst.GetGameColorString(ColorType.Ether);
                    break;
                case ITEM_TYPE.CASH:
                    colorStr = GlobalDataStore.Inst.GetGameColorString(ColorType.Cash);
                    break;
                default:
                    colorStr = isMainItem
                        ? GlobalDataStore.Inst.GetGameColorString(ColorType.Attack)
                        : GlobalDataStore.Inst.GetGameColorString(ColorType.Normal);
                    break;
            }
        }

            string rewardMsg = AL.Util.StringFormat(isPlusMark ? "<color=#{0}>{1}</color> +{2}" : "<color=#{0}>{1}</color> x{2}", colorStr,
                Datatable.Inst.GetItemName(idItem),
                count);
        
        // Unpaid gold or cash puts the bonus label before the item name inside the same color tag.
        // It replaces the message built just above.
        if ((itemType == ITEM_TYPE.CASH || itemType == ITEM_TYPE.GOLD) && isPaid == 0) {
            rewardMsg = AL.Util.StringFormat(isPlusMark ? "<color=#{0}>{1} {2}</color> +{3}" : "<color=#{0}>{1} {2}</color> x{3}", colorStr,
                Datatable.Inst.GetUIText(UITextEnum.PURCHASE_BONUS), Datatable.Inst.GetItemName(idItem), count);
        }

        if (isDailyItem) {
            if (isPaid == 0) {
                m_GoodNameText.text = AL.Util.StringFormat("{0} <color=#{1}>{2}</color>", rewardMsg,
                    GlobalDataStore.Inst.GetGameColorString(ColorType.Highlight),
                    Datatable.Inst.GetUIText(UITextEnum.PURCHASE_GOODS_DAILY_TYPE));
            }
            else {
                m_GoodNameText.text = AL.Util.StringFormat("{0} <color=#{1}>{2}</color>", rewardMsg,
                    GlobalDataStore.Inst.GetGameColorString(ColorType.Complete),
                    Datatable.Inst.GetUIText(UITextEnum.PURCHASE_GOODS_INSTANT_TYPE));
            }
        }
        else {
            m_GoodNameText.text = rewardMsg;
        }
    }
}
