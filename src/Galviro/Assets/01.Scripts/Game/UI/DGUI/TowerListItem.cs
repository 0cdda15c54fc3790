/*
 * Shows one giant tower in a character list, building on PlantCharListItem. SetTowerData stores a
 * GiantTowerData, looks up the first active skill for its character, and redraws the slot. A
 * locked tower shows either a purchase button with its cost or the hall level it needs. UpdateData
 * reloads the tower from AccountDataStore when the account owns it. A purchase goes through a
 * confirmation popup and then GiantHandler.doPurchaseTower; on success it runs the normal touch
 * handler and the tutorial trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TowerListItem : PlantCharListItem
{
    [SerializeField]
    private UICostButtonLinker m_ConditionCost = null;

    [SerializeField]
    private GameObject m_ConditionLvObj = null;

    [SerializeField]
    private STText m_ConditionLvText = null;

    [SerializeField]
    private STButton m_PurchaseBtn = null;

    private GiantTowerData m_MyData;
    private Datatable.ActiveSkill m_MyActiveSkill;
    private int m_SkillLv;

    // 저장한 데이터 리턴
    public GiantTowerData GetTowerData() { return m_MyData; }
    public int GetLevel() { return m_MyData.level; }
    /// <summary>
    /// Indexes dtTowerData directly, so an idTower missing from the table throws here.
    /// </summary>
    public string GetName() { return Datatable.Inst.dtTowerData[m_MyData.idTower].Name; }

    // 액티브 스킬 표기 시 사용되는 함수
    public string GetDesc()
    {
        // m_MyActiveSkill is null when the character has no matching active skill, and in that
        // case both this method and GetCooltimeString return null.
        if (m_MyActiveSkill != null)
        {
            return Giant.Util.GetActiveSkillDesc(m_MyActiveSkill, m_SkillLv);
        }
        return null;
    }

    public string GetCooltimeString()
    {
        // Only skills with the COOL use type have a cooldown text.
        if (m_MyActiveSkill != null && m_MyActiveSkill.UseType == ACTIVESKILL_USETYPE.COOL)
        {
            return Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_COOLTIME_COOL, m_MyActiveSkill.CoolTime);
        }
        return null;
    }

    public int CompareTo(TowerListItem item)
    {
        // Ordering is left entirely to GiantTowerData.CompareTo.
        return m_MyData.CompareTo(item.m_MyData);
    }


    // 설정한 데이터로 컨트롤 설정
    public void SetTowerData(GiantTowerData data)
    {
        m_MyData = data;
        UpdateActiveSkill();
        UpdateControl();
    }
    public void SetGuildBattleItem(GiantTowerData data, System.Action<CharListItem> onLongClick)
    {
        // SetTowerData clears onLongClick inside UpdateControl, so the long-click handler must be
        // assigned after it.
        SetTowerData(data);
        this.onLongClick = onLongClick;
    }

    public override void UpdateData()
    {
        // When the account does not own the tower, the stored data is kept and only the controls
        // are redrawn.
        if (!AccountDataStore.instance.IsExistTower(m_MyData.idTower))
        {
            UpdateControl();
            return;
        }

        SetTowerData(AccountDataStore.instance.GetTowerData(m_MyData.idTower));
    }

    public override int GetID()
    {
        return m_MyData.idTower;
    }

    public override CHARACTER_TYPE GetCharType()
    {
        return CHARACTER_TYPE.TOWER;
    }

    public TowerListItem SetPurchaseTowerMarker(int marker, params int[] addMarkers)
    {
        m_PurchaseBtn.SetMarker(marker, addMarkers);

        return this;
    }

    private void UpdateControl()
    {
        // Clears any long-click handler; SetGuildBattleItem is the only caller that sets one
        // again.
        onLongClick = null;
        Datatable.TowerData dTower = Datatable.Inst.dtTowerData[m_MyData.idTower];

        SetData(m_MyData.faceImage, m_MyData.level, m_MyData.isLocked);
        SetGrayScale(m_MyData.isLocked);

        if (m_MyData.isLocked)
        {
            // A locked tower can be bought only once its hall level requirement is met. Otherwise
            // the purchase button is hidden and the required hall level is shown.
            if (dTower.CheckEnableHallLevel())
            {
                m_PurchaseBtn.gameObject.SetActive(true);
                m_ConditionCost.SetEnoughCostType(dTower.CostItemID, dTower.CostItemVal);
            }
            else
            {
                m_PurchaseBtn.gameObject.SetActive(false);
                m_ConditionLvObj.SetActive(true);
                Giant.Util.SetCommonLevel(m_ConditionLvText, dTower.EnableHallLevel, 35);
            }
        }
    }

    private void UpdateActiveSkill()
    {
        int idSkill = Datatable.Inst.GetFirstSkillID(m_MyData.idCharData, false);
        // TryGetValue leaves m_MyActiveSkill null when the skill ID is not in dtActiveSkill.
        Datatable.Inst.dtActiveSkill.TryGetValue(idSkill, out m_MyActiveSkill);

        m_SkillLv = m_MyData.skillLevel;
    }

    public void OnClickBtn_Purchase()
    {
        // Returns without any popup when the tower is not in the table.
        if (!Datatable.Inst.dtTowerData.ContainsKey(m_MyData.idTower)) return;
        Datatable.TowerData dTower = Datatable.Inst.dtTowerData[m_MyData.idTower];

        // With enough of the cost item, the player confirms a normal purchase with isCash 0.
        // Otherwise a popup lists the missing resource, and accepting it sends isCash 1.
        if (m_ConditionCost.IsEnoughCost)
        {
            SystemPopupManager.Inst.ShowTwoButtonPopup(
                Datatable.Inst.GetUIText(UITextEnum.GIANTTOWER_PURCHASE_ALERT, dTower.CostItemVal,
                Datatable.Inst.GetItemName(dTower.CostItemID), dTower.Name))
                .SetClickOKButtonAction(() =>
                {
                    PurchaseTower(0);
                });
        }
        else
        {
            var needItems = new List<KeyValuePair<PlayerDataFieldType, int>>();
            needItems.Add(new KeyValuePair<PlayerDataFieldType, int>(m_ConditionCost.GetCostType, m_ConditionCost.GetCostValue));
            SystemPopupManager.Inst.ShowTwobuttonCostRewardPopup(Datatable.Inst.GetUIText(UITextEnum.PURCHASE_NEEDED_RESOURCE), needItems)
                .SetClickOKButtonAction(() =>
                {
                    PurchaseTower(1);
                });
        }
    }

    private void PurchaseTower(int isCash)
    {
        GiantHandler.Inst.doPurchaseTower(m_MyData.idTower, isCash)
            .SetSuccessAction(() =>
            {
                OnClickBtn_Touch();

                UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.GET_TOWER);
            });
    }

    public void CheckNotification()
    {
        // Only unlocked towers can show the level-up notification.
        m_NotiObj.SetActive(!m_MyData.isLocked && m_MyData.isLevelUpNotification);
    }

    protected override void ResetControl()
    {
        base.ResetControl();

        m_ConditionLvObj.gameObject.SetActive(false);
        m_PurchaseBtn.gameObject.SetActive(false);
    }
}
