/*
 * Fills a core detail panel with the core's rank, name, equip owner and combat point. It then
 * shows either a description or a stat list, depending on whether the core has stats, and sets
 * contentHeight to match the part it shows.
 */
using UnityEngine;
using AL;


public class CoreInfoItem : MonoBehaviour
{
    [SerializeField] private STText m_NameText = null;
    [SerializeField] private STText m_RankText = null;
    [SerializeField] private STText m_EquipText = null;
    [SerializeField] private STText m_CombatPotintText = null;
    [SerializeField] private STText m_CombatWeightPointText = null;
    [SerializeField] private STText m_DescText = null;
    

    [SerializeField] private GameObject m_StatInfoPrefab = null;
    [SerializeField] private Transform m_StatInfoParentTransform = null;
    [SerializeField] private float m_NormalContentHeight = 250f;
    [SerializeField] private float m_DescContentHeight = 180f;
    [SerializeField] private float m_StatContentHeight = 74f;
    [SerializeField] private float m_StatContentMarginHeight = 40f;

    StatNormalInfoItem m_StatInfoItem = null;

    /// <summary>
    /// Set on every SetData call that receives a non-null core. It is left unchanged when the core
    /// is null.
    /// </summary>
    [HideInInspector] public float contentHeight;

    /// <summary>
    /// SetData clears this text, so this must be called after SetData.
    /// </summary>
    public void SetCombatWeightPoint(long combatWeightPoint)
    {
        m_CombatWeightPointText.text = combatWeightPoint.ToString();
    }

    public void SetData(GiantCoreData coreData,  bool isMyCore = true)
    {
        if (coreData == null)
        {
            return;
        }

        if (coreData.coreType == CORE_TYPE.UNIQUE)
        {
            m_RankText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_UNIQUE_CORE);
        }
        else
        {
            m_RankText.text = AL.Util.StringFormat("{0} {1}", coreData.coreRankString, Datatable.Inst.GetUIText(UITextEnum.COMMON_RANK));
        }

        m_NameText.text = coreData.name;
        m_NameText.color = m_RankText.color = coreData.rankColor;
        // The owning hero's name is shown only for the player's own core when the hero id is
        // nonzero and present in the hero store. In every other case the text is cleared.
        if (isMyCore
            && coreData.useHero != 0
            && AccountDataStore.instance.heroes.ContainsKey(coreData.useHero))
        {
            m_EquipText.text = Datatable.Inst.GetUIText(UITextEnum.CORE_EQUIPED_HERO_FORMAT, AccountDataStore.instance.heroes[coreData.useHero].name);
        }
        else
        {
            m_EquipText.text = string.Empty;
        }

        m_CombatPotintText.text = coreData.combatPointStr;
        m_CombatWeightPointText.text = string.Empty;
        
        if (coreData.isEmptyStat)
        {
            m_DescText.gameObject.SetActive(true);
            m_DescText.text = coreData.descStr;

            if (m_StatInfoItem != null)
            {
                m_StatInfoItem.gameObject.SetActive(false);
            }
            // With the default heights this is 250 + 180 = 430.
            contentHeight = m_NormalContentHeight + m_DescContentHeight;
        }
        else
        {
            m_DescText.gameObject.SetActive(false);

            if(m_StatInfoItem == null)
            {
                // The stat item is popped from the pool once and reused. It is hidden, not
                // released, when a stat-less core is shown.
                m_StatInfoItem = GameObjectPool.Pop(m_StatInfoPrefab, false, m_StatInfoParentTransform, false).GetComponent<StatNormalInfoItem>();
            }

            m_StatInfoItem.gameObject.SetActive(true);

            m_StatInfoItem.SetData(coreData);

            // For example, with the default heights and 3 stats: 250 + 40 + 3 * 74 = 512.
            contentHeight = m_NormalContentHeight + m_StatContentMarginHeight + coreData.statCount * m_StatContentHeight;
        }
    }
}
