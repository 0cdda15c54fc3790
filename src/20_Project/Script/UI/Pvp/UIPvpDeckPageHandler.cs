/*
 * Shows the PvP defense deck. Awake creates one slot item per MaxEliteHeroNum and a new PvpDefense
 * form. Each OnEnable copies the user's pvpDeck, keyed by slot index, into that form and redraws
 * the slots and the average combat point. Clicking any slot opens the deck setting panel with the
 * same form object.
 */
using System.Collections.Generic;
using UnityEngine;

using Giant;

public class UIPvpDeckPageHandler : MonoBehaviour
{
    [SerializeField] private STText m_TextCombatPoint;
    [SerializeField] private Transform m_GameFormEditCharListItemParentTransform;
    [SerializeField] private GameObject m_GameFormEditCharListItemPrefab;

    private List<GameFormEditCharListItem> m_ListHeroItems;
    private GameFormData m_GameFormData;

    private void Awake()
    {
        m_ListHeroItems = new List<GameFormEditCharListItem>();
        var size = Datatable.Inst.settingData.MaxEliteHeroNum;
        for (int i = 0; i < size; i += 1)
        {
            var newItem = Util.MakeItem<GameFormEditCharListItem>(m_GameFormEditCharListItemPrefab, m_GameFormEditCharListItemParentTransform);
            newItem.Init(true, i, OnClickSlotAction);
            m_ListHeroItems.Add(newItem);
        }

        m_GameFormData = GameFormType.PvpDefense.GetNewGameFormData();
    }

    private void OnEnable()
    {
        GiantDictionary<int, int> pvpFormDict = AccountDataStore.instance.user.pvpDeck;
        for (int i = 0; i < m_GameFormData.idHeroes.Length; i += 1)
        {
            // TryGetValue writes 0 when a slot key is missing, and UpdateUI treats 0 as an empty
            // slot.
            pvpFormDict.TryGetValue(i, out m_GameFormData.idHeroes[i]);
        }

        UpdateUI();
    }

    private void UpdateUI()
    {
        int count = 0;
        double power = 0;
        for (int i = 0; i < m_GameFormData.idHeroes.Length; i += 1)
        {
            if (m_GameFormData.idHeroes[i] > 0)
            {
                GiantHeroData gh = AccountDataStore.instance.GetHeroData(m_GameFormData.idHeroes[i]);
                // Slots are indexed by the form position, so the form must not hold more entries
                // than MaxEliteHeroNum.
                m_ListHeroItems[i].SetData(gh, true);
                power += Util.GetMyHeroCombatPoint(gh);
                count++;
            }
            else
            {
                m_ListHeroItems[i].ResetData();
            }
        }

        // Shows the average over filled slots only. Heroes at 1000 and 1500 give 1250, and no
        // heroes gives 0 rather than a division by zero.
        m_TextCombatPoint.text = Datatable.Inst.GetCombatPointString(count <= 0 ? 0 : (long)(power / count), true);
    }

    public void OnClickSlotAction(int slotIdx)
    {
        // The deck setting panel receives m_GameFormData itself in its argument array.
        PanelManager.inst.PushPanel(PanelType.DeckSetting, false, new object[]
            {
                GameFormBattleType.None,
                GameFormType.PvpDefense,
                0,
                m_GameFormData,
                false,
                null
            });
    }
}
