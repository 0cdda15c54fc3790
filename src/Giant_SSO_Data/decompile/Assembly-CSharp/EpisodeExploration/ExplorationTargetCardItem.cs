/*
 * Fills in one exploration target card from a stage ID. Each public setter first calls the
 * ID-based SetStageData, which looks the stage up in the stage data table and passes its type,
 * enemy face, level and grade to the overload that sets the face texture, grade frame, boss header
 * icon and level text. Each setter then calls SetStar, which shows either star icons or a status
 * title. SetNewTarget passes -1 so the card reads as new, while the clear and episode setters pass
 * the account's stored star count for the search and stage IDs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplorationTargetCardItem : MonoBehaviour
{
    [SerializeField]
    private SpriteSet m_ExplorationCardSpriteSet;

    [SerializeField]
    private STRawImage m_FaceImage;

    [SerializeField]
    private STImage m_FrameImage;

    [SerializeField]
    private STImage m_HeaderIconImage;

    [SerializeField]
    private STText m_TitleText;

    [SerializeField]
    private STText m_LevelText;

    [SerializeField]
    private GameObject m_StarObject;

    [SerializeField]
    private List<STImage> m_StarImageList;

    [SerializeField]
    private STGrayScaleGroup m_GrayScaleGroup;

    /// <summary>
    /// 신규 타겟 세팅.
    /// </summary>
    /// <param name="idStage">스테이지 ID.</param>
    public void SetNewTarget(int idStage)
    {
        SetStageData(idStage);
        // A negative count is what makes SetStar show the "new" title and hide the stars.
        SetStar(-1);
    }

    /// <summary>
    /// 클리어된 타겟 세팅.
    /// </summary>
    /// <param name="idSearch">세계관 측정 ID.</param>
    /// <param name="idStage">스테이지 ID.</param>
    public void SetClearTarget(int idSearch, int idStage)
    {
        SetStageData(idStage);
        SetStar(AccountDataStore.instance.GetStageStar(idSearch, idStage));
    }

    /// <summary>
    /// 에피소드 카드 세팅.
    /// </summary>
    /// <param name="idSearch">관측 ID.</param>
    /// <param name="idStage">스테이지 ID.</param>
    /// <param name="isClear">클리어 여부.</param>
    public void SetEpCard(int idSearch, int idStage, bool isClear)
    {
        SetStageData(idStage);
        SetStar(AccountDataStore.instance.GetStageStar(idSearch, idStage));

        // Only this setter touches the gray-scale group; it is turned on exactly when isClear is
        // true.
        m_GrayScaleGroup.SetActive(isClear);
    }

    /// <summary>
    /// 타겟 스테이지 데이터 세팅.
    /// </summary>
    /// <param name="idStage">스테이지 ID.</param>
    private void SetStageData(int idStage)
    {
        // An ID missing from the table still fills the card, with an empty face name, type 0,
        // level 0 and grade 0, so the frame is hidden.
        if (!Datatable.Inst.dtStageData.ContainsKey(idStage))
        {
            SetStageData(0, string.Empty, 0, 0);
            return;
        }

        Datatable.StageData stageData = Datatable.Inst.dtStageData[idStage];
        SetStageData(stageData.Type, stageData.EnemyFaceImage(), stageData.EnemyLevel(), stageData.Grade);
    }

    private void SetStageData(int stageType, string faceImage, int level, int grade)
    {
        AssetBundleManager.Inst.SetFaceTexture(faceImage, m_FaceImage, ImageFillOrigin.Top);

        // Grades below 2 get no frame; higher grades count up from the silver frame sprite, e.g.
        // grade 2 picks IconCard_Frame_Silver + 1 and grade 3 picks + 2.
        if (grade >= 2)
        {
            m_FrameImage.sprite = m_ExplorationCardSpriteSet.GetSprite(SpriteType.IconCard_Frame_Silver + (grade - 1));
            m_FrameImage.gameObject.SetActive(true);
        }
        else
        {
            m_FrameImage.gameObject.SetActive(false);
        }

        // Only boss and extra-boss stages get a header icon; any other type hides it.
        switch ((EP_CATEGORY)stageType)
        {
            case EP_CATEGORY.STAGE_BOSS:
                m_HeaderIconImage.sprite = m_ExplorationCardSpriteSet.GetSprite(SpriteType.IconCard_Header_Boss);
                m_HeaderIconImage.gameObject.SetActive(true);
                break;
            case EP_CATEGORY.STAGE_EXTRABOSS:
                m_HeaderIconImage.sprite = m_ExplorationCardSpriteSet.GetSprite(SpriteType.IconCard_Header_Extra_Boss);
                m_HeaderIconImage.gameObject.SetActive(true);
                break;
            default:
                m_HeaderIconImage.gameObject.SetActive(false);
                break;
        }

        Giant.Util.SetCommonLevel(m_LevelText, level, 35);
    }

    /// <summary>
    /// 별 세팅.
    /// </summary>
    /// <param name="star">별 개수.</param>
    private void SetStar(int star)
    {
        // A positive count clears the title and fills the first star images, e.g. star 2 with
        // three images gives filled, filled, empty.
        if (star > 0)
        {
            m_TitleText.text = string.Empty;
            m_StarObject.SetActive(true);

            for (int i = 0; i < m_StarImageList.Count; ++i)
            {
                m_StarImageList[i].sprite = m_ExplorationCardSpriteSet.GetSprite(i < star ? SpriteType.IconCard_Star : SpriteType.IconCard_Star_None);
            }
        }
        else if (star < 0)
        {
            // A negative count shows the "new" text in the New color and hides the star row.
            m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_EP_NEW);
            m_TitleText.color = GlobalDataStore.Inst.GetGameColor(ColorType.New);
            m_StarObject.SetActive(false);
        }
        else
        {
            // Zero stars show the failed text in the Warning color and hide the star row.
            m_TitleText.text = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_EP_FAILED);
            m_TitleText.color = GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
            m_StarObject.SetActive(false);
        }
    }
}
