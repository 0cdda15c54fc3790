/*
 * Shows the fixed NPC 901 by name and loads a body image whose path is derived from the NPC's face
 * image path.
 */
using UnityEngine;

public class BaseLootingNPCPopup : PopupUI
{
	[SerializeField]
	private STText	m_NameText;			// 저장된 NPC 이름 표시 텍스트
	[SerializeField]
	private STRawImage m_CharacterImage;		// NPC 이미지
	
	public override void Show(params object[] values)
	{
		base.Show(values);

		SetNPCCharacter(901);
		
		CompleteShowAnimation();
	}
	
	public override void Hide(params object[] values)
	{
		base.Hide(values);
		
		CompleteHideAnimation();
	}
	
	private void SetNPCCharacter(int idNPC)
	{
		string nameNPC = Datatable.Inst.GetNPCName(idNPC);
		string faceImage = Datatable.Inst.GetNPCFaceImage(idNPC);
		SetCharacter(nameNPC, faceImage);
	}
	
	private void SetCharacter(string name, string faceImage)
	{
		m_NameText.text = name;
		// Every "face" in the path becomes "character/body" and ".png" is appended, so
		// "npc/face_01" would load "npc/character/body_01.png".
		faceImage = faceImage.Replace("face", "character/body");
		faceImage += ".png";
		m_CharacterImage.AsyncLoadTexture(faceImage);
	}
	
	public void OnClickBackScreen()
	{
		Hide();
	}
}
