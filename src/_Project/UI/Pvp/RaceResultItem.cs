/*
 * Shows one player's result in a group race. SetData stores the point, reward grade and gold
 * target, then starts a coroutine. The coroutine counts the point text up from 0 and reveals the
 * reward boxes one by one. StopPointAnimation skips straight to the end state and selects the
 * grade's box. PlayBoxAnimation only selects the box.
 */
using System.Collections;
using UnityEngine;

public class RaceResultItem : MonoBehaviour
{
    [SerializeField] private STText m_PointText;
    [SerializeField] private STText m_NameText;
    [SerializeField] private RaceRewardsItem m_RewardsItem;
    [SerializeField] private SpriteSet m_BoxSpriteSet;

    private int m_Point;
    private int m_Grade;
    private Vector2 m_GoldMoveTargetPosition;

    public void SetData(GiantEPData epData, int point, float interval, float pointAnimationDuration, int count, float boxOpenDleayTime, Vector2 goldMoveTargetPosition)
    {
        m_Point = point;
        // Reward grade derived from the point; used by both box-selection methods.
        m_Grade = Datatable.Inst.GetGroupBattleRewardGrade(m_Point);
        m_GoldMoveTargetPosition = goldMoveTargetPosition;

        m_NameText.text = epData.nickname;
        m_RewardsItem.SetData();

        StartCoroutine(RunRewardAnimation(interval, pointAnimationDuration, count, boxOpenDleayTime));
    }

    public void StopPointAnimation(bool isGet, float goldMoveTime, float boxOpenDelayTime)
    {
        // Stops RunRewardAnimation so it cannot reveal further boxes after ShowAllItem.
        StopAllCoroutines();

        m_PointText.StopAnimation();
        m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_GROUP_POINT_FORMAT, m_Point);
        m_RewardsItem.ShowAllItem();
        m_RewardsItem.SetSelect(m_Grade, isGet, goldMoveTime, boxOpenDelayTime, m_GoldMoveTargetPosition);
    }

    public void PlayBoxAnimation(bool isGet, float goldMoveTime, float boxOpenDelayTime)
    {
        m_RewardsItem.SetSelect(m_Grade, isGet, goldMoveTime, boxOpenDelayTime, m_GoldMoveTargetPosition);
    }

    private IEnumerator RunRewardAnimation(float interval, float pointAnimationDuration, int count, float boxOpenDleayTime)
    {
        m_PointText.text = Datatable.Inst.GetUIText(UITextEnum.BATTLE_GROUP_POINT_FORMAT, 0);

        // One wait object is reused for every pause in the sequence.
        STWaitForSecondsRealtime waitTime = new STWaitForSecondsRealtime();

        yield return waitTime.SetWaitTime(interval);
        m_PointText.ChangeNumberInit(0, Datatable.Inst.GetUIText(UITextEnum.BATTLE_GROUP_POINT_FORMAT));
        m_PointText.ChangeNumberAnimation(m_Point, pointAnimationDuration);
        // The extra 0.1 seconds lets the count finish before the first box appears.
        yield return waitTime.SetWaitTime(pointAnimationDuration + 0.1f);

        int grade;

        // Boxes appear from grade 1 up to count, each followed by the delay; a count of 3 reveals
        // boxes 1, 2 and 3.
        for (grade = 1; grade <= count; grade++)
        {
            m_RewardsItem.ShowItem(grade);
            yield return waitTime.SetWaitTime(boxOpenDleayTime);
        }
    }
}
