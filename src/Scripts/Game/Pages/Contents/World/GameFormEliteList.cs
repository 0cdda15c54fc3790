/*
 * Drives one elite hero slot in the in-game list: a touch-skill button with a count badge, charge
 * and reuse dials, a fatal-skill button that slides out beside it, a selection state, and pooled
 * buff and debuff icons. Init stores the slot index and click callbacks, SetData stores the skill
 * data and levels, and the many setters are then called as game state changes. Every callback
 * receives slotIndex, so a single owner can serve several slots. Icons move between a hidden pool
 * list and a shown list, and ResetControls returns them all to the pool.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameFormEliteList : GameFormSupportList
{
    /// <summary>
    /// Chooses which skill button is out front; CheckAndChangeMode slides the two buttons between
    /// these layouts.
    /// </summary>
    public enum Mode
    {
        Touch,
        Fatal,
    }

    /// <summary>
    /// Local X targets used in Fatal mode; Touch mode moves both buttons back to 0.
    /// </summary>
    private const float TouchSkillMoveX = -13f;
    private const float FatalSkillMoveX = 135f;
    private const float MoveDuration = 0.1f;

    [SerializeField]
    private RectTransform touchSkillTransform;
    [SerializeField]
    private Sprite[] skillCountSprites;
    [SerializeField]
    private Sprite[] skillCountDisableSprites;
    [SerializeField]
    private GameObject skillOnImage;
    [SerializeField]
    private GameObject selectImageObj;
    [SerializeField]
    private GameObject selectNotiObj;
    [SerializeField]
    private STImage chargeTimeImage;
    [SerializeField]
    private Transform chargeLineImageTr;
    [SerializeField]
    private STImage reuseTimeImage;
    [SerializeField]
    private STImage touchSkillCountImage;
    [SerializeField]
    private Transform fatalSkillTransform;
    [SerializeField]
    private STRawImage fatalSkillImage;
    [SerializeField]
    private GameObject fatalSkillDisableObj;
    [SerializeField]
    private List<BuffIconItem> buffIconItems;
    [SerializeField]
    private GameObject buffIconLastObj;
    [SerializeField]
    private List<BuffIconItem> debuffIconItems;
    [SerializeField]
    private GameObject debuffIconLastObj;

    /// <summary>
    /// Passed back to every click callback so the owner knows which slot was pressed.
    /// </summary>
    private int slotIndex;
    private Transform transformRef;
    private STImage selectButtonImage;
    private RectTransform touchSkillCountImageRectTr;
    /// <summary>
    /// Angles in degrees taken from the charge dial's width and height; for a square dial both are
    /// 45.
    /// </summary>
    private float chargeTimeImgRateMin45;
    private float chargeTimeImgRateMax45;
    /// <summary>
    /// Last count given to SetTouchSkillCount, kept so the next call can tell a rise from a drop
    /// and SetEnableTouch can redraw the badge.
    /// </summary>
    private int touchSkillCount;
    private Datatable.ActiveSkill m_FatalSkillData;
    private int m_FatalSkillLevel;
    private Datatable.ActiveSkill m_TouchSkillData;
    private int m_TouchSkillLevel;
    /// <summary>
    /// Icons currently visible, in display order; the serialized buffIconItems and debuffIconItems
    /// lists act as the hidden pools.
    /// </summary>
    private List<BuffIconItem> showBuffIconItems = new List<BuffIconItem>();
    private List<BuffIconItem> showDebuffIconItems = new List<BuffIconItem>();

    /// <summary>
    /// The fatal button starts hidden and is only shown by CheckAndChangeMode in Fatal mode.
    /// </summary>
    private void Awake()
    {
        fatalSkillTransform.gameObject.SetActive(false);
        chargeTimeImage.fillAmount = 0f;
        transformRef = transform;
        selectButtonImage = selectImageObj.GetComponent<STImage>();
        touchSkillCountImageRectTr = touchSkillCountImage.GetComponent<RectTransform>();
        var circleSize = chargeTimeImage.GetComponent<RectTransform>().sizeDelta;
        // atan2(width, height) gives the band breakpoint used by SetTouchSkillChargeTimeRate; a
        // 200x100 dial gives about 63.43, so the max value is about 26.57.
        chargeTimeImgRateMin45 = Mathf.Atan2(circleSize.x, circleSize.y) * Mathf.Rad2Deg;
        chargeTimeImgRateMax45 = 90f - chargeTimeImgRateMin45;
        touchSkillCount = 0;
    }

    /// <summary>
    /// Assigns rather than adds the handlers, so a second call replaces the earlier callbacks.
    /// </summary>
    public void Init(int slotIndex,
        System.Action<int> clickTouchAction, System.Action<int> clickFatalAction, System.Action<int> clickSelectAction)
    {
        this.slotIndex = slotIndex;
        onClickTouchAction = clickTouchAction;
        onClickFatalAction = clickFatalAction;
        onClickSelectAction = clickSelectAction;
    }

    /// <summary>
    /// Levels are read from data.skill by skill ID; a missing skill gives level 0, and a fatal
    /// level of 0 keeps CheckAndChangeMode from entering Fatal mode.
    /// </summary>
    public void SetData(GiantHeroData data, Datatable.ActiveSkill fatalSkill, Datatable.ActiveSkill touchSkill)
    {
        SetData(data);
        if (fatalSkill != null)
        {
            fatalSkillImage.AsyncLoadTexture(fatalSkill.Icon);
            m_FatalSkillLevel = data.skill[fatalSkill.ID];
        }
        else
        {
            m_FatalSkillLevel = 0;
        }
        m_FatalSkillData = fatalSkill;
        if (touchSkill != null)
        {
            m_TouchSkillLevel = data.skill[touchSkill.ID];
        }
        else
        {
            m_TouchSkillLevel = 0;
        }
        m_TouchSkillData = touchSkill;
    }

    /// <summary>
    /// Puts the slot back into its starting look: no count, dials hidden, buttons at rest with
    /// tweens stopped, and every shown icon hidden and returned to its pool.
    /// </summary>
    public override void ResetControls()
    {
        base.ResetControls();

        transformRef.DOKill();
        if (transformRef != null)
        {
            transformRef.localRotation = Quaternion.identity;
            transformRef.localScale = Vector3.one;
        }
        SetHPGauge(1f);
        SetTouchSkillCount(0, false);
        ShowTouchSkillChargeTime(false, false);
        SetTouchSkillChargeTimeRate(0f);
        ShowTouchSkillReuseTime(false);
        SetTouchSkillReuseTimeRate(0f);
        touchSkillTransform.DOKill();
        touchSkillTransform.anchoredPosition = Vector2.zero;
        fatalSkillTransform.DOKill();
        fatalSkillTransform.gameObject.SetActive(false);
        // The count is read once, before the loop starts, so the Clear below empties the shown
        // list only after all its items are back in the pool.
        for (int i = 0, count = showBuffIconItems.Count; i < count; ++i)
        {
            showBuffIconItems[i].Hide();
            buffIconItems.Add(showBuffIconItems[i]);
        }
        showBuffIconItems.Clear();
        for (int i = 0, count = showDebuffIconItems.Count; i < count; ++i)
        {
            showDebuffIconItems[i].Hide();
            debuffIconItems.Add(showDebuffIconItems[i]);
        }
        showDebuffIconItems.Clear();
    }

    /// <summary>
    /// Turning selection on starts the slot unselected, with the hint object shown; turning it off
    /// stops the wobble before the frame object is hidden.
    /// </summary>
    public void SetSelectable(bool isSelectable, bool isAnimation)
    {
        if (isSelectable)
        {
            selectImageObj.SetActive(true);
            SetSelected(false);
            SetSelectAnimation(isAnimation);
        }
        else
        {
            SetSelectAnimation(false);
            selectImageObj.SetActive(false);
        }
        selectNotiObj.SetActive(isSelectable);
    }

    public void SetSelected(bool isSelected)
    {
        // Alpha 0 hides the frame while its object stays active, so selectImageObj.activeSelf
        // still marks the slot as selectable.
        selectButtonImage.color = isSelected ? Color.white : new Color(1f, 1f, 1f, 0f);
        transformRef.localScale = isSelected ? (Vector3.one * 1.2f) : Vector3.one;
        // The hint only follows the selected state while the slot is selectable.
        if (selectImageObj.activeSelf)
            selectNotiObj.SetActive(!isSelected);
    }

    /// <summary>
    /// Does nothing while the slot is not selectable; otherwise it loops a punch rotation forever,
    /// or stops it and resets the rotation.
    /// </summary>
    public void SetSelectAnimation(bool isAnimation)
    {
        if (!selectImageObj.activeSelf)
            return;
        if (isAnimation)
        {
            transformRef.DOKill();
            transformRef.DOSTPunchRotation(new Vector3(0f, 0f, 3f), 0.8f).
                SetLoops(-1).
                SetId("GamePauseAnim");
        }
        else
        {
            transformRef.DOKill();
            transformRef.localRotation = Quaternion.identity;
            
        }
    }

    /// <summary>
    /// Once the base call has run, the badge sprite is picked again from the enabled or disabled
    /// set according to isEnableTouch, and the skill-on image is shown only when charges remain.
    /// </summary>
    public override void SetEnableTouch(bool isEnable, bool isByReuseTime)
    {
        base.SetEnableTouch(isEnable, isByReuseTime);
        if (touchSkillCount > 0)
        {
            SetTouchSkillCount(touchSkillCount, false);
            SetActiveTouchSkillOn(isEnable);
        }
        else
            SetActiveTouchSkillOn(false);
    }

    public void SetEnableFatal(bool isEnable)
    {
        fatalSkillDisableObj.SetActive(!isEnable);
    }

    public void SetTouchSkillCount(int count, bool isAnim)
    {
        // Worked out before the field is overwritten; going from 2 to 3 gives true and a stronger
        // 0.5 punch, and a drop gives 0.2.
        bool isIncrease = (count - touchSkillCount) > 0;
        touchSkillCount = count;
        // With zero or fewer charges the badge and the skill-on image are hidden, but the punch
        // can still play.
        if (count <= 0)
        {
            touchSkillCountImage.gameObject.SetActive(false);
            SetActiveTouchSkillOn(false);
            if (isAnim)
            {
                transformRef.DOKill();
                transformRef.localScale = Vector3.one;
                transformRef.DOSTPunchScaleXY(0.2f, 0.2f, isIncrease ? 0.5f : 0.2f).
                    SetId("GamePauseAnim");
            }
            return;
        }

        Sprite sp = null;
        // Counts past the sprite array use its last sprite: count 5 with 3 sprites picks index 2,
        // and count 1 picks index 0.
        if (isEnableTouch)
            sp = count > skillCountSprites.Length ? skillCountSprites[skillCountSprites.Length - 1] : skillCountSprites[count - 1];
        else
            sp = count > skillCountDisableSprites.Length ? skillCountDisableSprites[skillCountDisableSprites.Length - 1] : skillCountDisableSprites[count - 1];
        touchSkillCountImage.sprite = sp;
        // The badge is resized to the sprite's own pixel size, so badges of different widths are
        // not stretched.
        touchSkillCountImageRectTr.sizeDelta = sp.rect.size;

        touchSkillCountImage.gameObject.SetActive(true);
        if (isAnim)
        {
            transformRef.DOKill();
            transformRef.localScale = Vector3.one;
            transformRef.DOSTPunchScaleXY(0.2f, 0.2f, isIncrease ? 0.5f : 0.2f).
                SetId("GamePauseAnim");
        }
    }

    public void ShowTouchSkillChargeTime(bool isShowTime, bool isShowLine)
    {
        chargeTimeImage.gameObject.SetActive(isShowTime);
        chargeLineImageTr.gameObject.SetActive(isShowLine);
    }

    /// <summary>
    /// The line is placed on the edge of the unfilled sweep. tagRate is the unfilled arc in
    /// degrees, split into 45-degree bands, and each band is linearly remapped so its ends fall on
    /// 0, the atan2 angle, or 90 plus the band's base angle. For a square dial this gives angle
    /// equal to tagRate; rate 0.75 gives tagRate 90, index 2, tr 0, angle 90.
    /// </summary>
    public void SetTouchSkillChargeTimeRate(float rate)
    {
        chargeTimeImage.fillAmount = rate;
        var tagRate = (1f - rate) * 360f;
        var index = (int)(tagRate / 45f);
        var tr = (tagRate - (index * 45f)) / 45f;
        float angle;
        // Index 8 is reached only when rate is 0, which gives tagRate 360 and angle 360.
        if (index == 0 || index == 4 || index == 8)
        {
            angle = Mathf.Lerp(0f, chargeTimeImgRateMin45, tr) + (index * 45f);
        }
        else if (index == 1 || index == 5)
        {
            angle = Mathf.Lerp(chargeTimeImgRateMin45, 90f, tr) + ((index - 1) * 45f);
        }
        else if (index == 2 || index == 6)
        {
            angle = Mathf.Lerp(0f, chargeTimeImgRateMax45, tr) + (index * 45f);
        }
        else
        {
            angle = Mathf.Lerp(chargeTimeImgRateMax45, 90f, tr) + ((index - 1) * 45f);
        }
        chargeLineImageTr.localEulerAngles = new Vector3(0f, 0f, angle);
    }

    public void ShowTouchSkillReuseTime(bool isShow)
    {
        reuseTimeImage.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// The fill is inverted, so rate 0.25 shows the dial 0.75 full.
    /// </summary>
    public void SetTouchSkillReuseTimeRate(float rate)
    {
        reuseTimeImage.fillAmount = 1f - rate;
    }

    private void SetActiveTouchSkillOn(bool isEnable)
    {
        skillOnImage.SetActive(isEnable);
    }

    /// <summary>
    /// Takes the first hidden icon from the pool. If the pool is empty, the last shown icon is
    /// removed and reused, and the overflow marker is turned on. isLast adds the icon at the end of
    /// the shown list with that position as its index; otherwise it is put first with index 0.
    /// </summary>
    public void ShowBuffIcon(bool isBuff, bool isLast, string icon, int number)
    {
        bool isNew = false;
        BuffIconItem buff;
        if (isBuff)
        {
            if (buffIconItems.Count > 0)
            {
                buff = buffIconItems[0];
                buffIconItems.RemoveAt(0);
            }
            else
            {
                isNew = true;
                buff = showBuffIconItems[showBuffIconItems.Count - 1];
                showBuffIconItems.RemoveAt(showBuffIconItems.Count - 1);
                buffIconLastObj.SetActive(isNew);
            }
        }
        else
        {
            if (debuffIconItems.Count > 0)
            {
                buff = debuffIconItems[0];
                debuffIconItems.RemoveAt(0);
            }
            else
            {
                isNew = true;
                buff = showDebuffIconItems[showDebuffIconItems.Count - 1];
                showDebuffIconItems.RemoveAt(showDebuffIconItems.Count - 1);
                debuffIconLastObj.SetActive(isNew);
            }
        }
        var sprite = AssetBundleManager.Inst.GetBuffIcon(icon);
        if (isLast)
        {
            if (isBuff)
                showBuffIconItems.Add(buff);
            else
                showDebuffIconItems.Add(buff);
            buff.Show(sprite, number, isBuff ? (showBuffIconItems.Count - 1) : (showDebuffIconItems.Count - 1));
        }
        else
        {
            if (isBuff)
                showBuffIconItems.Insert(0, buff);
            else
                showDebuffIconItems.Insert(0, buff);
            buff.Show(sprite, number, 0);
        }
    }

    /// <summary>
    /// An index past the shown list hides nothing, but the overflow marker is still set from
    /// isShowLast.
    /// </summary>
    public void HideBuffIcon(bool isBuff, int buffIndex, bool isShowLast)
    {
        BuffIconItem buff = null;
        if (isBuff)
        {
            if (buffIndex < showBuffIconItems.Count)
            {
                buff = showBuffIconItems[buffIndex];
                showBuffIconItems.RemoveAt(buffIndex);
                // The hidden icon goes to the end of the pool, while ShowBuffIcon takes from the
                // front.
                buffIconItems.Add(buff);
            }
            buffIconLastObj.SetActive(isShowLast);
        }
        else
        {
            if (buffIndex < showDebuffIconItems.Count)
            {
                buff = showDebuffIconItems[buffIndex];
                showDebuffIconItems.RemoveAt(buffIndex);
                debuffIconItems.Add(buff);
            }
            debuffIconLastObj.SetActive(isShowLast);
        }
        if (buff != null)
            buff.Hide();
    }

    /// <summary>
    /// Indexes into the shown list in display order; an index outside it is ignored.
    /// </summary>
    public void ChangeBuffIconNumber(bool isBuff, int buffIndex, int number)
    {
        BuffIconItem buff = null;
        if (isBuff)
        {
            if (buffIndex < showBuffIconItems.Count)
                buff = showBuffIconItems[buffIndex];
        }
        else
        {
            if (buffIndex < showDebuffIconItems.Count)
                buff = showDebuffIconItems[buffIndex];
        }
        if (buff != null)
            buff.SetNumber(number);
    }

    /// <summary>
    /// When the skill-on image is showing, a press uses the skill; otherwise it counts as a
    /// selection, but only while the slot is selectable.
    /// </summary>
    public void OnClickTouchSkill()
    {
        if (skillOnImage.activeSelf)
            onClickTouchAction(slotIndex);
        else if (selectImageObj.activeSelf)
            onClickSelectAction(slotIndex);
    }

    public void OnClickFatalSkill()
    {
        onClickFatalAction(slotIndex);
    }

    /// <summary>
    /// The tooltip is anchored to the select button's position and sized by its scaled width and
    /// height, using the stored touch skill ID and level.
    /// </summary>
    public void OnLongDownTouchSkill()
    {
        if (m_TouchSkillData == null)
            return;

        TooltipManager.Inst.ShowTooltip(TooltipType.Skill,
            selectButtonImage.transform.position,
            SKILL_TYPE.TOUCH_SKILL,
            m_TouchSkillData.ID,
            m_TouchSkillLevel,
            selectButtonImage.rectTransform.GetLossyScaledWidth(),
            selectButtonImage.rectTransform.GetLossyScaledHeight());
    }

    /// <summary>
    /// Hides the shared skill tooltip only when a touch skill is set, matching the guard in
    /// OnLongDownTouchSkill.
    /// </summary>
    public void OnLongUpTouchSkill()
    {
        if (m_TouchSkillData == null)
            return;

        TooltipManager.Inst.HideTooltip(TooltipType.Skill);
    }

    public void OnLongDownFatalSkill()
    {
        if (m_FatalSkillData == null)
            return;

        TooltipManager.Inst.ShowTooltip(TooltipType.Skill,
            fatalSkillImage.transform.position,
            SKILL_TYPE.FATAL_SKILL,
            m_FatalSkillData.ID,
            m_FatalSkillLevel,
            fatalSkillImage.rectTransform.GetLossyScaledWidth(),
            fatalSkillImage.rectTransform.GetLossyScaledHeight());
    }

    public void OnLongUpFatalSkill()
    {
        if (m_FatalSkillData == null)
            return;

        TooltipManager.Inst.HideTooltip(TooltipType.Skill);
    }

    private event System.Action<int> onClickTouchAction;
    private event System.Action<int> onClickFatalAction;
    private event System.Action<int> onClickSelectAction;

    /// <summary>
    /// Ignored while the slot is selectable. Running tweens are stopped first so that quick
    /// switches do not stack moves.
    /// </summary>
    public void CheckAndChangeMode(Mode mode)
    {
        if (selectImageObj.activeSelf)
            return;

        touchSkillTransform.DOKill();
        fatalSkillTransform.DOKill();

        switch (mode)
        {
            case Mode.Touch:
                touchSkillTransform.DOLocalMoveX(0f, MoveDuration)
                    .SetId("GamePauseAnim");
                // The fatal button is hidden only after it has slid back, so it stays visible
                // while retracting.
                fatalSkillTransform.DOLocalMoveX(0f, MoveDuration)
                    .SetId("GamePauseAnim")
                    .OnCompleteAppend(() =>
                    {
                        fatalSkillTransform.gameObject.SetActive(false);
                    });
                break;
            case Mode.Fatal:
                // A fatal level of 0, which includes having no fatal skill, leaves both buttons
                // unchanged.
                if (m_FatalSkillLevel <= 0)
                    return;

                touchSkillTransform.DOLocalMoveX(TouchSkillMoveX, MoveDuration).SetId("GamePauseAnim");
                fatalSkillTransform.gameObject.SetActive(true);
                fatalSkillTransform.DOLocalMoveX(FatalSkillMoveX, MoveDuration)
                    .SetId("GamePauseAnim");
                break;
        }
    }
}
