/*
 * Fever card that shows a fever count from the data table while uncleared, and a grayed background
 * with no text once cleared. PlayReleaseAnimation redraws from the current data, hides the cover
 * and plays an inward punch scale.
 */
using UnityEngine;
using STExtensions;
using UnityEngine.UI;
using Giant;
using STDOTweenExtensions;

public class ExplorationFeverCardItem : ExplorationCardItem
{
    #region Serialize
    [SerializeField]
    Image m_BackgroundImage;
    [SerializeField]
    Text m_GradeText;
    [SerializeField]
    GameObject m_CoverObject;
    #endregion

    #region Property
    #endregion

    #region Unity Method
    #endregion

    #region Public Method
    public override void SetData(GiantEPData epData, bool isFever)
    {
        base.SetData(epData, isFever);

        EP_CATEGORY category = (EP_CATEGORY)m_epData.category;
        switch(category)
        {
            case EP_CATEGORY.FEVER:
            {
                SetFeverData();
                break;
            }
        }
    }

    public void PlayReleaseAnimation()
    {
        SetFeverData();

        // The cover is hidden after SetFeverData, which turns it on for uncleared data, so the
        // release always ends uncovered.
        m_CoverObject.SetActive(false);
        m_rectTransformRef.DOSTPunchScaleXY(-0.5f, -0.5f, 0.75f);
    }
    #endregion

    #region Private Method
    void SetFeverData()
    {
        if (m_epData.clear == true)
        {
            m_CoverObject.SetActive(false);
            m_BackgroundImage.SetGrayScale(true);
            m_GradeText.text = string.Empty;
        }
        else
        {
            m_CoverObject.SetActive(true);
            m_BackgroundImage.SetGrayScale(false);

            // The card value is the key for the fever count lookup.
            int grade = m_epData.value;

            m_GradeText.text = Datatable.Inst.GetFeverCount(grade).ToString();
        }
    }
    #endregion
}
