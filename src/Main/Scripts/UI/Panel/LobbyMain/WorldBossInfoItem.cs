/*
 * Fills a world boss header with the season image and the remaining HP as a gauge and a truncated
 * percent. It also shows as many option rows as both the data and the prepared slots allow.
 */
using AL;
using UnityEngine;

public class WorldBossInfoItem : MonoBehaviour
{
    #region Params

    [SerializeField]
    STRawImage m_BossRawImage;

    [SerializeField]
    STGauge m_HpGauge;

    [SerializeField]
    STText m_HpText;

    [SerializeField]
    WorldBossOptionItem[] m_OptionItems;

    #endregion

    #region Public Methods

    /// <summary>
    /// WorldBoss의 정보를 header에 설정해줍니다.
    /// </summary>
    /// <param name="data"></param>
    public void SetData(GiantWorldBossData data)
    {
        m_BossRawImage.AsyncLoadTexture(Datatable.Inst.GetWorldBossImage(data.idSeason));

        // hp is read as a 0 to 1 fraction: 0.456 fills the gauge to 0.456 and prints 45%, since
        // the cast truncates.
        var hp = data.hp;

        m_HpGauge.fillAmount = hp;

        m_HpText.text = Util.StringFormat("{0}%", (int)(100f * hp));


        var realOptionItems = data.options;
        // Every slot is hidden first, then the first min(options, slots) are filled; 5 options and
        // 3 slots show 3, and 2 options leave the third slot hidden.
        var count = Mathf.Min(realOptionItems.Count, m_OptionItems.Length);

        for (int i = 0; i < m_OptionItems.Length; i++)
        {
            m_OptionItems[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < count; i++)
        {
            m_OptionItems[i].gameObject.SetActive(true);
            m_OptionItems[i].SetData(realOptionItems[i]);
        }
    }
    #endregion
}
