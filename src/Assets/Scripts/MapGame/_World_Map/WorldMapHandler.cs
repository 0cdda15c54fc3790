/*
 * Drives the world-map screen: it places clickable region and arena entry items on a scrollable
 * content rect, zooms and pans that content to focus on an entry or back out, swaps ocean, overlay
 * and blur sprites, and plays a queued area-unlock sequence. Init must run before entering,
 * exiting or unlocking, because it computes the clamp offsets and fills m_EnterAreaItems, which
 * FocusIn, FocusOut and ShowAreaOpenAnimation index by area id. m_IDSearch and m_IsEnterArena
 * together mark whether an area is entered; EnterArea sets m_IDSearch and ExitArea clears both.
 * Item clicks are forwarded through the two public action fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using STDOTweenExtensions;


public class WorldMapHandler : MonoSingle<WorldMapHandler>
{
	/// <summary>
	/// Init also uses this scale to size the zoomed-in clamp range, so changing it moves both the
	/// zoom and its pan limits.
	/// </summary>
	private const float FocusInScale = 1.5f;
	private const float FocusOutScale = 1f;
	private const float FocusInAnimationTime = 0.5f;
	private const float FocusInAreaItemLeftMargin = 450f;
	private const float FocusInAreaItemCenterMargin = 750f;
	/// <summary>
	/// Equals the two focus-in margins summed (1200), added to the item's negated x when zoomed out
	/// or panning to an unlocked area.
	/// </summary>
	private const float FocusOutAreaItemCenterMargin = 750f + 450f;
	private const float UnlockAreaMoveAnimationTime = 1f;

	[SerializeField] STImage m_OceanImage = null;
	[SerializeField] STImage m_OverImage = null;
	[SerializeField] Color[] m_OverColors = null;
	[SerializeField] List<Image> m_WorldMapImageList = new List<Image>();
	[SerializeField] STImage m_ScrollMapImage = null;
	[SerializeField] RectTransform m_ContentRectTransform = null;
	[SerializeField] STImage m_StaticMapImage = null;
	[SerializeField] SpriteSet m_WorldMapSpriteSet = null;
	[SerializeField] Transform m_EnterAreaParentTransform = null;
	[SerializeField] GameObject m_EnterAreaItemPrefab = null;
	[SerializeField] GameObject m_EnterArenaItemPrefab = null;
	[SerializeField] List<EnterAreaData> m_EnterAreaDataList = new List<EnterAreaData>();

	public Action<AreaEnterItemType, int, int> clickEnterAreaItemAction;
	public Action<int> clickEnterAreaItemInfoAction;

	public static WorldMapHandler inst => mThis;

	public enum BlurType
	{
		None,
		Low,
		High
	}

	/// <summary>
	/// Scrolling is tied to whether the scroll image receives raycasts, so turning it off blocks
	/// drag input on the map without a separate flag.
	/// </summary>
	private bool m_IsAbleScroll {get{return m_ScrollMapImage.raycastTarget;} set{m_ScrollMapImage.raycastTarget = value;} }
	private bool m_IsStatic = false;

	/// <summary>
	/// -1 means no search area is entered; isEnterArea treats any value of 0 or more as entered.
	/// </summary>
	private int m_IDSearch = -1;
	private bool m_IsEnterArena = false;
	private int m_Difficulty;
	private Dictionary<int, ExplorationEnterItem> m_EnterAreaItems = new Dictionary<int, ExplorationEnterItem>();
	private Action m_UnlockAreaCompleteAction = null;
	/// <summary>
	/// Clamp range for the content's anchored position, packed as x = min X, y = min Y, z = max X,
	/// w = max Y.
	/// </summary>
	private Vector4 m_ContentOffset;
	private Vector4 m_FocusedInContentOffset;

	public bool isEnterArea {get{ if ( m_IsEnterArena ) return true; return m_IDSearch >= 0;}}

	static readonly Vector2 DefaultPos = new Vector2(float.MaxValue, float.MaxValue);
	static Vector2 s_ContentSavePos = DefaultPos;

	protected override void Awake()
	{
		base.Awake();
	}

	public void Init()
	{
		// Example: viewport 1280x720, content 2000x800. Zoomed out, X ranges from -720 to 0 and Y
		// is pinned to 0. The zoomed content is 3000x1200, so zoomed in, X ranges from -1720 to 0
		// and Y from -240 to 240.
		var viewportSize = (transform as RectTransform).rect.size;
		var contentSize = m_ContentRectTransform.rect.size;
		var scaledContentSize = contentSize * FocusInScale;
		m_ContentOffset = new Vector4(viewportSize.x - contentSize.x, 0f, 0f, 0f);
		m_FocusedInContentOffset = new Vector4(viewportSize.x - scaledContentSize.x, (scaledContentSize.y - viewportSize.y) * -0.5f,
			0f, (scaledContentSize.y - viewportSize.y) * 0.5f);
		MakeEnterAreaItems();
		SetEnterAreaItemActive(false);
	}

	void OnDestroy()
	{
	}

	public void UpdateOcean(int difficulty)
	{
		// The ocean sprite is chosen by adding difficulty to a fixed SpriteType base, so
		// difficulties must map to consecutive enum entries. Difficulty must also be a valid index
		// into m_OverColors.
		m_OceanImage.sprite = m_WorldMapSpriteSet.GetSprite((SpriteType)(91300 + difficulty));
		m_OverImage.color = m_OverColors[difficulty];
	}

	public void UpdateAreaData(int difficulty)
	{
		UpdateOcean(difficulty);

		var itr = m_EnterAreaItems.GetEnumerator();
		while( itr.MoveNext() )
		{
			itr.Current.Value.UpdateAreaData(difficulty);
		}
	}

	public void EnterArea(int idSearch, bool isAnimation, bool isCenterPosition, Action endAction = null)
	{
		// Ignored while an area is already entered; ExitArea has to run first.
		if ( isEnterArea )
			return;

		MapGame.Dungeon dungeon = Datatable.Inst.GetIDDungeon(idSearch);
		int idAreaRegion = Datatable.Inst.GetIDRegionBySearchArea(idSearch);
		
		// Dungeon-linked areas only record the id and call endAction without moving the map. If
		// neither branch matches, no state changes and endAction is never called.
		if ( Datatable.Inst.dtSearch_Area[idSearch].DungeonID > 0 )		// 던전 이동 
		{
			m_IDSearch = idSearch;
			if( endAction != null)
				endAction();
		}
		else if ( m_EnterAreaItems.ContainsKey(idAreaRegion) )			// 월드 맵 이동
		{
			m_IDSearch = idSearch;
			m_IsAbleScroll = false;
			FocusIn(m_EnterAreaItems[idAreaRegion], isAnimation, isCenterPosition, endAction);
		}
	}

	public void ExitArea(bool isAnimation, Action endAction = null)
	{
		if ( !isEnterArea )
			return;

		// FocusOut reads m_IDSearch and m_IsEnterArena when it is called, so they are reset only
		// after it starts. Scrolling comes back only once the focus-out completes.
		FocusOut(isAnimation, delegate{
			m_IsAbleScroll = true;
			if( endAction != null)
				endAction();
		});

		m_IDSearch = -1;
		m_IsEnterArena = false;
	}

	public void SetAbleScroll(bool isAbleScroll)
	{
		m_IsAbleScroll = isAbleScroll;
	}

	public void SetStatic(bool isStatic)
	{
		m_IsStatic = isStatic;
		// In static mode SetBlur returns early, because the tiled scroll images are hidden.
		m_ScrollMapImage.gameObject.SetActive(!isStatic);
		m_StaticMapImage.gameObject.SetActive(isStatic);
	}

	public void SetStaticImage(SpriteType spriteType)
	{
		m_StaticMapImage.sprite = m_WorldMapSpriteSet.GetSprite(spriteType);
	}

	public void SetBlur(BlurType type)
	{
		if ( m_IsStatic )
			return;

		var spriteType = SpriteType.Exploration_World_Map_1;
		switch( type )
		{
		case BlurType.Low:
			spriteType = SpriteType.Exploration_Blur_World_Map_1;
			break;
		case BlurType.High:
			spriteType = SpriteType.Hero_Blur_World_Map_1;
			break;
		}

		// Tile i gets the sprite at base + i, so each blur level needs consecutive sprite entries,
		// one per image in the list.
		for (int i = 0; i < m_WorldMapImageList.Count; i++)
		{
			m_WorldMapImageList[i].sprite = m_WorldMapSpriteSet.GetSprite(spriteType + i);
		}
	}

	public void SetEnterAreaItemActive(bool isActive)
	{
		m_EnterAreaParentTransform.gameObject.SetActive(isActive);
	}

	public void CheckUnLockArea(int difficulty, Action completeAction)
	{
		m_Difficulty = difficulty;
		m_UnlockAreaCompleteAction = completeAction;
		// StopCoroutine with a string stops only coroutines started with the same string, so a
		// pending unlock sequence is cancelled and restarted with the new difficulty and callback.
		StopCoroutine("CheckUnlockAreaEnumerator");
		StartCoroutine("CheckUnlockAreaEnumerator");
	}

	private void FocusIn(ExplorationEnterItem data, bool isAnimation, bool isCenterPosition, Action completeFocusInAnimation)
	{
		var position = data.rectTransform.anchoredPosition;

		// Example with the item at x=800: centered gives -800*1.5+750 = -450, left margin gives
		// -1200+450 = -750. Both stay inside [-1720, 0].
		var x = -position.x * FocusInScale;
		x += isCenterPosition ? FocusInAreaItemCenterMargin : FocusInAreaItemLeftMargin;
		x = Mathf.Clamp(x, m_FocusedInContentOffset.x, m_FocusedInContentOffset.z);

		var y =  -position.y * FocusInScale;
		y = Mathf.Clamp(y, m_FocusedInContentOffset.y, m_FocusedInContentOffset.w);

		// Completes any running tweens on the content first, so the old and new position and scale
		// tweens do not overlap.
		m_ContentRectTransform.DOKill(true);
		if ( isAnimation )
		{
			m_ContentRectTransform.DOAnchorPos(new Vector2(x, y), FocusInAnimationTime, false).SetEase(Ease.OutQuad);
			// Only the scale tween carries the completion callback; it has the same duration as
			// the move tween.
			m_ContentRectTransform.DOScaleXY(FocusInScale, FocusInScale, FocusInAnimationTime).SetEase(Ease.OutQuad)
				.OnCheckComplete(completeFocusInAnimation);
		}
		else
		{
			m_ContentRectTransform.anchoredPosition = new Vector2(x, y);
			m_ContentRectTransform.localScale = new Vector3(FocusInScale, FocusInScale, 1.0f);
			if (completeFocusInAnimation != null)
				completeFocusInAnimation();
		}
	}

	private void FocusOut(bool isAnimation, Action completeFocusOutAnimation)
	{
		// For the arena, the item is looked up under key -1. The lookup only succeeds if the arena
		// entry's idArea is -1, which is also the key the unlock sequence uses.
		int areaID = m_IsEnterArena ? -1 : Datatable.Inst.GetIDRegionBySearchArea(m_IDSearch);
		if ( Datatable.Inst.dtSearch_Area[m_IDSearch].DungeonID > 0 )
		{
			if (completeFocusOutAnimation != null)
				completeFocusOutAnimation();
			return;
		}

		// Example: item at x=800 gives -800+1200 = 400, which is clamped to the zoomed-out maximum
		// of 0.
		var x = -m_EnterAreaItems[areaID].rectTransform.anchoredPosition.x + FocusOutAreaItemCenterMargin;
		x = Mathf.Clamp(x, m_ContentOffset.x, m_ContentOffset.z);

		var y = 0f;
		y = Mathf.Clamp(x, m_ContentOffset.y, m_ContentOffset.w);

		m_ContentRectTransform.DOKill(true);
		if ( isAnimation )
		{
			m_ContentRectTransform.DOAnchorPos(new Vector2(x, y), FocusInAnimationTime, false)
				.SetEase(Ease.OutQuad);
			m_ContentRectTransform.DOScaleXY(FocusOutScale, FocusOutScale, FocusInAnimationTime)
				.SetEase(Ease.OutQuad)
				.OnCheckComplete(completeFocusOutAnimation);
		}
		else
		{
			m_ContentRectTransform.anchoredPosition = new Vector2(x, y);
			m_ContentRectTransform.localScale = Vector3.one;
			if ( completeFocusOutAnimation  != null)
				completeFocusOutAnimation();
		}
	}

	private void MakeEnterAreaItems()
	{
		for( int i = 0; i < m_EnterAreaDataList.Count; ++i )
		{
			MakeEnterAreaItem(m_EnterAreaDataList[i]);
		}
	}

	private void MakeEnterAreaItem(EnterAreaData data)
	{
		if ( data.type == AreaEnterItemType.Arena )
		{
			// Items come from GameObjectPool and are keyed by idArea. A duplicate idArea replaces
			// the earlier dictionary entry, although the earlier object stays under the parent.
			// Only arena items get an info-click handler.
			ExplorationEnterArenaItem item = GameObjectPool.Pop(m_EnterArenaItemPrefab, false, m_EnterAreaParentTransform, false).GetComponent<ExplorationEnterArenaItem>();
			item.SetID(AreaEnterItemType.Arena, data.idArea);
			item.SetClickDelegate(ClickEnterAreaItem, ClickEnterAreaItemInfo);
			item.rectTransform.anchoredPosition = data.position;
			item.SetTouchImagePosition(data.touchImageLocalPosition);
			m_EnterAreaItems[data.idArea] = item;
		}
		else if ( data.type == AreaEnterItemType.Region )
		{
			ExplorationEnterAreaItem item = GameObjectPool.Pop(m_EnterAreaItemPrefab, false, m_EnterAreaParentTransform, false).GetComponent<ExplorationEnterAreaItem>();
			item.SetID(AreaEnterItemType.Region, data.idArea);
			item.SetClickDelegate(ClickEnterAreaItem, null);
			item.rectTransform.anchoredPosition = data.position;
			item.SetTouchImagePosition(data.touchImageLocalPosition);
			item.SetRegionImage(data.m_RegionImage);
			m_EnterAreaItems[data.idArea] = item;
		}
	}

	public void ClickEnterAreaItem(AreaEnterItemType type, int idDungeon, int idSearch)
	{
		if ( clickEnterAreaItemAction != null )
			clickEnterAreaItemAction(type, idDungeon, idSearch);
	}

	public void ClickEnterAreaItemInfo(int idSearch)
	{
		if( clickEnterAreaItemInfoAction != null )
			clickEnterAreaItemInfoAction(idSearch);
	}

	private IEnumerator CheckUnlockAreaEnumerator()
	{
		PanelManager.inst.SetPlayAnimationObject(gameObject);

		// Waits a frame, then polls each frame until no DOTween animation runs on the content, so
		// the unlock pan never starts in the middle of a focus tween.
		yield return new WaitForEndOfFrame();

		while (true)
		{
			if (CheckIsRunAnimation())
				yield return null;
			else
				break;
		}

		// Only region entries can unlock here, and sorting opens them in ascending id order. An
		// unlockable arena is then put first under key -1.
		var unlockAreas = new List<int>();
		for (int i = 0; i < m_EnterAreaDataList.Count; i++)
		{
			if (m_EnterAreaDataList[i].type != AreaEnterItemType.Region)
			{
				continue;
			}

			if (AccountDataStore.instance.IsPossibleUnlockRegion(Datatable.Inst.GetIDSearchRegion(m_EnterAreaDataList[i].idArea, m_Difficulty)))
			{
				unlockAreas.Add(m_EnterAreaDataList[i].idArea);
			}
		}
		unlockAreas.Sort();

		if (!AccountDataStore.instance.clientData.isOpenArena && AccountDataStore.instance.IsPossibleUnlockArena())
		{
			unlockAreas.Insert(0, -1);
		}

		// The input block and the play-animation mark stay in place until FinishAreaOpenAnimation
		// runs: on an empty list, after the last unlock, or on the first failure.
		InputBlocker.inst.SetBlock(gameObject);
		ShowAreaOpenAnimation(unlockAreas);
	}

	bool CheckIsRunAnimation()
	{
		return m_ContentRectTransform.IsDOAnimation();
	}

	void ShowAreaOpenAnimation(List<int> idAreas)
	{
		if (idAreas.Count < 1)
		{
			FinishAreaOpenAnimation();
			return;
		}

		// Processes the head of the list and recurses after removing it, so the areas unlock one
		// at a time. On failure, the rest of the list is dropped.
		var x = -m_EnterAreaItems[idAreas[0]].rectTransform.anchoredPosition.x + FocusOutAreaItemCenterMargin;
		x = Mathf.Clamp(x, m_ContentOffset.x, m_ContentOffset.z);

		m_ContentRectTransform.DOAnchorPosX(x, UnlockAreaMoveAnimationTime, false).OnStepComplete(() =>
		{
			m_EnterAreaItems[idAreas[0]].UnlockAnimation(() =>
			{
				idAreas.RemoveAt(0);
				ShowAreaOpenAnimation(idAreas);
			}, error =>
			{
				FinishAreaOpenAnimation();
				GiantHandler.DefaultRequestFailure(error);
			});
		});
	}

	private void FinishAreaOpenAnimation()
	{
		InputBlocker.inst.ResetBlock(gameObject);
		PanelManager.inst.ResetPlayAnimationObject(gameObject);

		if (m_UnlockAreaCompleteAction != null)
			m_UnlockAreaCompleteAction();
	}
}
