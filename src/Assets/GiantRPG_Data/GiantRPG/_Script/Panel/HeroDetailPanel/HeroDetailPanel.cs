/*
 * Wraps UIHeroDetailPageHandler: opens and initialises it on show, closes it on hide, and steps
 * back to the hero list on a back press while it is deeper than the list.
 */
using AL;
using Giant;
using UnityEngine;
using UnityEngine.UI;

public class HeroDetailPanel : Panel
{
	[SerializeField]
	private UIHeroDetailPageHandler m_HeroPageHandler;

	protected override void Show(params object[] values)
	{
		ShowPanel(values);
		UITutorialEventManager.instance.CheckTrigger(EVENT_TRIGGER.IS_CHARACTER_INFO);
	}

	protected override void Hide(params object[] values)
	{
		HidePanel();
	}

	public override bool OnCallByBackButtonManager()
	{
		if (m_HeroPageHandler.depth == 0)
		{
			return false;
		}
		m_HeroPageHandler.ReOpenHeroList();
		return true;
	}

	private void ShowPanel(params object[] args)
	{
		ShowHeroPage(args);
		CompleteShowAnimation();
	}

	private void HidePanel()
	{
		m_HeroPageHandler.Close();
		CompleteHideAnimation();
	}

	private void ShowHeroPage(params object[] args)
	{
		m_HeroPageHandler.Open();
		// Tells the handler whether the panel was reached by going backward.
		m_HeroPageHandler.Init(direction == Direction.Backward, args);
	}
}
