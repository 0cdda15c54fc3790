/*
 * Shows the area name for a search ID and, while a main quest is active, the enemy of that quest's
 * stage. SetData stores the ID for the two button handlers and fills the panel; with no main quest
 * (ID 0 or less) only the cleared object is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExplorationTargetInfoItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ClearObject;
    [SerializeField]
    private GameObject m_TargetObject;
    [SerializeField]
    private STText[] m_AreaNameTexts;
    [SerializeField]
    private STImage m_RankFrameImage;
    [SerializeField]
    private STRawImage m_FaceImage;
    [SerializeField]
    private STText m_TargetNameText;
    [SerializeField]
    private STText m_TargetLevelText;
    [SerializeField]
    private TargetDetailInfoPopup m_TargetDetailInfoPopupPrefab;

    /// <summary>
    /// Search ID kept from SetData so both button handlers open info for the same area.
    /// </summary>
    private int m_IDSearch;

    #region Function

    public void SetData(int idSearch)
    {
        m_IDSearch = idSearch;
        UpdateData(idSearch);
    }

    private void UpdateData(int idSearch)
    {
        SetArea(Datatable.Inst.GetAreaName(idSearch), Datatable.Inst.GetAreaColor(idSearch));

        int mainQuestID = AccountDataStore.instance.GetMainQuest();
        if (mainQuestID > 0)
        {
            m_ClearObject.SetActive(false);
            m_TargetObject.SetActive(true);

            SetStageData(idSearch, Datatable.Inst.GetMainQuestStageID(mainQuestID));
        }
        else
        {
            m_ClearObject.SetActive(true);
            m_TargetObject.SetActive(false);
        }
    }

    private void SetArea(string areaName, Color areaColor)
    {
        // Every area name label gets the same text and colour.
        for (int i = 0; i < m_AreaNameTexts.Length; i++)
        {
            m_AreaNameTexts[i].text = areaName;
            m_AreaNameTexts[i].color = areaColor;
        }
    }

    private void SetStageData(int idSearch, int idStage)
    {
        int grade = Datatable.Inst.GetStageGrade(idStage);
        // Stage grade maps onto consecutive colour entries starting at Common_01: grade 1 gives
        // Common_01, grade 3 the entry two after it.
        m_RankFrameImage.color = GlobalDataStore.Inst.GetGameColor((ColorType)((int)ColorType.Common_01 + grade - 1));

        // The face texture is loaded through the asset bundle manager and anchored to the top of
        // the image.
        AssetBundleManager.Inst.SetFaceTexture(Datatable.Inst.GetStageEnemyFaceImage(idStage), m_FaceImage, ImageFillOrigin.Top);
        m_TargetNameText.text = Datatable.Inst.GetStageEnemyName(idStage);

        Giant.Util.SetCommonLevel(m_TargetLevelText, Datatable.Inst.GetStageEnemyLevel(idStage));
    }

    #endregion

    #region UI Event

    public void OnClickAreaInfoButton()
    {
        PanelManager.inst.PushPanel(PanelType.ExplorationMonsterInfo, false, m_IDSearch);
    }

    public void OnClickTargetInfoButton()
    {
        GlobalPopupManager.Inst.ShowPopup(m_TargetDetailInfoPopupPrefab, m_IDSearch);
    }
    
    #endregion
}
