/*
 * Drives one purchase button for a goods entry that is bought either through an in-app store
 * product or with an in-game currency. SetData stores the goods id and callback and shows the
 * platform price or the currency cost button, graying the row when sold out. On click, the
 * sold-out state and the player's balance are checked again before the callback receives the goods
 * id.
 */
using UnityEngine;

public class PurchaseCrmListItem : MonoBehaviour {
  [SerializeField]
  private STText m_TextPrice;

  [SerializeField]
  private STGrayScaleGroup m_GrayScaleGroup;

  [SerializeField]
  private UICostButtonLinker m_CostLinker;

  private System.Action<int> m_PurchaseAction;

  private int m_idGoods;

  public void SetData(int idGoods, System.Action<int> action) {
    m_idGoods = idGoods;

    Datatable.Goods goods = Datatable.Inst.dtGoods[m_idGoods];
    m_PurchaseAction = action;

    // Goods whose in-app id exists in the in-app table use the platform's display price text and
    // hide the currency cost button.
    if (Datatable.Inst.dtInapp.ContainsKey(goods.InappID)) {
      m_TextPrice.text = PlatformManager.Inst.GetInappDisplayPrice(idGoods);
      m_CostLinker.gameObject.SetActive(false);
    } else {
      m_TextPrice.text = string.Empty;
      m_CostLinker.gameObject.SetActive(true);

      m_CostLinker.SetEnableAndEnoughCostType(goods.CostItemID,
                                              !goods.IsGoodsSoldOut(),
                                              goods.CostItemVal,
                                              (BUFF_EVENT)goods.BuffEventID);
    }

    m_GrayScaleGroup.SetActive(goods.IsGoodsSoldOut());
  }

  public void OnClickBtnPurchase() {
    // Sold-out is re-read from the table at click time rather than taken from SetData, so the
    // row's state can be stale without allowing a purchase.
    if (Datatable.Inst.dtGoods[m_idGoods].IsGoodsSoldOut()) {
      GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_CANNOT_USE);
      return;
    }
    
    if (IsEnough()) {
      m_PurchaseAction?.Invoke(m_idGoods);
    }
  }

  private bool IsEnough() {
    var goods = Datatable.Inst.dtGoods[m_idGoods];

    // In-app goods skip the balance check here.
    if (Datatable.Inst.dtInapp.ContainsKey(goods.InappID))
      return true;
    
    // Only gold, cash and arena coin costs are compared against the player's balance. Any other
    // cost item falls through and counts as enough.
    switch (goods.CostItemID) {
      case ItemIdTable.GOLD:
        if (PlayerDataStore.PlayerData.Gold < goods.CostItemVal) {
          GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(ItemIdTable.GOLD);
          return false;
        }
        break;
      case ItemIdTable.CASH:
        if (PlayerDataStore.PlayerData.Cash < goods.CostItemVal) {
          GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(ItemIdTable.CASH);
          return false;
        }
        break;
      case ItemIdTable.ARENA_COIN:
        if (PlayerDataStore.PlayerData.ArenaCurrency < goods.CostItemVal) {
          GlobalSystemRewardMsgHandler.instance.ShowNotEnoughItemMessage(ItemIdTable.ARENA_COIN);
          return false;
        }
        break;
    }

    return true;
  }
}
