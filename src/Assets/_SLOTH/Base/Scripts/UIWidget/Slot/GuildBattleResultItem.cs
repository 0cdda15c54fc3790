/*
 * Shows one giant's guild battle result: the giant's card from a prefab generator, then an
 * animated damage total. SetData builds the card and starts the animation coroutine. The coroutine
 * waits interval seconds before counting from 0 to totalDamage over duration, and only then shows
 * the percentage.
 */
using System.Collections;
using UnityEngine;

public class GuildBattleResultItem : MonoBehaviour
{
    [SerializeField] private STPrefabGenerator m_GiantListItemPrefabGenerator;
    [SerializeField] private STText m_TotalText;
    [SerializeField] private STText m_TotalPercentText;
    GuildFormEditGiantListItem m_GiantListItem;

    public void SetData(int slotIndex, GiantSlot giantSlot, GiantDictionary<int, int> guildResearchSkill, long totalDamage, float totalDamagePercent, float interval, float duration)
    {
        SetGiant(slotIndex, giantSlot, guildResearchSkill);
        StartCoroutine(RunAnimation(totalDamage, totalDamagePercent, interval, duration));
    }

    void SetGiant(int slotIndex, GiantSlot giantSlot, GiantDictionary<int, int> guildResearchSkill)
    {
        m_GiantListItem = m_GiantListItemPrefabGenerator.Get<GuildFormEditGiantListItem>();
        m_GiantListItem.SetData(giantSlot, guildResearchSkill, GuildFormEditGiantListItem.GianSlotUIMode.Defense);
    }

    private IEnumerator RunAnimation(long totalDamage, float totalDamagePercent, float interval, float duration)
    {
        m_TotalText.ChangeNumberInit(0);
        m_TotalPercentText.text = string.Empty;
        // WaitForSeconds uses scaled time, so a change to Time.timeScale stretches or shortens
        // this delay.
        yield return new WaitForSeconds(interval);
        // The fraction is shown as a percent with at most one decimal; 0.2561 shows "(25.6%)" and
        // 0.5 shows "(50%)".
        m_TotalText.ChangeNumberAnimation(totalDamage, duration, () => { m_TotalPercentText.text = AL.Util.StringFormat("({0}%)", (100f * totalDamagePercent).ToString("0.#")); });
    }
}
