using UnityEngine;

// 캐릭터 애니메이터의 상태 머신 (PlayGame 때 캐릭터를 받는다)
public class CharacterStateMachine : StateMachineBehaviour
{
	private CharacterBase m_Character;

	public void SetCharacter(CharacterBase character)
	{
		m_Character = character;
	}
}
