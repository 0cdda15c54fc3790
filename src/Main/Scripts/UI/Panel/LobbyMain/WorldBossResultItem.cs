/*
 * Shows a world boss result with the face image and HP, like the info header. It then shows a
 * total damage counter that starts at 0 and counts up after a delay. The new record mark appears
 * only once the count finishes.
 */
using System.Collections;
using AL;
using UnityEngine;

public class WorldBossResultItem : MonoBehaviour
{
    #region Params

    [SerializeField]
    STRawImage m_BossRawImage;

    [SerializeField]
    STGauge m_HpGauge;

    [SerializeField]
    STText m_HpText;

    [SerializeField]
    STText m_TotalText;

    [SerializeField]
    GameObject m_NewRecordObject;

    #endregion

    #region Public Methods
    /// <summary>
    /// WorldBoss의 정보를 header에 설정해줍니다.
    /// </summary>
    /// <param name="data"></param>
    public void SetData(GiantWorldBossData data, long totalDamage, bool isNewRecord,float interval, float duration)
    {
        AssetBundleManager.Inst.ChangeFaceTexture(Datatable.Inst.GetWorldBossFaceImage(data.idSeason), m_BossRawImage);

        var hp = data.hp;

        m_HpGauge.fillAmount = hp;

        m_HpText.text = Util.StringFormat("{0}%", (int)(100f * hp));

        // The animation runs as a coroutine on this component, so SetData must be called while the
        // object is active.
        StartCoroutine(RunAnimation(totalDamage, isNewRecord, interval, duration));
    }

    private IEnumerator RunAnimation(long totalDamage, bool isNewRecord, float interval, float duration)
    {
        m_TotalText.ChangeNumberInit(0, "{0:N0}");
        m_NewRecordObject.SetActive(false);

        // WaitForSeconds uses scaled time, so a zero timeScale holds the counter at 0.
        yield return new WaitForSeconds(interval);

        // The new record mark waits for the count-up's completion callback instead of appearing
        // with the start of the animation.
        m_TotalText.ChangeNumberAnimation(totalDamage, duration, () =>
        {
            if(isNewRecord)
            {
                m_NewRecordObject.SetActive(true);
            }
        });
    }
    #endregion
}
