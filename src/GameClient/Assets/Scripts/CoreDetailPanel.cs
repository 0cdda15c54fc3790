/*
 * Opens a core detail page handler with the arguments the panel is shown with, closes it on hide,
 * and forwards core list item lookups to that same handler.
 */
using UnityEngine;

public class CoreDetailPanel : Panel
{
    [SerializeField] private UICoreDetailPageHandler m_CorePageHandler;

    #region LIFECYCLE
    protected override void Show(params object[] args)
    {
        ShowCoreDetailPage(args);

        CompleteShowAnimation();
    }

    protected override void Hide(params object[] args)
    {
        m_CorePageHandler.Close();

        CompleteHideAnimation();
    }

    private void ShowCoreDetailPage(params object[] args)
    {
        m_CorePageHandler.Open();
        m_CorePageHandler.Init(args);
    }

    public CoreListItem GetCoreListItem(int idChar, int evo, int rank, int enchant)
    {
        return m_CorePageHandler.GetCoreListItem(idChar, evo, rank, enchant);
    }
    #endregion
}
