/*
 * Runs a two-slot core synthesis. The first pick becomes the base core and narrows the CoreList to
 * material candidates; the second pick becomes the material. An id of 0 means a slot is empty.
 * InitUI redraws both slots, switches panels, sets the gold cost from the base core's evo and
 * shows the combined unique-core rate. A synthesis request that succeeds shows a result popup for
 * the first core reward and resets both slots.
 */
using UnityEngine;
using AL;

public class UICoreSynthesisSubPage : UICharacterSubPageHandler
{
	[SerializeField]
	private GameObject m_EmptyObject;
	[SerializeField]
	private GameObject m_SelectBaseObject;
	[SerializeField]
	private GameObject m_SynthesisObject;
	[SerializeField]
	private GameObject m_SynthesisBtnObject;
	[SerializeField]
	private Transform m_BaseSlotItemParentTransform;
	[SerializeField]
	private Transform m_MaterialSlotItemParentTransform; 
	[SerializeField]
	private GameObject m_CoreSlotItemPrefab;
	[SerializeField]
	private GameObject m_CoreListItemPrefab;
	[SerializeField]
	private EvolutionResultPopup m_EvolutionResultPopupPrefab;
	[SerializeField]
	private STText m_UniqueCoreTakeRateText;
	[SerializeField]
	private CoreInfoPopup m_LeftCoreInfoPopupPrefab;
	[SerializeField]
	private CoreInfoPopup m_RightCoreInfoPopupPrefab;
	[SerializeField]
	private UICostButtonLinker m_CostLinkerButton;
	[SerializeField]
	private STText m_BaseCoreTitleText;

	private CoreInfoPopup m_LeftCoreInfoPopup;
	/// <summary>
	/// 0 means no core is selected; the two IsSelected properties depend on this.
	/// </summary>
	private int m_IdBaseCore;
	private int m_IdMaterialCore;
	private CoreList m_CoreList;

	private CoreSlotItem m_BaseSlotItem;
	private CoreSlotItem m_MaterialSlotItem;

	private bool m_IsSelectedBaseCore { get { return m_IdBaseCore != 0; } }
	private bool m_IsSelectedMaterialCore { get { return m_IdMaterialCore != 0; } }

	public override void OnClickCoreItem(CoreList list, CoreListItem item)
	{
		// Clicking the current base cancels it before CheckEnableClick runs, so the base can be
		// deselected even when its item reports it is not clickable.
		if (item.coreData.idCore == m_IdBaseCore)
		{
			OnCancelBaseCoreItem();
			return;
		}

		if (!item.CheckEnableClick())
		{
			return;
		}

		m_CoreList = list;

		// 베이스 캡슐이 선택되지 않은 경우
		if (!m_IsSelectedBaseCore)
		{
			m_IdBaseCore = item.coreData.idCore;
			InitSelectBase();
			return;
		}

		//베이스 캡슐이 선택한 아이템이 아닌경우
		if (m_IdBaseCore != item.coreData.idCore)
		{
			//선택한 아이템이 재료 캡슐이랑 같은경우
			if (m_IdMaterialCore == item.coreData.idCore)
			{
				OnCancelMaterialCoreItem();
				return;
			}
			//재료 캡슐을 선택중인 경우
			else if (m_IsSelectedMaterialCore && m_CoreList.GetCoreListItemById(m_IdMaterialCore) != null)
			{
				m_CoreList.GetCoreListItemById(m_IdMaterialCore).SetSelectItem(CoreListItemSelectType.NotSelect);
			}

			item.SetSelectItem(CoreListItemSelectType.MaterialSelect);
			m_IdMaterialCore = item.coreData.idCore;
			m_CoreList.SetIdSelect(m_IdBaseCore, m_IdMaterialCore);
		}

		InitUI();
	}

	public override void SetSubPageType(int type)
	{
		// Slot items are taken from the pool once and reused on later calls.
		if (m_BaseSlotItem == null)
			m_BaseSlotItem = GameObjectPool.Pop(m_CoreSlotItemPrefab, false, m_BaseSlotItemParentTransform).GetComponent<CoreSlotItem>();

		if (m_MaterialSlotItem == null)
			m_MaterialSlotItem = GameObjectPool.Pop(m_CoreSlotItemPrefab, false, m_MaterialSlotItemParentTransform).GetComponent<CoreSlotItem>();

		m_IdBaseCore = 0;
		m_IdMaterialCore = 0;
		InitUI();
	}

	private void InitSelectBase()
	{
		m_CoreList.SetIdSelect(m_IdBaseCore);
		m_CoreList.Init(CoreListType.CoreSynthesisMaterial, m_IdBaseCore);
		InitUI();
	}

	private void InitUI()
	{
		SetBaseSlot();
		SetMaterialSlot();

		// No picks shows the empty panel, a base alone shows the select-base panel, and both picks
		// show the synthesis panel and button.
		m_EmptyObject.SetActive(!m_IsSelectedBaseCore && !m_IsSelectedMaterialCore);
		m_SelectBaseObject.SetActive(m_IsSelectedBaseCore && !m_IsSelectedMaterialCore);
		m_SynthesisObject.SetActive(m_IsSelectedBaseCore && m_IsSelectedMaterialCore);
		m_SynthesisBtnObject.SetActive(m_IsSelectedBaseCore && m_IsSelectedMaterialCore);
		m_BaseCoreTitleText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_MATERIAL);

		// The cost comes from dtCoreSynthesis, indexed by the base core's evo. It is 0 when there
		// is no base core.
		if (m_BaseSlotItem.coreData != null)
			m_CostLinkerButton.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, m_IsSelectedBaseCore && m_IsSelectedMaterialCore, Datatable.Inst.dtCoreSynthesis[m_BaseSlotItem.coreData.evo].Cost);
		else
			m_CostLinkerButton.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, m_IsSelectedBaseCore && m_IsSelectedMaterialCore, 0);

		if (m_BaseSlotItem.coreData != null && m_MaterialSlotItem.coreData != null)
		{
			// The two rates are added and capped at 1, then shown as a percent with one decimal.
			// For example, 0.05 + 0.1 gives "15.0%", while 0.35 + 0.8 = 1.15 is capped to
			// "100.0%".
			float rate = m_BaseSlotItem.coreData.uniqueSynthesisRate + m_MaterialSlotItem.coreData.uniqueSynthesisRate;
			if (rate > 1)
				rate = 1;

            string rateString = Util.StringFormat("{0:F1}%", rate * 100f);

            m_UniqueCoreTakeRateText.text = Datatable.Inst.GetUIText(UITextEnum.UNIQUE_CORE_TAKE_RATE, rateString);
		}
		else
			m_UniqueCoreTakeRateText.text = string.Empty;
	}

	private void SetBaseSlot()
	{
		GiantCoreData coreData = null;
		// An id that is not in the inventory, such as 0, gives null data and an empty slot.
		if (AccountDataStore.instance.core.inventory.ContainsKey(m_IdBaseCore))
		{
			coreData = AccountDataStore.instance.GetCoreData(m_IdBaseCore);
		}

		m_BaseSlotItem.SetSlotData(coreData, false)
			.SetOnLongClickSlot(OnLongClickBaseSlotCoreItem)
			.SetOnClickCancelButton(OnCancelBaseCoreItem);
	}

	private void SetMaterialSlot()
	{
		GiantCoreData coreData = null;
		if (AccountDataStore.instance.core.inventory.ContainsKey(m_IdMaterialCore))
		{
			coreData = AccountDataStore.instance.GetCoreData(m_IdMaterialCore);
		}

		m_MaterialSlotItem.SetSlotData(coreData, false)
			.SetOnLongClickSlot(OnLongClickMaterialSlotCoreItem)
			.SetOnClickCancelButton(OnCancelMaterialCoreItem);
	}

	private void OnLongClickBaseSlotCoreItem(CoreSlotItem item)
	{
		if (item.coreData == null)
			return;

		// Only the base slot's popup reports info changes back, through OnChangeInfo.
		GlobalPopupManager.Inst.ShowPopup(m_RightCoreInfoPopupPrefab, item.coreData.idCore, false)
			.SetOnChangeInfo(OnChangeInfo);
	}
	
	private void OnLongClickMaterialSlotCoreItem(CoreSlotItem item)
	{
		if (item.coreData == null)
			return;

		GlobalPopupManager.Inst.ShowPopup(m_RightCoreInfoPopupPrefab, item.coreData.idCore, false);
	}

	public override void OnLongClickCoreItem(CoreList list, CoreListItem item)
	{
		m_CoreList = list;
		ShowLeftCoreInfoPopup(item.coreData);
	}

	private void OnCancelBaseCoreItem()
	{
		if (!m_IsSelectedBaseCore)
			return;
		
		if (m_CoreList.GetCoreListItemById(m_IdBaseCore) != null)
			m_CoreList.GetCoreListItemById(m_IdBaseCore).SetSelectItem(CoreListItemSelectType.NotSelect);

		m_IdBaseCore = 0;

		// Cancelling the base also cancels the material, which redraws the UI. Otherwise the UI is
		// redrawn here and the list selection is cleared.
		if (m_IsSelectedMaterialCore)
		{
			OnCancelMaterialCoreItem();
		}

		else
		{
			InitUI();
            m_CoreList.ClearSelect();
        }

		// The list goes back to base-candidate mode.
		m_CoreList.Init(CoreListType.CoreSynthesisBase);
	}

	public void OnCancelMaterialCoreItem()
	{
		if (!m_IsSelectedMaterialCore)
			return;

		if (m_CoreList.GetCoreListItemById(m_IdMaterialCore) != null)
			m_CoreList.GetCoreListItemById(m_IdMaterialCore).SetSelectItem(CoreListItemSelectType.NotSelect);

		m_IdMaterialCore = 0;
		// Keeps the base core highlighted after the material is removed.
		m_CoreList.SetIdSelect(m_IdBaseCore);

		InitUI();
	}

	public void OnClickSynthesisButton()
	{
		if (!m_IsSelectedBaseCore)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SELECT_BASE_CORE_FORMAT_MSG, Datatable.Inst.GetUIText(UITextEnum.COMMON_SYNTHESIS));
			return;
		}

		if (!m_IsSelectedMaterialCore)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SELECT_MATERIAL_CORE_FORMAT_MSG, Datatable.Inst.GetUIText(UITextEnum.COMMON_SYNTHESIS));
			return;
		}
		
		// The cost check runs only after both slots are filled. When gold is short, the button's
		// default action runs instead of the request.
		if (!m_CostLinkerButton.IsEnoughCost)
		{
			m_CostLinkerButton.DefaultNotEnoughAction();
			return;
		}

		GiantHandler.Inst.doSynthesizeCore(m_IdBaseCore, m_IdMaterialCore).SetSuccessAction(delegate
		{
			// Only the first reward of type "core" gets a result popup. The loop then breaks,
			// which also means the reset happens only once.
			foreach (var reward in AccountDataStore.instance.GetRewardDataList()) {
				if (reward.type == "core") {
					var newCoreData = AccountDataStore.instance.GetCoreData(reward.id);
					GlobalPopupManager.Inst.ShowPopup(m_EvolutionResultPopupPrefab, EvolutionResultPopupType.CoreSynthesis, newCoreData);
					m_CoreList.ClearSelect();
					UpdateUI(CoreListType.CoreSynthesisBase);
					break;
				}
			}
		});
	}

	private void OnChangeInfo(int idCore)
	{
		// Redraws the base slot only when the changed core is the current base.
		if (m_IsSelectedBaseCore)
		{
			if (m_IdBaseCore == idCore)
			{
				SetBaseSlot();
			}
		}
	}

	private void ShowLeftCoreInfoPopup(GiantCoreData coreData)
	{
		if (m_LeftCoreInfoPopup != null)
		{
			// Points the open popup at the new core instead of opening another one.
			m_LeftCoreInfoPopup.MoveCoreUpdate(coreData.idCore, false);
			return;
		}

		m_CoreList.SetEnableScroll(false);

		m_LeftCoreInfoPopup = GlobalPopupManager.Inst.ShowPopup(m_LeftCoreInfoPopupPrefab, coreData.idCore, false)
			.SetOnChangeInfo(OnChangeInfo)
			.SetOnClickMoveButton(OnClickMoveCoreButton)
			.SetHidePopupAction(delegate ()
			{
				m_CoreList.SetEnableScroll(true);
				m_LeftCoreInfoPopup = null;
			});
	}

	private void OnClickMoveCoreButton(bool isNext)
	{
        ShowLeftCoreInfoPopup(m_CoreList.GetMoveCore(isNext));
    }

	private void UpdateUI(CoreListType type)
	{
		// Rebuilds the list in the given mode, then clears both ids and redraws the empty state.
		m_CoreList.Init(type);
		m_IdBaseCore = 0;
		m_IdMaterialCore = 0;
		InitUI();
	}
}
