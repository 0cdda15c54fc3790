/*
 * Uses DOTween to animate one reward icon flying from a start point to a target pivot or position.
 * TreasureBoxItemAnimationInfo holds one leg's target, easing, scaling and delay.
 * TreasureRewardBoxItem is first filled by SetItem, SetCore or SetHero, then animated either by
 * MoveSingleItemToPivot or by ShowBoxOpenRewardItemAnimation, which chains a spread leg and a goal
 * leg. When the final move ends, Finished stops the tier effect. It then either hands the item to
 * the end callback for the TreasureBox type, or plays the pivot effect and returns the object to
 * GameObjectPool. OnDisable resets the shared state for the next reuse.
 */
using DG.Tweening;
using STExtensions;
using UnityEngine;
using UnityEngine.UI;

public class TreasureBoxItemAnimationInfo
{
    public RewardItemPivotLinker targetPivot;
    public Vector3 targetPosition;
    public Ease easeType;
    public bool isScaleUp;
    public float targetScale;
    public float delayTime;

    /// <summary>
    /// In the pivot form, targetPosition stays at zero and MoveGoalPosition takes the pivot's
    /// position instead.
    /// </summary>
    public TreasureBoxItemAnimationInfo(RewardItemPivotLinker _targetPivot, Ease _easeType, bool _isScaleUp, float _targetScale, float _delayTime)
    {
        targetPivot = _targetPivot;
        easeType = _easeType;
        isScaleUp = _isScaleUp;
        targetScale = _targetScale;
        delayTime = _delayTime;
    }

    /// <summary>
    /// In the position form, targetPivot stays null, so MoveGoalPosition uses targetPosition.
    /// MoveSpreadPosition reads targetPosition as an offset from the current local position.
    /// </summary>
    public TreasureBoxItemAnimationInfo(Vector3 _targetPosition, Ease _easeType, bool _isScaleUp, float _targetScale, float _delayTime)
    {
        targetPosition = _targetPosition;
        easeType = _easeType;
        isScaleUp = _isScaleUp;
        targetScale = _targetScale;
        delayTime = _delayTime;
    }
}

public class TreasureRewardBoxItem : MonoBehaviour
{
    [SerializeField]
    private Transform m_TransformRoot = null;

    [SerializeField]
    private Text m_TextCount = null;

    [SerializeField]
    private RewardItemSlotItem m_SlotItem = null;

    /// <summary>
    /// Indexed by item tier minus one, so tier 1 uses element 0 and every tier in use needs an
    /// entry.
    /// </summary>
    [SerializeField]
    private STEffectGenerator[] m_Effects = null;

    /// <summary>
    /// These are public statics, so changing them affects the durations of every instance.
    /// </summary>
    public static float TIME_MOVING = 1.0f;
    public static float TIME_TREASURE_MOVING = 0.3f;
    public static float TIME_FADE_OUT = 0.4f;

    [HideInInspector]
    public GiantRewardData m_RewardData;

    private CanvasGroup m_CGroup;
    private int m_RewardCount;
    private Vector3 m_DefaultItemMoveEndPosition = Vector3.zero;
    private RewardItemPivotLinker m_Pivot_Linker;
    private Datatable.ItemBase m_MyItemBase;

    private System.Action<TreasureRewardBoxItem> m_EndCB;
    private RewardItemAnimationType m_RewardItemAnimationType;


    private void Awake()
    {
        m_CGroup = gameObject.GetComponent<CanvasGroup>();
    }
    
    /// <summary>
    /// Resets the text, animation type, anchor and scales so a pooled object starts clean when it
    /// is popped again.
    /// </summary>
    private void OnDisable()
    {
        if(m_MyItemBase != null)
        {
            m_Effects[m_MyItemBase.Tier - 1].Stop();
        }

        m_TextCount.text = "";
        m_RewardItemAnimationType = RewardItemAnimationType.None;
        gameObject.GetComponent<RectTransform>().ChangeAnchorType(ChangeAnchorType.Center);
        transform.localScale = Vector3.one;
        m_TransformRoot.localScale = Vector3.one;
    }

    public TreasureRewardBoxItem SetItem(RewardItemAnimationType _type, Vector3 _initPosition, GiantRewardData _reward)
    {
        m_RewardData = _reward;

        // Core and hero rewards are drawn by their own setters. Every other type is treated as an
        // item ID, with reward.value as the count.
        switch(_reward.type)
        {
            case "core":
                return SetCore(_type, _initPosition, _reward.id);
            case "hero":
                return SetHero(_type, _initPosition, _reward.id);
            default:
                return SetItem(_type, _initPosition, _reward.id, _reward.value);
        }
    }

    public TreasureRewardBoxItem SetItem(RewardItemAnimationType _type, Vector3 _initPosition, int _itemID, int _rewardCount)
    {
        // An item ID of 0 leaves the object untouched, including its position and animation type.
        if (_itemID.Equals(0))
        {
            return this;
        }

        m_RewardItemAnimationType = _type;

        SetWorldPosition(_initPosition.x, _initPosition.y);

        m_MyItemBase = Datatable.Inst.dtItemBase[_itemID];
        m_RewardCount = _rewardCount;

        SetCountTextType();
        SlotItemInit();

        return this;
    }

    public TreasureRewardBoxItem SetCore(RewardItemAnimationType _type, Vector3 _initPosition, int _coreID)
    {
        // Cores and heroes the account does not hold are skipped the same way. When set, both show
        // a count of 1.
        if(AccountDataStore.instance.GetCoreData(_coreID) == null)
        {
            return this;
        }

        m_RewardItemAnimationType = _type;

        SetWorldPosition(_initPosition.x, _initPosition.y);

        m_RewardCount = 1;
        SetCountTextType();

        m_SlotItem.SetCore(_coreID);

        return this;
    }

    public TreasureRewardBoxItem SetHero(RewardItemAnimationType _type, Vector3 _initPosition, int _heroID)
    {
        if(AccountDataStore.instance.heroes.ContainsKey(_heroID) == false)
        {
            return this;
        }

        m_RewardItemAnimationType = _type;

        SetWorldPosition(_initPosition.x, _initPosition.y);

        m_RewardCount = 1;
        SetCountTextType();

        m_SlotItem.SetHero(_heroID);

        return this;
    }

    public TreasureRewardBoxItem MoveSingleItemToPivot(RewardItemPivotLinker _pivot, Ease _easeType, bool _isScaleUp, float _delay = 0)
    {
        SoundManager.instance.PlayEffect(SoundEffect.ThrowReward);

        m_Pivot_Linker = _pivot;

        if(m_Pivot_Linker != null)
        {
            // Without a pivot, the end position is whatever the last move left in
            // m_DefaultItemMoveEndPosition, which starts at Vector3.zero.
            m_DefaultItemMoveEndPosition = m_Pivot_Linker.GetPosition();
        }

        // Scale-up items start invisible at scale 0 and grow to 1; other items start at 1 and
        // shrink to 0.25.
        m_TransformRoot.localScale = _isScaleUp ? new Vector3(0, 0, 1) : new Vector3(1, 1, 1);

        transform
            .DOMove(m_DefaultItemMoveEndPosition, TIME_MOVING, false)
            .SetEase(_easeType)
            .OnCompleteAppend(Finished)
            .OnStart(OnStartEffect)
            .SetDelay(_delay);

        // The scale waits 0.1 seconds and lasts 0.1 seconds less than the move, so with no extra
        // delay both finish at TIME_MOVING.
        m_TransformRoot
            .DOScaleXY(_isScaleUp ? 1 : 0.25f, _isScaleUp ? 1 : 0.25f, TIME_MOVING - 0.1f)
            .SetEase(_easeType)
            .SetDelay(0.1f);

        return this;
    }

    public TreasureRewardBoxItem ShowBoxOpenRewardItemAnimation(TreasureBoxItemAnimationInfo moveSpreadAnimationInfo, TreasureBoxItemAnimationInfo moveGoalAnimationInfo)
    {
        // Stops tweens still running from an earlier call so they do not fight the new sequence.
        transform.DOKill();
        m_TransformRoot.DOKill();

        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(MoveSpreadPosition(moveSpreadAnimationInfo));
        mySequence.Append(MoveGoalPosition(moveGoalAnimationInfo));

        return this;
    }

    public TreasureRewardBoxItem SetAnimationEndCB( System.Action<TreasureRewardBoxItem> endCB )
    {
        m_EndCB = endCB;

        return this;
    }

    private Sequence MoveSpreadPosition(TreasureBoxItemAnimationInfo animationInfo)
    {
        m_TransformRoot.localScale = animationInfo.isScaleUp ? new Vector3(0, 0, 1) : new Vector3(1, 1, 1);

        Vector3 currentPosition = transform.localPosition;
        // Builds a three-point arc: the start, a point halfway across in x raised 190 to 200
        // units, and the start plus the target offset. For example, from (0,0) with target
        // (100,-50) the points are (0,0), (50, about 195) and (100,-50).
        Vector3[] movePath = new[]
        { 
            new Vector3(currentPosition.x, currentPosition.y, 0),
            new Vector3(currentPosition.x + (animationInfo.targetPosition.x * 0.5f), currentPosition.y + Random.Range(190f, 200f), 0),
            new Vector3(currentPosition.x + animationInfo.targetPosition.x, currentPosition.y + animationInfo.targetPosition.y, 0)
        };

        Sequence spreadEffectSequence = DOTween.Sequence();
        spreadEffectSequence.Append(transform
                .DOLocalPath(movePath, TIME_TREASURE_MOVING, PathType.Linear)
                .SetEase(animationInfo.easeType)
                .SetDelay(animationInfo.delayTime)
                .OnStart(OnStartEffect)
            );
        // The scale tween runs alongside the path but takes 0.2 seconds instead of the path's 0.3.
        spreadEffectSequence.Join(m_TransformRoot
                .DOScaleXY(animationInfo.isScaleUp ? animationInfo.targetScale : 0.25f, animationInfo.isScaleUp ? animationInfo.targetScale : 0.25f, 0.2f)
                .SetEase(animationInfo.easeType)
            );

        return spreadEffectSequence;
    }

    private Sequence MoveGoalPosition(TreasureBoxItemAnimationInfo animationInfo)
    {
        m_Pivot_Linker = animationInfo.targetPivot;

        // When both are given, the pivot is used over targetPosition.
        if (m_Pivot_Linker != null)
        {
            m_DefaultItemMoveEndPosition = m_Pivot_Linker.GetPosition();
        }
        else
        {
            m_DefaultItemMoveEndPosition = animationInfo.targetPosition;
        }

        Sequence effectSequence = DOTween.Sequence();

        // TreasureBox moves in local space over TIME_TREASURE_MOVING. Gotcha moves in world space
        // over TIME_MOVING, with an extra 0.1 seconds of delay, and scales at the same time. Any
        // other type produces an empty sequence, so Finished is not called from this leg.
        if (m_RewardItemAnimationType == RewardItemAnimationType.TreasureBox)
        {
            effectSequence.Append(transform.DOLocalMove(m_DefaultItemMoveEndPosition, TIME_TREASURE_MOVING, false)
                    .SetEase(animationInfo.easeType)
                    .OnCompleteAppend(Finished)
                    .SetDelay(animationInfo.delayTime)
                );
        }
        else if(m_RewardItemAnimationType == RewardItemAnimationType.Gotcha)
        {
            effectSequence.Append(transform.DOMove(m_DefaultItemMoveEndPosition, TIME_MOVING, false)
                    .SetEase(animationInfo.easeType)
                    .OnCompleteAppend(Finished)
                    .SetDelay(animationInfo.delayTime + 0.1f)
                );

            effectSequence.Join(m_TransformRoot
                    .DOScaleXY(animationInfo.isScaleUp ? animationInfo.targetScale : 0.25f, animationInfo.isScaleUp ? animationInfo.targetScale : 0.25f, TIME_MOVING - 0.1f)
                    .SetEase(animationInfo.easeType)
                );
        }

        return effectSequence;
    }

    public TreasureRewardBoxItem SetAlpha(float _alpha)
    {
        m_CGroup.alpha = _alpha;

        return this;
    }

    public Vector3 GetRootLocalScale()
    {
        return m_TransformRoot.localScale;
    }

    private void SetWorldPosition(float _x, float _y)
    {
        transform.position = new Vector3(_x, _y, transform.position.z);
    }

    private void OnStartEffect()
    {
        // The tier effect plays only when m_MyItemBase is set, and only the item setter assigns
        // it.
        if(m_MyItemBase != null)
        {
            m_Effects[m_MyItemBase.Tier - 1].Play();
        }

        SoundManager.instance.PlayEffect(SoundEffect.ThrowReward);
    }

    private void SetCountTextType()
    {
        m_TextCount.transform.localPosition = new Vector3(-195, -40, 0);
        m_TextCount.fontSize = 35;
        m_TextCount.alignment = TextAnchor.MiddleRight;
    }

    /// <summary>
    /// Single animations use the EP card form of the slot; every other type uses the plain item
    /// form.
    /// </summary>
    private void SlotItemInit()
    {
        switch(m_RewardItemAnimationType)
        {
            case RewardItemAnimationType.Single:
                m_SlotItem.SetItemForEPCard(m_MyItemBase.ID, m_RewardCount);
                break;
            default:
                m_SlotItem.SetItem(m_MyItemBase.ID, m_RewardCount);
                break;
        }
    }

    private void Finished()
    {
        if(m_MyItemBase != null)
        {
            m_Effects[m_MyItemBase.Tier - 1].Stop();
        }

        // For TreasureBox, the end callback owns the object and nothing is pooled here. For other
        // types, the pivot effect plays if the pivot is active, and then this object is pushed
        // back to the pool.
        if (m_RewardItemAnimationType == RewardItemAnimationType.TreasureBox)
        {
            if(m_EndCB != null)
            {
                m_EndCB( this );
            }
        }
        else
        {
            // 연출 종료시 이펙트 재생 후 일정 시간동안 이펙트 노출 후 제거
            if (m_Pivot_Linker != null && m_Pivot_Linker.isActiveAndEnabled == true)
            {
                m_Pivot_Linker.OnEffect();
            }

            GameObjectPool.Push(gameObject);
        }
    }
}
