/*
 * Fills one of two scroll lists with a row for each deck slot of a chosen game form type and
 * passes row clicks on to a callback from the caller. Both public SetData overloads lead into the
 * private one. It picks the list and the lock-count selector, then ShowDeck rebuilds the rows from
 * saved form data.
 */
using EnumExtensions;
using static Datatable;
using System;
using UnityEngine;

public class GameFormSettingPageHandler : MonoBehaviour
{
    /// <summary>
    /// Deck5 and Pvp share this list, and Deck10 uses the other one. ShowDeck keeps exactly one of
    /// the two active.
    /// </summary>
    [SerializeField] private STScrollRect m_Deck5ScrollRect = null;
    [SerializeField] private STScrollRect m_Deck10ScrollRect = null;
    [SerializeField] private GameFormSettingListItem m_ListItem = null;

    private Action<int> m_OnClickItemAction = null;

    public void SetData(GameFormBattleType gameFormBattleType, int currentIndex, Action<int> onClickItemAction)
    {
        SetData(gameFormBattleType, gameFormBattleType.GetGameFormType(), currentIndex, onClickItemAction);
    }

    /// <summary>
    /// View-only entry: battle type None and index -1 mean no row is marked current, and the null
    /// callback makes clicks on rows do nothing.
    /// </summary>
    public void SetData(GameFormType gameFormType)
    {
        SetData(GameFormBattleType.None, gameFormType, -1, null);
    }

    private void SetData(GameFormBattleType gameFormBattleType, GameFormType gameFormType, int currentIndex, Action<int> onClickItemAction)
    {
        switch (gameFormType)
        {
            case GameFormType.Deck5:
                ShowDeck(true, gameFormBattleType, GameFormType.Deck5, (data) => data.Battle5, currentIndex);
                break;

            case GameFormType.Deck10:
                ShowDeck(false, gameFormBattleType, GameFormType.Deck10, (data) => data.Battle10, currentIndex);
                break;

            case GameFormType.Pvp:
                ShowDeck(true, gameFormBattleType, GameFormType.Pvp, (data) => data.Pvp, currentIndex);
                break;
        }

        // This is assigned even when the type matches no case, so an unknown type leaves the lists
        // untouched but still replaces the callback.
        m_OnClickItemAction = onClickItemAction;
    }

    private void ShowDeck(bool isDeck5, GameFormBattleType gameFormBattleType, GameFormType gameFormType, Func<DeckSlot, int> lockCountFunc, int currentIndex)
    {
        m_Deck5ScrollRect.gameObject.SetActive(isDeck5);
        m_Deck10ScrollRect.gameObject.SetActive(!isDeck5);

        var scrollRect = isDeck5 ? m_Deck5ScrollRect : m_Deck10ScrollRect;
        scrollRect.Clear();

        // Row i reads deck-slot entry i + 1, so row 0 takes its lock count from entry 1. A row is
        // marked current when i equals currentIndex.
        for (int i = 0; i < Inst.dtDeckSlot.Count; i++)
        {
            var listItem = scrollRect.GetReuseItem(m_ListItem);
            DeviceSaveManager.Inst.LoadGameFormData(gameFormType, i, out var gameFormData, out var isAssignBattle);
            listItem.SetData(gameFormBattleType, gameFormType, i, lockCountFunc(Inst.dtDeckSlot[i + 1]), gameFormData, isAssignBattle, i == currentIndex);
            listItem.SetOnClickItem(OnClickListItem);
        }

        scrollRect.ScrollToFirst();
    }

    private void OnClickListItem(int index)
    {
        m_OnClickItemAction?.Invoke(index);
    }
}
