// 정예 캐릭터 집중 타격(터치/필살) 진행 상태
public class FocusTouchSkillData
{
	public FocusTouchSkillFlag flag;
	public bool isFatalSkill;
}
