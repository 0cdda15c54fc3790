// 위험 스킬 경고 진행 상태
public struct DangerSkillData
{
	public bool isStarted;
	public float animLength;
	public float elapsedTime;
}
