/*
 * Runs one NPC encounter: Show takes a GiantEPData, looks up the NPC's table row, and then either
 * opens the merchant popup directly (when both craft types are 0) or shows a home view with two
 * craft buttons, a shop button, a slot item and a spoken line. Picking a craft leads through a
 * craft list, a hero list and an info panel that sends an assignment request. Inscription crafts
 * instead go through a hero pick and then an inscription slot pick. A state field lets the back
 * button step back one level. Assignment success, merchant close and the slot item's callback all
 * rebuild the home view through ShowPanel(..., false). Most speech lines appear in the completion
 * callbacks of character animations that block input while they run.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class NPCPanel : Panel
{
    /// <summary>
    /// How deep the UI is, read by the back button: Home has nothing to undo, ShowCraftList returns
    /// to Home, and SelectList returns to the craft list.
    /// </summary>
    enum NPCUIState
    {
        Home,
        ShowCraftList,
        SelectList
    }

    private int m_SelectHeroId;
    private int m_CraftId;
    /// <summary>
    /// ENDINDEX means no craft has been chosen; HidePanel resets it to this value.
    /// </summary>
    private CRAFT_TYPE m_CraftType = CRAFT_TYPE.ENDINDEX;
    /// <summary>
    /// True when both craft types in the NPC row are 0. Such an NPC skips the home view, and
    /// closing its shop pops the whole panel.
    /// </summary>
    private bool m_IsMerchantOnlyNPC;
    /// <summary>
    /// True when at least one owned hero is not dispatched; see GetEnableAssignHero.
    /// </summary>
    private bool m_IsEnableAssignHero;
    /// <summary>
    /// Recomputed in ShowPanel only when the account holds a record for this NPC; otherwise it
    /// keeps its earlier value.
    /// </summary>
    private bool m_IsFullAssignSlot;
    private NPCUIState m_NPCUIState;
    private Datatable.NPCData m_NPCData;
    /// <summary>
    /// Encounter data from Show. Its value is the key into the NPC table, and its idSearch and
    /// epNum go into assignment requests.
    /// </summary>
    private GiantEPData m_EPData;
    private MerchantPopup m_UIAreaSearchMerchantHandler;
    [SerializeField] private Transform m_HeroListParentTransform;
    [SerializeField] private Transform m_InscriptionParentTransform;
    [SerializeField] private GameObject m_ButtonObject;
    [SerializeField] private NPCCraftButton m_Craft0Button;
    [SerializeField] private NPCCraftButton m_Craft1Button;
    [SerializeField] private STButton m_ShopButton;
    [SerializeField] private NPCCharacterInfoLinker m_NPCCharacterInfoLinker;
    [SerializeField] private NPCSlotItem m_NPCSlotItem;
    [SerializeField] private NPCCraftListLinker m_NPCCraftListLinker;
    [SerializeField] private NPCSpeechItem m_NPCSpeechLinker;
    [SerializeField] private NPCCraftInfoAnimationLinker m_NPCCraftInfoAnimationLinker;
    [SerializeField] private NPCCraftInfoLinker m_NPCCraftInfoLinker;
    [SerializeField] private GameObject m_HeroListPrefab;
    [SerializeField] private GameObject m_InscriptionHandlerPrefab;
    [SerializeField] private MerchantPopup m_MerchantPopupPrefab;
    [SerializeField] private MerchantBuyItemPopup m_BuyPopupPrefab;
    [SerializeField] private ExtractItemInfoPopup m_ExtractItemInfoPopupPrefab;
    private UICharacterInscriptionHandler m_InscriptionInfo;
    private HeroList m_HeroList;

    /// <summary>
    /// values[0] must be a GiantEPData; a null array shows nothing.
    /// </summary>
    protected override void Show(params object[] values)
	{
        if (values != null) 
        {
            ShowPanel((GiantEPData)values[0]);
        }
    }

	protected override void Hide(params object[] values)
    {
        HidePanel();
    }

    /// <summary>
    /// Returning true tells the manager the press was handled. SelectList rebuilds the craft step
    /// for the current m_CraftType. ShowCraftList rebuilds home with isFirstShow false, so list
    /// callbacks are not registered again. Home returns false and leaves the press to the manager.
    /// </summary>
    public override bool OnCallByBackButtonManager()
    {
        if (m_NPCUIState == NPCUIState.SelectList)
        {
            ClearUI();
            SetCraftTypeUI();

            InputBlocker.inst.ResetBlockByPanel();

            return true;
        } 
        else if (m_NPCUIState == NPCUIState.ShowCraftList)
        {
            ClearUI();
            ShowPanel(m_EPData, false);

            InputBlocker.inst.ResetBlockByPanel();

            return true;
        }

        return false;
    }

    /// <summary>
    /// Index 0 and 1 match the values passed to the two craft buttons' SetData. The full-slot check
    /// runs first, so a busy NPC shows the full-slot message even when heroes are free.
    /// </summary>
    public void OnClickCraftButton(int index)
    {
        if (m_IsFullAssignSlot)
		{
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_FULL_SLOT);
            return;
        }

        if (m_IsEnableAssignHero)
        {
            if (index == 0)
            {
                m_CraftType = (CRAFT_TYPE)m_NPCData.CraftType_0;
            }

            if (index == 1)
            {
                m_CraftType = (CRAFT_TYPE)m_NPCData.CraftType_1;
            }

            SetCraftTypeUI();
        }
        else
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_NOT_ENABLE_GATHER_HERO_MESSAGE);
        }
    }

    /// <summary>
    /// Hides the home widgets and slides the character left. Only when that animation completes
    /// does it speak the shop line and open the merchant popup, wiring the popup's item clicks and
    /// hide back to this panel.
    /// </summary>
    public void OnClickShop()
    {
        if(m_EPData == null)
        {
            return;
        }

        m_NPCSpeechLinker.Hide();
        m_NPCSlotItem.Hide();
        m_ButtonObject.SetActive(false);

        // Merchant-only NPCs never play ShowMoveUp in ShowPanel, so the character is moved up at
        // once here.
        if (m_IsMerchantOnlyNPC)
		{
            m_NPCCharacterInfoLinker.InstantlyMoveUp();
        }

        m_NPCCharacterInfoLinker.ShowSide(NPCCharacterSideType.Left).OnCompleteAppend(() => {
            m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogShopDefault, NPCSpeechType.Left);
            m_UIAreaSearchMerchantHandler = GlobalPopupManager.Inst.ShowPopup<MerchantPopup>(m_MerchantPopupPrefab, m_EPData).SetOnClickItemSlot(OnClickItemSlot);
            m_UIAreaSearchMerchantHandler.SetHidePopupAction(OnMerchantHide);
        }).SetIsBlockInputEvent(true);
    }

    /// <summary>
    /// Returns without a request when gold is short. Brewing, spell scribing, alchemy mix and
    /// extract send the craft count and m_CraftId. Inscription sends the slot index instead. Any
    /// other type sends nothing. On success, OnAssignEnd rebuilds home.
    /// </summary>
    public void OnClickAssignButton(NPCCraftInfoLinker npcCraftInfo)
	{
        if (AccountDataStore.instance.CheckEnoughCostType(PlayerDataFieldType.Gold, npcCraftInfo.craftCost) == false) 
        {
            return;
        }

        switch (m_CraftType)
        {
            case CRAFT_TYPE.BREWING:
            case CRAFT_TYPE.SPELL_SCRIBING:
            case CRAFT_TYPE.ALCHEMY_MIX:
                GiantHandler.Inst.doCraftAssign(m_EPData.idSearch, m_EPData.epNum, (int)m_CraftType, m_SelectHeroId, npcCraftInfo.currentCraftCount, m_CraftId).SetSuccessAction(OnAssignEnd);
                break;
            case CRAFT_TYPE.ALCHEMY_EXTRACT:
                GiantHandler.Inst.doCraftAssign(m_EPData.idSearch, m_EPData.epNum, (int)m_CraftType, m_SelectHeroId, npcCraftInfo.currentCraftCount, m_CraftId).SetSuccessAction(OnAssignEnd);
                break;
            case CRAFT_TYPE.INSCRIPTION:
                GiantHandler.Inst.doInscriptionAssign(m_EPData.idSearch, m_EPData.epNum, (int)m_CraftType, m_SelectHeroId, npcCraftInfo.inscriptionSlotIndex).SetSuccessAction(OnAssignEnd);
                break;
        }
    }

    /// <summary>
    /// Sold-out slots ignore clicks. The buy popup also receives the NPC table key
    /// (m_EPData.value), and OnBuyEnd runs after a purchase.
    /// </summary>
    public void OnClickItemSlot(MerchantSlotItem item)
    {
        if (item.IsSoldOut())
        {
            return;
        }

        GlobalPopupManager.Inst.ShowPopup<MerchantBuyItemPopup>(m_BuyPopupPrefab, m_EPData, item, m_EPData.value).SetBuyDelegate(OnBuyEnd);
    }

    /// <summary>
    /// isFirstShow is true only when called from Show. Rebuilds pass false, so they skip the
    /// one-time callback wiring and the show animation.
    /// </summary>
    private void ShowPanel(GiantEPData epdata, bool isFirstShow = true)
    {
        m_NPCUIState = NPCUIState.Home;

        m_IsEnableAssignHero = GetEnableAssignHero();

        m_EPData = epdata;
        // A missing key leaves m_NPCData null.
        m_NPCData = Datatable.Inst.dtNPCData.ContainsKey(m_EPData.value) ? Datatable.Inst.dtNPCData[m_EPData.value] : null;
        m_IsMerchantOnlyNPC = m_NPCData.CraftType_0 == 0 && m_NPCData.CraftType_1 == 0;

        if (m_NPCData != null)
        {
            HudManager.inst.SetTitle(m_NPCData.Title);
        }

        // The hero list is created only when crafting is possible. MakeHeroList reuses an existing
        // list, and the list stays closed until a craft is chosen.
        if (m_IsMerchantOnlyNPC || !m_IsEnableAssignHero)
        {
            m_NPCCraftListLinker.Hide();
        }
        else
        {
            MakeHeroList();
            m_HeroList.Close();
        }

        m_InscriptionParentTransform.gameObject.SetActive(false);
        m_NPCCraftInfoAnimationLinker.Hide();
        m_NPCCraftInfoLinker.Hide();
        m_NPCCharacterInfoLinker.SetData(m_NPCData);

        if (m_IsMerchantOnlyNPC)
        {
            OnClickShop();
        }
        else
        {
            m_ButtonObject.SetActive(true);
            m_ShopButton.gameObject.SetActive(true);
            // The slot item's callback rebuilds this home view.
            m_NPCSlotItem.Show(m_NPCData.ID, () => { ShowPanel(epdata, false); });

            // Without an account record for this NPC, the craft buttons get no data and no speech
            // is shown. Returning here also skips the isFirstShow block below.
            if (false == AccountDataStore.instance.npc.ContainsKey(m_NPCData.ID))
                return;

            // Assume full, then clear the flag if any slot allows assignment; slots {false, true}
            // give false, and {false, false} give true.
            m_IsFullAssignSlot = true;

            Dictionary<int, GiantNPCSlotData>.Enumerator enumerator = AccountDataStore.instance.npc[m_NPCData.ID].slot.GetEnumerator();

            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.isEnableAssign == true)
                {
                    m_IsFullAssignSlot = false;
                }
            }

            // When full, both buttons are grayed but still call OnClickCraftButton, which shows
            // the full-slot message.
            m_Craft0Button.SetData(m_NPCData.CraftType_0, 0).SetOnClick(OnClickCraftButton).SetGrayScaleGroup(m_IsFullAssignSlot);
            m_Craft1Button.SetData(m_NPCData.CraftType_1, 1).SetOnClick(OnClickCraftButton).SetGrayScaleGroup(m_IsFullAssignSlot);
            m_NPCSpeechLinker.Hide();

            // After the move-up animation, the busy line is spoken when every slot is taken,
            // otherwise the intro line.
            m_NPCCharacterInfoLinker.ShowMoveUp(isFirstShow).OnCompleteAppend(()=>{  
                if(m_IsFullAssignSlot)
                {
                    m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogCraftBusy, NPCSpeechType.Center);
                }else
                {
                    m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogIntro, NPCSpeechType.Center);
                }

            }).SetIsBlockInputEvent(true);
        }

        if (isFirstShow)
        {
            m_NPCCraftListLinker.SetOnClickCraftItem(OnClickListItem);
            m_NPCCraftListLinker.SetOnClickExtractInfo(OnClickExtractInfoButton);
            CompleteShowAnimation();
        }


    }

    /// <summary>
    /// Both delegates are removed before the hero list is dropped, so a pooled instance reused
    /// elsewhere does not call back into this panel. The craft and hero selection is reset so the
    /// next Show starts clean.
    /// </summary>
    private void HidePanel()
    {
		if ( m_HeroList != null )
		{
			m_HeroList.Close();
			GameObjectPool.Push( m_HeroList.gameObject );
			m_HeroList.onClickHeroID -= OnClickHeroListItem;
			m_HeroList.onClickHeroListItem -= OnClickHeroItemInscription;

			m_HeroList = null;
		}
			
        if (m_InscriptionInfo != null)
        {
            m_InscriptionInfo.Close();
            GameObjectPool.Push(m_InscriptionInfo.gameObject);

            m_InscriptionInfo = null;
        }
        
        m_CraftId = 0;
        m_CraftType = CRAFT_TYPE.ENDINDEX;
        m_SelectHeroId = 0;

        m_NPCCharacterInfoLinker.Hide();

        if (m_UIAreaSearchMerchantHandler != null)
        {
            m_UIAreaSearchMerchantHandler.Hide();
        }

        ClearUI();

        CompleteHideAnimation();
    }

    /// <summary>
    /// Hides widgets but keeps pooled objects and the m_CraftType/m_CraftId selection, so back
    /// navigation can rebuild from them.
    /// </summary>
    private void ClearUI()
    {
        m_ButtonObject.SetActive(false);

        if (m_HeroList != null)
        {
            m_HeroList.Close();
        }

        m_InscriptionParentTransform.gameObject.SetActive(false);
        m_NPCCraftInfoAnimationLinker.gameObject.SetActive(false);
        m_NPCCraftInfoLinker.Hide();
        m_NPCCraftListLinker.Hide();
        m_NPCSlotItem.Hide();
    }

    private void MakeHeroList()
    {
        if (m_HeroList != null)
        {
            return;
        }

		// If the pool returns null, m_HeroList stays null.
		GameObject heroListItem = GameObjectPool.Pop( m_HeroListPrefab, false, m_HeroListParentTransform);
		if ( heroListItem == null )
		{
			return;
		}

		m_HeroList = heroListItem.GetComponent<HeroList>();
		// Only the hero-ID handler is attached here; SetCraftTypeUI swaps handlers to suit the
		// chosen craft type.
		m_HeroList.onClickHeroID += OnClickHeroListItem;
    }

    /// <summary>
    /// Each branch removes both handlers before adding one, so repeated calls from the back button
    /// never stack subscriptions; removing a delegate that is not attached does nothing in C#.
    /// </summary>
    private void SetCraftTypeUI()
    {
		m_NPCUIState = NPCUIState.ShowCraftList;
        m_NPCSpeechLinker.Hide();
		m_ButtonObject.SetActive(false);

        // Inscription skips the craft list and opens the hero list at once. Other crafts fill the
        // craft list using the NPC like value and show it after the character slides right.
        if (m_CraftType == CRAFT_TYPE.INSCRIPTION)
        {
            m_SelectHeroId = 0;
			m_HeroList.onClickHeroID -= OnClickHeroListItem;
			m_HeroList.onClickHeroListItem -= OnClickHeroItemInscription;
			m_HeroList.onClickHeroListItem += OnClickHeroItemInscription;
            m_HeroList.OpenHeroList( HeroSelectMode.Gather, 0, 1 );


            m_NPCCharacterInfoLinker.ShowSide(NPCCharacterSideType.Right).OnCompleteAppend(() => {
                m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogCraft00, NPCSpeechType.Right);
            }).SetIsBlockInputEvent(true);
        }
        else
        {            
            m_HeroList.onClickHeroListItem -= OnClickHeroItemInscription;
            m_HeroList.onClickHeroID -= OnClickHeroListItem;
            m_HeroList.onClickHeroID += OnClickHeroListItem;
            m_NPCCraftListLinker.Init(m_CraftType, AccountDataStore.instance.GetNPCLike(m_NPCData.ID), m_EPData);
            m_NPCCharacterInfoLinker.ShowSide(NPCCharacterSideType.Right).OnCompleteAppend(()=>{
                m_NPCCraftListLinker.Show();                    
                m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogCraft00, NPCSpeechType.Right);
            }).SetIsBlockInputEvent(true);   
        }
    }

    /// <summary>
    /// Returns true at the first hero whose assign.isDispatch is false, and false for an empty hero
    /// dictionary.
    /// </summary>
    private bool GetEnableAssignHero()
    {
        Dictionary<int, GiantHeroData>.Enumerator enumerator = AccountDataStore.instance.heroes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.assign.isDispatch == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the idHero of the first hero whose assign.idNPC equals this NPC's ID, or 0 when none
    /// matches.
    /// </summary>
    private int GetNPCAlreadyAssignHeroID()
    {
        Dictionary<int, GiantHeroData>.Enumerator enumerator = AccountDataStore.instance.heroes.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.assign.idNPC == m_NPCData.ID)
            {
                return enumerator.Current.Value.idHero;
            }
        }

        return 0;
    }

    /// <summary>
    /// Clicks before a craft is chosen (m_CraftId 0) are ignored. Clicking the already selected
    /// hero again does nothing, while a different hero refreshes the info panel.
    /// </summary>
    private void OnClickHeroListItem(int idHero)
    {
        if (m_CraftId == 0)
        {
            return;
        }

        if (m_SelectHeroId == 0 || m_SelectHeroId != idHero)
        {
            m_SelectHeroId = idHero;
            m_NPCCraftInfoLinker.SetData(m_CraftType, m_CraftId, m_SelectHeroId).SetOnClickAssginButton(OnClickAssignButton);
        }
    }

    /// <summary>
    /// The inscription path moves straight to SelectList. It pops the inscription handler only
    /// once, and shows the hero's slots after the info panel's hero animation finishes.
    /// </summary>
    private void OnClickHeroItemInscription(HeroListItem item)
    {
        m_NPCUIState = NPCUIState.SelectList;

        m_HeroList.Close();

        if (m_InscriptionInfo == null)
        {
			m_InscriptionInfo = GameObjectPool.Pop( m_InscriptionHandlerPrefab, false, m_InscriptionParentTransform).GetComponent<UICharacterInscriptionHandler>();
        }

        m_SelectHeroId = item.GetID();
        m_NPCCraftInfoLinker.ShowInscriptionSelectHero(m_SelectHeroId, item, () => {
            m_InscriptionParentTransform.gameObject.SetActive(true);
            m_InscriptionInfo.ShowNpcInscription(m_SelectHeroId).SetOnClickSlot(OnClickInscriptionSlot);
        });
    }

    /// <summary>
    /// At max level the info panel drops back to the hero view and no assign button is wired.
    /// Otherwise the slot handler's data drives the panel and its assign button.
    /// </summary>
    private void OnClickInscriptionSlot(UICharacterInscriptionHandler handler)
    {
        if (Giant.Util.CheckInscriptionMaxLv(handler.targetLevel) == true)
        {
            m_NPCCraftInfoLinker.ShowInscriptionSelectHero(handler.idHero);
        }
        else
        {
            m_NPCCraftInfoLinker.SetData(handler).SetOnClickAssginButton(OnClickAssignButton);
        }
    }

    /// <summary>
    /// The info animation starts from the clicked item's transform, and its completion moves the UI
    /// into SelectList.
    /// </summary>
    private void OnClickListItem(int id_, Transform transform_)
    {
        m_CraftId = id_;

        m_NPCCraftInfoAnimationLinker.SetOnClickExtractInfo(OnClickExtractInfoButton).ShowInfoAnimation(
            m_CraftType, m_CraftId, AccountDataStore.instance.GetNPCLike(m_NPCData.ID), transform_).OnCompleteAppend(OnClickCraftItemMoveAnimationEnd).SetIsBlockInputEvent(true);
    }

    void OnClickCraftItemMoveAnimationEnd()
    {
		m_NPCUIState = NPCUIState.SelectList;
        m_NPCCraftListLinker.Hide();

        m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogCraft01, NPCSpeechType.Right);

        // Clearing the hero makes the info panel show the craft alone until OnClickHeroListItem
        // picks a hero.
        m_SelectHeroId = 0;
        m_HeroList.OpenHeroList( HeroSelectMode.Gather, 0, 1 );
        m_NPCCraftInfoLinker.SetData(m_CraftType, m_CraftId, m_SelectHeroId).SetOnClickAssginButton(OnClickAssignButton);
    }

    /// <summary>
    /// Refreshes the bought slot, then speaks the sold-out line if the popup reports everything
    /// sold, otherwise the buy line.
    /// </summary>
    private void OnBuyEnd(MerchantSlotItem item)
    {
        item.UpdateUI();

        if (m_UIAreaSearchMerchantHandler.IsSoldOut())
        {
            m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogShopSoldout, NPCSpeechType.Left);
        }
        else
        {
            m_NPCSpeechLinker.ShowSpeech(m_NPCData.DialogShopBuy, NPCSpeechType.Left);
        }
    }

    public void OnMerchantHide()
    {
        // HidePanel hides the popup itself, so closing it during a panel hide must not rebuild
        // home or pop again.
        if (PanelManager.inst.isHidingPanel)
        {
            return;
        }

        // A merchant-only NPC has no home view to return to, so the panel is popped.
        if (m_IsMerchantOnlyNPC)
        {
            PanelManager.inst.PopPanel();
        }
        else
        {
            ShowPanel(m_EPData, false);
        }
    }

    private void OnAssignEnd()
    {
        // Rebuilding recomputes slot fullness and hero availability after the new assignment.
        ShowPanel(m_EPData, false);
    }

    /// <summary>
    /// Shared by the craft list and the info animation to show extract details for an id and count.
    /// </summary>
    private void OnClickExtractInfoButton(int idExtract, int count)
    {
        GlobalPopupManager.Inst.ShowPopup<ExtractItemInfoPopup>(m_ExtractItemInfoPopupPrefab, idExtract, count);
    }
}
