/*
 * Shows one reward as an icon plus a count label. Each entry point first hides the icon and label
 * through ResetControls. A per-type helper then re-enables the icon, sets it through the
 * RewardItemSlotItem, and calls SetCount, which picks the label color, the x or + prefix, an
 * optional item name, and a free or paid tag for cash items. The goods variants read the item,
 * amount and paid flag from a goods datatable row instead of a reward.
 */
using AL;
using UnityEngine;
using UnityEngine.UI;

public class RewardSlotItem : MonoBehaviour
{
    [SerializeField]
    private GameObject backImageObj;

    [SerializeField]
    private RewardItemSlotItem rewardItemSlot;

    [SerializeField]
    private Text countText;

    public void SetData(GiantRewardData rewardData)
    {
        ResetControls();
    
        // Every type except giant and hero passes the reward's value through as the count; those
        // two always show 1.
        int count = rewardData.value;

        switch (rewardData.type)
        {
            case "feverStar":
                SetFeverStar(count);
                break;

            case "giant":
                SetGiant(rewardData.id);
                break;

            case "core":
                SetCore(rewardData.id, count);
                break;

            case "hero":
                SetHero(rewardData.id);
                break;

            default:
                SetItem(rewardData.id, count);
                break;
        }

        ShowBackImage(true);
    }

    public void SetData(int idItem, int count, bool isWithName = false, bool isShowBackImage = true)
    {
        ResetControls();

        SetItem(idItem, count, isWithName);
        ShowBackImage(isShowBackImage);
    }

    private void ResetControls()
    {
        rewardItemSlot.gameObject.SetActive(false);
        countText.gameObject.SetActive(false);
    }

    private void SetItem(int idItem, int count, bool isWithName = false)
    {
        rewardItemSlot.gameObject.SetActive(true);
        // The icon gets count 0; the visible count is written only to countText by SetCount.
        rewardItemSlot.SetItem(idItem, 0);

        SetCount(idItem, count, isWithName);
    }

    private void SetGiant(int idGiant)
    {
        rewardItemSlot.gameObject.SetActive(true);
        rewardItemSlot.SetGiant(idGiant);

        SetCount(0, 1);
    }

    public void SetDetailGoods(int idGoodsItem)
    {
        Datatable.GoodsDesc goods = Datatable.Inst.dtGoodsDesc[idGoodsItem];

        ResetControls();
        rewardItemSlot.gameObject.SetActive(true);
        rewardItemSlot.SetItem(goods.ItemID, 0);
        SetCount(goods.ItemID, goods.ItemVal, true, goods.IsPaid);

        ShowBackImage(false);
    }

    /// <summary>
    /// Unlike the other entry points, this neither resets controls nor touches the back image, so
    /// earlier state stays.
    /// </summary>
    public void SetDailyGoods(int idGoodsItem)
    {
        Datatable.GoodsDesc goods = Datatable.Inst.dtGoodsDesc[idGoodsItem];

        ColorType colorType = ColorType.Highlight;
        string providType = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_GOODS_DAILY_TYPE);

        // ProvideType 2 keeps the daily label in the highlight color; any other value switches to
        // the instant label in the complete color.
        if (goods.ProvideType != 2)
        {
            colorType = ColorType.Complete;
            providType = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_GOODS_INSTANT_TYPE);
        }

        rewardItemSlot.gameObject.SetActive(true);
        rewardItemSlot.SetItem(goods.ItemID, 0);

        countText.gameObject.SetActive(true);

        SetCount(goods.ItemID, goods.ItemVal, true, goods.IsPaid);
        // Appends the colored provide label after the count text SetCount just wrote, e.g. "<name>
        // x100" followed by the label.
        countText.text = Util.StringFormat("{0} <color=#{1}>{2}</color>", countText.text, GlobalDataStore.Inst.GetGameColorString(colorType), providType);
    }

    private void SetFeverStar(int count)
    {
        rewardItemSlot.gameObject.SetActive(true);
        rewardItemSlot.SetSprite(SpriteType.Icon_FeverStar_Large, 0, 0);

        // -1 and 0 are not positive, so SetCount keeps the label's previous color for fever stars,
        // cores, heroes and giants.
        SetCount(-1, count);
    }

    private void SetCore(int idCore, int count)
    {
        rewardItemSlot.gameObject.SetActive(true);
        rewardItemSlot.SetCore(idCore);

        SetCount(0, count);
    }

    private void SetHero(int idHero)
    {
        rewardItemSlot.gameObject.SetActive(true);
        rewardItemSlot.SetHero(idHero);

        SetCount(0, 1);
    }

    private void SetSprite(SpriteType spriteType, int rankFrame)
    {
        rewardItemSlot.gameObject.SetActive(true);
        rewardItemSlot.SetSprite(spriteType, rankFrame, -1);
    }

    /// <summary>
    /// isPaid defaults to -1, which adds no free or paid tag; only 0 and 1 add one.
    /// </summary>
    private void SetCount(int idItem, int count, bool isWithName = false, int isPaid = -1)
    {
        ITEM_TYPE itemType = Datatable.Inst.GetItemType(idItem);

        if (idItem > 0)
        {
            switch (itemType)
            {
                case ITEM_TYPE.MASTER_EXP:
                    countText.color = GlobalDataStore.Inst.GetGameColor(ColorType.BaseExp);
                    break;

                case ITEM_TYPE.GOLD:
                    countText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Gold);
                    break;

                case ITEM_TYPE.ETHER:
                    countText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Ether);
                    break;

                case ITEM_TYPE.CASH:
                    countText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Cash);
                    break;

                default:
                    countText.color = UnityEngine.Color.white;
                    break;
            }
        }


        // With a plus-mark item and a name the label reads "<name> +5", and without a name "+ 5";
        // otherwise it uses the x forms "<name> x5" and "x 5".
        bool isPlusMark = Datatable.Inst.IsPlusMark(idItem);

        countText.gameObject.SetActive(true);
        string strCount = string.Empty;

        if (isWithName)
        {
            strCount = Util.StringFormat(isPlusMark ? "{0} +{1}" : "{0} x{1}", Datatable.Inst.GetItemName(idItem), count);
        }
        else
        {
            strCount = Util.StringFormat(isPlusMark ? "+ {0}" : "x {0}", count);
        }

        switch (itemType)
        {
            case ITEM_TYPE.CASH:
            case ITEM_TYPE.CASH2:
                // Only the two cash types get the prefix, e.g. the free text followed by "x 5"
                // when isPaid is 0.
                if (isPaid == 0)
                {
                    strCount = Util.StringFormat("{0} {1}", Datatable.Inst.GetUIText(UITextEnum.PURCHASE_FREE), strCount);
                }
                else if (isPaid == 1)
                {
                    strCount = Util.StringFormat("{0} {1}", Datatable.Inst.GetUIText(UITextEnum.PURCHASE_PAID), strCount);
                }
                break;
        }

        countText.text = strCount;
    }

    /// <summary>
    /// Resets the color to white because, unlike the other overload, it has no item to color by.
    /// </summary>
    private void SetCount(int count, string SetCountFormat)
    {
        countText.color = UnityEngine.Color.white;
        countText.gameObject.SetActive(true);
        countText.text = Util.StringFormat(SetCountFormat, count);
    }

    private void ShowBackImage(bool isShowBackImage)
    {
        // The back image is optional, so a missing reference just skips it.
        if(backImageObj == null)
        {
            return;
        }

        backImageObj.SetActive(isShowBackImage);
    }

}
