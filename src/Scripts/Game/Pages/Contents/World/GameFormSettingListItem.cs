/*
 * Shows one formation row in a scrolling list: its number, whether it is locked, and, when
 * unlocked, a slot per hero with the average combat point. SetData first returns any earlier slot
 * objects to the pool through Release, then pops fresh slots, so a reused row never keeps old
 * slots. A row counts as locked while the account owns fewer heroes than the unlock count; locked
 * rows ignore clicks and build no slots. The zero-based index, battle type and formation data kept
 * by SetData are what the click callback and the edit panel receive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameFormSettingListItem : STScrollRectItem
{
    [SerializeField]
    private GameObject m_UnlockObject = null;

    [SerializeField]
    private GameObject m_LockObject = null;

    [SerializeField]
    private STText m_GameFormNumberText = null;
    
    [SerializeField]
    private GameObject m_SelectObject = null;

    [SerializeField]
    private GameObject m_AutoExplorationObject = null;

    [SerializeField]
    private Transform m_GameFormEditCharSlotParent = null;

    [SerializeField]
    private GameObject m_GameFormEditCharSlotPrefab = null;

    [SerializeField]
    private GameObject m_EditObject = null;

    [SerializeField]
    private STText m_CombatPointText = null;

    [SerializeField]
    private STText m_LockText = null;

    private GameFormBattleType m_GameFormBattleType;
    private GameFormType m_GameFormType;
    private int m_GameFormIndex;
    private GameFormData m_GameFormData;
    private bool m_isGameFormAutoIndex;
    List<GameFormEditCharListItem> m_Items = new List<GameFormEditCharListItem>();

    private Action<int> m_OnClickItemAction;

    public void SetData(GameFormBattleType gameFormBattleType, GameFormType gameFormType, int number, int unlockCount, GameFormData data, bool isGameFormAutoIndex, bool isCurrent)
    {
        // Release empties m_Items, so slot i added below is always m_Items[i]; without it a reused
        // row would pile up slots and the indices would drift.
        Release();

        m_GameFormBattleType = gameFormBattleType;
        m_GameFormType = gameFormType;
        m_GameFormIndex = number;
        m_GameFormData = data;
        m_isGameFormAutoIndex = isGameFormAutoIndex;
        // The index is zero-based, so index 0 is shown as "1".
        m_GameFormNumberText.text = (number + 1).ToString();
        m_AutoExplorationObject.SetActive(isGameFormAutoIndex && AccountDataStore.instance.IsExistArea(Datatable.Inst.settingData.AutoExplorationEnableArea));
        m_SelectObject.SetActive(isCurrent);
        // For example, 4 heroes with an unlockCount of 5 locks the row; the early return leaves
        // m_Items empty and the combat point text unchanged.
        var isLock = AccountDataStore.instance.GetHeroCount() < unlockCount;
        m_LockObject.SetActive(isLock);
        m_UnlockObject.SetActive(!isLock);
        if (isLock)
        {
            m_LockText.text = Datatable.Inst.GetUIText(UITextEnum.GAMEFORMSETTING_LOCK, unlockCount);
            return;
        }
        // The edit button appears only outside battle contexts, where the battle type is None.
        m_EditObject.SetActive(gameFormBattleType == GameFormBattleType.None);

        var totalCombatPoint = (double)0;
        var charCount = 0;

        // Deck10 formations get 10 slots and every other type gets 5, so idHeroes must hold at
        // least that many entries when data is not null.
        for (int i = 0, max = gameFormType == GameFormType.Deck10 ? 10 : 5; i < max; ++i)
        {
            var item = GameObjectPool.Pop(m_GameFormEditCharSlotPrefab, false, m_GameFormEditCharSlotParent).GetComponent<GameFormEditCharListItem>();
            // Only the first five slots are initialised with a true flag.
            item.Init(i < 5 ? true : false, i, null);
            m_Items.Add(item);

            // A hero id of 0 marks an empty slot; null data leaves every slot reset.
            if (m_GameFormData != null && m_GameFormData.idHeroes[i] != 0)
            {
                var heroData = AccountDataStore.instance.GetHeroData(m_GameFormData.idHeroes[i]);
                totalCombatPoint += Giant.Util.GetMyHeroCombatPoint(heroData, 1f);
                charCount++;

                m_Items[i].SetData(heroData, true);

                if (m_GameFormBattleType != GameFormBattleType.None)
                {
                    // In a battle context, heroes dispatched for gathering are shown grayed.
                    m_Items[i].SetGrayScale(heroData.isGatherDispatch);
                }
            }
            else
            {
                m_Items[i].ResetData();
            }
        }
        // The cast applies before the division, so the average is truncated: totals of 1000.7 and
        // 2000 give 3000 / 2 = 1500. An empty formation shows 0 and avoids dividing by zero.
        m_CombatPointText.text = Datatable.Inst.GetCombatPointString(charCount > 0 ? (long)totalCombatPoint / charCount : 0, true);
    }

    public void Release()
    {
        for (int i = 0, count = m_Items.Count; i < count; ++i)
        {
            // Grayscale is cleared before pooling so a reused slot does not start gray.
            m_Items[i].SetGrayScale(false);
            GameObjectPool.Push(m_Items[i].gameObject);
        }
        m_Items.Clear();
    }

    public void SetOnClickItem(Action<int> onClickItemAction)
    {
        m_OnClickItemAction = onClickItemAction;
    }

    public void OnClickItem()
    {
        // The lock object's active state, set in SetData, serves as the lock flag.
        if (m_LockObject.activeSelf)
        {
            return;
        }

        if (m_OnClickItemAction != null)
        {
            m_OnClickItemAction.Invoke(m_GameFormIndex);
        }
    }

    public void OnClickEditBtn()
    {
        PanelManager.inst.PushPanel(PanelType.DeckSetting, false, m_GameFormBattleType, m_GameFormType, m_GameFormIndex, m_GameFormData, m_isGameFormAutoIndex, null);
    }
}
