/*
 * Fills one guild battle log row from GuildBattleLogData. isAttack picks which guild name and
 * which badge are shown. The giant's face comes from the character table, and the time is shown
 * relative to serverTime.
 */
using UnityEngine;

// 길드전 전투 기록 아이템 : 상대 길드, 공격한 자이언트, 피해량, 얻은 코인
public class GuildBattleLogListItem : STScrollRectItem
{
	[SerializeField]
	private STText m_NicknameText = null;
	[SerializeField]
	private STText m_GuildNameText = null;
	[SerializeField]
	private STRawImage m_GiantFaceRawImage = null;
	[SerializeField]
	private STText m_GiantLevelText = null;
	[SerializeField]
	private STText m_DamageText = null;
	[SerializeField]
	private STText m_CoinText = null;
	[SerializeField]
	private STGauge m_HpGauge = null;
	[SerializeField]
	private GameObject m_BrokenObj = null;
	[SerializeField]
	private STText m_TimeText = null;
	[SerializeField]
	private GameObject m_AttackObj = null;
	[SerializeField]
	private GameObject m_DefenseObj = null;

	public void SetData(GuildBattleLogData data, long serverTime, bool isAttack)
	{
		m_NicknameText.text = data.GetNickname();
		// An attack names the enemy guild, and a defense names the log's own guildName.
		m_GuildNameText.text = isAttack ? data.enemyGuildName : data.guildName;

		Datatable.CharData charData = Datatable.Inst.GetCharData(CHARACTER_TYPE.GIANT, data.idGiant);
		AssetBundleManager.Inst.SetFaceTexture(charData.FaceImage, m_GiantFaceRawImage);
		Giant.Util.SetCommonLevel(m_GiantLevelText, data.giantLevel);

		m_DamageText.text = data.damage.ToString("N0");
		m_CoinText.text = data.coin.ToString("N0");
		// Here a maxHp of 0 shows an empty bar, unlike the defense slot, which shows a full one.
		// For example, nowHp 500 of 2000 gives 0.25.
		m_HpGauge.SetImmediateValue(data.maxHp > 0 ? (float)data.nowHp / data.maxHp : 0f);
		m_BrokenObj.SetActive(data.broken != 0);
		m_TimeText.text = Giant.Util.GetBeforeTimeString(serverTime, data.actionTime);

		m_AttackObj.SetActive(isAttack);
		m_DefenseObj.SetActive(!isAttack);
	}
}
