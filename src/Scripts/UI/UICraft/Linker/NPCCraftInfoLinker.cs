/*
 * Drives the detail panel for one craft entry. A caller sets it up through SetData, either
 * directly or through the inscription-handler overload, which first works out whether the hero's
 * level and the materials are enough. After that, the arrow buttons and the slider change
 * currentCraftCount, and each change redraws cost, time and XP through SetUI. The craft type
 * decides which table row InitDT loads, how the maximum count is found and which draw method runs.
 * The assign button runs checks for that type and, when they pass, hands this instance to the
 * callback from SetOnClickAssginButton, which can then read craftCost, currentCraftCount and
 * inscriptionSlotIndex.
 */
using System;
using Giant;
using GiantAPI;
using UnityEngine;

/// <summary>
/// 합성과 강화를 합해서 NPC Craft라고 정의함
/// </summary>

public class NPCCraftInfoLinker : MonoBehaviour
{
    [SerializeField] private GameObject m_CountControlObject = null;

    [SerializeField] private GameObject m_CraftInfoObject    = null;

    [SerializeField] private STButton m_LeftArrowButton      = null;

    [SerializeField] private STButton m_RightArrowButton     = null;

    [SerializeField] private STButton m_AssignButton         = null;

    [SerializeField] private STGrayScaleGroup m_AssignGrayScaleGroup = null;

    [SerializeField] private STText m_MaxCountText           = null;

    [SerializeField] private STText m_CountText              = null;

    [SerializeField] private STText m_TimeText               = null;

    [SerializeField] private STText m_XPText                 = null;

    [SerializeField] private UICostButtonLinker m_CraftCostButtonLinker = null;

    [SerializeField] private NPCCraftInscriptionLevelUpInfoItem m_InscriptionLevelUpInfoItem = null;

    [SerializeField] private STSlider m_CountSlider          = null;

    /// <summary>
    /// Total gold for the last draw: unit price times currentCraftCount for mix and extract, or the
    /// slot price for inscription. It is left as it was when the table row is null.
    /// </summary>
    [HideInInspector] public int craftCost                   = 0;

    /// <summary>
    /// SetData resets this to 1. The arrow buttons keep it between 1 and m_MaxCraftCount, but the
    /// slider writes it directly.
    /// </summary>
    [HideInInspector] public int currentCraftCount           = 0;

    /// <summary>
    /// Set only in InitDT from the slot row's SlotNum. InscriptionDataClear does not reset it.
    /// </summary>
    [HideInInspector] public int inscriptionSlotIndex        = 0; //< 데이터 테이블의 index값임

    private UICharacterInscriptionHandler m_InscriptionHandler = null;

    private CRAFT_TYPE m_CraftType;

    /// <summary>
    /// Key into the craft mix or extract table. For inscription it holds idInscriptionData, and 0
    /// means no slot is chosen, which OnClickAssignButton checks first.
    /// </summary>
    private int m_TargetCraftID                              = 0;

    /// <summary>
    /// Worked out only in SetMaxCountText, so it keeps its last value while no hero is set.
    /// </summary>
    private int m_MaxCraftCount                              = 0;

    /// <summary>
    /// InitDT reads this, so it has to be set before SetData(type, craftID, heroID) runs. The
    /// handler overload sets it before delegating.
    /// </summary>
    private int m_IdInscriptionSlot                          = 0;

    private int m_HeroID                                     = 0;

    private Action<NPCCraftInfoLinker> m_OnClickAssign = null;

    private GiantAPI.Datatable.CraftMix m_CraftMix           = null;

    private GiantAPI.Datatable.CraftExtract m_Extract        = null;

    private GiantAPI.Datatable.InscriptionSlot m_InscriptionSlot = null;

    private bool m_IsEnableHeroLevel                         = false;

    private bool m_IsEnableMaterial                          = false;

    public NPCCraftInfoLinker SetData(CRAFT_TYPE type, int craftID, int heroID)
    {
        m_CraftType = type;
        m_TargetCraftID = craftID;
        // Every new setup starts again at one unit.
        currentCraftCount = 1;

        m_HeroID = heroID;

        // Must run before SetMaxCountText and SetUI, because both read the table row loaded here.
        InitDT();

        // The count controls and the time/XP block appear only for non-inscription crafts that
        // have a hero assigned.
        m_CountControlObject.SetActive(m_CraftType != CRAFT_TYPE.INSCRIPTION && heroID != 0);
        m_CraftInfoObject.SetActive(m_CraftType != CRAFT_TYPE.INSCRIPTION && heroID != 0);

        m_InscriptionLevelUpInfoItem.gameObject.SetActive(m_CraftType == CRAFT_TYPE.INSCRIPTION);

        m_AssignGrayScaleGroup.SetActive(m_HeroID == 0); 

        // The maximum depends on the hero's level. Without a hero, the slider range and
        // m_MaxCraftCount keep their earlier values.
        if(m_HeroID != 0) {
            SetMaxCountText(heroID);
        }

        SetUI();

        gameObject.SetActive(true);

        return this;
    }

    public NPCCraftInfoLinker SetData(UICharacterInscriptionHandler handler)
    {
        m_InscriptionHandler = handler;
        // Hero level is compared with the slot row's UnlockHeroLv. The info item receives that
        // result and returns whether the materials are enough, which becomes m_IsEnableMaterial.
        m_IsEnableHeroLevel = AccountDataStore.instance.heroes[handler.idHero].level >= Datatable.Inst.dtInscriptionSlot[m_InscriptionHandler.idInscriptionSlot].UnlockHeroLv;
        m_IsEnableMaterial = m_InscriptionLevelUpInfoItem.SetData(m_IsEnableHeroLevel, m_InscriptionHandler.idInscriptionData, m_InscriptionHandler.idInscriptionSlot, Datatable.Inst.dtInscriptionSlot[m_InscriptionHandler.idInscriptionSlot].SlotNum, handler.targetLevel, handler.enchant);
        m_IdInscriptionSlot  = m_InscriptionHandler.idInscriptionSlot;

        return SetData(CRAFT_TYPE.INSCRIPTION, m_InscriptionHandler.idInscriptionData, m_InscriptionHandler.idHero);
    }

    public NPCCraftInfoLinker ShowInscriptionSelectHero(int idHero)
    {
        return ShowInscriptionSelectHero(idHero, null, null);
    }

    /// <summary>
    /// Clears the inscription state and sets up with craft ID 0 and hero 0. The count controls are
    /// then hidden, and the assign button reports that no slot is selected. After that the info
    /// item shows hero selection.
    /// </summary>
    public NPCCraftInfoLinker ShowInscriptionSelectHero(int idHero, HeroListItem item, Action endCB)
    {
        gameObject.SetActive(true);
        InscriptionDataClear();
        SetData(CRAFT_TYPE.INSCRIPTION, 0, 0);
        m_InscriptionLevelUpInfoItem.ShowSelectHero(idHero, item, endCB);

        return this;
    }

    public NPCCraftInfoLinker SetOnClickAssginButton(Action<NPCCraftInfoLinker> onClickAssign)
    {
        m_OnClickAssign = onClickAssign;
        return this;
    }

    public void Hide()
    {
        InscriptionDataClear();
        gameObject.SetActive(false);
    }

    public void OnClickLeftArrowButton()
    {
        ChangeCurrentCraftCount(false, 1);
    }

    public void OnClickLeftArrowXButton()
    {
        ChangeCurrentCraftCount(false, 10);
    }

    public void OnClickRightArrowButton()
    {
        ChangeCurrentCraftCount(true, 1);
    }

    public void OnClickRightXArrowButton()
    {
        ChangeCurrentCraftCount(true, 10);
    }

    /// <summary>
    /// Inscription checks run in this order: slot chosen, then hero level, then materials. The
    /// first failure shows its message and stops. Other types only need a hero. Passing every check
    /// invokes the assign callback with this panel.
    /// </summary>
    public void OnClickAssignButton()
    {
        if(m_CraftType == CRAFT_TYPE.INSCRIPTION) {
            if(m_TargetCraftID == 0) {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_INSCRIPTION_SELECT_SLOT_MSG);
                return;
            }
            if(!m_IsEnableHeroLevel) {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_HERO_LEVEL);
                return;
            }
            if(!m_IsEnableMaterial) {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
                return;
            }
        } else {
            // COMMON_SELECT_HERO
            if(m_HeroID == 0) {
                GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_SELECT_HERO);
                return;
            }
        }
        m_OnClickAssign?.Invoke(this);
    }

    /// <summary>
    /// The slider value is truncated to int and drawn without the limit check the arrow buttons
    /// use. Only the range set in SetMaxCountText bounds it.
    /// </summary>
    public void OnValueChangedSlider(float value)
    {
        currentCraftCount = (int)value;
        SetUI();
    }

    /// <summary>
    /// Only the field for the current type is loaded; the fields for other types keep their old
    /// rows. A missing key gives null, and the draw methods then return early.
    /// </summary>
    private void InitDT()
    {
        switch(m_CraftType) {
            case CRAFT_TYPE.BREWING:
            case CRAFT_TYPE.SPELL_SCRIBING:
            case CRAFT_TYPE.ALCHEMY_MIX: {
                    m_CraftMix = Datatable.Inst.dtCraftMix.ContainsKey(m_TargetCraftID) ? Datatable.Inst.dtCraftMix[m_TargetCraftID] : null;
                }
                break;

            case CRAFT_TYPE.ALCHEMY_EXTRACT: {
                    m_Extract = Datatable.Inst.dtCraftExtract.ContainsKey(m_TargetCraftID) ? Datatable.Inst.dtCraftExtract[m_TargetCraftID] : null;
                }
                break;

            case CRAFT_TYPE.INSCRIPTION: {
                    if(Datatable.Inst.dtInscriptionSlot.ContainsKey(m_IdInscriptionSlot)) {
                        m_InscriptionSlot = Datatable.Inst.dtInscriptionSlot[m_IdInscriptionSlot];
                        inscriptionSlotIndex  = m_InscriptionSlot.SlotNum;
                    } else {
                        m_InscriptionSlot = null;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// For mix types the material check comes before the maximum check, so when both fail the
    /// material message is shown. Extract only checks the maximum. Inscription falls through and
    /// returns false with no message.
    /// </summary>
    private bool GetEnableIncreaseCurrentCount(int count)
    {
        switch (m_CraftType) {

            case CRAFT_TYPE.BREWING:
            case CRAFT_TYPE.SPELL_SCRIBING:
            case CRAFT_TYPE.ALCHEMY_MIX: {
                if(!m_CraftMix.GetIsMakeEnable(count)) {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.COMMON_NOT_ENOUGH_MATERIAL);
                    return false;
                }

                if (count > m_MaxCraftCount) {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_CRAFT_MAX_COUNT_OVER);
                    return false;
                }

                return true;
            }

            case CRAFT_TYPE.ALCHEMY_EXTRACT: {
                if(count > m_MaxCraftCount) {
                    GlobalSystemRewardMsgHandler.instance.ShowMessage(UITextEnum.NPC_CRAFT_MAX_COUNT_OVER);
                    return false;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// maxCount = 1 + truncated(level / (craft hours × MaxCraftNumTimeFactor)). For example, Time
    /// 7200 s is 2 hours; with factor 5 and level 25, 25 / 10 = 2.5 truncates to 2, giving 3.
    /// m_MaxCraftCount then takes the smaller of this and the makeable count (mix) or the owned
    /// source item count (extract).
    /// </summary>
    private void SetMaxCountText(int heroID)
    {
        var hero = AccountDataStore.instance.heroes[heroID];
        var maxCount = 0;
        switch(m_CraftType) {

            case CRAFT_TYPE.BREWING:
            case CRAFT_TYPE.SPELL_SCRIBING:
            case CRAFT_TYPE.ALCHEMY_MIX: {
                maxCount = 1 + (int)(hero.level / ((m_CraftMix.Time / (float)3600f) * Datatable.Inst.settingData.MaxCraftNumTimeFactor));
                m_MaxCraftCount = Mathf.Min(maxCount, m_CraftMix.GetMaxMakeCount());
                // The label shows the level-based maxCount, not the capped m_MaxCraftCount.
                m_MaxCountText.text = Datatable.Inst.GetUIText(GiantAPI.UITextEnum.COMMON_FORMAT_MAX, maxCount);
                m_CountSlider.minValue = 1;
                m_CountSlider.maxValue = m_MaxCraftCount;
                m_CountSlider.value = 1;
            }
            break;

            case CRAFT_TYPE.ALCHEMY_EXTRACT: {
                maxCount = 1 + (int)(hero.level / ((m_Extract.Time / (float)3600f) * Datatable.Inst.settingData.MaxCraftNumTimeFactor));
                m_MaxCraftCount = Mathf.Min(maxCount, AccountDataStore.instance.GetItemCount(m_TargetCraftID));
                m_MaxCountText.text = Datatable.Inst.GetUIText(GiantAPI.UITextEnum.COMMON_FORMAT_MAX, maxCount);
                m_CountSlider.minValue = 1;
                m_CountSlider.maxValue = m_MaxCraftCount;
                m_CountSlider.value = 1;
            }
            break;
        }
    }

    private void SetUI()
    {
        switch(m_CraftType) {
            case CRAFT_TYPE.BREWING:
            case CRAFT_TYPE.SPELL_SCRIBING:
            case CRAFT_TYPE.ALCHEMY_MIX: {
                SetMIXUI();
            }
            break;

            case CRAFT_TYPE.ALCHEMY_EXTRACT: {
                SetExtractUI();
            }
            break;

            case CRAFT_TYPE.INSCRIPTION: {
                SetInscrptionUI();
            }
            break;
        }

        // The slider is kept in step only while it is shown, that is, with a hero and not
        // inscription.
        if(m_HeroID != 0 && m_CraftType != CRAFT_TYPE.INSCRIPTION) {
            m_CountSlider.value = currentCraftCount;
        }
    }

    /// <summary>
    /// Totals scale linearly with count; Price 100 and count 3 give craftCost 300, and time and XP
    /// scale the same way. The cost button is enabled only when a hero is assigned.
    /// </summary>
    private void SetMIXUI()
    {
        if(m_CraftMix == null) {
            return;
        }

        craftCost = m_CraftMix.Price * currentCraftCount;
        m_CraftCostButtonLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, m_HeroID != 0, craftCost);
        m_CountText.text = currentCraftCount.ToString();
        m_TimeText.text = Giant.Util.GetFormattedTime(m_CraftMix.Time * currentCraftCount);
        m_XPText.text = (m_CraftMix.HeroXP * currentCraftCount).ToString();
    }

    private void SetExtractUI()
    {
        if(m_Extract == null) {
            return;
        }

        craftCost = m_Extract.Price * currentCraftCount;
        m_CraftCostButtonLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, m_HeroID != 0, craftCost);
        m_CountText.text = currentCraftCount.ToString();
        m_TimeText.text = Giant.Util.GetFormattedTime(m_Extract.Time * currentCraftCount);
        m_XPText.text = (m_Extract.HeroXP * currentCraftCount).ToString();
    }

    /// <summary>
    /// With no slot row, the cost button shows 0 and is disabled, and craftCost is left unchanged.
    /// Otherwise the button is enabled only when both the hero-level flag and the material flag are
    /// true.
    /// </summary>
    private void SetInscrptionUI()
    {
        if(m_InscriptionSlot == null) {
            m_CraftCostButtonLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, false, 0);
            return;
        }

        craftCost = m_InscriptionSlot.Price;

        m_CraftCostButtonLinker.SetEnableAndEnoughCostType(PlayerDataFieldType.Gold, m_IsEnableHeroLevel && m_IsEnableMaterial, craftCost);
    }

    /// <summary>
    /// Resets the readiness flags and the slot state. m_TargetCraftID and inscriptionSlotIndex are
    /// not touched here.
    /// </summary>
    private void InscriptionDataClear()
    {
        m_IsEnableHeroLevel = m_IsEnableMaterial = false;
        m_InscriptionSlot = null;
        m_IdInscriptionSlot = 0;
        m_InscriptionHandler = null;
    }

    /// <summary>
    /// Raising the count: when the new value is refused for any reason, the count jumps to
    /// m_MaxCraftCount. For example, 8 + 10 with a maximum of 12 gives 12. Lowering the count
    /// floors it at 1, so 5 − 10 gives 1.
    /// </summary>
    private void ChangeCurrentCraftCount(bool isPlus, int count)
    {
        if (isPlus) {
            if (!GetEnableIncreaseCurrentCount(currentCraftCount + count)) {
                currentCraftCount = m_MaxCraftCount;
            } else {
                currentCraftCount += count;
            }
        } else {
            if (currentCraftCount - count <= 0) {
                currentCraftCount = 1;
			} else {
                currentCraftCount -= count;
            }
        }

        SetUI();
    }
}
