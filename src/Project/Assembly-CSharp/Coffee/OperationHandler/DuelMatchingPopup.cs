/*
 * Fills a pre-match screen with the player's and the opponent's name, level, duel points and hero
 * lineup. It then plays an animation. When the animation finishes, the screen hides itself, stops
 * the background music and starts loading the pre-game scene asynchronously. Both sides are filled
 * before the animation starts. The player's heroes come from the formation saved on the device for
 * duels, and the opponent's come from the duel data held in the account store.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DuelMatchingPopup : PopupUI
{
	[SerializeField]
	private STAnimationItem m_AnimationItem;

	[SerializeField]
	private STText m_MyName;

	[SerializeField]
	private STText m_MyLevel;

	[SerializeField]
	private STText m_MyPointText;

	[SerializeField]
	private ArenaHeroInfoItem[] m_MyElites;

	[SerializeField]
	private STText m_EnemyName;

	[SerializeField]
	private STText m_EnemyLevel;

	[SerializeField]
	private STText m_EnemyPointText;

	[SerializeField]
	private ArenaHeroInfoItem[] m_EnemyElites;

    public override void Show(params object[] values)
    {
        base.Show(values);
        ShowPopup();
	    CompleteShowAnimation();
    }

    public override void Hide(params object[] values)
    {
        base.Hide(values);
	    CompleteHideAnimation();
    }

	private void ShowPopup()
	{
		SetMyDeck();
		SetEnemyDeck();

		// Leaving this screen happens only in this completion callback, so the scene load waits
		// until the animation has finished.
		m_AnimationItem.Play().SetOnCompleteAction(_ =>
		{
			Hide();
			SoundManager.instance.StopBGM();
			BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.PreGame);
		});
	}

	private void SetMyDeck()
	{
		m_MyName.text = AccountDataStore.instance.user.GetNickname();
		m_MyLevel.text = AccountDataStore.instance.user.level.ToString();

		m_MyPointText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_POINT_FORMAT, AccountDataStore.instance.duelSeasonInfo.duelPoint);

		int maxCount;
		var savedData = DeviceSaveManager.Inst.LoadGameFormData(GameFormBattleType.Duel);
		
		// Slots past the end of the saved list, or holding a zero id, are cleared with null; e.g.
		// three saved ids and five slots leave slots 3 and 4 empty.
		maxCount = savedData.idHeroes.Length;
		for (int i = 0; i < m_MyElites.Length; ++i)
		{
			if (maxCount > i && savedData.idHeroes[i] != 0)
			{
				m_MyElites[i].SetData(AccountDataStore.instance.GetHeroData(savedData.idHeroes[i]));
			}
			else
			{
				m_MyElites[i].SetData(null);
			}
		}
	}

	private void SetEnemyDeck()
	{
		GiantEPPVPData enemy;
		enemy = AccountDataStore.instance.duel.epData.pvp;
		var list = new System.Collections.Generic.List<int>();

		m_EnemyName.text = enemy.GetNickname();
		m_EnemyLevel.text = enemy.level.ToString();

		m_EnemyPointText.text = Datatable.Inst.GetUIText(UITextEnum.COMMON_POINT_FORMAT, enemy.duelPoint);

		int index = 0;
		// Each enemy hero carries its own slot index, so heroes are placed by that index rather
		// than by enumeration order, and every index used is recorded for the clearing pass below.
		foreach (var kvp in enemy.hero)
		{
			index = kvp.Value.index;
			list.Add(index);
			m_EnemyElites[index].SetData(kvp.Value);
		}

		// Slots no enemy hero claimed are cleared, so no hero data from an earlier fill remains in
		// them.
		for (int i = 0; i < m_EnemyElites.Length; ++i)
		{
			if (!list.Contains(i))
			{
				m_EnemyElites[i].SetData(null);
			}
		}
	}
}
