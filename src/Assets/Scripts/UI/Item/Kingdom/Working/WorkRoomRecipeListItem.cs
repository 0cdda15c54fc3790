/*
 * Fills one work room recipe row from a Transmute record: the target item's icon, tier-coloured
 * name, tooltip text, duration and tier frame, plus three material slots. SetData stores in
 * isEnableMaterial whether all three materials are available and picks the background from that.
 * It also stores a click callback that receives the row itself. SetSelectActive toggles the
 * highlight, and both setters return the row so calls can be chained. A long press shows the
 * target item's tooltip, and releasing hides it.
 */
using UnityEngine;

using STExtensions;

public class WorkRoomRecipeListItem : STScrollRectItem
{
	[SerializeField]
	private STImage m_BGImage;
	[SerializeField]
	private STRawImage m_TargetItemIconRawImage;
	[SerializeField]
	private STImage m_TargetItemFrameImage;
	[SerializeField]
	private STText m_TargetItemNameText;
	[SerializeField]
	private STText m_TargetItemDescText;
	[SerializeField]
	private STText m_RemainTimeText;
	[SerializeField]
	private RewardItemSlotItem[] m_MaterialItems;
	[SerializeField]
	private GameObject m_ChoiceItemIconObject;
	[SerializeField]
	private STRawImage m_ChoiceItemIconRawImage;

	[SerializeField]
	private SpriteSet m_IconSpriteSet;
	[SerializeField]
	private SpriteSet m_FrameSpriteSet;
	[SerializeField]
	private SpriteSet m_BGSpriteSet;

	[SerializeField]
	private STImage m_SelectImage;

	[System.NonSerialized]
	public Datatable.Transmute transmuteData;

	[System.NonSerialized]
	public bool isEnableMaterial;

	private System.Action<WorkRoomRecipeListItem> m_OnClickRecipe;

	public WorkRoomRecipeListItem SetData(Datatable.Transmute transmute, System.Action<WorkRoomRecipeListItem> onClickRecipe)
	{
		transmuteData = transmute;
		m_OnClickRecipe = onClickRecipe;

		m_TargetItemIconRawImage.AsyncLoadTexture(transmuteData.Icon);
		m_TargetItemNameText.text = transmuteData.Name;
		// Tiers are 1-based here, so tier 1 maps to COLOR_TIER_1 and tier 3 maps to COLOR_TIER_1 +
		// 2.
		m_TargetItemNameText.color = GlobalDataStore.Inst.GetGameColor((ColorType)(ColorType.COLOR_TIER_1 + transmuteData.Tier - 1));
		m_TargetItemDescText.text = AL.Util.StringFormat(transmuteData.Tooltip, transmute.TargetItemVal);
		m_RemainTimeText.text = Giant.Util.GetFormattedTime(transmuteData.Time);

		// Unlike the colour, the frame is not shifted down by one, so tier 1 gives
		// MATERIAL_FRAME_0 + 1.
		m_TargetItemFrameImage.sprite = m_FrameSpriteSet.GetSprite(
				SpriteType.MATERIAL_FRAME_0 + transmuteData.Tier);

		// m_MaterialItems needs at least three entries. Each slot reports whether its requirement
		// is met, and a single false makes the whole recipe unavailable.
		bool[] enableMaterials = new bool[3];
		enableMaterials[0] = m_MaterialItems[0].SetItemRequiredCount(transmuteData.CostItemID_0, transmuteData.CostItemVal_0);
		enableMaterials[1] = m_MaterialItems[1].SetItemRequiredCount(transmuteData.CostItemID_1, transmuteData.CostItemVal_1);
		enableMaterials[2] = m_MaterialItems[2].SetItemRequiredCount(transmuteData.CostItemID_2, transmuteData.CostItemVal_2);

		isEnableMaterial = enableMaterials[0] && enableMaterials[1] && enableMaterials[2];
		if (isEnableMaterial == true)
		{
			m_BGImage.sprite = m_BGSpriteSet.GetSprite(SpriteType.NPC_CraftBackGround_0);
		}
		else
		{
			m_BGImage.sprite = m_BGSpriteSet.GetSprite(SpriteType.NPC_CraftBackGround_1);
		}

		// A group id of 0 means the recipe has no choice cost, so the choice icon is hidden.
		bool isActiveChoice = transmuteData.ChoiceCostItemGroupID != 0;
		m_ChoiceItemIconObject.gameObject.SetActive(isActiveChoice);
		if (isActiveChoice == true)
		{
			m_ChoiceItemIconRawImage.AsyncLoadTexture(transmuteData.ChoiceCostIcon);
		}

		// Clears any highlight left over from an earlier SetData call on this row.
		m_SelectImage.gameObject.SetActive(false);

		return this;
	}

	public WorkRoomRecipeListItem SetSelectActive(bool isActive)
	{
		m_SelectImage.gameObject.SetActive(isActive);

		return this;
	}

	public void OnClickRecipe()
	{
		if (m_OnClickRecipe != null)
		{
			m_OnClickRecipe(this);
		}
	}

	public void OnLongDownItem()
	{
		TooltipManager.Inst.ShowTooltip(TooltipType.Item, m_TargetItemFrameImage.rectTransform, transmuteData.TargetItemID);
	}

	public void OnLongUpItem()
	{
		TooltipManager.Inst.HideTooltip(TooltipType.Item);
	}
}
