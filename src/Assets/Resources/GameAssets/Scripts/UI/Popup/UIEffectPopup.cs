/// <summary>
/// 무조건 보여지고 사라지지 않는 팝업
/// 이펙트가 지나면 자동으로 사라짐
/// </summary>
public class UIEffectPopup : PopupUI
{
    [UnityEngine.SerializeField]
    private STEffectGenerator m_EffectGenerator;

    protected override void Awake()
    {
        base.Awake();
        
        // Registered once in Awake, so the popup hides itself whenever the effect generator
        // reports completion.
        m_EffectGenerator.SetOnCompleteAction(OnCompleteEffectGenerator);
    }

    public override void Show(params object[] values)
    {
        base.Show(values);
        
        // Finishes at once, leaving how long the popup stays to the effect.
        CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);

        CompleteHideAnimation();
    }

    private void OnCompleteEffectGenerator()
    {
        Hide();
    }
}
