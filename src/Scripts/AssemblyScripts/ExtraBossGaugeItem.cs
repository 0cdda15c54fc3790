/*
 * Draws the extra boss point gauge for an area: hidden when the area has no extra boss, otherwise
 * filled to points over maximum, tinted by clear-count grade and split into segments.
 * UpdateCurrentUI and SetSearchID draw the stored points and clear count of the area, while
 * SetGaugeValue draws caller-supplied target values for the current area. All three go through
 * UpdateUI, which reads the area data from the account store.
 */
using UnityEngine;

public class ExtraBossGaugeItem : MonoBehaviour
{
    [SerializeField]
    private STGauge m_Gauge;
    [SerializeField]
    private STImage[] m_GaugeBGImages;
    [SerializeField]
    private GameObject[] m_GaugeCurrentObjects;

    #region Function

    public void UpdateCurrentUI(bool isShowImmediate)
    {
        UpdateUI(AccountDataStore.instance.GetCurrentIDSearch(), true, isShowImmediate);
    }

    public void SetGaugeValue(bool isShowImmediate, int targetPoint, int targetClear)
    {
        UpdateUI(AccountDataStore.instance.GetCurrentIDSearch(), false, isShowImmediate, targetPoint, targetClear);
    }
    
    public void SetSearchID(int searchID)
    {
        UpdateUI(searchID, true, true);
    }

    private void UpdateUI(int searchID, bool isCurrent, bool isImmediate, int targetPoint = 0, int targetClear = 0)
    {
        m_Gauge.gameObject.SetActive(Datatable.Inst.IsAbleExtraBossArea(searchID));
        if (!m_Gauge.gameObject.activeSelf)
        {
            return;
        }

        GiantAreaData areaData = AccountDataStore.instance.areas[searchID];
        int clearCount = areaData.exboss.clear;
        // The maximum depends on whether the boss has been cleared at least once.
        int maxValue = Datatable.Inst.GetMaxBossPoint(searchID, clearCount > 0);

        // Stored values are drawn with isImmediate false in this branch, so the caller's flag only
        // affects the target-value path.
        if(isCurrent)
            SetGauge(false, clearCount, areaData.exboss.point, maxValue);
        else
            SetGauge(isImmediate, targetClear, targetPoint, maxValue);
    }

    private void SetGauge(bool isImmediate, int clearCount, int current, int maxValue)
    {
        var bgColor = GlobalDataStore.Inst.GetGameColor((ColorType)((int)ColorType.ExtraBoss_Freespot_01 + GetGrade(clearCount)));
        for (int i = 0; i < m_GaugeBGImages.Length; i++)
        {
            m_GaugeBGImages[i].color = bgColor;
        }

        if (isImmediate)
        {
            // Fill is the ratio of points to maximum; e.g. 150 of 500 gives 0.3.
            m_Gauge.SetImmediateValue((float)current / maxValue);
        }
        else
        {
            m_Gauge.fillAmount = (float)current / maxValue;
        }
        
        SetGaugeDivide(maxValue);
    }

    private int GetGrade(int clearCount)
    {
        // Returns the highest BossPointGrade among table rows whose ClearEXBoss does not exceed
        // clearCount, or 0 when none qualify; e.g. rows needing 0, 2 and 5 clears with grades 1, 2
        // and 3 give grade 2 for three clears.
        int grade = 0;

        var enumerator = Datatable.Inst.dtExtraBoss.Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.ClearEXBoss <= clearCount && grade < enumerator.Current.BossPointGrade)
            {
                grade = enumerator.Current.BossPointGrade;
            }
        }
        return grade;
    }

    private void SetGaugeDivide(int maxValue)
    {
        // One segment per box value of the maximum, truncated to an integer; e.g. 500 over a box
        // value of 100 shows the first five segment and background objects.
        int divideCount = (int)(maxValue / Datatable.Inst.settingData.BossPointBoxValue);

        for(int i = 0; i < m_GaugeCurrentObjects.Length; i++)
        {
            m_GaugeCurrentObjects[i].SetActive(i < divideCount);
        }
        for(int i = 0; i < m_GaugeBGImages.Length; i++)
        {
            m_GaugeBGImages[i].gameObject.SetActive(i < divideCount);
        }
    }

    #endregion
}
