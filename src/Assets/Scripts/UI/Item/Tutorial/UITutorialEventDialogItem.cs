/*
 * Tutorial dialog box that shows a speaker's name, full-body picture and message, and fades in and
 * out with DOTween. Show unpacks the type, id and message from values and fills them in before
 * fading in. Hide fades out and deactivates the object when the tween ends. A click advances the
 * tutorial through CallNextAction only when no fade is running.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using STDOTweenExtensions;

public class UITutorialEventDialogItem : UITutorialEventItem
{
	[SerializeField]
	private CanvasGroup m_CanvasGroup;
	[SerializeField]
	private STText m_NameText;
	[SerializeField]
	private STRawImage m_CharacterImage;
	[SerializeField]
	private Text m_MessageText;

	private bool isAnimation
	{
		get
		{
			return m_CanvasGroup.IsDOAnimation();
		}
	}

	public override void Show(params object[] values)
	{
		base.Show(values);

		// values must hold a boxed int, a boxed int and a string, in that order, or the casts
		// throw.
		ShowItem((int)values[0], (int)values[1], (string)values[2]);
	}

	private void ShowItem(int type, int id, string message)
	{
		SetData(type, id, message);
		ShowAnimation();
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		HideItem();
	}

	private void HideItem()
	{
		HideAnimation();
	}

	public void SetData(int type, int id, string message)
	{
		SetCharacter((CHARACTER_TYPE)type, id);
		SetMessage(message);
	}

	public void OnClickDialog()
	{
		if (isAnimation)
		{
			return;
		}

		CallNextAction();
	}

	private void ShowAnimation()
	{
		// Killing the tween first cancels any fade-out in progress, whose completion would
		// otherwise deactivate the object. Because the object is still active, the alpha simply
		// snaps back to 1.
		m_CanvasGroup.DOKill();

		if (isShow == true)
		{
			m_CanvasGroup.alpha = 1f;
		}
		else
		{
			gameObject.SetActive(true);

			m_CanvasGroup.alpha = 0f;
			// SetUpdate(true) runs the fade on unscaled time, so it still plays while timeScale is
			// zero.
			m_CanvasGroup.DOAlpha(1f, 0.25f).SetUpdate(true);
		}
	}

	private void HideAnimation()
	{
		if (isShow == false)
		{
			return;
		}

		m_CanvasGroup.DOKill();
		m_CanvasGroup.DOAlpha(0f, 0.25f).SetUpdate(true)
				.OnCompleteAppend(() =>
				{
					gameObject.SetActive(false);
				});
	}

	private void SetCharacter(CHARACTER_TYPE type, int id)
	{
		switch (type)
		{
			case CHARACTER_TYPE.MONSTER:
				SetMonsterCharacter(id);
				break;
			case CHARACTER_TYPE.HERO:
				SetHeroCharacter(id);
				break;
			case CHARACTER_TYPE.NPC:
				SetNPCCharacter(id);
				break;
			// Towers and summons set nothing, so the previous name and picture stay on screen.
			case CHARACTER_TYPE.TOWER:
			case CHARACTER_TYPE.SUMMON:
				break;
			case CHARACTER_TYPE.GIANT:
				SetGiantCharacter(id);
				break;
			default:
				break;
		}
	}

	private void SetMonsterCharacter(int idMonster)
	{
		string name = Datatable.Inst.GetMonsterName(idMonster);
		string faceImage = Datatable.Inst.GetMonsterFaceImage(idMonster);
		SetCharacter(name, faceImage);
	}

	private void SetHeroCharacter(int idHero)
	{
		string name = Datatable.Inst.GetHeroName(idHero);
		string faceImage = Datatable.Inst.GetHeroFaceImage(idHero);
		SetCharacter(name, faceImage);
	}

	private void SetGiantCharacter(int idGiant)
	{
		string name = Datatable.Inst.GetGiantName(idGiant);
		string faceImage = Datatable.Inst.GetGiantFaceImage(idGiant);
		SetCharacter(name, faceImage);
	}

	private void SetNPCCharacter(int idNPC)
	{
		string name = Datatable.Inst.GetNPCName(idNPC);
		string faceImage = Datatable.Inst.GetNPCFaceImage(idNPC);
		SetCharacter(name, faceImage);
	}

	private void SetCharacter(string name, string faceImage)
	{
		m_NameText.text = name;
		// Turns the face path into a body path; for example, "ui/face/h01" becomes
		// "ui/character/body/h01.png". Every "face" in the path is replaced.
		faceImage = faceImage.Replace("face", "character/body");
		faceImage += ".png";
		m_CharacterImage.AsyncLoadTexture(faceImage);
	}

	private void SetMessage(string message)
	{
		m_MessageText.text = message;
	}
}
