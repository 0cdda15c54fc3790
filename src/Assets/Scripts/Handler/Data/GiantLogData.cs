/// <summary>
/// Defines records for plant battle logs, client flags, stage clears, chests, goods claims, mail
/// and rewards, each derived from the network element base. Subclasses keyed by an integer id
/// implement SetKey to parse the incoming key into that id, reporting failure when it is not a
/// number. The derived getters compare stored millisecond timestamps with server time, turn raw
/// flag integers into booleans, and look up item, reward and building data in Datatable. Mail text
/// is chosen per device language, with English for any other code.
/// </summary>
public class _GiantPlantLogData : GiantNetElement
{
	public long uidBaseRaid; //원정 logdata에서 해당 기지 배틀을 했는지 찾기 위해 필요
	public string enemyNickname;
	public int enemyLevel;// 적 레벨
	public int idPlant; // 건물 인덱스
	public float hpPercent; //남은 체력
	public int reward; //수확량
	public int battleResult;  // 승패
	public int revengeReward;    // 원정 보상
	public int revengeTotalReward;    // 원정 보상
	public int revengeFlag; // 원정 배틀을 진행했는지 진행했으면 1 아니면 0
	public int revengeType; // 원정 배틀 타입 1 = 복수   2= 역습
	public int revengeBattleResult;//1 성공 0실패
	public long raidStartTime; //원정 시작 시간으로
}
public class GiantPlantLogData : _GiantPlantLogData
{
	public RESOURCE idResource => Datatable.Inst.ConvertIDBuildingToResource(idPlant);

	//닉네임 비어있을때 체크
	public string GetEnemyNickname()
	{
		return Giant.Util.CheckNicknameEmpty(enemyNickname);
	}

	// 방어 배틀에 승리했는가?
	public bool isSuccessDefense => battleResult == 0;

	// 이 배틀이 원정 리벤지 배틀인가?
	public bool isRevengeBattle => revengeType != 0;

	// 원정 리벤지 배틀을 진행했는가?
	public bool isRevenge => revengeFlag != 0;

	// 원정 리벤지 배틀에 승리했는가?
	public bool isSuccessRevenge => revengeBattleResult != 0;

	/// <summary>
	/// Each log carries its own expedition data container, created with the raid expedition
	/// category.
	/// </summary>
	public GiantEPData epData = new GiantEPData(){category = (int)Const.NETWORK.MSG_CATEGOTY.RAID_EP};
}
public class GiantClientData : GiantNetElement
{
	//Stage 클리어정보
	public int idLastClearStage;
	public float fatalSkillPoint;
	public bool isOpenArena;
	public bool isDoneFirst4CoreEvoTracker;
	public long chatBlockEndTime; // 채팅 사용 블럭일때 업데이트 되는 시간
	public int chatBlockIndex;  // 개인 채팅 차단에 대한 idx
	public long guildChatBlockEndTime; // 길드 채팅 사용 블럭일때 업데이트 되는 시간
	public int guildChatBlockIndex; // 길드 채팅 차단에 대한 idx
	public bool arenaPlayedOnce;

	public GiantDictionary<int, GiantNetElement> areaClearFlags = new GiantDictionary<int, GiantNetElement>();
}
public class _GiantStageLogData : GiantNetElement
{
	public int count;
	public GiantDictionary<int, GiantStageClearData> stage = new GiantDictionary<int, GiantStageClearData>();
}
public class GiantStageLogData : _GiantStageLogData
{
	public int idSearch;

	/// <summary>
	/// The incoming key is parsed into idSearch; a non-numeric key returns false and leaves it
	/// zero.
	/// </summary>
	protected override bool SetKey(object key)
	{
		return int.TryParse(key.ToString(), out idSearch);
	}
}
public class _GiantStageClearData : GiantNetElement
{
	public int count;
	public int stageStar;
}
public class GiantStageClearData : _GiantStageClearData
{
	public int idStage;

	/// <summary>
	/// Same parsing as above, into idStage.
	/// </summary>
	protected override bool SetKey(object key)
	{
		return int.TryParse(key.ToString(), out idStage);
	}
}
public class _GiantTreasureChestData : GiantNetElement
{
	public int grade;
}
public class GiantTreasureChestData : _GiantTreasureChestData
{

}

public class _GiantGroupBattleChestData : GiantNetElement
{
	public int grade;
	public int group;
	public long startTime;
	public long endTime;
}
public class GiantGroupBattleChestData : _GiantGroupBattleChestData
{
	/// <summary>
	/// Complete once a nonzero end time has been reached; zero means no timer is set.
	/// </summary>
	public bool isComplete => endTime != 0 && endTime <= GiantHandler.Inst.serverTime;

	/// <summary>
	/// Opening hours come from the reward row for this grade, or 0 when the grade has no row.
	/// </summary>
	public int openTotalHour => Datatable.Inst.dtGroupBattleReward.TryGetValue(this.grade, out var data) ? data.OpenTime : default;
}
public class GiantStorageData : GiantNetElement
{
	public int idGiant;
}

public class _GiantGoodsLog : GiantNetElement
{
	public long time;
	public long claimDaily;
	public GiantDictionary<int, bool> claimGoal = new GiantDictionary<int, bool>();
	public int count;
}
public class GiantGoodsLog : _GiantGoodsLog
{
}
public class _GiantPostData : GiantNetElement
{
	public string _id;
	public int idItem;
	public int value;
	public long sendTime;
	public long limitTime;
	public string messageKor;
	public string messageEng;
	public string messageChnsm;
	public string messageChntr;
	public string messageDeu;
	public string messageFra;
	public string messageJap;
	public string postType;
	public string reason;
	public int extra;
}
public class GiantPostData : _GiantPostData
{
	public string name => Datatable.Inst.GetItemName(idItem);
	public string desc => Datatable.Inst.GetItemDesc(idItem);
	public string message
	{
		get
		{
			// Picks the text for the device language code; any code not listed, English included,
			// uses messageEng.
			switch (DeviceSaveManager.Inst.GetLanguage())
			{
				case "ko": return messageKor;
				case "zht": return messageChntr;
				case "zhs": return messageChnsm;
				case "de": return messageDeu;
				case "fr": return messageFra;
				case "ja": return messageJap;
				default: return messageEng;
			}
		}
	}
	/// <summary>
	/// Expiry is checked against the current server time.
	/// </summary>
	public bool isExpired => GetIsExpired(GiantHandler.Inst.serverTime);

	public bool isExceptable
	{
		get
		{
			// True only for the summon, selection and treasure chest item types listed.
			switch (Datatable.Inst.GetItemType(idItem))
			{
				case ITEM_TYPE.GIANT_SUMMON:
				case ITEM_TYPE.HERO_SUMMON:
				case ITEM_TYPE.HERO_SELECT:
				case ITEM_TYPE.CORE_SELECT:
				case ITEM_TYPE.ITEM_SELECT:
				case ITEM_TYPE.TREASURE_CHEST:
					return true;
			}

			return false;
		}
	}

	public bool isSelectSummon
	{
		get
		{
			// A narrower set than isExceptable: giant and hero summons plus item selection.
			var type = Datatable.Inst.GetItemType(idItem);
			if (type == ITEM_TYPE.GIANT_SUMMON
				|| type == ITEM_TYPE.HERO_SUMMON
				|| type == ITEM_TYPE.ITEM_SELECT)
			{
				return true;
			}

			return false;
		}
	}

	// 유효기간을 넘겼는지 체크
	public bool GetIsExpired(long currentMillis)
	{
		// Only a strictly earlier limit counts as expired, so a post whose limitTime equals the
		// current time is still valid; a limitTime of 0 reads as expired for any later time.
		return limitTime < currentMillis;
	}
}
public class _GiantRewardData : GiantNetElement
{
	public string type;
	public int id;
	public int value;
}
