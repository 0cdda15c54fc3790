using UnityEngine;

/// <summary>
/// 공성전 기록 팝업 : 기록 페이지(GuildLogSubPageBattleLog 등)는 켜질 때 AccountDataStore의 기록으로 채워진다.
/// </summary>
public class GuildBattleLogPopup : PopupUI
{
	public override void Show(params object[] values)
	{
		base.Show(values);
		CompleteShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);
		CompleteHideAnimation();
	}

	public void OnClickClose()
	{
		Hide();
	}
}
