/*
 * Shows one hero's inscription slot (name, level, stats, enchant stars, mileage and the count of
 * the enchant paper item) and lets the player enchant or reset the enchant through server
 * requests. An enchant finishes only after two signals arrive: the request's success callback and
 * the handler's enchant-end delegate. The second signal plays the result animation, then the popup
 * notifies the owner's callback and re-reads the slot with ShowPopup. Input stays blocked from the
 * success callback until that sequence ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class InscriptionInfoPopup : PopupUI
{
    [SerializeField] STText m_NameText;
    [SerializeField] STText m_LevelText;
    [SerializeField] STText m_StatText;
    [SerializeField] STRawImage m_IconRawImage;
    [SerializeField] STGauge m_MileageGauge;
    [SerializeField] GameObject m_EnchantResultPrefab;
    [SerializeField] STEffectGenerator m_EnchantStarEffect;
    [SerializeField] Transform m_EnchantResultParentTransform;
    [SerializeField] STButton m_EnchantClearButton;
    [SerializeField] GameObject m_EnchantStarImageObject;
    [SerializeField] GameObject m_EnchantTextObject;
    [SerializeField] GameObject[] m_EnchantStarImages;
    [SerializeField] STText m_EnchantStartText;
    [SerializeField] STGrayScaleGroup m_GrayScaleGroup;
    [SerializeField] NPCCraftInscriptionInfoPopupTooltipItem m_TooltipItem;

    [SerializeField] RewardItemSlotItem m_EnchantPaperSlotItem;
    [SerializeField] STText m_EnchantPaperNameText;

    int m_IdHero;
    int m_SlotIndex;
    /// <summary>
    /// Counts the two enchant completion signals; reset to zero on each refresh and after the
    /// result sequence.
    /// </summary>
    int m_EchantEndCount;
    int m_IdInscriptionSlot;

    int m_TargetLevel;
    /// <summary>
    /// Set from the enchant-end delegate's result before the result animation reads it.
    /// </summary>
    bool m_IsFailEnchant;
    bool m_IsEnoughSpellscroll;
    bool m_IsEnchantMax;

    GiantHeroInscriptionData m_InscriptionData;
    NPCInscriptionEnchantResult m_NPCInscriptionEnchantResult;

    /// <summary>
    /// Owner callback run before every re-read of the slot, after an enchant or a reset.
    /// </summary>
    System.Action m_OnChangeSlotEnchant;
    
    public override void Show(params object[] values)
    {
        // Expects values[0] as the hero id and values[1] as the slot index, both boxed ints.
        if (values == null)
            return;

        base.Show(values);

        ShowPopup((int)values[0], (int)values[1]);
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        
        m_TooltipItem.Hide();

        gameObject.SetActive(false);
        
        CompleteHideAnimation();
    }

    public void SetOnChangeEnchant(System.Action onChangeSlotEnchant)
    {
        m_OnChangeSlotEnchant = onChangeSlotEnchant;
    }

    public void OnClickHide()
    {
        Hide();
    }

    public void OnClickDoEnchant()
    {
        if (m_IsEnchantMax)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_INSCRIPTION_ENCHANT_COUNT_MAX);
            return;
        }

        if (!m_IsEnoughSpellscroll)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_INSCRIPTION_NOT_ENOUGH_SPELLSCROLL);
            return;
        }

        // Subscribed before the request is sent; OnReceiveEnchantResult removes itself after the
        // first result.
        GiantHandler.Inst.onInscriptionEnchantEndDelegate += OnReceiveEnchantResult;

        GiantHandler.Inst.doInscriptionEnchant(m_IdHero, m_SlotIndex).SetSuccessAction(() =>
        {
            // Released in EnchatEndInitUI once the result sequence finishes.
            InputBlocker.inst.SetBlock(gameObject);
            OnEndEnchant();
        });
    }

    public void OnClickResetEnchant()
    {
        
        // Asks for confirmation first; only a successful reset request refreshes the popup.
        SystemPopupManager.Inst.ShowTwoButtonPopup(Datatable.Inst.GetUIText(UITextEnum.NPC_INSCRIPTION_ENCHANT_CLEAR_NOTICE))
            .SetClickOKButtonAction(() =>
            {
                GiantHandler.Inst.doResetInscriptionEnchant(m_IdHero, m_SlotIndex).SetSuccessAction(() =>
                {
                    OnEndClearEnchant();
                });
                
            });
    }

    public void OnClickTooltip()
    {
        // The tooltip describes the next level, so nothing shows when the next level fails the
        // max-level check.
        if (Giant.Util.CheckInscriptionMaxLv(m_InscriptionData.level + 1))
            return;

        m_TooltipItem.ShowTooltip(m_InscriptionData.idInscription, m_SlotIndex, m_InscriptionData.level + 1);
    }

    private void ShowPopup(int idHero, int slotIndex)
    {
        // An unknown hero or an empty slot returns without touching the current UI or fields.
        if (AccountDataStore.instance.heroes.ContainsKey(idHero) == false)
            return;

        m_InscriptionData = AccountDataStore.instance.heroes[idHero].GetInscriptionData(slotIndex);
        if (m_InscriptionData == null)
            return;

        m_SlotIndex = slotIndex;
        m_IdHero    = idHero;
        m_EchantEndCount = 0;

        // Item 101 drives both the paper slot display and the enough-scroll check below.
        m_EnchantPaperSlotItem.SetItemForGrayMask(101, AccountDataStore.instance.GetItemCount(101));
        m_EnchantPaperNameText.text = Datatable.Inst.dtItemBase.ContainsKey(101) ? Datatable.Inst.dtItemBase[101].Name : "";

        m_EnchantResultParentTransform.gameObject.SetActive(false);
        m_EnchantStarEffect.Stop();
        var baseData = Datatable.Inst.dtInscriptionData[m_InscriptionData.idInscription];

        m_NameText.text = baseData.Name;
        m_LevelText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, m_InscriptionData.level);
        m_InscriptionData.SetIcon(m_IconRawImage);
        EnchantUIInit(m_InscriptionData.enchant);
        // Mileage is on a 0–100 scale: 45 fills 0.45 of the gauge.
        m_MileageGauge.fillAmount = m_InscriptionData.mileage / 100f;
        SetStatText(m_InscriptionData);
        m_EnchantClearButton.gameObject.SetActive(m_InscriptionData.enchant > 0);
        m_IsEnoughSpellscroll = AccountDataStore.instance.GetItemCount(101) > 0;
        // The enchant cap grows with level: at level 3 with InscriptionEnchantMaxPerLv 2 the cap
        // is 6, so enchant 6 or more blocks further enchants.
        m_IsEnchantMax = m_InscriptionData.enchant >= m_InscriptionData.level * Datatable.Inst.settingData.InscriptionEnchantMaxPerLv;

        // Grayed whenever OnClickDoEnchant would refuse, either at the cap or with no paper.
        m_GrayScaleGroup.SetActive(m_IsEnchantMax || !m_IsEnoughSpellscroll);

        gameObject.SetActive(true);
        CompleteShowAnimation();
    }

    void SetStatText(GiantHeroInscriptionData data)
    {
        m_StatText.text = AL.Util.StringFormat("<color=#AAE6E6FF>{0}</color>\n{1}\n\n<color=#AAE6E6FF>{2}</color>\n{3}", 
            Datatable.Inst.GetUIText(UITextEnum.NPC_INSCRIPTION_ENCHANT_MAIN_STAT_TITLE),
            data.mainStatString,
            Datatable.Inst.GetUIText(UITextEnum.NPC_INSCRIPTION_ENCHANT_BONUS_STAT_TITLE),
            data.subStatString
        );
    }

    private void EnchantUIInit(int enchant)
    {
        // Stars are shown while enchant fits the star images; with five images, enchant 3 lights
        // the first three and enchant 6 shows the text "6" instead.
        var isOverMaxCountEnchantImage = enchant > m_EnchantStarImages.Length;

        m_EnchantStarImageObject.SetActive(isOverMaxCountEnchantImage == false);
        m_EnchantTextObject.SetActive(isOverMaxCountEnchantImage);

        if (isOverMaxCountEnchantImage)
        {
            m_EnchantStartText.text = enchant.ToString();
        }
        else
        {
            for (int i = 0; i < m_EnchantStarImages.Length; i++)
            {
                m_EnchantStarImages[i].SetActive(i < enchant);
            }
        }
    }

    private void CheckEnchantAll()
    {
        m_EchantEndCount++;

        // Only the second of the two signals proceeds, whichever order they arrive in.
        if (m_EchantEndCount != 2)
            return;

        m_EnchantResultParentTransform.gameObject.SetActive(true);
        
        // The result object is created once under the result parent and reused for later enchants.
        if (m_NPCInscriptionEnchantResult == null)
        {
            m_NPCInscriptionEnchantResult = Giant.Util.Instantiate(m_EnchantResultPrefab, Vector3.zero, Quaternion.identity, Vector3.one, m_EnchantResultParentTransform).GetComponent<NPCInscriptionEnchantResult>();
        }

        m_NPCInscriptionEnchantResult.Show(m_IsFailEnchant, () =>
        {
            // A failed enchant skips the star effect and goes straight to resetting the UI.
            if (m_IsFailEnchant)
            {
                EnchatEndInitUI();
                return;
            }

            // The effect plays on the text object when stars are not shown, otherwise on the last
            // lit star at index enchant - 1.
            if (m_InscriptionData.enchant > m_EnchantStarImages.Length)
            {
                m_EnchantStarEffect.transform.position = m_EnchantTextObject.transform.position;
            }
            else
            {
                m_EnchantStarEffect.transform.position = m_EnchantStarImages[m_InscriptionData.enchant - 1].transform.position;
            }
            
            m_EnchantStarEffect.SetOnCompleteAction(null);
            m_EnchantStarEffect.SetOnCompleteAction(EnchatEndInitUI);
            m_EnchantStarEffect.Play();
        });
    }

    private void EnchatEndInitUI()
    {
        m_EnchantResultParentTransform.gameObject.SetActive(false);
        ReInitUI();

        // Reset so the next enchant again waits for two signals.
        m_EchantEndCount = 0;

        InputBlocker.inst.ResetBlock(gameObject);
    }

    private void OnReceiveEnchantResult(bool isSuccess)
    {
        m_IsFailEnchant = !isSuccess;

        GiantHandler.Inst.onInscriptionEnchantEndDelegate -= OnReceiveEnchantResult;
        
        CheckEnchantAll();
    }

    private void OnEndEnchant()
    {
        CheckEnchantAll();
    }

    private void OnEndClearEnchant()
    {
        ReInitUI();
    }

    private void ReInitUI()
    {
        if (m_OnChangeSlotEnchant != null)
        {
            m_OnChangeSlotEnchant();
        }
        // Re-reads the slot from account data, which also hides the result parent and stops the
        // star effect.
        ShowPopup(m_IdHero, m_SlotIndex);
    }
}
