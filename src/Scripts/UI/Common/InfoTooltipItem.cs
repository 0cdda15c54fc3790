/*
 * Builds rich-text tooltip content for items, posts, skills, heroes, giants, towers, guild
 * buildings and general info types, then sizes, colours and positions the tooltip. Each public Set
 * method reads static tables in Datatable and player data in AccountDataStore, writes one string
 * into m_InfoText, and then calls InitUI. InitUI applies width and colours for the chosen width
 * type, forces a canvas rebuild, and hands placement to DoAdjustPosition. Awake must run before
 * any Set call, because SetToolTipUI uses the RectTransform cached there. Some Set methods return
 * early when a lookup fails, and then the tooltip is neither shown nor moved.
 */
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

public class InfoTooltipItem : DefaultToolTipItem
{
    /// <summary>
    /// The only text target. Every Set method overwrites it with a string that uses size and color
    /// rich-text tags.
    /// </summary>
    [SerializeField]
    private STText m_InfoText;

    [SerializeField]
    private STImage m_BGImage;

    /// <summary>
    /// m_BGColors, m_FontColors and m_Widths are parallel arrays indexed by the integer value of
    /// InfoTooltipWidthType. Each array needs an entry for every width type passed in, or
    /// SetToolTipUI throws.
    /// </summary>
    [SerializeField]
    private Color[] m_BGColors;

    [SerializeField]
    private Color[] m_FontColors;

    [SerializeField]
    private float[] m_Widths;

    /// <summary>
    /// Cached once in Awake so the width can be set on every show without casting again.
    /// </summary>
    private RectTransform m_ThisRectTrasnform;

    void Awake()
    {
        m_ThisRectTrasnform = this.transform as RectTransform;
    }

    /// <summary>
    /// The only entry point where the caller picks the width type. All other Set methods use Small.
    /// </summary>
    public void SetData(InfoTooltipType type, InfoTooltipWidthType widthType, float width, float height)
    {
        m_InfoText.text = GetInfoString(type);


        this.gameObject.SetActive(true);
        InitUI(width, height, widthType);
    }

    /// <summary>
    /// An unknown item id clears the text but still shows the tooltip.
    /// </summary>
    public void SetItemData(int idItem, float width, float height, bool isMyItem)
    {
        Datatable.ItemBase itemData = null;
        if (Datatable.Inst.dtItemBase.TryGetValue(idItem, out itemData) == true)
        {
            // The possession line appears only when the table flag equals 1 and the item is the
            // player's own. Otherwise a blank line takes its place.
            if (itemData.IsTooltipAmount == 1 && isMyItem == true)
            {
                var possessAmount = AccountDataStore.instance.GetItemCount(idItem);
                // A count of 0, or a count at or above LimitNumPerItem, uses the warning colour.
                // For example, with a limit of 999, counts of 0 and 999 are warning and a count of
                // 5 is normal.
                string colorString = (possessAmount == 0 || possessAmount >= Datatable.Inst.settingData.LimitNumPerItem) ? GlobalDataStore.Inst.GetGameColorString(ColorType.Warning) : GlobalDataStore.Inst.GetGameColorString(ColorType.Normal);

                m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n<color=#{1}>{2}</color>\n{3}", itemData.Name, colorString, Datatable.Inst.GetUIText(UITextEnum.ITEM_POSSESS, possessAmount), itemData.TooltipDesc());
            }
            else
            {
                m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n\n{1}", itemData.Name, itemData.TooltipDesc());

            }
        }
        else
        {
            m_InfoText.text = string.Empty;
        }

        InitUI(width, height, InfoTooltipWidthType.Small);
    }

    /// <summary>
    /// An unknown post id returns before InitUI, so the text keeps its previous content and the
    /// tooltip is not shown.
    /// </summary>
    public void SetPostData(string idPost, float width, float height)
    {
        GiantPostData post = null;
        if(AccountDataStore.instance.posts.TryGetValue(idPost, out post) == true)
        {
            m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n\n{1}", post.name, post.desc);
        }
        else
        {
            return;
        }

        InitUI(width, height, InfoTooltipWidthType.Small);
    }

    /// <summary>
    /// The int is cast to SKILL_TYPE. Six types read dtActiveSkill and the three relocate types
    /// read dtPassiveSkill. For other types or missing ids the text is left unchanged, yet InitUI
    /// still runs.
    /// </summary>
    public void SetSkillData(int skillType, int idSkill, int skillLv, float width, float height)
    {
        SKILL_TYPE Type = (SKILL_TYPE)skillType;
        if (Type == SKILL_TYPE.PERFORMANCE_SKILL || Type == SKILL_TYPE.TOUCH_SKILL || Type == SKILL_TYPE.FATAL_SKILL ||
            Type == SKILL_TYPE.AUTO_SKILL || Type == SKILL_TYPE.ALLURE_SKILL || Type == SKILL_TYPE.CAPTURE_SKILL)
        {
            if (Datatable.Inst.dtActiveSkill.ContainsKey(idSkill) == true)
            {
                var activeSkillInfo = Datatable.Inst.dtActiveSkill[idSkill];
                SetSkillInfoText((SKILL_TYPE)skillType, activeSkillInfo, skillLv);
            }
        }
        else if(Type == SKILL_TYPE.HERO_RELOCATE || Type == SKILL_TYPE.GIANT_RELOACTE || Type == SKILL_TYPE.BOSS_RELOACTE)
        {
            if (Datatable.Inst.dtPassiveSkill.ContainsKey(idSkill) == true)
            {
                var passiveSkillInfo = Datatable.Inst.dtPassiveSkill[idSkill];
                SetSkillInfoText((SKILL_TYPE)skillType, passiveSkillInfo, skillLv);
            }
        }        

        InitUI(width, height, InfoTooltipWidthType.Small);
    }
        
    public void SetHeroData(int idHero, float width, float height)
    {
        Datatable.HeroData heroData;
        if (Datatable.Inst.dtHeroData.TryGetValue(idHero, out heroData) == false)
            return;

        // The skill level comes from the account only when the hero is unlocked and owns the
        // skill. Otherwise level 1 is shown.
        GiantHeroData myHeroData = AccountDataStore.instance.GetHeroData(idHero);

        // GetIDFataSkill returns 0 when no touch skill exists, and then the name and description
        // both become empty.
        int idSkill = GetIDFataSkill(heroData.CharID);
        int SkillLv = 0;         
        if (myHeroData.isLocked == false && myHeroData.skill.ContainsKey(idSkill) == true)
            SkillLv = myHeroData.skill[idSkill];
        else
            SkillLv = 1;

        // The description part is guarded separately because GetSkillNameLevel checks the table
        // only for its own part.
        m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n{1}\n\n<color=#ff0054ff>{2}</color>\n{3}", heroData.Name, Datatable.Inst.GetCombatPointString((long)Giant.Util.GetMyHeroCombatPoint(myHeroData)), GetSkillNameLevel(idSkill, SkillLv), Datatable.Inst.dtActiveSkill.ContainsKey(idSkill) ? Giant.Util.GetActiveSkillDesc(Datatable.Inst.dtActiveSkill[idSkill], SkillLv) : string.Empty);

        InitUI(width, height, InfoTooltipWidthType.Small);
    }

    public void SetGiantData(int idGiant, float width, float height)
    {
        Datatable.GiantData giantData;
        if (Datatable.Inst.dtGiantData.TryGetValue(idGiant, out giantData) == false)
            return;

        GiantGiantData myGiantData = AccountDataStore.instance.GetGiantData(idGiant);
                        
        string StrSkillDesc = string.Empty;
        string StrSkillName = string.Empty;

        // The description level is the giant's BattleRank. Passive skills are tried only when no
        // active skill matches.
        int idActiveSkill = GetIDDangerSkill(giantData.CharID);        
        if (Datatable.Inst.dtActiveSkill.ContainsKey(idActiveSkill))
        {
            var skillData = Datatable.Inst.dtActiveSkill[idActiveSkill];
            StrSkillName = skillData.SkillName();
            StrSkillDesc = Giant.Util.GetActiveSkillDesc(skillData, myGiantData.giantExp.BattleRank);
        }
        else
        {
            int idPassiveSkill = GetIDDangerSkill(giantData.CharID);
            if (Datatable.Inst.dtPassiveSkill.ContainsKey(idPassiveSkill))
            {
                var passiveSkillData = Datatable.Inst.dtPassiveSkill[idPassiveSkill];
                StrSkillName = passiveSkillData.Name;
                StrSkillDesc = Giant.Util.GetPassiveSkillDesc(passiveSkillData, myGiantData.giantExp.BattleRank);
            }
        }

        m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n{1}\n\n<color=#45B4FFFF>{2}</color>\n{3}", giantData.Name, Datatable.Inst.GetCombatPointString(Giant.Util.GetGiantCombatPoint(myGiantData, AccountDataStore.instance.researchSkill, null)), StrSkillName, StrSkillDesc);
        InitUI(width, height, InfoTooltipWidthType.Small);
    }

    /// <summary>
    /// Shows the first skill among slots 0 to 7 that exists in dtActiveSkill. The skill-set array
    /// must hold at least eight entries, or indexing throws.
    /// </summary>
    public void SetTowerData(int idTower, float width, float height)
    {
        Datatable.TowerData towerData;

        if (Datatable.Inst.dtTowerData.TryGetValue(idTower, out towerData) == false)
            return;

        int charId = towerData.CharID;
        Datatable.SkillSet[] skillSetArr;

        if (Datatable.Inst.dtCharSkillSets.TryGetValue(charId, out skillSetArr) == false)
            return;
                
        Datatable.ActiveSkill curSkillData = null;
        GiantTowerData towerDataFromAccount;


        int curLv = 0;
        int slotCount = 8;

        for (int i = 0; i < slotCount; i++)
        {
            if (skillSetArr[i] == null)
                continue;

            int idSkill = skillSetArr[i].SkillID;

            if (Datatable.Inst.dtActiveSkill.ContainsKey(idSkill) == false)
                continue;

            curSkillData = Datatable.Inst.dtActiveSkill[idSkill];
            // Runs at most once, because the loop breaks right after the first match.
            towerDataFromAccount = AccountDataStore.instance.GetTowerData(idTower);        
            // The level is the account tower's BattleRank when the tower is present and unlocked.
            // Otherwise it is 1.
            curLv = (towerDataFromAccount != null && towerDataFromAccount.isLocked == false) ? towerDataFromAccount.towerUpCost.BattleRank : 1;                                                           
            break;
        }
        
                
        m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n\n{1}", towerData.Name, Giant.Util.GetActiveSkillDesc(curSkillData, curLv));
        InitUI(width, height, InfoTooltipWidthType.Small);
    }
        
    /// <summary>
    /// Shows only the table description, with no title.
    /// </summary>
    public void SetGuildBuildingData(int idGuildBuilding, float width, float height)
    {
        if (Datatable.Inst.dtGuildBuilding.ContainsKey(idGuildBuilding) == false)
            return;

        m_InfoText.text = Datatable.Inst.dtGuildBuilding[idGuildBuilding].Desc;
        InitUI(width, height, InfoTooltipWidthType.Small);        
    }

    /// <summary>
    /// Shows only the hero's name.
    /// </summary>
    public void SetHeroBanData(int idHero, float width, float height)
    {
        Datatable.HeroData heroData;        
        if (Datatable.Inst.dtHeroData.TryGetValue(idHero, out heroData) == false)
            return;

        m_InfoText.text = heroData.Name;

        InitUI(width, height, InfoTooltipWidthType.Small);
    }

    /// <summary>
    /// The middle line shows a cooldown only for TOUCH or AUTO use types. Other use types leave
    /// that line empty.
    /// </summary>
    private void SetSkillInfoText(SKILL_TYPE skillType, Datatable.ActiveSkill activeSkill, int skillLv)
    {
        string skillTypeText = "";
        if (activeSkill.UseType == (int)SKILL_USE_TYPE.TOUCH)
        {
            skillTypeText = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_COOLTIME_TOUCH, activeSkill.CoolTime);
        }
        else if (activeSkill.UseType == (int)SKILL_USE_TYPE.AUTO)
        {
            skillTypeText = Datatable.Inst.GetUIText(UITextEnum.HERO_SKILL_COOLTIME_COOL, activeSkill.CoolTime);
        }

        m_InfoText.text = AL.Util.StringFormat("<color=#{0}><size=40>{1}</size></color>\n<color=#AAE6E6FF>{2}</color>\n{3}", GetSkillTypeColorString(skillType), activeSkill.SkillName(), skillTypeText, Giant.Util.GetActiveSkillDesc(activeSkill, skillLv));
    }

    /// <summary>
    /// An empty middle line keeps the same three-line layout as the active-skill version.
    /// </summary>
    private void SetSkillInfoText(SKILL_TYPE skillType, Datatable.PassiveSkill passiveSkill, int skillLv)
    {
        m_InfoText.text = AL.Util.StringFormat("<color=#{0}><size=40>{1}</size></color>\n<color=#AAE6E6FF>{2}</color>\n{3}", GetSkillTypeColorString(skillType), passiveSkill.Name, "", Giant.Util.GetPassiveSkillDesc(passiveSkill, skillLv));
    }

    /// <summary>
    /// Touch and fatal skills get their own colours. Every other type, including the passive
    /// relocate types, falls back to the auto colour.
    /// </summary>
    private string GetSkillTypeColorString(SKILL_TYPE skillType)
    {
        if (SKILL_TYPE.TOUCH_SKILL == skillType)
            return GlobalDataStore.Inst.GetGameColorString(ColorType.SkillTouch);
        else if (SKILL_TYPE.FATAL_SKILL == skillType)
            return GlobalDataStore.Inst.GetGameColorString(ColorType.SkillFatal);
        else
            return GlobalDataStore.Inst.GetGameColorString(ColorType.SkillAuto);
    }

    /// <summary>
    /// The order matters. The object is activated, the width is applied, and then
    /// ForceUpdateCanvases rebuilds layout so the text wraps at the new width. Only after that does
    /// DoAdjustPosition read the final size.
    /// </summary>
    private void InitUI(float width, float height, InfoTooltipWidthType infoTooltipWidthType)
    {
        this.gameObject.SetActive(true);
        SetToolTipUI(infoTooltipWidthType);
        Canvas.ForceUpdateCanvases();
        DoAdjustPosition(transform as RectTransform, width, height);        
    }
    

    #region UI Function
    private void SetToolTipUI(InfoTooltipWidthType widthType)
    {
        // Casts the enum to an array index. For example, a width type with value 1 picks
        // m_Widths[1], m_BGColors[1] and m_FontColors[1].
        int idx = (int)widthType; 

        m_ThisRectTrasnform.SetWidth(m_Widths[idx]);
        m_BGImage.color = m_BGColors[idx];
        m_InfoText.color = m_FontColors[idx];
    }
    #endregion

    #region etc
    /// <summary>
    /// Returns an empty string for an unknown id. Levels below 1 are shown as 1, so level 0 reads
    /// as level 1.
    /// </summary>
    private string GetSkillNameLevel(int idSkill, int level)
    {
        Datatable.ActiveSkill activeSkill;
        if (Datatable.Inst.dtActiveSkill.TryGetValue(idSkill, out activeSkill) == false)
            return string.Empty;

        if (level < 1)
            level = 1;
        return AL.Util.StringFormat("{0} {1}", activeSkill.SkillName(), Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, level));

    }

    /// <summary>
    /// Scans in array order and returns the SkillID of the first non-null set whose Type is TOUCH.
    /// It returns 0 when there is no match or the character has no skill sets.
    /// </summary>
    private int GetIDFataSkill(int idChar)
    {
        Datatable.SkillSet[] SkillSets;
        if (Datatable.Inst.dtCharSkillSets.TryGetValue(idChar, out SkillSets) == true)
        {
            for (int i = 0; i < SkillSets.Length; i++)
            {
                if (SkillSets[i] != null && (SKILL_USE_TYPE)SkillSets[i].Type == SKILL_USE_TYPE.TOUCH)
                {                    
                    return SkillSets[i].SkillID;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Same scan as GetIDFataSkill, but it matches the first set whose IsDanger flag equals 1.
    /// </summary>
    private int GetIDDangerSkill(int idChar)
    {
        Datatable.SkillSet[] SkillSets;
        if (Datatable.Inst.dtCharSkillSets.TryGetValue(idChar, out SkillSets) == true)
        {
            for (int i = 0; i < SkillSets.Length; i++)
            {
                if (SkillSets[i] != null && SkillSets[i].IsDanger == 1)
                {
                    return SkillSets[i].SkillID;
                }
            }
        }
        return 0;
    }
    
    /// <summary>
    /// The four listed types build text from live account values. Every other type maps to a UI
    /// text by offset.
    /// </summary>
    private string GetInfoString(InfoTooltipType type)
    {
        switch (type)
        {
            case InfoTooltipType.BaseExp:
                return AL.Util.StringFormat("<color=#ff9900><size=40>{0} {1}</size></color>\n{2}\n{3}", Datatable.Inst.GetUIText(UITextEnum.COMMON_MASTER_LEVEL), AccountDataStore.instance.user.level, Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_CURRENT_EXP, Datatable.Inst.baseLevelExpCurrent), Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_REMAIN_EXP, Datatable.Inst.baseLevelRemainExp));

            case InfoTooltipType.HardModeExtraBossGauge:
                // The remaining time is multiplied by 0.001 and truncated. For example, 90500
                // becomes 90 and is formatted at the text's current font size.
                return Datatable.Inst.GetUIText(UITextEnum.INFO_TOOLTIP_TEXT_EXTRA_BOSS_GAUGE, Giant.Util.GetFormattedTime((int)(AccountDataStore.instance.remainExtraBossResetTime * 0.001f), m_InfoText.fontSize));
                

            case InfoTooltipType.GoldInfo:
                return Datatable.Inst.GetUIText(UITextEnum.INFO_TOOLTIP_TEXT_GOLD_INFO, AccountDataStore.instance.user.gold, AccountDataStore.instance.user.rGold);
            case InfoTooltipType.CashInfo:
                return Datatable.Inst.GetUIText(UITextEnum.INFO_TOOLTIP_TEXT_CASH_INFO, AccountDataStore.instance.user.cash, AccountDataStore.instance.user.rCash);
            default:
                // The enum value is added to INFO_TOOLTIP_TEXT_MERCENARY_ATTACK_TITLE. For
                // example, a type with value 3 reads the UITextEnum three entries after it, so
                // both enums must stay in matching order.
                return Datatable.Inst.GetUIText((UITextEnum)((int)UITextEnum.INFO_TOOLTIP_TEXT_MERCENARY_ATTACK_TITLE + (int)type));
        }
    }
    #endregion
}
