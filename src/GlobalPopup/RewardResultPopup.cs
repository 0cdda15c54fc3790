/*
 * Presents the rewards held by the account data store after a grant such as a box purchase or a
 * summon, one step at a time. ShowPopup loads and orders the reward list, and PlayNextAnimation
 * picks a light or heavy box animation from the next entry. The animator's "Show_Reward" event
 * makes ShowReward reveal one of three things: a run of item slots, item tier groups, or a single
 * hero, giant or race-box entry in a separate popup. Every path ends in the final popup, whose
 * hide action OnHideFinalPopup clears the step and loops back to PlayNextAnimation until the list
 * is used up. m_CurrentRewardIndex marks the last entry shown and is shared by every step.
 */
using DG.Tweening;
using Giant;
using STExtensions;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardResultPopup : PopupUI
{
	/// <summary>
	/// Enum order is the display order SortRewardData uses: lower values come first, so characters
	/// end up last in merged lists.
	/// </summary>
	private enum SortPriority
	{
		SystemResource,		//	재화
		Item,				//	일반 아이템
		Core,				//  시노어
		GroupBoxEthereum,	//	레이스상자 골드
		Character,			//	용사, 거인
	}

	/// <summary>
	/// Used as an index into m_AnimatorControllers, m_GotchaBoxObjs and m_GotchaBoxRawImages, so
	/// those arrays need a light entry at 0 and a heavy entry at 1.
	/// </summary>
	private enum Weight
	{
		Light,
		Heavy,
    }

	/// <summary>
	/// Records which kind of reveal is on screen; OnAnimationEvent and OnHideFinalPopup branch on
	/// it.
	/// </summary>
	private enum ShowType
	{
		None,
		Item,
		ItemGroup,
		GroupBox,
        Character,
	}

	[SerializeField] private STAnimationItem m_AnimationItem;
	[SerializeField] private RuntimeAnimatorController[] m_AnimatorControllers;
	[SerializeField] private GameObject[] m_GotchaBoxObjs;
	[SerializeField] private STRawImage[] m_GotchaBoxRawImages;
	[SerializeField] private SpriteSet m_PurchaseBoxSpriteSet;
	[SerializeField] private GameObject m_RewardItemSlotItemPrefab;
	[SerializeField] private RectTransform m_ItemSlotParent;
	[SerializeField] private GridLayoutGroup m_ItemSlotGridLayoutGroup;
	[SerializeField] private GameObject m_SummonShopHeroPieceObj;
	[SerializeField] private GameObject m_ItemGroupParent;
	[SerializeField] private RewardItemGroupItem[] m_ItemGroups;
	[SerializeField] private RewardCharacterPopup m_RewardCharacterPopupPrefab;
	[SerializeField] private RewardRaceBoxPopup m_RewardRaceBoxPopupPrefab;
	[SerializeField] private RewardResultFinalPopup m_RewardResultFinalPopupPrefab;

	private RewardResultPopupType m_Type;
	private int m_id = 0;
	/// <summary>
	/// Holds a Weight value as an int; CheckNextAnimation sets it from the next reward entry before
	/// any box or animator is picked.
	/// </summary>
	private int m_CurWeight = 0;

	private int m_EffectCoreEvo = 0;	//	이펙트 표시 핵심 진화
	private int m_EffectCoreRank = 0;	//	이펙트 표시 핵심 랭크
	private int m_EffectItemTier = 0;   //	이펙트 표시 아이템 티어
	/// <summary>
	/// -1 means no bonus effect; ShowPopup resets it and only goods data can set it.
	/// </summary>
	private int m_EffectIndex;			//	이펙트 표시 시작 인덱스
	private int m_ResultColCount;		//	열 개수

	/// <summary>
	/// Filled in place by the account data store; after sorting, its order is the order rewards are
	/// revealed.
	/// </summary>
	private List<GiantRewardData> m_RewardList = new List<GiantRewardData>();
	private List<RewardItemSlotItem> m_Items = new List<RewardItemSlotItem>();
	/// <summary>
	/// Distinct tiers of "item" entries in ascending order, filled only when IsShowItemGroup is
	/// true.
	/// </summary>
	private List<int> m_ItemTiers = new List<int>();

	private int m_idCharData = 0;
	/// <summary>
	/// Index of the last reward already shown, -1 before the first, so the entry to reveal next is
	/// always this value plus one.
	/// </summary>
	private int m_CurrentRewardIndex = -1;
	private ShowType m_ShowType = ShowType.None;
	private PopupUI m_ExtraPopup = null;
	private bool m_IsShowFinalPopup = false;
	private Func<bool> m_CheckOneMoreFunc = null;
	private Action m_OnClickOneMoreAction = null;

	/// <summary>
	/// Set by a background tap to cut the item reveal short, and also set when the reveal ends,
	/// which OnHideFinalPopup reads as finished.
	/// </summary>
	private bool m_SkipItemAnimation = false;

	private bool isGroupBox { get { return m_Type == RewardResultPopupType.GroupBox; } }

#region LIFE_CYCLE
	protected override void Awake()
	{
		base.Awake();

		m_AnimationItem.gameObject.SetActive(false);
		m_AnimationItem.SetOnAnimationEventAction(OnAnimationEvent);
	}

	public override void Show(params object[] values)
	{
		base.Show(values);

		// With fewer than two values nothing is set up. The callbacks are reset on each show so
		// ones from an earlier show are not reused.
		if (values != null && 2 <= values.Length)
		{
			ShowPopup((RewardResultPopupType)values[0], (int)values[1]);

			m_CheckOneMoreFunc = null;
			if (3 <= values.Length)
			{
				m_CheckOneMoreFunc = (Func<bool>)values[2];
			}

			m_OnClickOneMoreAction = null;
			if (4 <= values.Length)
			{
				m_OnClickOneMoreAction = (Action)values[3];
			}
		}
	}

	public override void Hide(params object[] values)
	{
		base.Hide(values);

		HidePopup();
	}
#endregion

#region
	private void ShowPopup(RewardResultPopupType type, int id)
	{
		m_Type = type;
		m_id = id;

		m_idCharData = 0;
		m_ShowType = ShowType.None;
		m_CurrentRewardIndex = -1;

		m_EffectCoreEvo = 0;
		m_EffectCoreRank = 0;
		m_EffectItemTier = 0;
		m_EffectIndex = -1;
		// Seven columns is the default, and goods data below 1 also falls back to it.
		m_ResultColCount = 7;
		m_ItemTiers.Clear();

		// No-merge goods keep each reward entry separate and only move characters to the end;
		// otherwise the integrated list gets the full priority sort.
		if (IsResultNoMerge())
		{
			AccountDataStore.instance.GetRewardDataList(ref m_RewardList);

            SortByResultNoMerge();
        }
		else
		{
			AccountDataStore.instance.GetIntegratedRewardDataList(ref m_RewardList);

			m_RewardList.Sort(SortRewardData);
		}

		if (IsShowItemGroup())
        {
			for (int i = 0; i < m_RewardList.Count; i++)
            {
				if (m_RewardList[i].type != "item")
					continue;

				int itemTier = Datatable.Inst.GetItemTier(m_RewardList[i].id);

				if (!m_ItemTiers.Contains(itemTier))
					m_ItemTiers.Add(itemTier);
            }

			m_ItemTiers.Sort();
		}

		m_AnimationItem.gameObject.SetActive(false);
		m_SummonShopHeroPieceObj.SetActive(false);

		// Runs before the switch because CheckNextAnimation inside it sets m_CurWeight, which
		// SetActiveGotchaBox and SetGotchaBoxSprite use to choose the box.
		PlayNextAnimation();

		switch (type)
        {
			case RewardResultPopupType.GotchaBox:
            {
				SetActiveGotchaBox(true);

				if (Datatable.Inst.dtGoods.ContainsKey(m_id))
				{
					Datatable.Goods goods = Datatable.Inst.dtGoods[m_id];
					m_EffectCoreEvo = goods.EffectCoreEvo;
					m_EffectCoreRank = goods.EffectCoreRank;
					m_EffectItemTier = goods.EffectItemTier;
					m_EffectIndex = goods.EffectIndex;
					m_ResultColCount = goods.ResultColCount < 1 ? 7 : goods.ResultColCount;

					SetGotchaBoxSprite(goods.ImageRes);
				}
			}
			break;

			case RewardResultPopupType.Post:		
			case RewardResultPopupType.Arena:		
			case RewardResultPopupType.SelectSummon:
			case RewardResultPopupType.GuildShop:
			case RewardResultPopupType.WorldBossBase:
			case RewardResultPopupType.SummonHero:
			case RewardResultPopupType.SummonShop:
			{
				SetActiveGotchaBox(false);
			}
			break;

			case RewardResultPopupType.GroupBox:
			{
				SetActiveGotchaBox(true);

				// Group box ids start at 1: id 1 maps to HERO_GROUPBOX_BG_A, id 2 to the sprite
				// type after it, and so on.
				Sprite sprite = m_PurchaseBoxSpriteSet.GetSprite(SpriteType.HERO_GROUPBOX_BG_A + (m_id - 1));
				SetGotchaBoxSprite(sprite);
			}
			break;
        }

		Global.Inst.PushTask(CompleteShowAnimation);
	}

	private void HidePopup()
	{
		Clear();

		CompleteHideAnimation();
	}

	/// <summary>
	/// Only GotchaBox and SummonShop goods found in the goods table can opt out of merging, by
	/// having ResultNoMerge equal to 1.
	/// </summary>
	private bool IsResultNoMerge()
	{
		switch (m_Type)
        {
			case RewardResultPopupType.GotchaBox:
			case RewardResultPopupType.SummonShop:	//	비보 추가본
            {
				if (Datatable.Inst.dtGoods.ContainsKey(m_id))
					return (Datatable.Inst.dtGoods[m_id].ResultNoMerge == 1);
			}
			break;
        }

		return false;
	}

	private void SetActiveGotchaBox(bool isActive)
	{
		if (isActive)
		{
			for (int i = 0; i < m_GotchaBoxObjs.Length; i++)
			{
				m_GotchaBoxObjs[i].SetActive(i == m_CurWeight);
			}
		}
		else
		{
			for (int i = 0; i < m_GotchaBoxObjs.Length; i++)
			{
				m_GotchaBoxObjs[i].SetActive(false);
			}
		}
	}

	private void SetGotchaBoxSprite(string imageRes)
	{
		m_GotchaBoxRawImages[m_CurWeight].uvRect = new Rect(Vector2.zero, Vector2.one);
		m_GotchaBoxRawImages[m_CurWeight].AsyncLoadTexture(imageRes);
	}

	private void SetGotchaBoxSprite(Sprite sprite)
	{
		Util.SetSprite(m_GotchaBoxRawImages[m_CurWeight], sprite);	//	기본 Default로 설정되어 있어서 수정
	}
#endregion

#region ANIMATION
	/// <summary>
	/// The input block set here is released in ShowFinalPopup. A heavy step waits for the
	/// character's asset bundle to load before the animation starts.
	/// </summary>
	private void PlayNextAnimation()
	{
		InputBlocker.inst.SetBlock(gameObject);
		CheckNextAnimation();
		m_SummonShopHeroPieceObj.SetActive(false);

		if (m_CurWeight == (int)Weight.Heavy)
		{
			PrepareCharacter(PlayAnimation);
		}
		else
		{
			PlayAnimation();
		}
	}

	private void PlayAnimation()
	{
		if (m_CurWeight == (int)Weight.Heavy)
		{
			SoundManager.instance.PlayEffect(SoundEffect.HeroSummon);
		}

		m_AnimationItem.animator.runtimeAnimatorController = m_AnimatorControllers[m_CurWeight];
		m_AnimationItem.gameObject.SetActive(true);
		m_AnimationItem.Play();
	}

	private void PrepareCharacter(System.Action cb)
	{
		// cb runs inside the load callback, so the animation plays only after the bundle load
		// reports back.
		AssetBundleManager.Inst.AsyncLoadAssetBundle(Datatable.Inst.dtCharData[m_idCharData].PrefabName, (obj) =>
		{
			cb?.Invoke();
		});
	}

	private void UnloadCharacter()
	{
		if (m_idCharData == 0)
			return;

		AssetBundleManager.Inst.UnloadCharacter(m_idCharData);
		m_idCharData = 0;
	}

	/// <summary>
	/// Resets to a light step, then switches to heavy with the character's data id when the next
	/// entry is a hero or giant; past the end of the list it stays light and returns null.
	/// </summary>
	private GiantRewardData CheckNextAnimation()
	{
		m_idCharData = 0;
		m_CurWeight = (int)Weight.Light;

		int nextIndex = m_CurrentRewardIndex + 1;

		if (m_RewardList.Count > nextIndex)
		{
			switch (m_RewardList[nextIndex].type)
			{
				case "hero":
					m_idCharData = Datatable.Inst.GetCharData(CHARACTER_TYPE.HERO, m_RewardList[nextIndex].id).ID;
					m_CurWeight = (int)Weight.Heavy;
					break;
				case "giant":
					m_idCharData = Datatable.Inst.GetCharData(CHARACTER_TYPE.GIANT, m_RewardList[nextIndex].id).ID;
					m_CurWeight = (int)Weight.Heavy;
					break;
			}

			return m_RewardList[nextIndex];
		}

		return null;
    }

	private void OnAnimationEvent(string eventName)
	{
		switch (eventName)
		{
			case "Show_Reward":
			{
				ShowReward();
			}
			break;

			case "Show_ItemFinal":
			{
				// Character and race-box steps reach the final popup through the extra popup's
				// callback instead, so this event only handles item reveals.
				if (m_ShowType == ShowType.Item || m_ShowType == ShowType.ItemGroup)
					ShowFinalPopup();
			}
			break;
		}
	}

	private void ShowReward()
	{
		int nextIndex = m_CurrentRewardIndex + 1;

		// Advances the index before dispatch so ShowExtraPopup reads the entry being revealed.
		// Ethereum counts as a race box only in GroupBox popups; otherwise it falls through to the
		// item paths.
		if (m_RewardList.Count > nextIndex)
		{
			m_CurrentRewardIndex = nextIndex;

            switch (m_RewardList[nextIndex].type)
            {
				case "ethereum":
				{
					if (isGroupBox)
					{
						ShowRaceBox();
						return;
					}
				}
				break;
				case "hero":
				case "giant":
				{
					ShowCharacter();
					return;
				}
			}

			if (IsShowItemGroup())
            {
				ShowItemGroup();
				return;
			}

			ShowItem();
		}
	}

	//	TYPE별 보상 함수 호출
	private void ShowCharacter()
	{
		m_ShowType = ShowType.Character;
		ShowExtraPopup(m_RewardCharacterPopupPrefab);
	}

	private void ShowRaceBox()
	{
		m_ShowType = ShowType.GroupBox;
		ShowExtraPopup(m_RewardRaceBoxPopupPrefab);
	}

	private void ShowItemGroup()
	{
		m_ShowType = ShowType.ItemGroup;
		m_ItemGroupParent.SetActive(true);

		SetItemGroup();
	}

	private void ShowItem()
	{
		m_ShowType = ShowType.Item;
		SetItem();

		StopCoroutine("ShowItemAnimation");
		StartCoroutine("ShowItemAnimation");
	}
#endregion

#region SET COMPONENT
	private void SetItemGroup()
	{
		int itemCount = m_ItemTiers.Count;
		int groupCount = m_ItemGroups.Length;

		if (itemCount <= groupCount)
		{
			for (int i = 0; i < itemCount; i++)
			{
				// Each used group gets one tier as both of its tier arguments, only the first
				// group is flagged, and unused groups get empty data.
				m_ItemGroups[i].SetData(m_ItemTiers[i], m_ItemTiers[i], i == 0, m_RewardList);
			}

			for (int i = itemCount; i < groupCount; i++)
			{
				m_ItemGroups[i].SetData(0, 0, false, null);
			}
		}
		else
		{
			// With more tiers than groups, the first group spans the surplus lowest tiers.
			// Example: tiers [1,2,3,4,5] and three groups give index 2, so group 0 gets 1 to 3,
			// group 1 gets 4 and group 2 gets 5.
			int index = itemCount - groupCount;

			for (int i = 0; i < groupCount; i++)
			{
				if (i == 0)
				{
					m_ItemGroups[i].SetData(m_ItemTiers[i], m_ItemTiers[i + index], true, m_RewardList);
				}
				else
				{
					m_ItemGroups[i].SetData(m_ItemTiers[i + index], m_ItemTiers[i + index], false, m_RewardList);
				}
			}
		}

		//	아이템 그룹화 되어 보상의 모든 아이템은 한 곳에 모이고 나머지만 표시한다.
		for (int i = 0; i < m_RewardList.Count; i++)
        {
			// The loop stops at the first character and leaves the index on the last entry before
			// it, so the next step starts at that character.
			if (m_RewardList[i].isCharacter)
				break;

			m_CurrentRewardIndex = i;
		}
	}

	private void SetItem()
	{
		Vector2 slotSize = m_RewardItemSlotItemPrefab.GetComponent<RectTransform>().sizeDelta;

		// The width fits exactly m_ResultColCount cells. With cell 100, spacing 10, 7 columns and
		// padding 20 on each side it is 700 + 60 + 40 = 800.
		m_ItemSlotParent.SetWidth(
			(m_ItemSlotGridLayoutGroup.cellSize.x * m_ResultColCount) +
			(m_ItemSlotGridLayoutGroup.spacing.x * (m_ResultColCount - 1)) +
			m_ItemSlotGridLayoutGroup.padding.left +
			m_ItemSlotGridLayoutGroup.padding.right);

		// Scans from index 0 and relies on the sort having put item-type entries before characters
		// and race-box ethereum.
		for (int i = 0; i < m_RewardList.Count; i++)
		{
			// Slots are built only for the leading run of entries; the first character or race-box
			// ethereum ends the run and is left for a later step.
			if (m_RewardList[i].isCharacter || IsRaceBoxEthereum(m_RewardList[i]))
				break;

			RewardItemSlotItem item = GameObjectPool.Pop(m_RewardItemSlotItemPrefab, false, m_ItemSlotParent).GetComponent<RewardItemSlotItem>();
			GiantRewardData data = m_RewardList[i];

			item.SetReward(data, true);
			item.ShowRankEffect(IsShowRankEffect(data));
			item.ShowBonusEffect(IsShowBonusEffect(i, data));
			// Slots start hidden, and ShowItemAnimation reveals them in order.
			item.SetRewardItemActive(false);
			m_Items.Add(item);
		}

		m_CurrentRewardIndex = m_Items.Count - 1;
	}

	/// <summary>
	/// Reveals slots at 0.25 second intervals, each with a sound and a punch scale. Once skipped,
	/// the remaining slots appear without effects, then all tweens are killed and scales reset so
	/// no slot stays mid-punch.
	/// </summary>
	private IEnumerator ShowItemAnimation()
	{
		m_SkipItemAnimation = false;

		for (int i = 0; i < m_Items.Count; i++)
		{
			m_Items[i].SetRewardItemActive(true);

			if (!m_SkipItemAnimation)
			{
				SoundManager.instance.PlayEffect(SoundEffect.OpenEPCardItem);
				m_Items[i].transform.DOSTPunchScale(Vector3.one * 1.5f, 0.2f);
			}

			yield return StartCoroutine(WaitForSecondsOrTap(0.25f));
		}

		if (m_SkipItemAnimation)
		{
			for (int i = 0; i < m_Items.Count; i++)
			{
				m_Items[i].transform.DOKill();
				m_Items[i].transform.localScale = Vector3.one;
			}

			SoundManager.instance.PlayEffect(SoundEffect.OpenEPCardItem);
		}

		bool isHeroPiece = false;

		// For SummonShop the hero-piece notice shows if any revealed slot holds a hero piece.
		if (m_Type == RewardResultPopupType.SummonShop)
		{
			for (int i = 0; i < m_Items.Count; i++)
			{
				if (Datatable.Inst.GetItemType(m_Items[i].idItem) == ITEM_TYPE.HERO_PIECE)
				{
					isHeroPiece = true;
					break;
				}
			}
		}

		m_SummonShopHeroPieceObj.SetActive(isHeroPiece);
		// Marks the reveal as finished, so the next final-popup hide advances instead of only
		// skipping.
		m_SkipItemAnimation = true;
	}

	private IEnumerator WaitForSecondsOrTap(float wait)
	{
		// Ends at the given time or as soon as the skip flag is set, checking once per frame.
		float endTime = Time.time + wait;

		while (Time.time < endTime)
        {
			if(m_SkipItemAnimation)
				break;

			yield return null;
		}		
	}
#endregion

	private void ShowExtraPopup(PopupUI popupPrefab)
	{
		m_ExtraPopup = popupPrefab;

		// Passes the single entry at m_CurrentRewardIndex, which ShowReward has just advanced to.
		PopupUI popup = GlobalPopupManager.Inst.ShowPopup(m_ExtraPopup, new object[] { m_RewardList[m_CurrentRewardIndex] });
		popup.SetShowPopupAction(ShowFinalPopup);
	}

	private void ShowFinalPopup()
	{
		bool isNext = m_CurrentRewardIndex + 1 < m_RewardList.Count;//	최종팝업 다음 버튼에 대한 bool값을 파라매터로 넘겨준다.

		Action oneMoreAction = null;
		// The one-more action is offered only on the last step and only when the check function
		// returns true.
		if (!isNext && m_CheckOneMoreFunc != null && m_CheckOneMoreFunc())
		{
			oneMoreAction = m_OnClickOneMoreAction;
		}
        
		Action hideAction = OnHideFinalPopup;//	다음 버튼을 눌렀을 경우 수행할 action을 파라매터로 넘겨준다.
        GlobalPopupManager.Inst.ShowPopup(m_RewardResultFinalPopupPrefab, new object[] { isNext, oneMoreAction, hideAction });
		m_IsShowFinalPopup = true;
		m_GotchaBoxObjs[m_CurWeight].SetActive(false);
		// Releases the input block taken in PlayNextAnimation for this step.
		InputBlocker.inst.ResetBlock(gameObject);
	}

	private void OnHideFinalPopup()
	{
		if (m_CurrentRewardIndex + 1 < m_RewardList.Count)
		{
			if (m_ShowType == ShowType.Item)
			{
				// While items are still being revealed, the first hide only skips the reveal; a
				// later hide moves to the next step.
				if (m_SkipItemAnimation)
				{
					Clear();		//	최종 팝업 삭제
					PlayNextAnimation();//	트리거 호출
				}
				else
				{
					m_SkipItemAnimation = true;
				}
			}
			else
			{
				Clear();        //	최종 팝업 삭제
				PlayNextAnimation();//	트리거 호출
			}
		}
		else
		{
			// After the last reward, hiding this popup runs HidePopup, which calls Clear.
			Hide();
		}
	}

	/// <summary>
	/// Undoes what one step added: it hides the final and extra popups, turns slot effects off
	/// before returning slots to the pool, releases the groups and unloads any loaded character
	/// bundle.
	/// </summary>
	private void Clear()
	{
		if (m_IsShowFinalPopup)
		{
			GlobalPopupManager.Inst.HidePopup<RewardResultFinalPopup>(m_RewardResultFinalPopupPrefab);
			m_IsShowFinalPopup = false;
		}

		if (m_ExtraPopup != null)
		{
			GlobalPopupManager.Inst.HidePopup(m_ExtraPopup);
			m_ExtraPopup = null;
		}

		for (int i = 0; i < m_Items.Count; i++)
		{
			m_Items[i].ShowRankEffect(false);
			m_Items[i].ShowBonusEffect(false);
			GameObjectPool.Push(m_Items[i].gameObject);
		}

		m_Items.Clear();

		for (int i = 0; i < m_ItemGroups.Length; i++)
        {
			m_ItemGroups[i].Release();
		}

		m_ItemGroupParent.SetActive(false);
		UnloadCharacter();
	}
#region SORT
	private void SortByResultNoMerge()
	{
		// Walks backward and moves each character to the end, so entries visited later land behind
		// earlier moves: [A, H1, B, H2] becomes [A, B, H2, H1].
		for (int i = m_RewardList.Count - 1; i >= 0; i--)
		{
			GiantRewardData data = m_RewardList[i];

			if (GetSortPriority(data) == SortPriority.Character)
			{
				m_RewardList.RemoveAt(i);
				m_RewardList.Add(data);
			}
		}
	}
	private int SortRewardData(GiantRewardData lhs, GiantRewardData rhs)
	{
		//	시스템 재화
		//	아이템
		//	핵심 -> 코어 id는 티어별로 내림차순이기 때문
		//	용사/거인 티어 내림차순으로 정렬

		SortPriority lhSortPriority = GetSortPriority(lhs);
		SortPriority rhSortPriority = GetSortPriority(rhs);

		// Ties are broken by item tier for items and by id for cores, both ascending. All other
		// equal priorities compare as 0, and List.Sort does not keep their input order.
		if (lhSortPriority == rhSortPriority)
		{
			switch (lhSortPriority)
			{
				case SortPriority.Item:
				{
					int lhId = Datatable.Inst.GetItemTier(lhs.id);
					int rhId = Datatable.Inst.GetItemTier(rhs.id);

					return lhId.CompareTo(rhId);
				}

				case SortPriority.Core:
				{
					return lhs.id.CompareTo(rhs.id);
				}
			}
			 
			return 0;
		}
		else
		{
			return lhSortPriority.CompareTo(rhSortPriority);
		}
	}

	private SortPriority GetSortPriority(GiantRewardData data)
	{
		// Ethereum gets its own priority only in group box popups; all other system resources sort
		// first.
		if (data.isSystemResource)
        {
			if (IsRaceBoxEthereum(data))
				return SortPriority.GroupBoxEthereum;
			else
				return SortPriority.SystemResource;
		}

		switch (data.type)
		{
			case "core":
				return SortPriority.Core;
			case "hero":
			case "giant":
				return SortPriority.Character;
		}

		return SortPriority.Item;
	}

	#endregion
	private bool IsRaceBoxEthereum(GiantRewardData data)
    {
		return isGroupBox && data.isEthereum;
	}

	private bool IsShowBonusEffect(int index, GiantRewardData data)
    {
		// Applies to every slot from m_EffectIndex onward: with index 5, slots 5, 6 and later get
		// the bonus effect.
		return m_EffectIndex >= 0 && index >= m_EffectIndex;
	}

	private bool IsShowRankEffect(GiantRewardData data)
	{
		switch (data.type)
        {
			case "item":
            {
				int itemTier = Datatable.Inst.GetItemTier(data.id);
				// A threshold of 0 turns the item effect off; otherwise tiers at or above it
				// qualify.
				return m_EffectItemTier > 0 && itemTier >= m_EffectItemTier;
            }
			case "core":
            {
				// Both core thresholds must be set, and the core must exist in account data with
				// evo and rank each at or above them.
				if (m_EffectCoreEvo == 0 || m_EffectCoreRank == 0)
					return false;

				GiantCoreData coreData = AccountDataStore.instance.GetCoreData(data.id);

				if (coreData == null)
					return false;

				return coreData.evo >= m_EffectCoreEvo && coreData.rank >= m_EffectCoreRank;				
			}
        }

		return false;
	}

	//	아이템 그룹 보여주기 분기 함수
	private bool IsShowItemGroup()
    {
		if (m_Type != RewardResultPopupType.GotchaBox || !Datatable.Inst.dtGoods.ContainsKey(m_id))
			return false;

		return (Datatable.Inst.dtGoods[m_id].IsEquipSummon != 0);
	}

	//	배경 클릭시 애니메이션 건너뜀
	public void OnClickBtnBackGround()
    {
		m_SkipItemAnimation = true;
    }
}
