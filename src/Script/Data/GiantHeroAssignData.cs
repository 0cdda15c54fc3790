/*
 * Wraps server-synced records for hero assignments, inscriptions, search areas, exploration
 * points, dungeon targets, fever, extra bosses and merchant items. Each comes as a plain field
 * class deriving from GiantNetElement, plus a subclass that adds derived values. Most derived
 * properties switch on a stored category code and look the answer up in Datatable.Inst, so the
 * same kind of record becomes a gather spot, an NPC craft, a stage or a PVP target depending on
 * that code. Keyed records parse the key handed to SetKey into an id field, and an area stamps its
 * own search id onto each exploration point that its eps dictionary reports as new. Live state
 * such as server time, area clear flags, buffs and world boss data is read from GiantHandler and
 * AccountDataStore on every access rather than stored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Derives an assignment's timing, display data, experience and rewards from epType and idAssign.
/// The herb, vein and tree gather types read the gather tables by idAssign, while NPC work is split
/// again by category through the private npcCraft properties below.
/// </summary>
public class GiantHeroAssignData : _GiantHeroAssignData {
    /// <summary>
    /// Cost time is multiplied by 1000 before being added to time, so time and server time share a
    /// unit 1000 times finer than the table cost time; e.g. time 5,000,000 with a cost of 60 gives
    /// 5,060,000.
    /// </summary>
    public long completeTime { get { return time + gatherCostTime * 1000; } }
    /// <summary>
    /// Nothing clamps this, so it goes negative once the assignment is complete; e.g. a completion
    /// time of 5,060,000 and a server time of 5,070,000 give -10,000.
    /// </summary>
    public long remainTime { get { return completeTime - GiantHandler.Inst.serverTime; } }
    /// <summary>
    /// A zero time marks an assignment that has not been sent out. completeTime still computes from
    /// zero in that case, so an undispatched assignment reports isComplete as soon as server time
    /// reaches cost time × 1000.
    /// </summary>
    public bool isDispatch { get { return time != 0; } }
    public bool isComplete { get { return GiantHandler.Inst.serverTime >= completeTime; } }
    /// <summary>
    /// Only the three gather categories count; NPC crafting returns false.
    /// </summary>
    public bool isGatherItem { get { return ((EP_CATEGORY)epType) == EP_CATEGORY.GATHER_HERB || ((EP_CATEGORY)epType) == EP_CATEGORY.GATHER_VEIN || ((EP_CATEGORY)epType) == EP_CATEGORY.GATHER_TREE;}}
    /// <summary>
    /// Uses the inscription-specific instant cost setting only for NPC work of the INSCRIPTION
    /// craft type; every other combination, gathering included, uses the general assign setting.
    /// </summary>
    public float instantCostFactor { get { return (((EP_CATEGORY)epType) == EP_CATEGORY.NPC) && (((CRAFT_TYPE)category) == CRAFT_TYPE.INSCRIPTION) ? Datatable.Inst.settingData.InstantCompleteCostOnInscription : Datatable.Inst.settingData.InstantCompleteCostOnAssign; } }
    /// <summary>
    /// NPC assignments always report grade 0 through npcCraftGrade, and unknown categories also
    /// give 0.
    /// </summary>
    public int grade { get {
        switch (((EP_CATEGORY)epType)) {
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbGrade(idAssign);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinGrade(idAssign);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeGrade(idAssign);
            case EP_CATEGORY.NPC: return npcCraftGrade;
            default: return 0;
        }
    } }
    public string faceImage { get {
        switch (((EP_CATEGORY)epType)) {
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbFaceImage(idAssign);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinFaceImage(idAssign);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeFaceImage(idAssign);
            case EP_CATEGORY.NPC: return npcCraftFaceImage;
            default: return string.Empty;
        }
    } }
    public string name { get {
        switch ((EP_CATEGORY)epType) {
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbName(idAssign);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinName(idAssign);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeName(idAssign);
            case EP_CATEGORY.NPC: return npcCraftName;
            default: return string.Empty;
        }
    } }
    /// <summary>
    /// Table cost times for gathering are cast to int. For NPC work the time scales with count or,
    /// for inscription, depends on slot and level. The result feeds completeTime, so changing its
    /// unit changes every timer.
    /// </summary>
    public int gatherCostTime { get {
        switch (((EP_CATEGORY)epType)) {
            case EP_CATEGORY.GATHER_HERB: return (int)Datatable.Inst.GetGatherHerbCostTime(idAssign);
            case EP_CATEGORY.GATHER_VEIN: return (int)Datatable.Inst.GetGatherVeinCostTime(idAssign);
            case EP_CATEGORY.GATHER_TREE: return (int)Datatable.Inst.GetGatherTreeCostTime(idAssign);
            case EP_CATEGORY.NPC: return npcCraftCostTime;
            default: return 0;
        }
    } }
    public int gatherGainXP { get {
        switch ((EP_CATEGORY)epType) {
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbGainXP(idAssign);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinGainXP(idAssign);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeGainXP(idAssign);
            case EP_CATEGORY.NPC: return npcCraftGainXP;
            default: return 0;
        }
    } }
    /// <summary>
    /// Returns null for categories other than gather and NPC, and NPC work also returns null for an
    /// unhandled craft type, so callers see null in both cases.
    /// </summary>
    public List<GiantRewardData> rewards { get {
        switch ((EP_CATEGORY)epType) {
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbRewards(idAssign);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinRewards(idAssign);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeRewards(idAssign);
            case EP_CATEGORY.NPC: return npcCraftRewards;
            default: return null;
        }
    } }

    int npcCraftGrade { get { return 0; } }
    /// <summary>
    /// Every listed craft type resolves the face from idNPC, not from idAssign; any other craft
    /// type gets an empty string.
    /// </summary>
    string npcCraftFaceImage { get { switch ((CRAFT_TYPE)category) {
        case CRAFT_TYPE.ALCHEMY_MIX:
        case CRAFT_TYPE.ALCHEMY_EXTRACT:
        case CRAFT_TYPE.BREWING:
        case CRAFT_TYPE.SPELL_SCRIBING:
        case CRAFT_TYPE.INSCRIPTION: return Datatable.Inst.GetNPCFaceImage(idNPC);
        default: return string.Empty;
    } } }
    /// <summary>
    /// Uses the NPC's title name, unlike GiantEPData.nickname, which calls GetNPCName.
    /// </summary>
    string npcCraftName { get { switch ((CRAFT_TYPE)category) {
        case CRAFT_TYPE.ALCHEMY_MIX:
        case CRAFT_TYPE.ALCHEMY_EXTRACT:
        case CRAFT_TYPE.BREWING:
        case CRAFT_TYPE.SPELL_SCRIBING:
        case CRAFT_TYPE.INSCRIPTION: return Datatable.Inst.GetTitleName(idNPC);
        default: return string.Empty;
    } } }
    /// <summary>
    /// Brewing and spell scribing share the mix table with ALCHEMY_MIX; e.g. a mix cost of 30 with
    /// count 4 gives 120. Inscription time is not multiplied by count but looked up from idAssign,
    /// slotNum and level.
    /// </summary>
    int npcCraftCostTime { get { switch ((CRAFT_TYPE)category) {
        case CRAFT_TYPE.BREWING:
        case CRAFT_TYPE.SPELL_SCRIBING:
        case CRAFT_TYPE.ALCHEMY_MIX: return Datatable.Inst.GetNPCCraftMixCostTime(idAssign) * count;
        case CRAFT_TYPE.ALCHEMY_EXTRACT: return Datatable.Inst.GetNPCCraftExtractCostTime(idAssign) * count;
        case CRAFT_TYPE.INSCRIPTION: return Datatable.Inst.GetNPCInscriptionCostTime(idAssign, slotNum, level);
        default: return 0;
    } } }
    /// <summary>
    /// Inscription assignments grant no experience. Mix-table and extract crafts multiply the
    /// per-item value by count.
    /// </summary>
    int npcCraftGainXP { get { switch ((CRAFT_TYPE)category) {
        case CRAFT_TYPE.BREWING:
        case CRAFT_TYPE.SPELL_SCRIBING:
        case CRAFT_TYPE.ALCHEMY_MIX: return Datatable.Inst.GetNPCCraftMixGainXP(idAssign) * count;
        case CRAFT_TYPE.ALCHEMY_EXTRACT: return Datatable.Inst.GetNPCCraftExtractGainXP(idAssign) * count;
        case CRAFT_TYPE.INSCRIPTION: return 0;
        default: return 0;
    } } }

    /// <summary>
    /// Count goes into the mix and extract reward lookups, while inscription rewards depend on
    /// idAssign alone.
    /// </summary>
    List<GiantRewardData> npcCraftRewards { get { switch ((CRAFT_TYPE)category) {
        case CRAFT_TYPE.BREWING:
        case CRAFT_TYPE.SPELL_SCRIBING:
        case CRAFT_TYPE.ALCHEMY_MIX: return Datatable.Inst.GetNPCCraftMixRewards(idAssign, count);
        case CRAFT_TYPE.ALCHEMY_EXTRACT: return Datatable.Inst.GetNPCCraftExtractRewards(idAssign, count);
        case CRAFT_TYPE.INSCRIPTION: return Datatable.Inst.GetNPCInscriptionRewards(idAssign);
        default: return null;
    } } }
}

/// <summary>
/// The option map's keys name rows in the inscription table, and its values are passed to those
/// rows' sub-stat formatting in subStatString.
/// </summary>
public class _GiantInscriptionData : GiantNetElement {
    public int idInscription;
    public int level;
    public int enchant;
    public int mileage;
    public GiantDictionary<int, int> option = new GiantDictionary<int, int>();
}

public class GiantHeroInscriptionData : _GiantInscriptionData {
    /// <summary>
    /// Returns null rather than an empty string when idInscription has no table row. Otherwise the
    /// text comes from the row's main stat at the current level and enchant.
    /// </summary>
    public string mainStatString { get { return !Datatable.Inst.dtInscriptionData.ContainsKey(idInscription) ? null : Datatable.Inst.dtInscriptionData[idInscription].GetMainStatString(level, enchant); } }
    /// <summary>
    /// Appends one sub-stat text per option entry. Each text is resolved through the table row
    /// named by the entry's key and formatted with the entry's value and the shared enchant. Keys
    /// without a row are skipped, so no options or no matching rows give an empty string.
    /// </summary>
    public string subStatString { get {
        var builder = Giant.Util.GetStringBuilder();

        IEnumerator<KeyValuePair<int, int>> enumerator = option.GetEnumerator();
        while (enumerator.MoveNext()) {
            int k = enumerator.Current.Key;

            if (Datatable.Inst.dtInscriptionData.ContainsKey(k))
                builder.Append(Datatable.Inst.dtInscriptionData[k].GetSubStatString(enumerator.Current.Value, enchant));
        }

        return builder.ToString();
    } }

    /// <summary>
    /// Does nothing when idInscription has no table row. Otherwise it starts an asynchronous
    /// texture load on the given image from the row's image resource.
    /// </summary>
    public void SetIcon(STRawImage image) {
        if (!Datatable.Inst.dtInscriptionData.ContainsKey(idInscription)) return;

        image.AsyncLoadTexture(Datatable.Inst.dtInscriptionData[idInscription].ImageRes);
    }
}

/// <summary>
/// The fever, extra boss and EP containers are created at field initialization, so they already
/// exist when the derived constructor subscribes to eps.
/// </summary>
public class _GiantAreaData : GiantNetElement {
    public int count;
    public GiantFeverData fever = new GiantFeverData();
    public GiantExtraBoss exboss = new GiantExtraBoss();
    public GiantDictionary<int, GiantEPData> eps = new GiantDictionary<int, GiantEPData>();
}

public class GiantAreaData : _GiantAreaData {
    /// <summary>
    /// Filled by SetKey from the record's key and used for every table and store lookup below.
    /// </summary>
    public int idSearch;

    /// <summary>
    /// Parses the key's text into idSearch and returns whether it was a valid integer; on failure
    /// TryParse leaves idSearch at 0.
    /// </summary>
    protected override bool SetKey(object key) {
        return int.TryParse(key.ToString(), out this.idSearch);
    }

    /// <summary>
    /// Hooks the eps dictionary so that each EP it reports as new receives this area's idSearch.
    /// </summary>
    public GiantAreaData() : base() {
        this.eps.newDelegate += OnNewEPS;
    }

    /// <summary>
    /// Removes the handler added in the constructor when the object is finalized.
    /// </summary>
    ~GiantAreaData() {
        this.eps.newDelegate -= OnNewEPS;
    }

    /// <summary>
    /// Both idRegion and difficulty fall back to 0 when the search id has no Search_Area row.
    /// </summary>
    public int idRegion { get { return Datatable.Inst.dtSearch_Area.ContainsKey(this.idSearch) ? Datatable.Inst.dtSearch_Area[this.idSearch].Region : 0; } }
    public int difficulty { get { return Datatable.Inst.dtSearch_Area.ContainsKey(this.idSearch) ? Datatable.Inst.dtSearch_Area[this.idSearch].Difficulty : 0; } }
    public int maxNormalEP { get { return Datatable.Inst.GetMaxNormalExplorationCard(idSearch); } }

    /// <summary>
    /// Returns false at the first uncleared EP, and returns true when eps is empty.
    /// </summary>
    public bool isAllClear {
        get {
            IEnumerator<KeyValuePair<int, GiantEPData>> enumerator = eps.GetEnumerator();
            while (enumerator.MoveNext())
                if (!enumerator.Current.Value.clear) return false;
            return true;
        }
    }

    public int idBossStage { get { return Datatable.Inst.GetAreaBossStage(idSearch); } }
    public bool isClearArea { get { return AccountDataStore.instance.IsExistAreaClearFlag(idSearch); } }
    /// <summary>
    /// An area counts as a dungeon when the table gives it a positive dungeon id.
    /// </summary>
    public bool isDungeon { get { return Datatable.Inst.GetIDDungeon(idSearch) > 0; } }

    /// <summary>
    /// Copies whatever idSearch holds at the moment of the call. EPs reported before SetKey has run
    /// therefore keep the earlier value, which is 0 by default. Null entries are ignored.
    /// </summary>
    void OnNewEPS(int index, GiantEPData epData) {
        if (epData != null) epData.idSearch = idSearch;
    }
}

public class _GiantDungeonTargetData : GiantNetElement
{
	public int id;
	public int clear;
	public int reward;
}

public class GiantDungeonTargetData : _GiantDungeonTargetData {}

public class _GiantFeverData : GiantNetElement {
	public int saveCount;
	public int count;
}

public class GiantFeverData : _GiantFeverData {}

/// <summary>
/// Category decides how value is read. It is passed to stage, gather, NPC and world boss lookups,
/// used as a guild slot index, or read as the enemy group. baseRaid and pvp are not created here
/// and are only read by the PVP categories.
/// </summary>
public class _GiantEPData : GiantNetElement {
    public bool clear;
    public int category;
    public int value;
    public int quantity;
    public int idHero;
    public bool start;
    public int succBattleCount;
    public int failBattleCount;
    public int retry;
    public GiantDictionary<int, GiantMerchantItemData> merchant = new GiantDictionary<int, GiantMerchantItemData>();
    public GiantEPBaseRaidData baseRaid;
    public GiantEPPVPData pvp;
    public GiantDictionary<int, GiantEPItemData> item = new GiantDictionary<int, GiantEPItemData>();
    public int selectGroup;
    public string gid;
    public string name;
    public int level;
}

public class GiantEPData : _GiantEPData {
    /// <summary>
    /// Set by the owning area's OnNewEPS handler rather than by SetKey; most lookups below depend
    /// on it.
    /// </summary>
    public int idSearch;
    /// <summary>
    /// Parsed from the key in SetKey. It is compared against the normal card limit and the area's
    /// EP count to tell extra EPs and buff-added EPs apart.
    /// </summary>
    public int epNum;
    /// <summary>
    /// Herb and vein return the reward item of the table row named by value. Tree returns 22
    /// without any lookup. Any other category, or a missing row, gives 0.
    /// </summary>
    public int idGatherTargetItem {  get { return category == (int)EP_CATEGORY.GATHER_HERB && Datatable.Inst.dtGather_Herb.ContainsKey(value) ? Datatable.Inst.dtGather_Herb[value].RewardItemID : 
        category == (int)EP_CATEGORY.GATHER_TREE ? 22 : 
        category == (int)EP_CATEGORY.GATHER_VEIN && Datatable.Inst.dtGather_Vein.ContainsKey(value) ? Datatable.Inst.dtGather_Vein[value].RewardItemID : 0; } }

    protected override bool SetKey(object key) {
        return int.TryParse(key.ToString(), out this.epNum);
    }

    public int idArea { get { return Datatable.Inst.GetIDArea(idSearch); } }
    public int difficulty { get { return Datatable.Inst.GetAreaDifficulty(this.idSearch); } }
    /// <summary>
    /// Revenge EPs are never extra. Otherwise, in a non-dungeon area, an EP is extra when its
    /// number is at or past the normal card limit; e.g. a limit of 5 makes epNum 5 extra and epNum
    /// 4 normal.
    /// </summary>
    public bool isExtra { get {
        if (((EP_CATEGORY)this.category) == EP_CATEGORY.PVP_BASE_REVENGE) return false;

        return Datatable.Inst.GetIDDungeon(idSearch) <= 0 && Datatable.Inst.GetMaxNormalExplorationCard(idSearch) <= this.epNum;
    } }

    /// <summary>
    /// In a dungeon area with the add-EP elixir buff, EPs numbered at or above the area's EP count
    /// minus buff.value count as added; e.g. 10 EPs and a buff value of 2 flag epNum 8 and 9. The
    /// EP count comes from the stored area data, not from this object.
    /// </summary>
    public bool isDungeonAddEp {
        get {
            if (Datatable.Inst.GetIDDungeon(idSearch) <= 0) return false;
            GiantSearchBuff searchBuff = AccountDataStore.instance.GetSearchBuffByType(SB_ELIXIR_TYPE.SEARCH_DUNGEON_ADD_EP);
            if (null == searchBuff) return false;
            int epCount = AccountDataStore.instance.GetAreaData(idSearch).eps.Count;
            return (epNum >= (epCount - searchBuff.value));
        }
    }

    /// <summary>
    /// Fever is looked up per area with fixed arguments, so every EP in the same area reports the
    /// same value.
    /// </summary>
    public bool isFever { get { return AccountDataStore.instance.IsFeverArea(this.idSearch, true); } }

    /// <summary>
    /// The four stage categories share the stage grade table, and PVP, NPC and other categories
    /// give 0. GetMoreBattleCost passes this grade to the one-more cost lookup.
    /// </summary>
    public int grade { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET: return Datatable.Inst.GetStageGrade(value);
            case EP_CATEGORY.TREASURE_NORMAL: return Datatable.Inst.GetTreasureChestGrade(value);
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbGrade(value);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinGrade(value);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeGrade(value);
            default: return 0;
        }
    } }

    public string faceImage { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET: return Datatable.Inst.GetStageEnemyFaceImage(value);
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbFaceImage(value);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinFaceImage(value);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeFaceImage(value);
            case EP_CATEGORY.NPC: return Datatable.Inst.GetNPCFaceImage(value);
            default: return string.Empty;
        }
    } }

    /// <summary>
    /// PVP categories read the nickname from baseRaid or pvp, so those fields have to be populated
    /// for them. GROUP_BATTLE builds its text from two UI strings whose ids are a fixed base plus
    /// the group; e.g. myGroup 2 and enemyGroup 5 give 101002 and 101005.
    /// </summary>
    public string nickname { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            case EP_CATEGORY.STAGE_EXTRABOSS:
            case EP_CATEGORY.STAGE_DUNGEON_TARGET: return Datatable.Inst.GetStageEnemyName(value);
            case EP_CATEGORY.PVP_BASE_BATTLE: case EP_CATEGORY.PVP_BASE_REVENGE: return baseRaid.GetNickname();
            case EP_CATEGORY.PVP_HERO_BATTLE: case EP_CATEGORY.PVP_HERO_REVENGE: return pvp.GetNickname();
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbName(value);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinName(value);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeName(value);
            case EP_CATEGORY.NPC: return Datatable.Inst.GetNPCName(value);
            case EP_CATEGORY.GROUP_BATTLE: return Datatable.Inst.GetUIText(UITextEnum.GAMEFORMEDIT_GROUPBATTLE_NAME, new object[] { Datatable.Inst.GetUIText((UITextEnum)(101000 + myGroup)), Datatable.Inst.GetUIText((UITextEnum)(101000 + enemyGroup))});
            case EP_CATEGORY.STAGE_WORLDBOSS: return Datatable.Inst.GetWorldBossName(value);
            default: return string.Empty;
        }
    } }

    /// <summary>
    /// Every combat category shares one elite limit from settings, while gather, NPC and other
    /// categories allow no elite heroes.
    /// </summary>
    public int maximumEliteHeroCount { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.STAGE_MONSTER: case EP_CATEGORY.STAGE_BOSS: case EP_CATEGORY.PVP_BASE_BATTLE: case EP_CATEGORY.PVP_HERO_BATTLE: case EP_CATEGORY.PVP_BASE_REVENGE: case EP_CATEGORY.PVP_HERO_REVENGE: case EP_CATEGORY.GROUP_BATTLE: case EP_CATEGORY.STAGE_EXTRABOSS: case EP_CATEGORY.STAGE_DUNGEON_TARGET : case EP_CATEGORY.PVP_ARENA_BATTLE: case EP_CATEGORY.STAGE_WORLDBOSS : case EP_CATEGORY.GUILD_BATTLE : case EP_CATEGORY.PVP_DUEL_BATTLE : return Datatable.Inst.settingData.MaxEliteHeroNum;
            default: return 0;
        }
    } }

    /// <summary>
    /// Base raids, world boss and guild battle use the general support setting, arena uses its own
    /// setting and stages use a per-stage value. Hero PVP, group battle and duel get 0.
    /// </summary>
    public int maximumSupportHeroCount { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.PVP_BASE_BATTLE: case EP_CATEGORY.PVP_BASE_REVENGE: return Datatable.Inst.settingData.MaxSupportHeroNum;
            case EP_CATEGORY.PVP_ARENA_BATTLE: return Datatable.Inst.settingData.MaxArenaSupportHeroNum;
            case EP_CATEGORY.STAGE_MONSTER: case EP_CATEGORY.STAGE_BOSS: case EP_CATEGORY.STAGE_EXTRABOSS: case EP_CATEGORY.STAGE_DUNGEON_TARGET : return Datatable.Inst.GetMaximumSupportHeroCountByStage(value);
            case EP_CATEGORY.STAGE_WORLDBOSS : case EP_CATEGORY.GUILD_BATTLE : return Datatable.Inst.settingData.MaxSupportHeroNum;
            default: return 0;
        }
    } }

    /// <summary>
    /// E.g. a hero PVP EP allows only elite heroes, because its support limit is 0.
    /// </summary>
    public int maximumHeroCount { get { return maximumEliteHeroCount + maximumSupportHeroCount; } }
    public bool isGather { get { return ((EP_CATEGORY)category) == EP_CATEGORY.GATHER_HERB || ((EP_CATEGORY)category) == EP_CATEGORY.GATHER_VEIN || ((EP_CATEGORY)category) == EP_CATEGORY.GATHER_TREE;} }

    public int gatherCostTime { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.GATHER_HERB: return (int)Datatable.Inst.GetGatherHerbCostTime(value);
            case EP_CATEGORY.GATHER_VEIN: return (int)Datatable.Inst.GetGatherVeinCostTime(value);
            case EP_CATEGORY.GATHER_TREE: return (int)Datatable.Inst.GetGatherTreeCostTime(value);
            default: return 0;
        }
    } }
    public int gatherGainXP { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbGainXP(value);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinGainXP(value);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeGainXP(value);
            default: return 0;
        }
    } }
    /// <summary>
    /// Stage rewards come from the stage table with the flag false, and other categories return
    /// null. rewardsByCard differs only by passing true; gather rewards are the same in both.
    /// </summary>
    public List<GiantRewardData> rewards { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.STAGE_BOSS: case EP_CATEGORY.STAGE_MONSTER : case EP_CATEGORY.STAGE_EXTRABOSS : case EP_CATEGORY.STAGE_DUNGEON_TARGET : return Datatable.Inst.GetStageRewards(value, false);
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbRewards(value);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinRewards(value);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeRewards(value);
            default: return null;
        }
    } }
    public List<GiantRewardData> rewardsByCard { get {
        switch ((EP_CATEGORY)category) {
            case EP_CATEGORY.STAGE_BOSS: case EP_CATEGORY.STAGE_MONSTER : case EP_CATEGORY.STAGE_EXTRABOSS : case EP_CATEGORY.STAGE_DUNGEON_TARGET : return Datatable.Inst.GetStageRewards(value, true);
            case EP_CATEGORY.GATHER_HERB: return Datatable.Inst.GetGatherHerbRewards(value);
            case EP_CATEGORY.GATHER_VEIN: return Datatable.Inst.GetGatherVeinRewards(value);
            case EP_CATEGORY.GATHER_TREE: return Datatable.Inst.GetGatherTreeRewards(value);
            default: return null;
        }
    } }

    /// <summary>
    /// Only the four stage categories read stars from the account store by area and stage. The rest
    /// report 0, so isPerfectClear is false for them.
    /// </summary>
    public int stageStar { get { return ((EP_CATEGORY)category) == EP_CATEGORY.STAGE_BOSS || ((EP_CATEGORY)category) == EP_CATEGORY.STAGE_MONSTER || ((EP_CATEGORY)category) == EP_CATEGORY.STAGE_EXTRABOSS || ((EP_CATEGORY)category) == EP_CATEGORY.STAGE_DUNGEON_TARGET ? AccountDataStore.instance.GetStageStar(this.idSearch, this.value) : 0; } }
    public bool isPerfectClear { get { return stageStar >= 3; } }
    /// <summary>
    /// True only while the EP has not been started and no win or loss has been recorded.
    /// </summary>
    public bool isFirstBattle { get { return !start && succBattleCount + failBattleCount == 0; } }

    /// <summary>
    /// Dungeon targets count as bosses only when the table marks their stage as a boss stage.
    /// </summary>
    public bool isBoss { get { switch ((EP_CATEGORY)category) {
        case EP_CATEGORY.STAGE_BOSS:
        case EP_CATEGORY.STAGE_EXTRABOSS: return true;
        case EP_CATEGORY.STAGE_DUNGEON_TARGET: return Datatable.Inst.GetIsBossStage(value);
        default: return false;
    } } }
    public bool isExtraBoss { get { return ((EP_CATEGORY)category) == EP_CATEGORY.STAGE_EXTRABOSS; } }
    public bool isWorldBoss { get { return ((EP_CATEGORY)category) == EP_CATEGORY.STAGE_WORLDBOSS; } }
    public bool isGuildBattle { get { return ((EP_CATEGORY)category) == EP_CATEGORY.GUILD_BATTLE; } }

    /// <summary>
    /// World boss EPs take the stage id from the world boss data when it exists and fall back to
    /// value otherwise; every other category uses value directly. idEnemy, enemyLevel, enemySkillLv
    /// and idRandomGroup all go through this.
    /// </summary>
    public int idStage {
        get {
            if (isWorldBoss)
            {
                if (null != worldBossData)
                    return worldBossData.idStage;
            }
            return value;
        }
    }

    /// <summary>
    /// Returns 0 when the stage is unknown or has no leader entry.
    /// </summary>
    public int idEnemy {
        get {
            if (!Datatable.Inst.dtStageData.ContainsKey(idStage)) return 0;
            Datatable.StageEnemiesInfo leaderInfo = Datatable.Inst.dtStageData[idStage].EnemyLeaderInfo();
            return null != leaderInfo ? leaderInfo.EnemyID : 0;
        }
    }

    public int enemyLevel { get { return Datatable.Inst.GetStageEnemyLevel(idStage); } }
    public int enemySkillLv { get { return Datatable.Inst.GetStageEnemySkillLevel(idStage); } }

    /// <summary>
    /// Rotates through the stage's random enemy groups by the area's search count; e.g. three
    /// groups and a search count of 7 pick index 1.
    /// </summary>
    public int idRandomGroup { get {
        if (!Datatable.Inst.dtStageEnemiesRandomGroupIDs.ContainsKey(idStage)) return 0;
        List<int> idRandomGroups = Datatable.Inst.dtStageEnemiesRandomGroupIDs[idStage];
        return idRandomGroups[AccountDataStore.instance.GetAreaSearchCount(idSearch) % idRandomGroups.Count];
    } }

    /// <summary>
    /// Stage categories index the stage table by value directly, while PVP categories take the
    /// value carried by baseRaid or pvp.
    /// </summary>
    public long combatPoint { get { switch ((EP_CATEGORY)category) {
        case EP_CATEGORY.STAGE_MONSTER:
        case EP_CATEGORY.STAGE_BOSS :
        case EP_CATEGORY.STAGE_EXTRABOSS :
        case EP_CATEGORY.STAGE_DUNGEON_TARGET : return Datatable.Inst.dtStageData[value].CombatPoint(idSearch);
        case EP_CATEGORY.PVP_BASE_BATTLE: case EP_CATEGORY.PVP_BASE_REVENGE: return baseRaid.combatPoint;
        case EP_CATEGORY.PVP_HERO_BATTLE: case EP_CATEGORY.PVP_HERO_REVENGE: return pvp.combatPoint;
        default: return 0;
    } } }

    /// <summary>
    /// For group battles, value doubles as the enemy group, while selectGroup holds the player's
    /// own group.
    /// </summary>
    public int myGroup { get { return selectGroup; } }
    public int enemyGroup { get { return value; } }

    /// <summary>
    /// Reads the extra boss state of the owning area from the account store, so all EPs of one area
    /// share it.
    /// </summary>
    public int extraBossPoint
	{
		get { return AccountDataStore.instance.GetAreaData(idSearch).exboss.point; }
	}

    public int extraBossClear
	{
        get { return AccountDataStore.instance.GetAreaData(idSearch).exboss.clear; }
	}

    /// <summary>
    /// Null for any category other than world boss, and for a world boss with no store entry for
    /// value.
    /// </summary>
    public GiantWorldBossData worldBossData
    {
        get { return category == (int)EP_CATEGORY.STAGE_WORLDBOSS ? AccountDataStore.instance.GetWorldBossData(value) : null; }
    }
    
    /// <summary>
    /// Looked up by value whatever the category, unlike worldBossData.
    /// </summary>
    public List<Datatable.WorldBossOption> worldBossOptions
    {
        get { return Datatable.Inst.GetWorldBossOptions(value); }
    }

    /// <summary>
    /// For guild battles, value indexes the target guild's slot map; other categories get null.
    /// </summary>
    public GiantSlot giantSlot
    {
        get { return category == (int) EP_CATEGORY.GUILD_BATTLE ? AccountDataStore.instance.targetGuildBattleData.giantSlot[value] : null; }
    }

    public GiantDictionary<int, int> guildResearchSkill
    {
        get { return category == (int)EP_CATEGORY.GUILD_BATTLE ? AccountDataStore.instance.targetGuildBattleData.guildResearchSkill : null; }
    }

    /// <summary>
    /// Stage EPs pick Stage10 when maximumSupportHeroCount is above 0 and Stage5 otherwise.
    /// </summary>
    public GameFormBattleType gameFormBattleType { get { switch ((EP_CATEGORY)category)
    {
        case EP_CATEGORY.STAGE_MONSTER:
        case EP_CATEGORY.STAGE_BOSS :
        case EP_CATEGORY.STAGE_EXTRABOSS :
        case EP_CATEGORY.STAGE_DUNGEON_TARGET: return maximumSupportHeroCount > 0 ? GameFormBattleType.Stage10 : GameFormBattleType.Stage5;
        case EP_CATEGORY.PVP_BASE_BATTLE: case EP_CATEGORY.PVP_BASE_REVENGE : return GameFormBattleType.BaseRaid;
        case EP_CATEGORY.PVP_HERO_BATTLE: case EP_CATEGORY.PVP_HERO_REVENGE : return GameFormBattleType.Pvp;
        case EP_CATEGORY.GROUP_BATTLE : return GameFormBattleType.GroupBattle;
        case EP_CATEGORY.PVP_ARENA_BATTLE : return GameFormBattleType.Arena;
        case EP_CATEGORY.STAGE_WORLDBOSS : return GameFormBattleType.WorldBoss;
        case EP_CATEGORY.GUILD_BATTLE : return GameFormBattleType.GuildBattle;
        case EP_CATEGORY.PVP_DUEL_BATTLE : return GameFormBattleType.Duel;
        default : return GameFormBattleType.None;
    } } }

    /// <summary>
    /// Reports whether another battle can be bought and fills in the item id and amount it costs.
    /// Both outputs are zeroed first, so early false returns leave them at 0. Wins also require the
    /// one-more content to be unlocked, while losses skip that check.
    /// </summary>
    public bool GetMoreBattleCost(bool isWin, out int itemId, out int itemValue) {
        itemId = itemValue = 0;
        if (isWin && !Datatable.Inst.IsUnlockContents(UNLOCK_CONTENTS.ONE_MORE)) return false;    // 원모어 오픈혀

        switch ((EP_CATEGORY)category)
        {
            case EP_CATEGORY.STAGE_MONSTER:
            case EP_CATEGORY.STAGE_BOSS:
            // Stage costs need the area row. After a win, the price comes from the one-more table
            // by EP grade and succBattleCount minus 1. After a loss, it comes from the retry
            // table, whose index is failBattleCount while the EP is started and one less
            // otherwise; e.g. two fails give 2 or 1.
            case EP_CATEGORY.STAGE_DUNGEON_TARGET: if (!Datatable.Inst.dtSearch_Area.ContainsKey(idSearch)) return false;
                if (isWin) {
                    itemId = 12;
                    return Datatable.Inst.dtSearch_Area[idSearch].GetOneMoreCash(grade, succBattleCount - 1, out itemValue);
                } else {
                    return Datatable.Inst.dtSearch_Area[idSearch].GetRetryCost(start ? failBattleCount : failBattleCount - 1, out itemId, out itemValue);
				}
            // Hero PVP charges only while a started fight is not yet cleared. It prices the next
            // retry as retry + 1, with revenge priced separately; isWin matters only for the
            // unlock check above.
            case EP_CATEGORY.PVP_HERO_BATTLE: case EP_CATEGORY.PVP_HERO_REVENGE: if(!start || clear) return false;
                itemId = 11;
                itemValue = Datatable.Inst.GetPvpRetryCost(((EP_CATEGORY)category) == EP_CATEGORY.PVP_HERO_REVENGE, retry + 1);
                return true;
			// Extra bosses offer only a paid retry after a loss, priced like stage retries; wins
			// return false.
			case EP_CATEGORY.STAGE_EXTRABOSS: if (!Datatable.Inst.dtSearch_Area.ContainsKey(idSearch) || isWin) return false;
				return Datatable.Inst.dtSearch_Area[idSearch].GetRetryCost(start ? failBattleCount : failBattleCount - 1, out itemId, out itemValue);
			default : return false;
        }
    }
}

public class _GiantExtraBoss : GiantNetElement {
	public int point;
	public int clear;
}

public class GiantExtraBoss : _GiantExtraBoss {}

public class _GiantMerchantItemData : GiantNetElement {
    public int num;
    public int idItem;
    public bool soldout;
}

public class GiantMerchantItemData : _GiantMerchantItemData {
    public int idMerchantItem;

    /// <summary>
    /// Parses the key into idMerchantItem; on failure it leaves the id at 0 and returns false.
    /// </summary>
    protected override bool SetKey(object key) {
        return int.TryParse(key.ToString(), out this.idMerchantItem);
    }
}
