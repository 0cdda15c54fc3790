/*
 * Shows one battle result's point change for PvP, arena or duel, animating a points counter and a
 * ring gauge and swapping the grade icon when a grade boundary is crossed. A caller picks a mode
 * with one of the Set*Data methods. Each works out the starting point, grade and fill from the
 * already updated account totals minus the delta, builds the static UI, then schedules
 * RunAnimation after the given interval. The text counter's rate callback drives UpdateUI from 0
 * to 1, and EndUI settles on the stored final grade and rate; StopAnimation jumps straight to that
 * end state.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpResultItem : MonoBehaviour
{
    private enum Type
    {
        Pvp,
        Arena,
        Duel,
    }

    [SerializeField] private STImage m_BackImage;
    /// <summary>
    /// Index 0 is used for a gain and index 1 for a loss, so at least two colors are needed.
    /// </summary>
    [SerializeField] private Color[] m_BackImageColors;
    [SerializeField] private GameObject m_UpLightObject;
    [SerializeField] private STEffectGenerator m_UpGenerator;
    [SerializeField] private STEffectGenerator m_DownGenerator;
    [SerializeField] private PvpGradeItem m_PvpGradeItem;
    [SerializeField] private ArenaGradeIconItem m_ArenaGradeItem;
    [SerializeField] private GameObject m_DuelObject;
    [SerializeField] private Animator m_UpDownTextAnimator;
    [SerializeField] private STText m_UpDownText;
    [SerializeField] private STGauge m_OldPvpPointGauge;
    [SerializeField] private STImage m_OldPvpPointGaugeImage;
    [SerializeField] private STGauge m_NewPvpPointGauge;
    [SerializeField] private STImage m_NewPvpPointGaugeImage;
    [SerializeField] private STText m_PvpPointText;
    [SerializeField] private STText m_PvpPointDeltaText;

    private Type type;
    private bool isPlus;
    private float duration;
    private int startPoint;
    /// <summary>
    /// Always the absolute delta; the sign is carried by isPlus.
    /// </summary>
    private int deltaPoint;
    /// <summary>
    /// Points, measured from startPoint, at which the next grade crossing happens during the
    /// animation; -1 means no crossing remains and the new gauge is drawn full.
    /// </summary>
    private int deltaThreshold;

    /// <summary>
    /// Grade shown while animating; UpdateUI moves it by one each time the threshold is passed.
    /// </summary>
    private int curGrade;
    private int startGrade;
    private float startGradeRate;

    private List<Datatable.ArenaGrade> arenaGradeList;

    private void OnDisable()
    {
        // Keeps the up/down text animation off until ShowUpDownTextAnimation turns it on again.
        m_UpDownTextAnimator.enabled = false;
    }

    public void SetDuelData(bool isPlus, int deltaPoint, float interval, float duration)
    {
        type = Type.Duel;
        this.isPlus = isPlus;
        this.duration = duration;
        this.deltaPoint = Mathf.Abs(deltaPoint);

        // The stored duel point already includes this result, so subtracting the signed delta
        // gives the value before the battle.
        startPoint = AccountDataStore.instance.duelSeasonInfo.duelPoint - deltaPoint;

        // Duel has no grade progress: a full start rate and no threshold make UpdateUI keep the
        // new gauge at 1.
        startGradeRate = 1f;
        deltaThreshold = -1;

        InitUI();
        UpdateUI(0f);

        // Invoke resolves the method by its string name, so renaming RunAnimation breaks this call
        // and the CancelInvoke in StopAnimation.
        Invoke("RunAnimation", interval);
    }

    public void SetArenaData(bool isPlus, int deltaPoint, int deltaGrade, float interval, float duration)
    {
        int endGrade = AccountDataStore.instance.user.arenaGrade;

        type = Type.Arena;
        this.isPlus = isPlus;
        this.duration = duration;
        this.deltaPoint = Mathf.Abs(deltaPoint);

        startPoint = AccountDataStore.instance.user.arenaPoint - deltaPoint;

        startGrade = endGrade - deltaGrade;
        startGradeRate = AccountDataStore.instance.arenaSeasonInfo.GetGradeRate(startPoint, startGrade);
        // This list is indexed from its end by grade, so grade g maps to index Count - g - 1
        // below.
        arenaGradeList = AccountDataStore.instance.arenaSeasonInfo.GetArenaGradeByGradeGroup();

        int minGrade, maxGrade;

        if (isPlus == true)
        {
            minGrade = startGrade;
            // Clamped to the list size so the top grade yields minGrade == maxGrade and no
            // threshold.
            maxGrade = Mathf.Min(endGrade + 1, arenaGradeList.Count);
        }
        else
        {
            minGrade = endGrade;
            maxGrade = Mathf.Min(startGrade + 1, arenaGradeList.Count);
        }

        if (minGrade == maxGrade)
        {
            deltaThreshold = -1;
        }
        else
        {
            // 해당 등급으로 도달하기 위해서 필요한 포인트
            if (isPlus == true)
            {
                // Points needed to reach the next grade. For example, with Count 5 and startGrade
                // 1, the entry at index 3 is used, and a ConditionPoint of 400 with startPoint 350
                // gives a threshold of 50.
                deltaThreshold = arenaGradeList[arenaGradeList.Count - minGrade - 1].ConditionPoint - startPoint;
            }
            else
            {
                // Points that can be lost before falling below the starting grade's condition.
                deltaThreshold = startPoint - arenaGradeList[arenaGradeList.Count - startGrade].ConditionPoint;
            }
        }

        InitUI();
        UpdateUI(0f);

        Invoke("RunAnimation", interval);
    }

    public void SetPVPData(bool isPlus, int deltaPoint, int deltaGrade, float interval, float duration)
    {
        int endGrade = AccountDataStore.instance.user.pvpHeroGrade;

        type = Type.Pvp;
        this.isPlus = isPlus;
        this.duration = duration;
        this.deltaPoint = Mathf.Abs(deltaPoint);

        startPoint = AccountDataStore.instance.user.pvpHeroPoint - deltaPoint;

        startGrade = endGrade - deltaGrade;
        startGradeRate = Datatable.Inst.GetPvpGradeRate(startPoint, startGrade);

        int minGrade, maxGrade;

        if (isPlus == true)
        {
            minGrade = startGrade;
            maxGrade = Mathf.Min(endGrade + 1, Datatable.Inst.dtPvpGrade.Count);
        }
        else
        {
            minGrade = endGrade;
            maxGrade = Mathf.Min(startGrade + 1, Datatable.Inst.dtPvpGrade.Count);
        }

        if (minGrade == maxGrade)
        {
            deltaThreshold = -1;
        }
        else
        {
            // 해당 등급으로 도달하기 위해서 필요한 포인트
            if (isPlus == true)
            {
                // Accumulated points of the next grade minus the start. For example, 1200 - 1100 =
                // 100 points until the grade rises.
                deltaThreshold = Datatable.Inst.dtPvpGrade[minGrade + 1].AccumPoint - startPoint;
            }
            else
            {
                // How far startPoint sits above the current grade's accumulated floor; losing more
                // than this drops a grade.
                deltaThreshold = startPoint - Datatable.Inst.dtPvpGrade[startGrade].AccumPoint;
            }
        }

        InitUI();
        UpdateUI(0f);

        Invoke("RunAnimation", interval);
    }

    public void StopAnimation()
    {
        CancelInvoke("RunAnimation");
        m_PvpPointDeltaText.StopAnimation();
        // Sets the final text directly, because the counter animation is stopped before it reaches
        // deltaPoint.
        m_PvpPointDeltaText.text = string.Format(isPlus ? "+ {0}" : "- {0}", deltaPoint);
        UpdateUI(1f);
        EndUI();
    }

    private void SetPvpGradeItem(int grade)
    {
        if(m_PvpGradeItem != null)
        {
            m_PvpGradeItem.SetData(grade);
        }
    }

    private void SetArenaGradeItem(int grade)
    {
        if(m_ArenaGradeItem != null)
        {
            m_ArenaGradeItem.SetData(grade);
        }
    }

    private void RunAnimation()
    {
        m_PvpPointDeltaText.SetChangeNumberAnimationUpdateRateCB(UpdateUI);
        // The counter counts from 0 to deltaPoint over the duration, reports its progress rate to
        // UpdateUI and calls EndUI when finished.
        m_PvpPointDeltaText.ChangeNumberAnimation(0, deltaPoint, duration, isPlus ? "+ {0}" : "- {0}", EndUI);
    }

    private void InitUI()
    {
        m_PvpGradeItem.gameObject.SetActive(type == Type.Pvp);
        m_ArenaGradeItem.gameObject.SetActive(type == Type.Arena);
        m_DuelObject.SetActive(type == Type.Duel);
        // Duel shows no old-progress gauge, only the new one.
        m_OldPvpPointGauge.gameObject.SetActive(type != Type.Duel);

        m_BackImage.color = m_BackImageColors[isPlus ? 0 : 1];
        m_UpLightObject.SetActive(isPlus);

        curGrade = startGrade;
        SetGradeItem(startGrade);

        UITextEnum upDownTextType;
        ColorType colorType;

        if (isPlus == true)
        {
            upDownTextType = UITextEnum.BATTLE_RESULT_PVP_GRADE_UP;
            colorType = ColorType.Up;
        }
        else
        {
            upDownTextType = UITextEnum.BATTLE_RESULT_PVP_GRADE_DOWN;
            colorType = ColorType.Down;
        }

        m_NewPvpPointGaugeImage.colorType = colorType;
        // Gains fill one way and losses the other, which also mirrors the rotation formula used in
        // UpdateUI.
        m_NewPvpPointGaugeImage.fillClockwise = !isPlus;
        m_PvpPointDeltaText.colorType = colorType;

        m_UpDownTextAnimator.gameObject.SetActive(false);
        m_UpDownText.colorType = colorType;
        m_UpDownText.text = Datatable.Inst.GetUIText(upDownTextType);

        SetOldPvpPointGauge(startGradeRate);

        m_PvpPointDeltaText.text = string.Format(isPlus ? "+ {0}" : "- {0}", 0);
    }

    private void UpdateUI(float rate)
    {
        // Progress rate turned into points gained or lost so far. The float copy keeps the gauge
        // smooth, while the truncated int is shown as text.
        float temp = rate * deltaPoint;

        float tempPoint;
        int point;

        if (isPlus == true)
        {
            tempPoint = startPoint + temp;
            point = startPoint + (int)temp;
        }
        else
        {
            tempPoint = startPoint - temp;
            point = startPoint - (int)temp;
        }

        m_PvpPointText.text = point.ToString();

        float newRate;

        if (deltaThreshold < 0)
        {
            newRate = 1f;
        }
        else
        {
            if (isPlus == true)
            {
                // Reaching the threshold exactly counts as a grade up, while a loss must exceed
                // it. Only one grade is advanced per call.
                if (temp >= deltaThreshold)
                {
                    curGrade++;

                    if (type == Type.Pvp)
                    {
                        // Past the last table entry there is no further grade, so thresholds stop.
                        if (curGrade + 1 > Datatable.Inst.dtPvpGrade.Count)
                        {
                            deltaThreshold = -1;
                        }
                        else
                        {
                            deltaThreshold = Datatable.Inst.dtPvpGrade[curGrade + 1].AccumPoint - startPoint;
                        }
                    }
                    else
                    {
                        if (curGrade + 1 > arenaGradeList.Count)
                        {
                            deltaThreshold = -1;
                        }
                        else
                        {
                            deltaThreshold = arenaGradeList[arenaGradeList.Count - curGrade - 1].ConditionPoint - startPoint;
                        }
                    }
                }
            }
            else
            {
                if (temp > deltaThreshold)
                {
                    curGrade--;

                    if (type == Type.Pvp)
                    {
                        deltaThreshold = startPoint - Datatable.Inst.dtPvpGrade[curGrade].AccumPoint;
                    }
                    else
                    {
                        deltaThreshold = startPoint - arenaGradeList[arenaGradeList.Count - curGrade].ConditionPoint;
                    }
                }
            }

            // Fill within the grade currently shown, at the current fractional point value.
            newRate = type == Type.Pvp ? Datatable.Inst.GetPvpGradeRate(tempPoint, curGrade) : AccountDataStore.instance.arenaSeasonInfo.GetGradeRate(tempPoint, curGrade);

            if (isPlus == true)
            {
                // Total gain expressed in grades, beyond the old fill. For example, with a start
                // rate of 0.6 and one grade up now at 0.3, the result is 0.3 + 1 - 0.6 = 0.7.
                newRate += curGrade - startGrade - startGradeRate;
            }
            else
            {
                // Total loss expressed in grades. For example, with a start rate of 0.6, still in
                // the same grade and now at 0.2, the result is 0 + 0.6 - 0.2 = 0.4.
                newRate = startGrade - curGrade + startGradeRate - newRate;
            }
        }

        m_NewPvpPointGauge.fillAmount = newRate;
        // Rotates the ring by the filled fraction, or its complement when filling the other way.
        m_NewPvpPointGaugeImage.rectTransform.localEulerAngles = new Vector3(0, 0, (m_NewPvpPointGaugeImage.fillClockwise ? newRate : 1f - newRate) * 360f);
    }

    private void EndUI()
    {
        // Duel has no grade, so the end state is whatever UpdateUI last drew.
        if (type == Type.Duel)
        {
            return;
        }

        bool isPvp = type == Type.Pvp;
        int grade = isPvp ? AccountDataStore.instance.user.pvpHeroGrade : AccountDataStore.instance.user.arenaGrade;
        float gradeRate = isPvp ? AccountDataStore.instance.user.pvpGradeRate : AccountDataStore.instance.user.arenaGradeRate;

        // The old gauge takes the final stored rate, and the delta gauge is cleared, so only the
        // settled progress remains.
        SetOldPvpPointGauge(gradeRate);
        m_NewPvpPointGauge.fillAmount = 0;

        // Compares against the account's final grade rather than curGrade, so the result holds
        // even when StopAnimation cut the animation short.
        if (startGrade != grade)
        {
            SetGradeItem(grade);
            ShowUpDownEffect();
            // Delayed by half a second so the text appears after the effect starts.
            Invoke("ShowUpDownTextAnimation", 0.5f);
        }
    }

    private void SetOldPvpPointGauge(float fillAmount)
    {
        m_OldPvpPointGauge.fillAmount = fillAmount;
        m_OldPvpPointGaugeImage.rectTransform.localEulerAngles = new Vector3(0, 0, (m_OldPvpPointGaugeImage.fillClockwise ? fillAmount : 1f - fillAmount) * 360f);
    }

    private void SetGradeItem(int grade)
    {
        // Duel has no grade icon, so it falls through with nothing to set.
        switch (type)
        {
            case Type.Pvp:
                SetPvpGradeItem(grade);
                break;
            case Type.Arena:
                SetArenaGradeItem(grade);
                break;
        }
    }

    private void ShowUpDownEffect()
    {
        if (isPlus == true)
        {
            m_UpGenerator.Play();
        }
        else
        {
            m_DownGenerator.Play();
        }
    }

    private void ShowUpDownTextAnimation()
    {
        m_UpDownTextAnimator.enabled = true;
        m_UpDownTextAnimator.gameObject.SetActive(true);
    }
}
