/*
 * Wraps a hero card with a disable overlay and an HP gauge for one support slot; ResetControls
 * returns it to ungrayed and touchable.
 */
using UnityEngine;

public class GameFormSupportList : MonoBehaviour
{
    [SerializeField]
    protected GameCharListItem gameCharListItem;
    [SerializeField]
    protected GameObject disableObj;
    [SerializeField]
    protected STGauge hpGauge;

    public void SetData(GiantHeroData data)
    {
        gameCharListItem.SetHeroData(data);
    }

    public virtual void ResetControls()
    {
        gameCharListItem.SetGrayScale(false);
        SetEnableTouch(true, false);
    }

    public virtual void SetEnableTouch(bool isEnable, bool isByReuseTime)
    {
        isEnableTouch = isEnable;
        // The overlay shows only when touch is disabled for a reason other than reuse time.
        disableObj.SetActive(!isEnable && !isByReuseTime);
    }

    public void SetHPGauge(float percent)
    {
        hpGauge.fillAmount = percent;
    }

    public void SetGrayScale(bool isActive)
    {
        gameCharListItem.SetGrayScale(isActive);
    }

    protected bool isEnableTouch = true;
}
