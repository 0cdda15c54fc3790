/*
 * Popup that lists the guild's cached defense logs. Show takes the target guild id as its first
 * value; the title comes from that guild's target entry, or from targetGuildBattleData when the id
 * is not in the dictionary. The dynamic scroll rect asks MakeItem for each visible index and
 * reuses rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildDefenseLogPopup : PopupUI
{
    [SerializeField]
    private STText m_TitleText;
    [SerializeField]
    private STText m_GuildLevelText;
    [SerializeField]
    private GameObject m_EmptyObject;
    [SerializeField]
    private STDynamicScrollRect m_ScrollRect;
    [SerializeField]
    private GuildDefenseLogListItem m_GuildDefenseLogListItemPrefab;

    private long m_ServerTime;

    public override void Show(params object[] values)
    {
        base.Show(values);

        // Without an id the popup keeps the contents from its previous showing.
        if(values.Length >= 1)
        {
            UpdateUI((string)values[0]);
        }

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    private void UpdateUI(string targetGid)
    {
        List<GuildBattleLogData> list = AccountDataStore.instance.guildBattleDefenseLogs;

        GuildBattleTarget gbt;
        if(AccountDataStore.instance.guildBattleTargetDic.TryGetValue(targetGid, out gbt))
        {
            SetTitle(gbt.name, gbt.level);
        }
        else
        {
            var gbd = AccountDataStore.instance.targetGuildBattleData;
            SetTitle(gbd.name, gbd.level);
        }
        

        // Server time is read once so every row is computed against the same moment.
        m_ServerTime = GiantHandler.Inst.serverTime;

        m_ScrollRect.Clear();
        // The callback maps each scroll index straight to the same index in the cached log list.
        m_ScrollRect.InitList (list.Count, (index, item) => { return MakeItem(index, (GuildDefenseLogListItem) item, list[index]); });

        m_EmptyObject.SetActive (list.Count <= 0);
    }


    void SetTitle(string name, int level)
    {
        m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_TOWER_DEFENSE_LOG_POPUP_TITLE, name);
        m_GuildLevelText.text = level.ToString();
    }

    GuildDefenseLogListItem MakeItem(int index, GuildDefenseLogListItem item, GuildBattleLogData data)
    {
        if (item == null)
        {
            item = m_ScrollRect.GetReuseItem(m_GuildDefenseLogListItemPrefab);
        }
        else
        {
            // A row that is already active and showing this index is returned unchanged; any other
            // row is refilled with a 1-based number.
            if (item.IsActive() && item.idItemInitData == index)
                return item;
        }

        item.SetData(data, m_ServerTime, index + 1);
        return item;
    }

    public void OnClickBtnClose()
    {
        Hide ();
    }
}
