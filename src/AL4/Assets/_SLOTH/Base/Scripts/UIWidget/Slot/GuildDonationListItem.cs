/*
 * One donation option for a guild building. The building chooses the resource and the icon set,
 * and m_Index (0 to 2) chooses the icon variant and the amount from settingData. UpdateUI draws
 * the amount, colored as a warning when the player lacks the resource. A click either donates
 * directly or, after a purchase popup, donates with cash. A successful donation refreshes the
 * owner, plays a building-specific effect with input blocked, then hides the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildDonationListItem : MonoBehaviour
{
    [SerializeField] private STImage m_ImageIcon;
    [SerializeField] private STText m_TextCount;
    [SerializeField] private SpriteSet m_GuildDonationSpriteSet;
    /// <summary>
    /// Indexed 0, 1 and 2 for refinery, lumber mill and mine when a donation succeeds, so it needs
    /// at least three entries.
    /// </summary>
    [SerializeField] private STEffectGenerator[] m_EffectGenerator;

    private int m_DonationCount = 0;
    private int m_Index = 0;
    private BUILDING m_IdBuilding;
    private PlayerDataFieldType m_ResourceType;
    /// <summary>
    /// Captured in Awake so the normal color can come back after a warning color was applied.
    /// </summary>
    private Color m_DefaultCostTextColor;
    private System.Action m_RefreshAction;
    private System.Action m_HidePopupAction;

    private void Awake()
    {
        m_DefaultCostTextColor = m_TextCount.color;
    }

    private void OnEnable()
    {
        for (int i = 0; i < m_EffectGenerator.Length; i++)
        {
            m_EffectGenerator[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the callbacks used after a successful donation and draws the item at once.
    /// </summary>
    public void SetData(BUILDING idBuilding, int index, System.Action refreshAction, System.Action hidePopupAction)
    {
        m_Index = index;
        m_IdBuilding = idBuilding;
        m_RefreshAction = refreshAction;
        m_HidePopupAction = hidePopupAction;

        UpdateUI();
    }

    public void UpdateUI()
    {
        for (int i = 0; i < m_EffectGenerator.Length; i++)
        {
            m_EffectGenerator[i].gameObject.SetActive(false);
        }

        // Starts at the refinery sprite base; a building outside the three cases keeps that base
        // and leaves m_ResourceType unchanged.
        int spIndex = (int)SpriteType.Guild_Donation_Refinery_Icon_Emblem;
        switch (m_IdBuilding)
        {
            case BUILDING.REFINERY:
                spIndex = (int)SpriteType.Guild_Donation_Refinery_Icon_Emblem;
                m_ResourceType = PlayerDataFieldType.DarkEther;
                break;
            case BUILDING.LUMBERMILL:
                spIndex = (int)SpriteType.Guild_Donation_LumberMill_Icon_Emblem;
                m_ResourceType = PlayerDataFieldType.Lumber;
                break;
            case BUILDING.MINE:
                spIndex = (int)SpriteType.Guild_Donation_Mine_Icon_Emblem;
                m_ResourceType = PlayerDataFieldType.Cubic;
                break;
        }
        // The index offsets the building's first emblem sprite; for LUMBERMILL with index 2 this
        // is Guild_Donation_LumberMill_Icon_Emblem + 2.
        m_ImageIcon.sprite = m_GuildDonationSpriteSet.GetSprite((SpriteType)(spIndex + m_Index));


        // An index outside 0 to 2 keeps the previous donation count.
        switch (m_Index)
        {
            case 0:
                m_DonationCount = Datatable.Inst.settingData.GuildDonationNum0;
                break;
            case 1:
                m_DonationCount = Datatable.Inst.settingData.GuildDonationNum1;
                break;
            case 2:
                m_DonationCount = Datatable.Inst.settingData.GuildDonationNum2;
                break;
        }

        m_TextCount.text = Giant.Util.ConvertToPriceMark(m_DonationCount.ToString());

        if (AccountDataStore.instance.CheckEnoughCostType(m_ResourceType, m_DonationCount, false))
        {
            m_TextCount.color = m_DefaultCostTextColor;
        }
        else
        {
            m_TextCount.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
        }
    }

    public void OnClickBtnItem()
    {
        if(AccountDataStore.instance.IsOnGuildMembership() == false)
        {
            GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUIText(UITextEnum.GUILD_NON_SIGNUP_MESSAGE));
            return;
        }

        int donationItem = -1;

        switch (m_IdBuilding)
        {
            case BUILDING.REFINERY:
                donationItem = 21;
                break;
            case BUILDING.LUMBERMILL:
                donationItem = 22;
                break;
            case BUILDING.MINE:
                donationItem = 23;
                break;
            default:
                break;
        }

        // The argument is passed to doDonateGuild as isCash. It is 0 when the player has enough
        // resource and 1 when the donation goes through the purchase popup below.
        System.Action<int> donationAction = (isCash) => {
            GiantHandler.Inst.doDonateGuild(donationItem, m_Index, isCash).SetSuccessAction(() =>
            {
                if (m_RefreshAction != null)
                {
                    m_RefreshAction();
                }

                int exeIndex = 0;
                switch (m_IdBuilding)
                {
                    case BUILDING.REFINERY:
                        exeIndex = 0;
                        break;
                    case BUILDING.LUMBERMILL:
                        exeIndex = 1;
                        break;
                    case BUILDING.MINE:
                        exeIndex = 2;
                        break;
                    default:
                        break;
                }

                // Input stays blocked on this object until the effect's completion callback resets
                // it and closes the popup.
                InputBlocker.inst.SetBlock(gameObject);
                m_EffectGenerator[exeIndex].gameObject.SetActive(true);
                m_EffectGenerator[exeIndex].SetOnCompleteAction(() => {
                    InputBlocker.inst.ResetBlock(gameObject);
                    m_HidePopupAction();
                });
            });
        };

        if (AccountDataStore.instance.CheckEnoughCostType(m_ResourceType, m_DonationCount, false))
        {
            donationAction(0);
        }
        else
        {
            List<KeyValuePair<PlayerDataFieldType, int>> resultData1 = new List<KeyValuePair<PlayerDataFieldType, int>>();
            resultData1.Add(new KeyValuePair<PlayerDataFieldType, int>(SpecialItemID.CovertToDataFieldType(donationItem), m_DonationCount));

            // Shows the shortfall as the donation item's resource type and amount; the donation
            // runs only if the player confirms.
            SystemPopupManager.Inst.ShowTwobuttonCostRewardPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_NEEDED_RESOURCE), resultData1).SetClickOKButtonAction(()=> {
                donationAction(1);
            });
        }
    }
}
