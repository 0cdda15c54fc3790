/*
 * Announces a new target: the first Show argument is a stage id, which sets the target card and
 * looks up the enemy name in the data table, and a sound effect plays. Hiding completes the hide
 * animation.
 */
using UnityEngine;

public class NewTargetPopup : PopupUI
{
    [SerializeField]
    private ExplorationTargetCardItem m_TargetCardItem;

    [SerializeField]
    private STText m_EnemyNameText;

    public override void Show(params object[] values)
    {
        base.Show(values);
        
        if (null != values &&
            values.Length >= 1)
        {
            ShowPopup((int)values[0]);
        }
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
		HidePopup();
	}

    private void ShowPopup(int idStage)
    {
		m_TargetCardItem.SetNewTarget(idStage);
        
		m_EnemyNameText.text = Datatable.Inst.GetStageEnemyName(idStage);
		
		SoundManager.instance.PlayEffect(SoundEffect.NewTarget);
	}

	private void HidePopup()
	{
		CompleteHideAnimation();
	}
}
