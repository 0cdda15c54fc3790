/*
 * Shows a self-dismissing notice for one achievement. Show takes the achievement id as its first
 * argument and fills the title and description from the achievement table, formatting the
 * description with the clear value. Hiding starts as soon as the show animation item finishes.
 */
using UnityEngine;

public class AchieveReportPopup : PopupUI
{
    [SerializeField] private STText m_TitleText;
    [SerializeField] private STText m_DescText;

    public override void Show(params object[] values)
    {
        base.Show(values);

        // With no id, or a null id, the texts keep whatever they showed before.
        if (values.Length > 0 && values[0] != null)
            ShowPopup((int)values[0]);

        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
        CompleteHideAnimation();
    }

    private void ShowPopup(int idAchieve)
    {
        var dtData = Datatable.Inst.dtAchieve[idAchieve];

        m_TitleText.text = dtData.Name;
        m_DescText.text = AL.Util.StringFormat(dtData.Desc, dtData.ClearVal);
    }
    
    protected override void OnCompleteShowAnimationItem(STEffectItem item)
    {
        base.OnCompleteShowAnimationItem(item);
        Hide();
    }
}
