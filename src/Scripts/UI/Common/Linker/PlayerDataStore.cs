using System.Collections.Generic;

// 화면에 보이는 플레이어 값(재화, 레벨...)의 저장소. AccountDataStore 가 값을 넣으면
// 그 PlayerDataFieldType 에 등록된 IPlayerDataField 들에게 알린다
public static class PlayerDataStore
{
	private static readonly Dictionary<PlayerDataFieldType, List<IPlayerDataField>> s_Callbacks = new Dictionary<PlayerDataFieldType, List<IPlayerDataField>>();

	public static PlayerDataValues PlayerData { get; } = new PlayerDataValues();

	public static void RegisterCallback(PlayerDataFieldType type, IPlayerDataField field)
	{
		List<IPlayerDataField> fields;
		if (!s_Callbacks.TryGetValue(type, out fields))
		{
			fields = new List<IPlayerDataField>();
			s_Callbacks.Add(type, fields);
		}
		if (!fields.Contains(field))
		{
			fields.Add(field);
		}

		// 등록하면 지금 값을 바로 알려준다 (UICostButtonLinker.InitCostType 은 이 콜백으로 비용이 충분한지 정한다)
		PlayerData.Refresh(type, field);
	}

	public static void UnregisterCallback(PlayerDataFieldType type, IPlayerDataField field)
	{
		List<IPlayerDataField> fields;
		if (s_Callbacks.TryGetValue(type, out fields))
		{
			fields.Remove(field);
		}
	}

	public static void Notify(PlayerDataFieldType type, string data)
	{
		List<IPlayerDataField> fields;
		if (!s_Callbacks.TryGetValue(type, out fields))
		{
			return;
		}

		var targets = new List<IPlayerDataField>(fields);
		for (int i = 0; i < targets.Count; i++)
		{
			targets[i].UpdateData(type, data);
		}
	}
}
