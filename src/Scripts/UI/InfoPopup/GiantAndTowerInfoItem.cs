/*
 * Shows a card for one giant or one tower: its list item, stats, skill text and a select or change
 * button. SetGiant or SetTower records which id is shown, with the other id zeroed, and InitItem
 * then fills the visual item and the info text. A later click passes the select callback whether a
 * giant is shown and its id.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GiantAndTowerInfoItem : MonoBehaviour
{
    [SerializeField]
    private STText m_TitleText;

    [SerializeField]
    private STText m_InfoText;

    [SerializeField]
    private STText m_ButtonText;

    [SerializeField]
    private GameObject m_ButtonObject;

    [SerializeField]
    private STPrefabGenerator m_GameGiantListItemPrefabGenerator;

    [SerializeField]
    private STPrefabGenerator m_GameTowerListItemPrefabGenerator;

    [SerializeField]
    private STGrayScaleGroup m_SelectButtonSTGrayScaleGroup;

    [SerializeField]
    private STAnimationItem m_ItemChangeAnimation;

    /// <summary>
    /// Reused for each shown unit; SetData and then CalculateStat run before the combat point or
    /// stat strings are read.
    /// </summary>
    private StatCalculator m_StatCalculator = new StatCalculator();

    private System.Action<bool, int> m_OnClickSelectButton = null;

    private GameGiantListItem m_GameGiantListItem = null;
    private GameTowerListItem m_GameTowerListItem = null;

    /// <summary>
    /// The setters keep at most one of these non-zero, and that choice selects giant or tower
    /// behaviour below.
    /// </summary>
    private int m_IDGiant = 0;
    private int m_IDTower = 0;
    /// <summary>
    /// Zero means the target slot is empty, so the button reads select instead of change.
    /// </summary>
    private int m_IDTargetSlotItem = 0;

    /// <summary>
    /// The setters use these items, so they rely on Awake having run first.
    /// </summary>
    private void Awake()
    {
        m_GameGiantListItem = m_GameGiantListItemPrefabGenerator.Get<GameGiantListItem>();
        m_GameTowerListItem = m_GameTowerListItemPrefabGenerator.Get<GameTowerListItem>();
    }

    public GiantAndTowerInfoItem SetGiant(int idGiant, int idTargetSlotItem, System.Action<bool> onClickMoveItem)
    {
        m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.GIANTTOWER_GIANT_TITLE);

        m_IDTargetSlotItem = idTargetSlotItem;

        // Grayed when this giant already sits in the target slot or is broken; idGiant 7 with
        // target 7 is grayed.
        m_SelectButtonSTGrayScaleGroup.SetActive(m_IDTargetSlotItem == idGiant || AccountDataStore.instance.IsBrokenGiant(idGiant));

        m_IDGiant = idGiant;
        m_IDTower = 0;
        InitItem();

        return this;
    }

    public GiantAndTowerInfoItem SetTower(int idTower, int idTargetSlotItem, System.Action<bool> onClickMoveItem)
    {
        m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.GIANTTOWER_TOWER_TITLE);

        // Towers are grayed only by the same-slot check.
        m_SelectButtonSTGrayScaleGroup.SetActive(idTower == idTargetSlotItem);

        m_IDTargetSlotItem = idTargetSlotItem;
        m_IDGiant = 0;
        m_IDTower = idTower;
        InitItem();

        return this;
    }

    public GiantAndTowerInfoItem SetOnClickSelectButton(System.Action<bool,int> onClickSelectButton)
    {
        m_OnClickSelectButton = onClickSelectButton;

        return this;
    }

    public GiantAndTowerInfoItem SetSelectedButton(bool isSelectEnable)
    {
        m_ButtonObject.SetActive(isSelectEnable);

        return this;
    }

    public void OnClickSelectButton()
    {
        if (m_OnClickSelectButton != null)
        {
            // Sends true with the giant id when a giant is shown, otherwise false with the tower
            // id.
            m_OnClickSelectButton(m_IDGiant != 0, m_IDGiant != 0 ? m_IDGiant : m_IDTower);
        }
    }

    #region Private Functions

    private void InitItem()
    {
        // With both ids zero, both generators are hidden and only the button text is set.
        m_GameGiantListItemPrefabGenerator.gameObject.SetActive(m_IDGiant != 0);
        m_GameTowerListItemPrefabGenerator.gameObject.SetActive(m_IDTower != 0);

        if (m_IDGiant != 0)
        {
            GiantGiantData giantData = AccountDataStore.instance.GetGiantData(m_IDGiant);

            m_GameGiantListItem.SetData(giantData.level, giantData.faceImage);
            m_ItemChangeAnimation.Play();

            SetGiantInfoText();
        }
        else if (m_IDTower != 0)
        {
            m_GameTowerListItem.SetData(m_IDTower);
            m_ItemChangeAnimation.Play();

            SetTowerText();
        }

        m_ButtonText.text = Datatable.Inst.GetUIText(m_IDTargetSlotItem == 0 ? UITextEnum.GIANTTOWER_SELECT_BUTTON : UITextEnum.GIANTTOWER_CHANGE_BUTTON);
    }

    private void SetGiantInfoText()
    {
        GiantGiantData giantData = AccountDataStore.instance.GetGiantData(m_IDGiant);

        // Giant stats also take in the account and guild research skill data before being
        // calculated.
        m_StatCalculator.SetData(giantData, AccountDataStore.instance.researchSkill, AccountDataStore.instance.GetMyGuildResearchSkill());
        m_StatCalculator.CalculateStat(true);

        string desc, name;
        Datatable.Inst.GetSkillNameAndDesc(giantData.idCharData, giantData.skillLevel, true, out name, out desc);

        // When the giant is not broken this is empty, which leaves a blank line in the text.
        string brokenText = giantData.isGuildBattleBroken ? Datatable.Inst.GetUIText(UITextEnum.COMMON_BROKEN_COOLTIME) : string.Empty;
        // The later cast to long drops any fraction before the combat point is formatted.
        float combatPoint = (float)m_StatCalculator.GetCombatPoint();

        m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n{1}"
            + "\n{2}"
            + "\n<color=#E42857FF>{3}</color>"
            + "\n\n<color=#45B4FFFF>{4}</color>\n{5}",
            giantData.name,
            Datatable.Inst.GetCombatPointString((long)combatPoint),
            GetStatString(),
            brokenText,
            name, desc);
    }

    private void SetTowerText()
    {
        GiantTowerData towerData = AccountDataStore.instance.GetTowerData(m_IDTower);

        m_StatCalculator.SetData(towerData);
        m_StatCalculator.CalculateStat(true);

        string desc, name;
        Datatable.Inst.GetSkillNameAndDesc(towerData.idCharData, towerData.skillLevel, false, out name, out desc);

        // Tower text has only the name, stats and skill description, with no combat point or skill
        // name.
        m_InfoText.text = AL.Util.StringFormat("<size=40>{0}</size>\n{1}"
            + "\n\n{2}", towerData.name, GetStatString(), desc);
    }

    /// <summary>
    /// Giants list physical, magical and max HP, and towers list only physical and magical. Each
    /// stat becomes its name plus a coloured value, one per line, with no trailing line break.
    /// </summary>
    private string GetStatString()
    {
        List<CHILD_STAT> lstStats = new List<CHILD_STAT>();
        if (m_IDGiant != 0)
        {
            lstStats.Add(CHILD_STAT.PHYSICAL);
            lstStats.Add(CHILD_STAT.MAGICAL);
            lstStats.Add(CHILD_STAT.MAX_HP);
        }
        else
        {
            lstStats.Add(CHILD_STAT.PHYSICAL);
            lstStats.Add(CHILD_STAT.MAGICAL);
        }

        StringBuilder sb = Giant.Util.GetStringBuilder();

        for (int i = 0; i < lstStats.Count; ++i)
        {
            int stat = (int)lstStats[i];
            ColorType colorType = Giant.Util.GetStatColorType(lstStats[i]);

            sb.AppendFormat("{0} <color=#{1}>{2}</color>"
                , Datatable.GetStatNameString(STAT_TYPE.CHILD_STAT, stat)
                , GlobalDataStore.Inst.GetGameColorString(colorType)
                , m_StatCalculator.GetStatValueString(STAT_TYPE.CHILD_STAT, stat));
            if (i < lstStats.Count - 1)
            {
                sb.AppendLine();
            }
        }

        return sb.ToString();
    }

    #endregion
}
