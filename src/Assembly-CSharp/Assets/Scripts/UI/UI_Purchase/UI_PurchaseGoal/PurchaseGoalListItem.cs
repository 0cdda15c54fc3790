/*
 * Shows one purchase-goal row: its condition text, up to three reward slots taken from an object
 * pool, and a receive button whose look follows the goal's state. SetData records the goal id and
 * callback and then calls UpdateUI. UpdateUI can be called again on its own to refresh the row,
 * because it first returns earlier slots to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class PurchaseGoalListItem : STScrollRectItem {
  [SerializeField]
  private GameObject m_RewardItemPrefab;

  [SerializeField]
  private STGrayScaleGroup m_ButtonGrayScaleGroup;

  [SerializeField]
  private STText m_TextDesc;

  [SerializeField]
  private STText m_TextButton;


  [SerializeField]
  private Transform m_RewardsParentTr;

  private System.Action<int> m_ReceiveAction;

  private int m_idPurchaseGoal;

  /// <summary>
  /// Slots owned by this row. Clear returns them to the pool, so they must not be destroyed
  /// elsewhere.
  /// </summary>
  private List<RewardItemSlotItem> m_RewardItemList = new List<RewardItemSlotItem>();

  public void Clear() {
    foreach (RewardItemSlotItem item in m_RewardItemList) {
      GameObjectPool.Push(item.gameObject);
    }
    m_RewardItemList.Clear();
  }

  public void UpdateUI() {
    // Returning the previous slots first keeps repeated refreshes from stacking duplicate rewards
    // under the parent.
    Clear();
    Datatable.GoodsGoal goal = Datatable.Inst.dtGoodsGoal[m_idPurchaseGoal];
    m_TextDesc.text = goal.ConditionText;

    // Each of the three reward columns is used only when its item id is positive, so a goal can
    // show zero to three slots.
    if (goal.ItemID_0 > 0)
      AddItemSlot(goal.ItemID_0, goal.ItemVal_0);
    if (goal.ItemID_1 > 0)
      AddItemSlot(goal.ItemID_1, goal.ItemVal_1);
    if (goal.ItemID_2 > 0)
      AddItemSlot(goal.ItemID_2, goal.ItemVal_2);

    // Only ReadyToGet shows the button in color. NotOpen, Open and Complete are grayed, and
    // Complete also swaps the label to the completed text.
    switch (Datatable.Inst.GetGoalState(m_idPurchaseGoal)) {
      case PurchaseGoalState.NotOpen:
        m_ButtonGrayScaleGroup.SetActive(true);
        m_TextButton.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_RECEIVE_REWARD);
        break;
      case PurchaseGoalState.Open:
        m_ButtonGrayScaleGroup.SetActive(true);
        m_TextButton.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_RECEIVE_REWARD);
        break;
      case PurchaseGoalState.ReadyToGet:
        m_ButtonGrayScaleGroup.SetActive(false);
        m_TextButton.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_RECEIVE_REWARD);
        break;
      case PurchaseGoalState.Complete:
        m_ButtonGrayScaleGroup.SetActive(true);
        m_TextButton.text = Datatable.Inst.GetUIText(UITextEnum.PURCHASE_RECEIVE_COMPLETE);
        break;
    }
  }

  public void SetData(int idPurchaseGoal, System.Action<int> receiveAction) {
    // An unknown goal id returns early and keeps the previous id, callback and displayed rewards.
    if (!Datatable.Inst.dtGoodsGoal.ContainsKey(idPurchaseGoal))
      return;
    
    m_idPurchaseGoal = idPurchaseGoal;
    m_ReceiveAction = receiveAction;
    UpdateUI();
  }

  private void AddItemSlot(int idItem, int itemVal) {
    var rewardItem = GameObjectPool.Pop(m_RewardItemPrefab, false, m_RewardsParentTr, false).GetComponent<RewardItemSlotItem>();
    rewardItem.SetItem(idItem, itemVal, null);
    m_RewardItemList.Add(rewardItem);
  }

  public void OnClickBtnReceive() {
    // Passes the goal id to the callback in every state. The graying above is only visual here.
    m_ReceiveAction?.Invoke(m_idPurchaseGoal);
  }
}
