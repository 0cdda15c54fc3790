/*
 * Stores notifiable player values by field type. Every setter goes through Set, which updates
 * PlayerDataStore listeners only when the value changes. Getters return the type's default until a
 * value is set. Refresh formats the current value for a single listener. Hall level, base
 * resources and guild point are read live from AccountDataStore and are never notified through
 * Set. The Max values are plain properties without notification.
 */
using System.Collections.Generic;

// PlayerDataStore.PlayerData: 값이 바뀌면 그 항목의 등록자에게 알린다.
// 홀, 기지 자원처럼 AccountDataStore 가 넣지 않는 값은 AccountDataStore 에서 바로 읽는다
public class PlayerDataValues
{
	private readonly Dictionary<PlayerDataFieldType, object> m_Values = new Dictionary<PlayerDataFieldType, object>();

	private T Get<T>(PlayerDataFieldType type)
	{
		object value;
		// An unset type gives default(T): 0 for int, null for string.
		return m_Values.TryGetValue(type, out value) ? (T)value : default(T);
	}

	private void Set<T>(PlayerDataFieldType type, T value)
	{
		object current;
		// Boxed values are compared with object.Equals, so setting Gold to 100 twice notifies
		// once. The first assignment always notifies, even for 0, because the key is missing.
		if (m_Values.TryGetValue(type, out current) && Equals(current, value))
		{
			return;
		}

		m_Values[type] = value;
		// Listeners receive the value as a string; a null name becomes an empty string.
		PlayerDataStore.Notify(type, value == null ? string.Empty : value.ToString());
	}

	// 등록자 하나에게 지금 값을 알린다
	public void Refresh(PlayerDataFieldType type, IPlayerDataField field)
	{
		// Used when a field registers, so it gets the current value right away.
		field.UpdateData(type, GetString(type));
	}

	private string GetString(PlayerDataFieldType type)
	{
		switch (type)
		{
			// These cases read through the properties; the account-based ones are computed live.
			case PlayerDataFieldType.PlayerName: return PlayerName ?? string.Empty;
			case PlayerDataFieldType.HallLv: return HallLv.ToString();
			case PlayerDataFieldType.DarkEther: return DarkEther.ToString();
			case PlayerDataFieldType.Lumber: return Lumber.ToString();
			case PlayerDataFieldType.Cubic: return Cubic.ToString();
			case PlayerDataFieldType.GuildPoint: return GuildPoint.ToString();
		}

		object value;
		// Fallback for stored values. An unset type gives an empty string rather than "0", even
		// though Get<int> returns 0 for it.
		return m_Values.TryGetValue(type, out value) && value != null ? value.ToString() : string.Empty;
	}

	// 유저 (AccountDataStore.UpdateAccountInfo)
	public string PlayerName { get { return Get<string>(PlayerDataFieldType.PlayerName); } set { Set(PlayerDataFieldType.PlayerName, value); } }
	public int PlayerLv { get { return Get<int>(PlayerDataFieldType.PlayerLv); } set { Set(PlayerDataFieldType.PlayerLv, value); } }
	public int PlayerXP { get { return Get<int>(PlayerDataFieldType.PlayerXP); } set { Set(PlayerDataFieldType.PlayerXP, value); } }
	/// <summary>
	/// False while the name is null or empty.
	/// </summary>
	public bool IsNicknameInited { get { return !string.IsNullOrEmpty(PlayerName); } }

	public int Gold { get { return Get<int>(PlayerDataFieldType.Gold); } set { Set(PlayerDataFieldType.Gold, value); } }
	public int Cash { get { return Get<int>(PlayerDataFieldType.Cash); } set { Set(PlayerDataFieldType.Cash, value); } }
	public int Ether { get { return Get<int>(PlayerDataFieldType.Ether); } set { Set(PlayerDataFieldType.Ether, value); } }
	/// <summary>
	/// A plain value: setting it notifies no one.
	/// </summary>
	public int MaxEther { get; set; }
	public int Ethereum { get { return Get<int>(PlayerDataFieldType.Ethereum); } set { Set(PlayerDataFieldType.Ethereum, value); } }
	public int ArenaCurrency { get { return Get<int>(PlayerDataFieldType.ArenaCurrency); } set { Set(PlayerDataFieldType.ArenaCurrency, value); } }
	public int DungeonToken { get { return Get<int>(PlayerDataFieldType.DungeonToken); } set { Set(PlayerDataFieldType.DungeonToken, value); } }
	public int MaxDungeonToken { get; set; }
	public int Energy { get { return Get<int>(PlayerDataFieldType.Energy); } set { Set(PlayerDataFieldType.Energy, value); } }
	public int MaxEnergy { get; set; }

	// 아이템 (AccountDataStore.UpdateItemData)
	public int NormalTicket { get { return Get<int>(PlayerDataFieldType.NormalTicket); } set { Set(PlayerDataFieldType.NormalTicket, value); } }
	public int SpecialTicket { get { return Get<int>(PlayerDataFieldType.SpecialTicket); } set { Set(PlayerDataFieldType.SpecialTicket, value); } }

	// 길드 (AccountDataStore.UpdateGuildData)
	public int GuildCoin { get { return Get<int>(PlayerDataFieldType.GuildCoin); } set { Set(PlayerDataFieldType.GuildCoin, value); } }
	public int GuildDarkEther { get { return Get<int>(PlayerDataFieldType.GuildDarkEther); } set { Set(PlayerDataFieldType.GuildDarkEther, value); } }
	public int MaxGuildDarkEther { get; set; }
	public int GuildLumber { get { return Get<int>(PlayerDataFieldType.GuildLumber); } set { Set(PlayerDataFieldType.GuildLumber, value); } }
	public int MaxGuildLumber { get; set; }
	public int GuildCubic { get { return Get<int>(PlayerDataFieldType.GuildCubic); } set { Set(PlayerDataFieldType.GuildCubic, value); } }
	public int MaxGuildCubic { get; set; }

	// AccountDataStore 에서 바로 읽는 값
	public int HallLv { get { return Account == null ? 0 : Account.hall.level; } }
	public int DarkEther { get { return Account == null ? 0 : Account.baseData.darkether; } }
	public int MaxDarkEther { get { return Account == null ? 0 : Account.baseData.maxDarkether; } }
	public int Lumber { get { return Account == null ? 0 : Account.baseData.lumber; } }
	public int MaxLumber { get { return Account == null ? 0 : Account.baseData.maxLumber; } }
	public int Cubic { get { return Account == null ? 0 : Account.baseData.cubic; } }
	public int MaxCubic { get { return Account == null ? 0 : Account.baseData.maxCubic; } }
	public int GuildPoint
	{
		get
		{
			if (Account == null) return 0;
			var member = Account.guildData.GetGuildMyMemberData();
			// 0 when your own member entry is not found.
			return member == null ? 0 : member.point;
		}
	}

	/// <summary>
	/// Read again on every access, never cached.
	/// </summary>
	private static AccountDataStore Account { get { return AccountDataStore.instance; } }
}
