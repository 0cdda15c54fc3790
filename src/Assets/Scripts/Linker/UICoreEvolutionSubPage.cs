/*
 * Drives the core evolution screen: the player picks a base core and then a material core from a
 * shared CoreList, sees a preview and the cost, and starts a normal or a random evolution through
 * GiantHandler. The selection lives in m_IdBaseCore and m_IdMaterialCore, where 0 means empty.
 * Most click handlers change those ids and then call InitUI, which rebuilds the slots, guide
 * objects and cost button from them. Choosing a base reloads the list with materials for that
 * base, while cancelling or finishing an evolution reloads it with base candidates for the current
 * mode. A random evolution finishes only after both the server success callback and the
 * inventory's new-core delegate have reported.
 */
using UnityEngine;
using Giant;

public class UICoreEvolutionSubPage : UICharacterSubPageHandler
{
	[SerializeField]
    private GameObject m_BaseSelectObject;
	[SerializeField]
	private GameObject m_TarSelectObject;
	[SerializeField]
	private GameObject m_NormalSelectCompleteObject;
	[SerializeField]
	private GameObject m_RandomSelectCompleteObject;
	[SerializeField]
	private GameObject m_NormalEvolutionCommentObject;
	[SerializeField]
	private STText m_SceneNameText;
	[SerializeField]
	private STText m_BaseCoreTitleText;
	[SerializeField]
	private STText m_BaseSelectDescText;
	[SerializeField]
	private STText m_MaterialSelectDescText;
	[SerializeField]
	private STText m_NormalEvolutionDescText;
	[SerializeField]
	private STText m_RandomEvolutionDescText;
	[SerializeField]
    private UICostButtonLinker m_CostButton;
    [SerializeField]
	private STText m_CostButtonText;

	[SerializeField]
	private CoreInfoPopup m_LeftCoreInfoPopupPrefab;
	[SerializeField]
	private CoreInfoPopup m_RightCoreInfoPopupPrefab;
	[SerializeField]
	private EvolutionResultPopup m_EvolutionResultPopupPrefab;

	[SerializeField]
	private Transform m_BaseSlotItemParentTransform;
	[SerializeField]
	private Transform m_MaterialSlotItemParentTransform;

    [SerializeField]
	private GameObject m_CoreSlotItemPrefab;
	[SerializeField]
	private GameObject m_CoreListItemPrefab;
    [SerializeField]
	private GameObject m_CoreRandomItemPrefab;
    [SerializeField]
	private Transform m_NormalMaterialParentTransform;
	[SerializeField]
	private Transform m_RandomMaterialParentTransform;
    [SerializeField]
	private Transform m_RandomResultParentTransform;

	[SerializeField]
	private GameObject m_NormalEvolutionButtonObject;
	[SerializeField]
	private GameObject m_RandomEvolutionButtonObject;

	/// <summary>
	/// Taken from the pool in SetSubPageType and reused after that; InitUI and its slot setters
	/// dereference these, so SetSubPageType has to run before any selection handler.
	/// </summary>
	private CoreSlotItem m_BaseSlotItem;
    private CoreSlotItem m_MaterialSlotItem;
	/// <summary>
	/// Preview objects are instantiated on first need under their parent transforms, and later
	/// calls only refill them with data.
	/// </summary>
	private CoreListItem m_NormalEvolutionMaterialCoreListItem;
	private CoreListItem m_NormalEvolutionResultCoreListItem;
	private CoreRandomItem m_RandomEvolutionMaterialCoreRandomItem;
    private CoreRandomItem m_RandomEvolutionResultCoreRandomItem;
    /// <summary>
    /// Non-null only while the left info popup is open, because its hide action sets this back to
    /// null; that decides whether a long-click opens a new popup or moves the open one.
    /// </summary>
    private CoreInfoPopup m_LeftCoreInfoPopup;

	/// <summary>
	/// 이볼루션할 원본 코어 ID
	/// </summary>
	private int m_IdBaseCore;
	/// <summary>
	/// 이볼루션에 사용될 소재 코어 ID
	/// </summary>
    private int m_IdMaterialCore;

	/// <summary>
	/// 이볼루션시 필요한 재화 ID
	/// </summary>
    private int m_CostIDItem;
	/// <summary>
	/// 이볼루션시 필요한 재화 갯수
	/// </summary>
    private int m_CostValue;

    /// <summary>
    /// An id of 0 stands for an empty slot, so these report whether each slot holds a core.
    /// </summary>
    private bool m_IsSelectedBaseCore { get { return m_IdBaseCore != 0; } }
    private bool m_IsSelectedMaterialCore { get { return m_IdMaterialCore != 0; } }

	/// <summary>
	/// Id of the core the inventory reported as newly added during a random evolution; the result
	/// popup and event tracker read it.
	/// </summary>
	private int m_IdRandomMakeCore;
	/// <summary>
	/// Counts the completion signals of a running random evolution: the server success callback and
	/// the inventory new-core delegate each add one, and the result is handled on the second.
	/// </summary>
	private int m_RandaomEvolutionEndIndex;
	/// <summary>
	/// Chooses between normal and random evolution, which decides list types, texts, previews and
	/// which server call is made.
	/// </summary>
	private bool m_IsNormalEvolution;
    /// <summary>
    /// Replaced by whichever list raises an event, so later handlers act on that list.
    /// </summary>
    private CoreList m_CoreList;

    /// <summary>
    /// Resets the page to normal mode with nothing selected; the two slot items are popped from the
    /// pool only the first time.
    /// </summary>
    public override void SetSubPageType(int type)
    {
        m_IsNormalEvolution = true;
		m_NormalEvolutionButtonObject.SetActive(true);
        m_RandomEvolutionButtonObject.SetActive(false);

        if (m_BaseSlotItem == null)
        {
			m_BaseSlotItem = GameObjectPool.Pop(m_CoreSlotItemPrefab, false, m_BaseSlotItemParentTransform, false).GetComponent<CoreSlotItem>();
		}

		if (m_MaterialSlotItem == null)
		{
			m_MaterialSlotItem = GameObjectPool.Pop(m_CoreSlotItemPrefab, false, m_MaterialSlotItemParentTransform, false).GetComponent<CoreSlotItem>();
		}

		m_IdBaseCore = 0;
		m_IdMaterialCore = 0;
        InitText();
        InitUI();
    }

    public override void SetCoreList(CoreList coreList) { m_CoreList = coreList; }

	/// <summary>
	/// Unsubscribing here stops a random evolution that is still waiting for its new core from
	/// updating this page after it closes.
	/// </summary>
	public override void Close()
	{
		HideCoreInfoPopup();
		AccountDataStore.instance.core.inventory.newDelegate -= OnNewMakeCore;
		base.Close();
	}

    /// <summary>
    /// Preselects a base core from outside and reloads the list with its materials, as if the
    /// player had clicked it.
    /// </summary>
    public override void SetTargetIDCore(CoreList coreList, int idCore)
    {
		m_CoreList = coreList;
        m_IdBaseCore = idCore;
		InitSelectBase();
    }

	/// <summary>
	/// A click on the current base clears it along with any material; with no base the item becomes
	/// the base; otherwise a click on the current material clears it, and any other enabled item
	/// replaces the material. Example: with base 12 and material 30 chosen, a click on 45 unmarks
	/// 30 in the list, marks 45 and stores it as the material.
	/// </summary>
	public override void OnClickCoreItem(CoreList list, CoreListItem item)
	{
		if (item.coreData.idCore == m_IdBaseCore)
		{
			OnCancelBaseCoreItem();
			return;
		}

		// Because this check comes after the base check, the current base can still be deselected
		// when CheckEnableClick refuses it.
		if (!item.CheckEnableClick())
        {
			return;
        }

		m_CoreList = list;
		if (!m_IsSelectedBaseCore)
		{
			m_IdBaseCore = item.coreData.idCore;
			InitSelectBase();
            return;
		}
        else if (m_IdBaseCore != item.coreData.idCore)
        {
			if (m_IdMaterialCore == item.coreData.idCore)
			{
				OnCancelMaterialCoreItem();
				return;
			}

			// The old material's list item may not be in the list, so it is unmarked only when
			// found.
			if (m_IsSelectedMaterialCore && m_CoreList.GetCoreListItemById(m_IdMaterialCore) != null)
            {
				m_CoreList.GetCoreListItemById(m_IdMaterialCore).SetSelectItem(CoreListItemSelectType.NotSelect);
            }

			item.SetSelectItem(CoreListItemSelectType.MaterialSelect);
			m_IdMaterialCore = item.coreData.idCore;
			m_CoreList.SetIdSelect(m_IdBaseCore, m_IdMaterialCore);
        }

		InitUI();
	}

	/// <summary>
	/// Marks the base in the list and reloads it with material candidates for that base, using the
	/// material list type of the current mode.
	/// </summary>
	private void InitSelectBase()
	{
		m_CoreList.SetIdSelect(m_IdBaseCore);

		if (m_IsNormalEvolution)
        {
			m_CoreList.Init(CoreListType.CoreEvolutionMaterial, m_IdBaseCore);
		}
		else
        {
			m_CoreList.Init(CoreListType.CoreRandomEvolutionMaterial, m_IdBaseCore);
		}

		InitUI();
	}

	public override void OnLongClickCoreItem(CoreList list, CoreListItem item)
	{
		m_CoreList = list;
		ShowLeftCoreInfoPopup(item.coreData);
	}

	/// <summary>
	/// Stops with a message that names the current mode when a slot is empty, and stops when the
	/// cost stored by InitUI cannot be paid.
	/// </summary>
	public void OnClickEvolutionButton()
	{
		if (!m_IsSelectedBaseCore)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SELECT_BASE_CORE_FORMAT_MSG, new object[] { Datatable.Inst.GetUIText(m_IsNormalEvolution ? UITextEnum.CORE_NORMAL_EVOLUTION : UITextEnum.CORE_RANDOM_EVOLUTION) });
			return;
		}

		if (!m_IsSelectedMaterialCore)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.CORE_SELECT_MATERIAL_CORE_FORMAT_MSG, new object[] { Datatable.Inst.GetUIText(m_IsNormalEvolution ? UITextEnum.CORE_NORMAL_EVOLUTION : UITextEnum.CORE_RANDOM_EVOLUTION) });
			return;
		}

		if (!AccountDataStore.instance.CheckEnoughCostType(m_CostIDItem, m_CostValue, true))
        {
            return;
        }

		if (m_IsNormalEvolution)
        {
			// Copies the base core before the request, because after success the store returns the
			// evolved data under the same id and the popup needs both states.
			GiantCoreData beforeData = new GiantCoreData().Clone(AccountDataStore.instance.GetCoreData(m_IdBaseCore));
			GiantHandler.Inst.doNormalEvoCore(m_IdBaseCore, m_IdMaterialCore).
				SetSuccessAction(() => 
                {
					GiantCoreData resultData = AccountDataStore.instance.GetCoreData(m_IdBaseCore);
					// A base that was already at max evolution gets the rank-up result popup
					// instead of the normal one.
					if (beforeData.isMaxEvo)
					{
						GlobalPopupManager.Inst.ShowPopup(m_EvolutionResultPopupPrefab, EvolutionResultPopupType.CoreRankUp, beforeData, resultData);
					}
                    else
                    {
						GlobalPopupManager.Inst.ShowPopup(m_EvolutionResultPopupPrefab, EvolutionResultPopupType.CoreNormal, beforeData, resultData);
					}

					// Drops the selection and reloads the base list for normal mode.
					m_CoreList.ClearSelect();
                    UpdateUI(CoreListType.CoreEvolutionBase);
                    CheckEventTracker(resultData.evo);
				});
        }
		else
        {
            // Resets the counter and subscribes; removing the handler first keeps repeated presses
            // from subscribing it twice.
            m_RandaomEvolutionEndIndex = 0;
			AccountDataStore.instance.core.inventory.newDelegate -= OnNewMakeCore;
			AccountDataStore.instance.core.inventory.newDelegate += OnNewMakeCore;
			GiantHandler.Inst.doRandomEvoCore(m_IdBaseCore, m_IdMaterialCore).
                SetSuccessAction(() =>
                {
					CheckEndRandomEvolution();
					GiantCoreData resultData = AccountDataStore.instance.GetCoreData(m_IdRandomMakeCore);
					CheckEventTracker(resultData.evo);
				});
		}
	}

	/// <summary>
	/// Switching mode drops both selections and shows base candidates for the new mode.
	/// </summary>
	public void OnClickRandomEvolutionChange()
	{
		m_IsNormalEvolution = !m_IsNormalEvolution;

		InitText();
		m_CoreList.ClearSelect();
        UpdateUI(m_IsNormalEvolution ? CoreListType.CoreEvolutionBase : CoreListType.CoreRandomEvolutionBase);
        m_NormalEvolutionButtonObject.SetActive(m_IsNormalEvolution);
        m_RandomEvolutionButtonObject.SetActive(!m_IsNormalEvolution);
    }

    /// <summary>
    /// Fills the titles and button text for the current mode; in random mode the base slot title
    /// uses the material text.
    /// </summary>
    private void InitText()
	{
		if (m_IsNormalEvolution)
        {
			m_SceneNameText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_NORMAL_EVOLUTION_PAGE_TITLE);
			m_BaseSelectDescText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_NORMAL_EVOLUTION_BASE_SELECT_DESC);
			m_MaterialSelectDescText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_NORMAL_EVOLUTION_MATERIAL_SELECT_DESC);
			m_CostButtonText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_EVOLUTION);
			m_BaseCoreTitleText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_TARGET);
		}
		else
		{
			m_SceneNameText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_RANDOM_EVOLUTION_PAGE_TITLE);
			m_BaseSelectDescText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_RANDOM_EVOLUTION_BASE_SELECT_DESC);
			m_MaterialSelectDescText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_RANDOM_EVOLUTION_MATERIAL_SELECT_DESC);
			m_CostButtonText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_RANDOM_EVOLUTION);
			m_BaseCoreTitleText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_MATERIAL);
		}
	}

    /// <summary>
    /// Sends client data the first time an evolution result reaches evo 4; the stored flag keeps
    /// later evo 4 results from sending it again.
    /// </summary>
    private void CheckEventTracker(int evo)
    {
        if (!AccountDataStore.instance.clientData.isDoneFirst4CoreEvoTracker &&
            evo == 4)
        {
            AccountDataStore.instance.clientData.isDoneFirst4CoreEvoTracker = true;
            GiantHandler.Inst.doClientData(AccountDataStore.instance.clientData);
        }
    }

	/// <summary>
	/// Guide objects follow the selection: the base prompt with nothing chosen, the material prompt
	/// with only a base, and the mode's complete object with both.
	/// </summary>
	private void InitUI()
    {
		// 베이스 & 소재 슬롯 세팅
		SetBaseSlot();
		SetMaterialSlot();

        m_BaseSelectObject.SetActive(!m_IsSelectedBaseCore && !m_IsSelectedMaterialCore);
		m_TarSelectObject.SetActive(m_IsSelectedBaseCore && !m_IsSelectedMaterialCore);
		m_NormalSelectCompleteObject.SetActive(m_IsSelectedBaseCore && m_IsSelectedMaterialCore && m_IsNormalEvolution);
		m_RandomSelectCompleteObject.SetActive(m_IsSelectedBaseCore && m_IsSelectedMaterialCore && !m_IsNormalEvolution);

        // Until both cores are chosen, the cost button is disabled and shows a cost of 0.
        if (!m_IsSelectedBaseCore || !m_IsSelectedMaterialCore)
        {
            m_CostButton.SetEnableAndEnoughCostType(PlayerDataFieldType.Ether, false, 0);
            return;
        }

		if (!m_IsNormalEvolution)
		{
			InitRandomEvolutionResultUI();
		}

		// The cost comes from the base slot, which SetBaseSlot has just filled with the current
		// base data.
		m_CostIDItem = m_BaseSlotItem.coreData.evolutionCostIDItem;
		m_CostValue = m_BaseSlotItem.coreData.evolutuonCostValue;

		m_CostButton.SetEnoughCostType(m_CostIDItem, m_CostValue);

		// At max evolution the normal comment object is hidden and both modes show their max
		// description text.
		bool isMaxEvo = m_BaseSlotItem.coreData.isMaxEvo;
		if (m_IsNormalEvolution)
		{
			m_NormalEvolutionCommentObject.SetActive(!isMaxEvo);
			m_NormalEvolutionDescText.text = Datatable.Inst.GetUIText(isMaxEvo ? UITextEnum.CORE_EVOLUTION_DESC_MAX : UITextEnum.CORE_NORMAL_EVOLUTION_DESC);
        }
        else
        {
			m_RandomEvolutionDescText.text = Datatable.Inst.GetUIText(isMaxEvo ? UITextEnum.CORE_RANDOM_EVOLUTION_DESC_MAX : UITextEnum.CORE_RANDOM_EVOLUTION_DESC);
        }
	}

	private void HideCoreInfoPopup()
    {
		GlobalPopupManager.Inst.HidePopup(m_LeftCoreInfoPopupPrefab);
		GlobalPopupManager.Inst.HidePopup(m_RightCoreInfoPopupPrefab);
	}

	/// <summary>
	/// The slot gets null data when the id is 0 or the core is no longer in the inventory, which
	/// leaves it empty; the callbacks are rebound on every refresh.
	/// </summary>
	private void SetBaseSlot()
	{
		GiantCoreData coreData = null;
		if (AccountDataStore.instance.core.inventory.ContainsKey(m_IdBaseCore))
		{
			coreData = AccountDataStore.instance.GetCoreData(m_IdBaseCore);
		}
		
		m_BaseSlotItem.
			SetSlotData(coreData).
			SetOnLongClickSlot(OnLongClickBaseSlotCoreItem).
			SetOnClickCancelButton(OnCancelBaseCoreItem);
	}

	/// <summary>
	/// With only a base chosen, normal mode shows the material slot beside a list item of the base
	/// core, while random mode hides the slot and shows a random item built from the base's evo. In
	/// every other state only the slot is shown.
	/// </summary>
	private void SetMaterialSlot()
	{
		if (m_IsSelectedBaseCore && !m_IsSelectedMaterialCore)
		{
			m_MaterialSlotItemParentTransform.gameObject.SetActive(m_IsNormalEvolution);
			m_NormalMaterialParentTransform.gameObject.SetActive(m_IsNormalEvolution);
			m_RandomMaterialParentTransform.gameObject.SetActive(!m_IsNormalEvolution);

			if (m_IsNormalEvolution)
            {
				InitNormalEvolutionMaterialUI();
            }
            else
            {
				InitRandomEvolutionMaterialUI();
            }
		}
		else
        {
			m_MaterialSlotItemParentTransform.gameObject.SetActive(true);
			m_NormalMaterialParentTransform.gameObject.SetActive(false);
			m_RandomMaterialParentTransform.gameObject.SetActive(false);
        }

		GiantCoreData coreData = null;
		if (AccountDataStore.instance.core.inventory.ContainsKey(m_IdMaterialCore))
		{
			coreData = AccountDataStore.instance.GetCoreData(m_IdMaterialCore);
		}

		m_MaterialSlotItem.
			SetSlotData(coreData).
            SetOnLongClickSlot(OnLongClickMaterialSlotCoreItem).
            SetOnClickCancelButton(OnCancelMaterialCoreItem);
	}

	/// <summary>
	/// Shows the base core itself as a list item in the material area; the empty long-click action
	/// gives this preview no long-click behavior.
	/// </summary>
	private void InitNormalEvolutionMaterialUI()
    {
        if (m_NormalEvolutionMaterialCoreListItem == null)
        {
			m_NormalEvolutionMaterialCoreListItem = Util.Instantiate(m_CoreListItemPrefab, Vector3.zero, Quaternion.identity, Vector3.one, m_NormalMaterialParentTransform).GetComponent<CoreListItem>();
		}

		m_NormalEvolutionMaterialCoreListItem.SetData(m_BaseSlotItem.coreData, CoreListType.Normal).
			SetOnLongClickItem((CoreListItem item) => { });
	}

	private void InitRandomEvolutionMaterialUI()
    {
		if (m_RandomEvolutionMaterialCoreRandomItem == null)
        {
			m_RandomEvolutionMaterialCoreRandomItem = Util.Instantiate(m_CoreRandomItemPrefab, Vector3.zero, Quaternion.identity, Vector3.one, m_RandomMaterialParentTransform).GetComponent<CoreRandomItem>();
        }

        m_RandomEvolutionMaterialCoreRandomItem.SetData(m_BaseSlotItem.coreData.evo, true);
	}

    /// <summary>
    /// Preview evo is the base evo plus one, or the same evo when the base is at max; for example,
    /// a base at evo 3 shows 4.
    /// </summary>
    private void InitRandomEvolutionResultUI()
	{
		if (m_RandomEvolutionResultCoreRandomItem == null)
		{
			m_RandomEvolutionResultCoreRandomItem = Util.Instantiate(m_CoreRandomItemPrefab, Vector3.zero, Quaternion.identity, Vector3.one, m_RandomResultParentTransform).GetComponent<CoreRandomItem>();
		}

		m_RandomEvolutionResultCoreRandomItem.SetData(m_BaseSlotItem.coreData.isMaxEvo ? m_BaseSlotItem.coreData.evo : m_BaseSlotItem.coreData.evo + 1, false);
	}

	/// <summary>
	/// Reloads the list with the given type and clears both selections before refreshing.
	/// </summary>
	private void UpdateUI(CoreListType type)
	{
		m_CoreList.Init(type);
		m_IdBaseCore = 0;
		m_IdMaterialCore = 0;
		InitUI();
	}

	/// <summary>
	/// Example: the success callback arrives first, raises the counter to 1 and returns; the
	/// inventory delegate then raises it to 2, which shows the random result popup, resets the page
	/// to the random base list and unsubscribes. The opposite order gives the same result.
	/// </summary>
	private void CheckEndRandomEvolution()
	{
        m_RandaomEvolutionEndIndex++;

		if (m_RandaomEvolutionEndIndex < 2)
        {
			return;
        }

		GiantCoreData resultCoreData = AccountDataStore.instance.GetCoreData(m_IdRandomMakeCore);
		GlobalPopupManager.Inst.ShowPopup(m_EvolutionResultPopupPrefab, 
										  EvolutionResultPopupType.CoreRandom, 
										  AccountDataStore.instance.GetCoreData(m_IdRandomMakeCore),
                                          resultCoreData.isMaxEvo);

		UpdateUI(CoreListType.CoreRandomEvolutionBase);

		AccountDataStore.instance.core.inventory.newDelegate -= OnNewMakeCore;
	}

	/// <summary>
	/// An open popup is moved to the new core in place. In normal mode the flag passed is false
	/// only for the selected material, and in random mode it is always false. A new popup locks
	/// list scrolling until its hide action unlocks it and clears m_LeftCoreInfoPopup.
	/// </summary>
	private void ShowLeftCoreInfoPopup(GiantCoreData coreData)
    {
		if (m_LeftCoreInfoPopup != null)
        {
            if (m_IsNormalEvolution)
            {
			    m_LeftCoreInfoPopup.MoveCoreUpdate(coreData.idCore, m_IdMaterialCore != coreData.idCore);
			    return;
            }
            else
            {
                m_LeftCoreInfoPopup.MoveCoreUpdate(coreData.idCore, false);
				return;
			}
		}

		m_CoreList.SetEnableScroll(false);
		if (m_IsNormalEvolution)
		{
            m_LeftCoreInfoPopup = GlobalPopupManager.Inst.ShowPopup(m_LeftCoreInfoPopupPrefab, coreData.idCore, m_IdMaterialCore != coreData.idCore)
				.SetOnChangeInfo(OnChangeInfo)
				.SetOnClickMoveButton(OnClickMoveCoreButton)
				.SetHidePopupAction(() =>
				{
					m_CoreList.SetEnableScroll(true);
					m_LeftCoreInfoPopup = null;
				});
        }
		else
		{
			m_LeftCoreInfoPopup = GlobalPopupManager.Inst.ShowPopup(m_LeftCoreInfoPopupPrefab, coreData.idCore, false)
				.SetOnChangeInfo(OnChangeInfo)
				.SetOnClickMoveButton(OnClickMoveCoreButton)
				.SetHidePopupAction(() =>
				{
					m_CoreList.SetEnableScroll(true);
					m_LeftCoreInfoPopup = null;
				});
		}
	}

	/// <summary>
	/// Steps the open popup to the previous or next core of the list.
	/// </summary>
	private void OnClickMoveCoreButton(bool isNext)
	{
		ShowLeftCoreInfoPopup(m_CoreList.GetMoveCore(isNext));
	}

	/// <summary>
	/// Clears the base, and with it any material, then reloads the list with base candidates for
	/// the current mode. The list item is unmarked only when the list still holds it.
	/// </summary>
	private void OnCancelBaseCoreItem()
    {
		if (!m_IsSelectedBaseCore)
        {
            return;
        }

        if (m_CoreList.GetCoreListItemById(m_IdBaseCore) != null)
        {
			m_CoreList.GetCoreListItemById(m_IdBaseCore).SetSelectItem(CoreListItemSelectType.NotSelect);
        }

        m_IdBaseCore = 0;

        // OnCancelMaterialCoreItem already calls InitUI, so the explicit refresh is needed only in
        // the other branch.
        if (m_IsSelectedMaterialCore)
        {
			OnCancelMaterialCoreItem();
		}
		else
		{
			InitUI();
			m_CoreList.ClearSelect();
		}

		if (m_IsNormalEvolution)
        {
			m_CoreList.Init(CoreListType.CoreEvolutionBase);
		}
		else
        {
			m_CoreList.Init(CoreListType.CoreRandomEvolutionBase);
		}
	}

    /// <summary>
    /// Clears the material and leaves only the base marked in the list.
    /// </summary>
    public void OnCancelMaterialCoreItem()
    {
		if (!m_IsSelectedMaterialCore)
        {
			return;
        }

        if (m_CoreList.GetCoreListItemById(m_IdMaterialCore) != null)
        {
			m_CoreList.GetCoreListItemById(m_IdMaterialCore).SetSelectItem(CoreListItemSelectType.NotSelect);
        }

		m_IdMaterialCore = 0;
		m_CoreList.SetIdSelect(m_IdBaseCore);
		InitUI();
	}

	/// <summary>
	/// The base slot popup gets the mode flag and refreshes the base slot through OnChangeInfo,
	/// while the material slot popup passes false and sets no change handler.
	/// </summary>
	private void OnLongClickBaseSlotCoreItem(CoreSlotItem item)
	{
		if (item.coreData == null)
        {
			return;
        }

		GlobalPopupManager.Inst.ShowPopup(m_RightCoreInfoPopupPrefab, item.coreData.idCore, m_IsNormalEvolution).
			SetOnChangeInfo(OnChangeInfo);
	}

    private void OnLongClickMaterialSlotCoreItem(CoreSlotItem item)
    {
		if (item.coreData == null)
		{
			return;
		}

		GlobalPopupManager.Inst.ShowPopup(m_RightCoreInfoPopupPrefab, item.coreData.idCore, false);
	}

	/// <summary>
	/// Refreshes the base slot only when the changed core is the selected base.
	/// </summary>
	private void OnChangeInfo(int idCore)
    {
        if (m_IsSelectedBaseCore &&
            m_IdBaseCore == idCore)
        {
			SetBaseSlot();
        }
    }

	/// <summary>
	/// Inventory new-core callback during a random evolution: it stores the new id and then counts
	/// as one completion signal.
	/// </summary>
	private void OnNewMakeCore(int idCore, GiantCoreData data)
	{
		m_IdRandomMakeCore = idCore;
		CheckEndRandomEvolution();
	}
}
