/*
 * Shows one hero's face, looked up by hero id in the character table, and its kill count written
 * as "x" and the number, for example x3.
 */
using UnityEngine;

// 전투 결과: 영웅 하나가 쓰러뜨린 수
public class UIGameResultCharKillSlot : MonoBehaviour
{
	[SerializeField]
	private STRawImage m_FaceImage = null;
	[SerializeField]
	private STText m_KillCountText = null;

	public void SetHeroData(int idHero, int killCount)
	{
		Datatable.CharData charData = Datatable.Inst.GetCharData(CHARACTER_TYPE.HERO, idHero);
		AssetBundleManager.Inst.SetFaceTexture(charData.FaceImage, m_FaceImage);
		m_KillCountText.text = AL.Util.StringFormat("x{0}", killCount);
	}
}
