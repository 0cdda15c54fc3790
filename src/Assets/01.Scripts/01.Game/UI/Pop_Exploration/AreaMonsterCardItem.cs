/*
 * Draws one exploration monster card from a stage row and the player's star count for it: grade
 * frame, face, question mark or level, star row and boss header icon.
 */
using System.Collections.Generic;
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

public class AreaMonsterCardItem : STScrollRectItem
{
	[SerializeField] private SpriteSet m_ExplorationCardSpriteSet = null;
	[SerializeField] private STRawImage m_FaceImage = null;
	[SerializeField] private STImage m_FrameImage = null;	
	[SerializeField] private STImage m_HeaderIconImage = null;
	[SerializeField] private STImage m_QuestionIcon = null;
	[SerializeField] private STText m_LevelText = null;
	[SerializeField] private List<Image> m_starImageList = null;

	public void SetData(int idSearch, Datatable.StageData stageData)
	{
		var stageStar = AccountDataStore.instance.GetStageStar(idSearch, stageData.StageID);

		AssetBundleManager.Inst.SetFaceTexture(stageData.EnemyFaceImage(), m_FaceImage);

		// Grades 2 and up use frame sprite 201 plus grade minus 1, so grade 2 uses 202; lower
		// grades show no frame.
		if (stageData.Grade >= 2 )
		{
			m_FrameImage.sprite = m_ExplorationCardSpriteSet.GetSprite((SpriteType)(201+(stageData.Grade-1)));
			m_FrameImage.gameObject.SetActive(true);
		}
		else
		{
			m_FrameImage.gameObject.SetActive(false);
		}

		// A negative star count tints and greys the face and shows a question mark with no level;
		// zero stars shows the level but keeps the face grey; more shows it in full color.
		if (stageStar < 0)
		{
			m_FaceImage.color = GlobalDataStore.Inst.GetGameColor(ColorType.ThumbAlpha);
			m_FaceImage.SetGrayScale(true);
			
			m_QuestionIcon.gameObject.SetActive(true);
			m_LevelText.text = string.Empty;
		}
		else
		{
			m_FaceImage.color = Color.white;
			m_FaceImage.SetGrayScale(stageStar <= 0);
			
			m_QuestionIcon.gameObject.SetActive(false);
			Giant.Util.SetCommonLevel(m_LevelText, stageData.EnemyLevel(), 35);
		}
		SetStar(stageStar);
		
		if(stageData.CharType() == CHARACTER_TYPE.BOSS)
		{
			m_HeaderIconImage.gameObject.SetActive(true);
		}
		else
		{
			m_HeaderIconImage.gameObject.SetActive(false);
		}
	}


	private void SetStar(int count)
	{
		var i = 0;
		// Stars up to the clamped count get the filled sprite and the rest the disabled one; a
		// count of -1 stays -1 after Mathf.Min, so the first loop is skipped and every star is
		// disabled.
		count = Mathf.Min(count, m_starImageList.Count);

		for (; i < count; i++)
		{
			m_starImageList[i].gameObject.SetActive(true);
			m_starImageList[i].sprite = m_ExplorationCardSpriteSet.GetSprite(SpriteType.Icon_FeverStar_Small);
		}

		for (; i < m_starImageList.Count; i++)
		{
			m_starImageList[i].gameObject.SetActive(true);
			m_starImageList[i].sprite = m_ExplorationCardSpriteSet.GetSprite(SpriteType.Icon_FeverStar_Disable);
		}
	}
}
