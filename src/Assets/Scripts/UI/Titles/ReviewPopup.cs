/*
 * Popup whose show and hide finish at once by calling the completion methods straight after the
 * base calls; OK saves the review state, hides, then calls Giant.Util.OpenDownloadLinkURL.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviewPopup : PopupUI
{
    #region Base Methods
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
    #endregion

    #region On Methods
    public void OnClickOkBtn()
    {
        // The review state is saved before the popup hides and the link is opened.
        DeviceSaveManager.Inst.SaveReviewState();
        Hide();

        Giant.Util.OpenDownloadLinkURL();
    }
    #endregion
}
