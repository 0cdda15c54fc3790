/*
 * Holds the values of one skill action: attacker, skill, damage type, power, aggro values, chain
 * flag and targets.
 */
using System.Collections.Generic;

// 스킬 한 번의 공격 정보: 공격자, 스킬, 공격력, 어그로, 체인 대상
public class AggroActionData
{
	public CharacterBase character;
	public int skillIndex;
	public int skillLv;
	public int skillHitCount;
	public DAMAGE_TYPE attackType;
	public double attackPower;
	public float aggroRate;
	public int aggroAdd;
	public bool isChain;
	public List<CharacterBase> targets;

	public void CopyFrom(AggroActionData data)
	{
		character = data.character;
		skillIndex = data.skillIndex;
		skillLv = data.skillLv;
		skillHitCount = data.skillHitCount;
		attackType = data.attackType;
		attackPower = data.attackPower;
		aggroRate = data.aggroRate;
		aggroAdd = data.aggroAdd;
		isChain = data.isChain;
		// The targets list is copied, so later edits to either list leave the other unchanged. The
		// character references themselves are still shared.
		targets = data.targets == null ? null : new List<CharacterBase>(data.targets);
	}
}
