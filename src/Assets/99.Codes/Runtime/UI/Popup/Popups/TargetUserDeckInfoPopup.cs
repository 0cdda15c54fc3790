/*
 * Shows a read-only view of another user's hero deck: a nickname, a level, and a row of hero slots
 * that fill from a DeckInfo according to its deck type. Awake builds the slot items once. Show
 * unpacks its arguments and hands them to ShowPopup, which resets every slot and fills it for the
 * Pvp, Arena, WorldBoss or Duel layout. Clicking a slot calls OnSelectHeroSlot. That moves the
 * highlight and points the sub page handler at the chosen hero. The deck and the selected index
 * persist between these calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TargetUserDeckInfoPopup : PopupUI
{
    [SerializeField] private STText m_NickNameText;
    [SerializeField] private STText m_LevelText;
    [SerializeField] private Transform m_EliteParent;
    [SerializeField] private Transform m_SupportParent;
    [SerializeField] private Transform m_SubPageParent;
    [SerializeField] private GameFormEditCharListItem m_GameFormEditCharListItemPrefab;
    [SerializeField] private UITargetUserSubPageHandler m_SubPageHandler;
    [SerializeField] private GameObject m_PvpAttackMark;
    [SerializeField] private GameObject m_PvpDefenseMark;

    /// <summary>
    /// Elite slots come first and support slots after them. A slot's position in this list equals
    /// the index it was given in Init, so the deck index, the list position and the callback
    /// argument all agree.
    /// </summary>
    private List<GameFormEditCharListItem> m_HeroSlotItems;

    private DeckInfo m_TargetDeckInfo;
    /// <summary>
    /// This slot is highlighted and shown on the sub page. ShowPopup resets it to 0 on each show.
    /// </summary>
    private int m_SelectedIndex;

    protected override void Awake()
    {
        base.Awake();

        m_HeroSlotItems = new List<GameFormEditCharListItem>();

        // The index carries on across both loops, so support slots number on from the elite slots.
        // With 5 elite and 5 support slots, elite slots get 0–4 and support slots get 5–9.
        var index = 0;

        for (int i = 0; i < Datatable.Inst.settingData.MaxEliteHeroNum; i++)
        {
            var item = Giant.Util.MakeItem(m_GameFormEditCharListItemPrefab, m_EliteParent, false);
            item.Init(true, index, OnSelectHeroSlot);

            m_HeroSlotItems.Add(item);

            index++;
        }

        for (int i = 0; i < Datatable.Inst.settingData.MaxSupportHeroNum; i++)
        {
            var item = Giant.Util.MakeItem(m_GameFormEditCharListItemPrefab, m_SupportParent, false);
            item.Init(false, index, OnSelectHeroSlot);
            item.gameObject.SetActive(true);

            m_HeroSlotItems.Add(item);

            index++;
        }
    }

    /// <summary>
    /// The values are read as nickname string, level string and DeckInfo, in that order. A missing
    /// or wrongly typed entry throws at the cast.
    /// </summary>
    public override void Show(params object[] values)
    {
        base.Show(values);

        // With null values, only the base show runs, and CompleteShowAnimation is not reached.
        if (values == null)
            return;

        ShowPopup((string)values[0], (string)values[1], (DeckInfo)values[2]);

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    /// <summary>
    /// Reselecting the current slot does nothing. So does a slot for which the deck reports no
    /// hero, and such a slot can never become selected.
    /// </summary>
    public void OnSelectHeroSlot(int index)
    {
        if (index == m_SelectedIndex)
            return;

        if (m_TargetDeckInfo.GetHeroDataByIndex(index) == null)
            return;

        // The old slot is cleared before m_SelectedIndex is overwritten. Reversing these steps
        // would leave the old highlight on.
        m_HeroSlotItems[m_SelectedIndex].SetSelect(false);
        m_HeroSlotItems[index].SetSelect(true);

        m_SelectedIndex = index;

        m_SubPageHandler.SetData(m_TargetDeckInfo, index);
    }

    public void OnClickCloseButton()
    {
        Hide();
    }

    private void ShowPopup(string nickname, string level, DeckInfo deckInfo)
    {
        m_TargetDeckInfo = deckInfo;
        // Selection always restarts at slot 0 for a new deck, whatever was picked during the
        // previous show.
        m_SelectedIndex = 0;

        m_NickNameText.text = nickname;
        m_LevelText.text = level;

        // UI 초기화
        for (int i = 0; i < m_HeroSlotItems.Count; i++)
        {
            // Every slot is reactivated and cleared first, because the Arena and Duel layouts hide
            // some slots. Without this step, slots hidden by an earlier deck would stay hidden.
            m_HeroSlotItems[i].gameObject.SetActive(true);
            m_HeroSlotItems[i].ResetData();
        }

        // 데이터 세팅
        TargetUserDeckType targetUserDeckType = (TargetUserDeckType)deckInfo.deckType;

        switch (targetUserDeckType)
        {
            // Pvp fills slots 0–4 from attackDeck and slots 5–9 from defenseDeck, each entry being
            // a key into hero. Positions past a list's count show as empty. An attackDeck of 3
            // fills slots 0–2 and leaves 3–4 empty. Both loops write ten slots, so the list must
            // hold at least ten.
            case TargetUserDeckType.Pvp:
                {
                    var index = 0;

                    for (int i = 0; i < 5; i++)
                    {
                        if (i < m_TargetDeckInfo.attackDeck.Count)
                        {
                            m_HeroSlotItems[index].SetTargetHeroData(m_TargetDeckInfo.hero[m_TargetDeckInfo.attackDeck[i]]);
                        }
                        else
                        {
                            m_HeroSlotItems[index].SetEmpty();
                        }

                        index++;
                    }

                    for (int i = 0; i < 5; i++)
                    {
                        if (i < m_TargetDeckInfo.defenseDeck.Count)
                        {
                            m_HeroSlotItems[index].SetTargetHeroData(m_TargetDeckInfo.hero[m_TargetDeckInfo.defenseDeck[i]]);
                        }
                        else
                        {
                            m_HeroSlotItems[index].SetEmpty();
                        }

                        index++;
                    }

                    m_PvpAttackMark.SetActive(true);
                    m_PvpDefenseMark.SetActive(true);
                }
                break;

            case TargetUserDeckType.Arena:
                {
                    var index = 0;

                    for (int i = 0; i < 5; i++)
                    {
                        // An entry of 0 or less in deck marks an empty slot. Only positive entries
                        // are looked up in hero.
                        if (m_TargetDeckInfo.deck[index] > 0)
                        {
                            m_HeroSlotItems[index].SetTargetHeroData(m_TargetDeckInfo.hero[m_TargetDeckInfo.deck[index]]);
                        }
                        else
                        {
                            m_HeroSlotItems[index].SetEmpty();
                        }

                        index++;
                    }

                    for (int i = 0; i < 5; i++)
                    {
                        // Only the first MaxArenaSupportHeroNum support slots are used. If that
                        // setting were 2, slots 5–6 would fill or show empty, and slots 7–9 would
                        // be hidden.
                        if (i < Datatable.Inst.settingData.MaxArenaSupportHeroNum)
                        {
                            if (m_TargetDeckInfo.deck[index] > 0)
                            {
                                m_HeroSlotItems[index].SetTargetHeroData(m_TargetDeckInfo.hero[m_TargetDeckInfo.deck[index]]);
                            }
                            else
                            {
                                m_HeroSlotItems[index].SetEmpty();
                            }
                        }
                        else
                        {
                            m_HeroSlotItems[index].gameObject.SetActive(false);
                        }

                        index++;
                    }

                    m_PvpAttackMark.SetActive(false);
                    m_PvpDefenseMark.SetActive(false);
                }
                break;

            case TargetUserDeckType.WorldBoss:
                {
                    // WorldBoss walks every slot in the list, so deck must have at least as many
                    // entries as there are slots.
                    for (int i = 0; i < m_HeroSlotItems.Count; i++)
                    {
                        if (m_TargetDeckInfo.deck[i] > 0)
                        {
                            m_HeroSlotItems[i].SetTargetHeroData(m_TargetDeckInfo.hero[m_TargetDeckInfo.deck[i]]);
                        }
                        else
                        {
                            m_HeroSlotItems[i].SetEmpty();
                        }
                    }

                    m_PvpAttackMark.SetActive(false);
                    m_PvpDefenseMark.SetActive(false);
                }
                break;

            case TargetUserDeckType.Duel:
                {
                    var index = 0;

                    for (int i = 0; i < 5; i++)
                    {
                        // Here i and index move together, so deck[i] and deck[index] read the same
                        // entry.
                        if (m_TargetDeckInfo.deck[index] > 0)
                        {
                            m_HeroSlotItems[index].SetTargetHeroData(m_TargetDeckInfo.hero[m_TargetDeckInfo.deck[i]]);
                        }
                        else
                        {
                            m_HeroSlotItems[index].SetEmpty();
                        }

                        index++;
                    }

                    // Duel uses only the first five slots and hides the five after them.
                    for (int i = 0; i < 5; i++)
                    {
                        m_HeroSlotItems[index].gameObject.SetActive(false);

                        index++;
                    }

                    m_PvpAttackMark.SetActive(false);
                    m_PvpDefenseMark.SetActive(false);
                }
                break;
        }

        // Slot 0 is highlighted and sent to the sub page without the empty-slot check that
        // OnSelectHeroSlot applies.
        m_HeroSlotItems[m_SelectedIndex].SetSelect(true);
        m_SubPageHandler.SetData(m_TargetDeckInfo, m_SelectedIndex);
    }
}
