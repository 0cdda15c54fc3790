/*
 * Shows one work room recipe with its fixed cost materials and, when the recipe has a choice
 * group, a list of pickable materials. SetData fills the recipe texts and up to three cost slots.
 * It then rebuilds the choice list from GameObjectPool, one WorkRoomSelectListItem per id in the
 * group. A click on an owned entry comes back to OnClickItem. That method moves the highlight,
 * shows the item's name and description, and hands the id to the caller's callback.
 */
using System;
using System.Collections.Generic;
using AL;
using UnityEngine;
using UnityEngine.UI;

public class WorkRoomSelectItem : MonoBehaviour
{
    #region Params

    [SerializeField]
    RectTransform m_ItemParentRectTransform;

    [SerializeField]
    RewardItemSlotItem[] m_NormalMaterialItems;

    [SerializeField]
    GameObject m_WorkRoomChoiceItemPrefab;

    [SerializeField]
    GameObject m_BottomObject;

    [SerializeField]
    STText m_TransmuteNameText;

    [SerializeField]
    STText m_TransmuteDescText;

    [SerializeField]
    STText m_ChoiceItemNameText;

    [SerializeField]
    STText m_ChoiceDescText;

    [SerializeField]
    STImage m_BGImage;

    [SerializeField]
    SpriteSet m_BGSpriteSet;

    /// <summary>
    /// Receives the chosen item id; assigned only when the recipe has a choice group.
    /// </summary>
    Action<int> m_OnClickItem;

    /// <summary>
    /// Choice entries taken from GameObjectPool; they go back to the pool before each rebuild.
    /// </summary>
    List<WorkRoomSelectListItem> m_SelectItems = new List<WorkRoomSelectListItem>();

    /// <summary>
    /// The highlighted entry, kept so the next click can unhighlight it.
    /// </summary>
    WorkRoomSelectListItem m_SelectItem;

    #endregion

    #region Public Method

    public void SetData(WorkRoomRecipeListItem recipeItem, Action<int> onClickItem)
    {
        gameObject.SetActive(false);

        var transmute = recipeItem.transmuteData;

        if (recipeItem.isEnableMaterial)
        {
            m_BGImage.sprite = m_BGSpriteSet.GetSprite(SpriteType.NPC_CraftBackGround_0);
        }
        else
        {
            m_BGImage.sprite = m_BGSpriteSet.GetSprite(SpriteType.NPC_CraftBackGround_1);
        }

        m_TransmuteNameText.text = transmute.Name;

        // The color type is offset by tier, so tier 1 uses ItemGradeColorLine_1 and tier 3 the
        // entry two past it.
        m_TransmuteNameText.color = GlobalDataStore.Inst.GetGameColor(ColorType.ItemGradeColorLine_1 + (transmute.Tier - 1));

        m_TransmuteDescText.text = Util.StringFormat(transmute.Tooltip, transmute.TargetItemVal);

        // The three fixed cost slots map to the transmute's cost pairs 0 to 2; an id of 0 or below
        // hides that slot.
        SetNormalMaterialItem(0, transmute.CostItemID_0, transmute.CostItemVal_0);
        SetNormalMaterialItem(1, transmute.CostItemID_1, transmute.CostItemVal_1);
        SetNormalMaterialItem(2, transmute.CostItemID_2, transmute.CostItemVal_2);

        // A choice material exists only when the choice group id is a key in the craft item group
        // table; otherwise the bottom area stays hidden and the method returns before the choice
        // list or callback is touched.
        var isSelectable = Datatable.Inst.dtCraftItemGroupByGroupID.ContainsKey(transmute.ChoiceCostItemGroupID);
        m_BottomObject.SetActive(isSelectable);
        gameObject.SetActive(true);

        if (!isSelectable)
        {
            return;
        }

        // Until an entry is picked, the name line holds the caution text and the description stays
        // empty.
        m_ChoiceItemNameText.text = Datatable.Inst.GetUIText(UITextEnum.WORK_ROOM_SELECT_MATERIAL_ITEM_CAUTION);
        m_ChoiceDescText.text = string.Empty;

        m_OnClickItem = onClickItem;

        // 원래 있던 리스트 뉵 풀링
        for (int i = 0; i < m_SelectItems.Count; i++)
        {
            GameObjectPool.Push(m_SelectItems[i].gameObject);
        }
        m_SelectItems.Clear();

        var ids = Datatable.Inst.dtCraftItemGroupByGroupID[transmute.ChoiceCostItemGroupID];
        // One pooled entry per item id in the group, parented under m_ItemParentRectTransform,
        // each wired to OnClickItem.
        for (int i = 0; i < ids.Count; i++)
        {
            var item = GameObjectPool.Pop(m_WorkRoomChoiceItemPrefab, false, m_ItemParentRectTransform).GetComponent<WorkRoomSelectListItem>();
            item.SetData(ids[i], OnClickItem);

            m_SelectItems.Add(item);
        }
    }
    #endregion

    #region Private Method

    /// <summary>
    /// SetData calls this with index 0, 1 and 2, so m_NormalMaterialItems needs at least three
    /// slots.
    /// </summary>
    private void SetNormalMaterialItem(int index, int idMaterial, int requirCount)
    {
        if (idMaterial > 0)
        {
            m_NormalMaterialItems[index].gameObject.SetActive(true);
            m_NormalMaterialItems[index].SetItemRequiredCount(idMaterial, requirCount);
        }
        else
        {
            m_NormalMaterialItems[index].gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Returns every current choice entry to GameObjectPool.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < m_SelectItems.Count; i++)
        {
            GameObjectPool.Push(m_SelectItems[i].gameObject);
        }
    }

    #endregion

    #region Callback Method

    /// <summary>
    /// Reached from a WorkRoomSelectListItem only when the player owns that item; the highlight
    /// moves before the texts and the callback are updated.
    /// </summary>
    private void OnClickItem(WorkRoomSelectListItem item)
    {

        if (m_SelectItem != null)
        {
            m_SelectItem.SetSelectObject(false);
        }

        m_SelectItem = item;

        m_SelectItem.SetSelectObject(true);

        m_ChoiceItemNameText.text = Datatable.Inst.GetItemName(item.id);
        m_ChoiceDescText.text = Datatable.Inst.GetItemDesc(item.id);

        if (m_OnClickItem != null)
        {
            m_OnClickItem.Invoke(item.id);
        }

    }
    #endregion


}
