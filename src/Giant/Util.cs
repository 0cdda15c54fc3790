/*
 * Static helpers shared by the game's UI and logic: creating UI objects, formatting durations,
 * counts and ranks as text, choosing colors and icon sprites by stat, rank or item id, computing
 * combat points, and converting between Unix milliseconds and DateTime. The time helpers read the
 * server clock from GiantHandler.Inst.serverTime in milliseconds and the day boundary from
 * ServerTimeOffsetHour, so the countdown, next-midnight, same-day and elapsed-time helpers all use
 * one clock. Duration text goes through Unit, which wraps the unit letter in a rich-text size tag
 * when a font size is given. The only shared state is the fixed epoch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Giant
{
	// 게임 공용 도우미: 시간과 숫자 표기, 서버 시간, 등급별 색과 스프라이트, 전투력, UI 생성
	public static class Util
	{
		/// <summary>
		/// The Unix epoch in UTC. It is the base for both directions of the millisecond conversions
		/// below.
		/// </summary>
		private static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		#region UI
		/// <summary>
		/// Clones a component or asset directly, so the result already has the prefab's type. With
		/// worldPositionStays false, the clone keeps its local transform values under the new
		/// parent.
		/// </summary>
		public static T MakeItem<T>(T prefab, Transform parent, bool worldPositionStays = false) where T : Object
		{
			return Object.Instantiate(prefab, parent, worldPositionStays);
		}

		// 프리팹(GameObject)을 만들고 그 위의 T 를 돌려준다
		public static T MakeItem<T>(GameObject prefab, Transform parent, bool worldPositionStays = false) where T : Component
		{
			// GetComponent is called only on the root of the new instance.
			return Object.Instantiate(prefab, parent, worldPositionStays).GetComponent<T>();
		}

		public static void MakeListItem<T>(GameObject prefab, Transform parent, bool worldPositionStays, List<T> list) where T : Component
		{
			GameObject go = Object.Instantiate(prefab, parent, worldPositionStays);
			list.Add(go.GetComponent<T>());
		}

		/// <summary>
		/// Accepts either a GameObject or a Component as the original. For a component, the clone's
		/// GameObject is used. The local position, rotation and scale are set after parenting, so
		/// they are relative to the parent.
		/// </summary>
		public static GameObject Instantiate(Object original, Vector3 localPosition, Quaternion localRotation, Vector3 localScale, Transform parent)
		{
			Object obj = Object.Instantiate(original, parent);
			GameObject go = obj as GameObject;
			if (go == null)
			{
				go = ((Component)obj).gameObject;
			}

			go.transform.localPosition = localPosition;
			go.transform.localRotation = localRotation;
			go.transform.localScale = localScale;
			return go;
		}

		/// <summary>
		/// A depth-first, pre-order search that returns the first descendant with the given name.
		/// Each child is checked before its own subtree, and the whole subtree is searched before
		/// the next sibling. The parent itself is never compared, and null is returned when nothing
		/// matches.
		/// </summary>
		public static Transform FindChildRecursively(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child.name == name)
				{
					return child;
				}

				Transform found = FindChildRecursively(child, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public static StringBuilder GetStringBuilder()
		{
			return new StringBuilder();
		}

		public static void SetCommonLevel(this Text text, int level, int size = 35)
		{
			// A negative size picks the level text without a size tag. Any other size, including
			// the default 35, is passed as a format argument.
			text.text = size < 0
				? Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL_NOSIZE, level)
				: Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, level, size);
		}

		public static void SetCommonLevelName(Text text, int level, string name, int size = 35)
		{
			text.text = AL.Util.StringFormat("{0} {1}", Datatable.Inst.GetUIText(UITextEnum.COMMON_LEVEL, level, size), name);
		}

		/// <summary>
		/// Shows a region of a sprite atlas in a RawImage. The sprite's pixel rect is converted to
		/// a normalized uvRect. For example, a 64x64 rect at (128,0) in a 256x256 texture gives
		/// (0.5, 0, 0.25, 0.25). A null sprite clears the texture, and a texture with no size falls
		/// back to the full UV rect.
		/// </summary>
		public static void SetSprite(RawImage image, Sprite sprite)
		{
			if (sprite == null)
			{
				image.texture = null;
				return;
			}

			Texture2D texture = sprite.texture;
			Rect rect = sprite.textureRect;
			image.texture = texture;
			image.uvRect = texture.width > 0 && texture.height > 0
				? new Rect(rect.x / texture.width, rect.y / texture.height, rect.width / texture.width, rect.height / texture.height)
				: new Rect(0f, 0f, 1f, 1f);
		}

		// 얼굴 그림: 스프라이트의 영역을 RawImage 에 옮기고, 위쪽 기준이면 얼굴 비율만큼 위에서부터 자른다
		public static void SetFaceSprite(RawImage image, Sprite sprite, ImageFillOrigin origin)
		{
			SetSprite(image, sprite);
			if (sprite == null || origin != ImageFillOrigin.Top || sprite.texture.height == 0)
			{
				return;
			}

			Rect uv = image.uvRect;
			// Converts the width-to-height face ratio into UV height. The UV width is turned into
			// pixels, divided by the ratio, and normalized by the texture height. For example,
			// with a full-UV 256x512 texture and a ratio of 1, the height is min(1, 1 / 1 * 256 /
			// 512) = 0.5.
			float height = Mathf.Min(uv.height, uv.width / Constant.FaceAspectRatio * sprite.texture.width / sprite.texture.height);
			// UV y grows upward, so moving y up by the removed height keeps the top of the image.
			// In the example above, the rect becomes (0, 0.5, 1, 0.5).
			image.uvRect = new Rect(uv.x, uv.y + uv.height - height, uv.width, height);
		}

		public static void SetNotiImage(NotiType notiType, Image image, SpriteSet spriteSet)
		{
			// Red and Purple show the badge with the matching sprite. None and any other value
			// hide the badge.
			switch (notiType)
			{
				case NotiType.Red:
					image.gameObject.SetActive(true);
					image.sprite = spriteSet.GetSprite(SpriteType.IconNoti_Red);
					break;
				case NotiType.Purple:
					image.gameObject.SetActive(true);
					image.sprite = spriteSet.GetSprite(SpriteType.IconNoti_Purple);
					break;
				default:
					image.gameObject.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// A coroutine that fades alpha using scaled frame time, so it stops while Time.timeScale
		/// is 0. If the duration is 0 or less, the loop is skipped and alpha goes straight to the
		/// target. The last line ensures the exact target is reached even when the final step
		/// overshoots.
		/// </summary>
		public static IEnumerator ChangeCanvasGroupAlpha(CanvasGroup canvasGroup, float from, float to, float duration)
		{
			float time = 0f;
			canvasGroup.alpha = from;
			while (time < duration)
			{
				time += Time.deltaTime;
				canvasGroup.alpha = Mathf.Lerp(from, to, time / duration);
				yield return null;
			}
			canvasGroup.alpha = to;
		}

		public static IEnumerator CheckRemainTime(Text text, long serverEndTime, Action onEnd = null)
		{
			// Refreshes the text once per real-time second while the end time is in the future.
			// Milliseconds are divided by 1000, so a partial second is dropped. At the end it
			// shows zero and then calls onEnd, if one is given.
			while (serverEndTime > GiantHandler.Inst.serverTime)
			{
				text.text = GetFormattedTime((int)((serverEndTime - GiantHandler.Inst.serverTime) / 1000), text.fontSize);
				yield return new WaitForSecondsRealtime(1f);
			}

			text.text = GetFormattedTime(0, text.fontSize);
			if (onEnd != null)
			{
				onEnd();
			}
		}
		#endregion

		#region Format
		// 큰 단위 두 개까지 (1d 2h, 3h 5m, 4m 10s, 30s); fontSize > 0 이면 단위 글자 크기를 그 크기로 둔다
		public static string GetFormattedTime(this int seconds, int fontSize = 0)
		{
			return GetFormattedTime((long)seconds, fontSize);
		}

		// int 를 넘는 초 (먼 끝 시각까지 남은 시간)
		public static string GetFormattedTime(this long seconds, int fontSize = 0)
		{
			// Negative input is shown as 0s. Only the two largest non-zero units are kept. For
			// example, 90061 seconds gives day 1 and hour 1, so "1d 1h" is shown and the minutes
			// and seconds are dropped. Another example: 125 seconds gives "2m 5s".
			if (seconds < 0) seconds = 0;
			long day = seconds / 86400;
			long hour = seconds % 86400 / 3600;
			long minute = seconds % 3600 / 60;
			long second = seconds % 60;

			if (day > 0) return AL.Util.StringFormat("{0} {1}", Unit(day, "d", fontSize), Unit(hour, "h", fontSize));
			if (hour > 0) return AL.Util.StringFormat("{0} {1}", Unit(hour, "h", fontSize), Unit(minute, "m", fontSize));
			if (minute > 0) return AL.Util.StringFormat("{0} {1}", Unit(minute, "m", fontSize), Unit(second, "s", fontSize));
			return Unit(second, "s", fontSize);
		}

		// 가장 큰 단위 하나만
		public static string GetFormattedTimeSingle(int seconds, int fontSize = 0)
		{
			if (seconds < 0) seconds = 0;
			// Each unit is rounded down. For example, 5400 seconds is "1h" and 59 seconds is
			// "59s".
			if (seconds >= 86400) return Unit(seconds / 86400, "d", fontSize);
			if (seconds >= 3600) return Unit(seconds / 3600, "h", fontSize);
			if (seconds >= 60) return Unit(seconds / 60, "m", fontSize);
			return Unit(seconds, "s", fontSize);
		}

		static string Unit(long value, string unit, int fontSize)
		{
			// When fontSize is 0 or less, the number and unit are joined with no markup, as in
			// "5m".
			return fontSize > 0
				? AL.Util.StringFormat("{0}<size={1}>{2}</size>", value, fontSize, unit)
				: AL.Util.StringFormat("{0}{1}", value, unit);
		}

		// 지난 시간 (서버 시간 기준)
		public static string GetBeforeTimeString(long time)
		{
			return GetBeforeTimeString(GiantHandler.Inst.serverTime, time);
		}

		public static string GetBeforeTimeString(long serverTime, long time)
		{
			// Elapsed milliseconds are converted to whole seconds. A time later than the server
			// time gives a negative value, which GetFormattedTimeSingle shows as 0s.
			return GetFormattedTimeSingle((int)((serverTime - time) / 1000));
		}

		public static string ConvertToPriceMark(string value)
		{
			long number;
			// Text that is not a whole number is returned unchanged. Otherwise, digit grouping
			// follows the current culture's N0 format.
			if (!long.TryParse(value, out number))
			{
				return value;
			}
			return number.ToString("N0");
		}

		public static string GetGuildResourceUnit(int value)
		{
			// Uses at most one decimal place. For example, 1500 gives "1.5K", 2000 gives "2K" and
			// 2500000 gives "2.5M". Values below 1000 are shown as plain digits.
			if (value >= 1000000) return AL.Util.StringFormat("{0}M", (value / 1000000f).ToString("0.#"));
			if (value >= 1000) return AL.Util.StringFormat("{0}K", (value / 1000f).ToString("0.#"));
			return value.ToString();
		}

		public static string GetRankFormat(int rank)
		{
			// A rank of 0 or below means the player has no ranking, so the placeholder text is
			// shown.
			return rank > 0 ? rank.ToString("N0") : Constant.NoneRanking;
		}

		public static string GetPointFormat(int point)
		{
			return point.ToString("N0");
		}

		public static string GetCoreEnchantString(int enchant)
		{
			return enchant > 0 ? AL.Util.StringFormat("+{0}", enchant) : string.Empty;
		}

		public static string CheckNicknameEmpty(string nickname)
		{
			return string.IsNullOrEmpty(nickname) ? Constant.NicknameEmptyMark : nickname;
		}

		public static string GetActiveSkillDesc(Datatable.ActiveSkill activeSkill, int level)
		{
			// A DescAfterSkillLv of 0 or less means the description never changes. Otherwise, the
			// alternative text applies from that level onward.
			if (activeSkill.DescAfterSkillLv > 0 && level >= activeSkill.DescAfterSkillLv)
			{
				return activeSkill.DescAfter;
			}
			return activeSkill.Desc;
		}

		// 설명의 {0}, {1} 에 레벨의 수치(기본 + 레벨당 증가)를 넣는다
		public static string GetPassiveSkillDesc(Datatable.PassiveSkill passiveSkill, int level)
		{
			// Level 1 uses the base values. Each level above 1 adds one step, so level 3 gives
			// Base + 2 * Up.
			float stat0 = passiveSkill.Stat_0_Base + passiveSkill.Stat_0_Up * (level - 1);
			float stat1 = passiveSkill.Stat_1_Base + passiveSkill.Stat_1_Up * (level - 1);
			return AL.Util.StringFormat(passiveSkill.Desc, stat0, stat1);
		}

		// 튜토리얼 데이터가 쓰는 패널 이름 ("ExplorationMain" ...)
		public static PanelType ConvertStringToPanelType(this string panelName)
		{
			// The match ignores case. A name that is not in PanelType makes Enum.Parse throw.
			return (PanelType)Enum.Parse(typeof(PanelType), panelName, true);
		}
		#endregion

		#region Color, Sprite
		public static ColorType GetStatColorType(CHILD_STAT stat)
		{
			switch (stat)
			{
				case CHILD_STAT.MAX_HP:
					return ColorType.HP;
				case CHILD_STAT.PHYSICAL:
				case CHILD_STAT.MAGICAL:
				case CHILD_STAT.PHYSICAL_CRITICAL_CHANCE:
				case CHILD_STAT.MAGICAL_CRITICAL_CHANCE:
					return ColorType.Attack;
				default:
					return ColorType.Normal;
			}
		}

		public static ColorType GetRankColor(int rank)
		{
			// A rank of 0 or below is greyed out, 1st place gets the top-rank color, 2nd and 3rd
			// are highlighted, and all other ranks are normal.
			if (rank <= 0) return ColorType.Disable;
			if (rank == 1) return ColorType.Rank5;
			if (rank <= 3) return ColorType.Highlight;
			return ColorType.Normal;
		}

		public static SpriteType GetIconSpriteType(int idItem)
		{
			switch (idItem)
			{
				case SpecialItemID.Energy: return SpriteType.Icon_Energy;
				case SpecialItemID.GuildPoint: return SpriteType.Icon_GuildPoint;
				case SpecialItemID.GuildCoin: return SpriteType.Icon_GuildCoin;
				case SpecialItemID.Gold: return SpriteType.Icon_Gold;
				case SpecialItemID.Cash: return SpriteType.Icon_Cash;
				case SpecialItemID.Ether: return SpriteType.Icon_Ether;
				case SpecialItemID.Ethereum: return SpriteType.Icon_Ethereum;
				case SpecialItemID.DungeonToken: return SpriteType.Icon_DungeonToken;
				case SpecialItemID.DarkEther: return SpriteType.Icon_DarkEther;
				case SpecialItemID.Lumber: return SpriteType.Icon_Lumber;
				case SpecialItemID.Cubic: return SpriteType.Icon_Cubic;
				case SpecialItemID.ArenaCurrency: return SpriteType.Icon_ArenaCurrency;
				case SpecialItemID.NormalTicket: return SpriteType.Icon_NormalTicket;
				case SpecialItemID.SpecialTicket: return SpriteType.Icon_SpecialTicket;
				default: return SpriteType.None;
			}
		}

		// 탐험 카드의 재화 그림 (골드, 젬, 에테르만 재화 그림으로 보인다)
		public static SpriteType GetCurrencyCardSpriteType(int idItem, int count)
		{
			switch (idItem)
			{
				case SpecialItemID.Gold:
				case SpecialItemID.Cash:
				case SpecialItemID.Ether:
					// A zero or negative count shows no currency picture, even for these three
					// items.
					return count > 0 ? GetIconSpriteType(idItem) : SpriteType.None;
				default:
					return SpriteType.None;
			}
		}

		public static string GetRewardTypeNameByIDItem(int idItem)
		{
			switch (idItem)
			{
				case SpecialItemID.BaseExp: return RewardTypeName.Exp;
				case SpecialItemID.Energy: return RewardTypeName.Energy;
				case SpecialItemID.GuildPoint: return RewardTypeName.GuildPoint;
				case SpecialItemID.GuildCoin: return RewardTypeName.GuildCoin;
				case SpecialItemID.Gold: return RewardTypeName.Gold;
				case SpecialItemID.Cash: return RewardTypeName.Cash;
				case SpecialItemID.Ether: return RewardTypeName.Ether;
				case SpecialItemID.Ethereum: return RewardTypeName.Ethereum;
				case SpecialItemID.DungeonToken: return RewardTypeName.DungeonToken;
				case SpecialItemID.DarkEther: return RewardTypeName.DarkEther;
				case SpecialItemID.Lumber: return RewardTypeName.Lumber;
				case SpecialItemID.Cubic: return RewardTypeName.Cubic;
				case SpecialItemID.ArenaCurrency: return RewardTypeName.ArenaCurrency;
				default: return RewardTypeName.Item;
			}
		}

		// 보물상자를 크게 보일 만한 보상: 높은 등급의 아이템
		public static bool GetIsHighQualityReward(int idItem, int value)
		{
			// The value must be positive, and the item's tier must be one of the top three tiers,
			// counting ItemTierMax itself.
			return value > 0 && Datatable.Inst.GetItemTier(idItem) >= Constant.ItemTierMax - 2;
		}

		public static Datatable.PvpWeeklyReward GetPvpWeeklyRewardByRank(int rank)
		{
			// Entries are sorted by their Ranking threshold. The first entry whose threshold is at
			// least the rank is used. A rank of 0 or below, or a rank past every threshold, falls
			// to the last entry, which has the largest threshold.
			List<Datatable.PvpWeeklyReward> list = Datatable.Inst.dtPvpWeeklyReward.Values.OrderBy(item => item.Ranking).ToList();
			if (rank > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					if (rank <= list[i].Ranking)
					{
						return list[i];
					}
				}
			}
			return list[list.Count - 1];
		}

		// 보상 그룹마다 첫 줄
		public static List<Datatable.PvpWeeklyReward> GetPvpWeeklyRewardGroup()
		{
			// LINQ GroupBy keeps groups in the order of their first element and keeps elements in
			// source order. After the sort, each group's First is its lowest-Ranking row, and the
			// groups come out in ranking order.
			return Datatable.Inst.dtPvpWeeklyReward.Values
				.OrderBy(item => item.Ranking)
				.GroupBy(item => item.RewardGroup)
				.Select(group => group.First())
				.ToList();
		}
		#endregion

		#region Combat point
		public static StatCalculator GetStatCalculator()
		{
			// Every combat point helper creates its own calculator, so no data carries over
			// between calls.
			return new StatCalculator();
		}

		public static double GetMyHeroCombatPoint(GiantHeroData heroData, float statMultiplier = 1f)
		{
			StatCalculator stat = GetStatCalculator();
			AccountDataStore account = AccountDataStore.instance;
			// The hero's stats include the account's core inventory, the account's research skills
			// and the hero's costume. statMultiplier scales the result.
			stat.SetData(heroData, null, account.core.inventory, account.researchSkill, heroData.idCostume, statMultiplier);
			return stat.GetCombatPoint(true);
		}

		public static long GetGiantCombatPoint(GiantGiantData giantData, GiantDictionary<int, int> researchSkills, GiantDictionary<int, int> guildResearchSkills = null)
		{
			StatCalculator stat = GetStatCalculator();
			stat.SetData(giantData, researchSkills, guildResearchSkills);
			return (long)stat.GetCombatPoint(true);
		}

		public static long GetGiantCombatPoint(GiantSlot giantSlot, GiantDictionary<int, int> guildResearchSkills)
		{
			StatCalculator stat = GetStatCalculator();
			// The slot supplies its own research skill levels. Only the guild research is passed
			// in.
			stat.SetData(giantSlot, giantSlot.researchSkill, guildResearchSkills);
			return (long)stat.GetCombatPoint(true);
		}

		public static long GetItemCombatPoint(int idItem)
		{
			StatCalculator stat = GetStatCalculator();
			stat.SetItemData(idItem);
			return (long)stat.GetCombatPoint(true);
		}

		public static long GetCoreCombatPoint(GiantCoreData coreData)
		{
			StatCalculator stat = GetStatCalculator();
			stat.SetCoreData(coreData);
			return (long)stat.GetCombatPoint(true);
		}

		public static long GetCoreCombatWeightPoint(GiantCoreData coreData, GiantHeroData heroData)
		{
			StatCalculator stat = GetStatCalculator();
			stat.SetCoreData(coreData);
			// Unlike the other helpers, this one weighs the core against a specific hero instead
			// of returning the core's own combat point.
			return (long)stat.GetCombatWeightPoint(heroData);
		}
		#endregion

		#region Time
		public static long GetUnixTimeFromDateTime(DateTime dateTime)
		{
			// The DateTime's clock value is treated as UTC as it stands, with no conversion from
			// local time. A local DateTime is therefore read as if it were already UTC.
			return (long)(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) - s_Epoch).TotalMilliseconds;
		}

		public static DateTime GetDateTimeFromUnixTime(long millis)
		{
			return s_Epoch.AddMilliseconds(millis);
		}

		public static TimeSpan GetLocalTimeOffset()
		{
			return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now);
		}

		// 서버 기준(ServerTimeOffsetHour) 다음 날 0시
		public static long GetNextDayServerTime()
		{
			int offsetHour = Datatable.Inst.settingData.ServerTimeOffsetHour;
			// Shifting UTC by the offset gives the server's wall clock, so .Date is the server's
			// calendar day.
			DateTime serverDate = GetDateTimeFromUnixTime(GiantHandler.Inst.serverTime).AddHours(offsetHour);
			// Subtracting the offset converts back to UTC. For example, with an offset of 9 and a
			// server time of 16:00 UTC on day D, the shifted time is 01:00 on D+1. The next
			// midnight is 00:00 on D+2, which is 15:00 UTC on D+1.
			return GetUnixTimeFromDateTime(serverDate.Date.AddDays(1).AddHours(-offsetHour));
		}

		public static long GetMidNightTime()
		{
			return GetNextDayServerTime();
		}

		public static bool IsToday(long millis)
		{
			// Both times are shifted by the same offset, so "today" means the server's calendar
			// day, not the device's.
			int offsetHour = Datatable.Inst.settingData.ServerTimeOffsetHour;
			DateTime date = GetDateTimeFromUnixTime(millis).AddHours(offsetHour);
			DateTime today = GetDateTimeFromUnixTime(GiantHandler.Inst.serverTime).AddHours(offsetHour);
			return date.Date == today.Date;
		}

		// 남은 시간(분 단위 올림) x 분당 비용
		public static int GetCompleteCost(long serverTime, long endTime, float costFactor)
		{
			float interval;
			return GetCompleteCost(serverTime, endTime, costFactor, out interval);
		}

		// interval: 비용이 바뀔 때까지의 초
		public static int GetCompleteCost(long serverTime, long endTime, float costFactor, out float interval)
		{
			long remain = endTime - serverTime;
			if (remain <= 0)
			{
				interval = 1f;
				return 0;
			}

			// Minutes are rounded up with integer arithmetic. For example, 90500 ms of remaining
			// time gives 2 minutes.
			long minutes = (remain + Constant.MinuteMilliseconds - 1) / Constant.MinuteMilliseconds;
			long rest = remain % Constant.MinuteMilliseconds;
			// The interval is the time until the rounded minute count drops. In the example above,
			// the remainder is 30500 ms, so the interval is 30.5 s. When the remaining time is an
			// exact number of minutes, the count first drops a full 60 s later.
			interval = rest == 0 ? 60f : rest * 0.001f;
			// The cost is rounded up after the factor is applied. For example, 2 minutes at 1.3
			// per minute gives 2.6, so the cost is 3.
			return Mathf.CeilToInt(minutes * costFactor);
		}
		#endregion

		#region Game
		public static List<int> GetDeckList(int[] idHeroes)
		{
			// Copies the array, so changes to the list do not affect the caller's array.
			return new List<int>(idHeroes);
		}

		public static bool CheckInscriptionMaxLv(int level)
		{
			// Returns true only when the level is above the configured maximum. The maximum itself
			// still counts as valid.
			return level > Datatable.Inst.settingData.InscriptionMaxLv;
		}

		public static int GetInscriptionSlotId(int slotIndex, int level)
		{
			// Returns the key of the first row that matches both slot and level, in dictionary
			// order, or 0 when no row matches.
			foreach (var item in Datatable.Inst.dtInscriptionSlot)
			{
				if (item.Value.SlotNum == slotIndex && item.Value.Lv == level)
				{
					return item.Key;
				}
			}
			return 0;
		}

		public static bool IsGuildRefreshError(object error)
		{
			if (error == null)
			{
				return false;
			}

			// Only the part before the first '/' is compared with the error codes. These codes
			// make the caller reload guild data instead of treating the failure as unexpected.
			string code = error.ToString().Split('/')[0];
			switch (code)
			{
				case ServerError.NOT_GUILD_BATTLE_PERIOD:
				case ServerError.NOT_ENOUGH_GUILD_LEVEL:
				case ServerError.MAX_LEVEL_TARGET_GUILD_BUILDING:
				case ServerError.ALREADY_GUILD_BATTLE_PLACEMENT_STATUS:
				case ServerError.NOT_GIANT_OWNER_GUILD_MEMBER:
				case ServerError.SHORTAGE_GUILD_BATTLE_GIANT_COUNT:
				case ServerError.NOT_YET_GUILD_BATTLE_GIANT_ALL_DESTROY:
				case ServerError.NOT_ENOUGH_GUILD_COIN:
					return true;
				default:
					return false;
			}
		}

		// 글자, 숫자만 받는다
		public static char CheckValidateInput(string text, int charIndex, char addedChar)
		{
			// Only the added character is checked. Letters and digits from any script pass, and
			// anything else returns '\0'.
			return char.IsLetterOrDigit(addedChar) ? addedChar : '\0';
		}

		public static void CheckValidName(string name, TextLimitType type, Action<bool> onResult)
		{
			bool isGuild = type == TextLimitType.GuildName;
			int min = isGuild ? Constant.MinGuildNameLength : Constant.MinNickNameLength;
			int max = isGuild ? Constant.MaxGuildNameLength : Constant.MaxNickNameLength;

			// 거절하면 그 까닭을 알린다: 길이(빈 이름 포함)는 이름의 형식 안내, 금칙어는 금칙어 알림
			UITextEnum? refusal = null;
			// Length is counted in UTF-16 code units, and the bounds are inclusive. The
			// prohibited-word checks run only when the length is acceptable.
			if (string.IsNullOrEmpty(name) || name.Length < min || name.Length > max)
				refusal = isGuild ? UITextEnum.COMMON_GUILD_NAME_FORMAT : UITextEnum.POPUP_NICKNAME_INPUT;
			else if (Datatable.Inst.CheckProhibitedNickSpecial(name) || Datatable.Inst.CheckProhibitedNick(name))
				refusal = UITextEnum.COMMON_PROHIBITED_WORD_ALERT;

			if (refusal.HasValue)
				GlobalSystemRewardMsgHandler.instance.ShowMessage(refusal.Value, min, max);
			// The callback runs in every case and reports true only when no refusal was set.
			onResult(refusal.HasValue == false);
		}

		public static bool IsOnPurchaseTerms()
		{
			return PlatformManager.Inst.ConnectCountry == CountryCode.KR;
		}

		public static void OpenTermsURL()
		{
			Application.OpenURL(Datatable.Inst.GetUIText(UITextEnum.SETTING_TERMS_URL));
		}

		// 확률 안내는 약관 페이지에 있다
		public static void OpenLootBoxURL()
		{
			OpenTermsURL();
		}

		public static void OpenDownloadLinkURL()
		{
			Application.OpenURL(Datatable.Inst.settingData.DownloadLinkUrl);
		}

		public static void ApplyFpsGrade()
		{
			// Grades 1 and 3 have their own frame rates. Grade 2 and any other value use
			// FpsGrade2.
			switch (DeviceSaveManager.Inst.gameSettingData.fpsGrade)
			{
				case 1: Application.targetFrameRate = Datatable.Inst.settingData.FpsGrade1; break;
				case 3: Application.targetFrameRate = Datatable.Inst.settingData.FpsGrade3; break;
				default: Application.targetFrameRate = Datatable.Inst.settingData.FpsGrade2; break;
			}
		}

		// 진동 장치가 없는 환경(헤드리스)에서는 아무 일도 하지 않는다
		public static void Vibrate()
		{
		}
		#endregion
	}
}
