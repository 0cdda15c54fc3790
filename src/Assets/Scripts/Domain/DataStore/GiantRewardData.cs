/// <summary>
/// Describes one reward as a type string with an id and a value, and turns that type into display
/// facts. Names for heroes and cores come from AccountDataStore, and names for other types come
/// from Datatable. Switch-based properties sort types into resource, character, stackable and
/// excepted groups, or map them to an icon sprite. Types a switch does not list fall to its default
/// case.
/// </summary>
public class GiantRewardData : _GiantRewardData
{
    public GiantRewardData()
    {
    }

    public GiantRewardData(string type, int id, int value)
    {
        this.type = type;
        this.id = id;
        this.value = value;
    }

    /// <summary>
    /// Returns a new instance with the same type, id and value and leaves this one unchanged.
    /// </summary>
    public GiantRewardData Clone()
    {
        return new GiantRewardData()
        {
            type = this.type,
            id = this.id,
            value = this.value
        };
    }

    public string name
    {
        get
        {
            string type;
            type = this.type;
            switch (type) {
                // For hero rewards, id is looked up as a key in the account's heroes.
                case "hero": 
                case "heroExp": 
                    if (AccountDataStore.instance.heroes.ContainsKey(this.id))
                    {
                        return AccountDataStore.instance.heroes[this.id].name;
                    }
                    
                    break;
                case "core": 
                    // For core rewards, id is a core id in the account store. Unique cores are
                    // wrapped in a colour tag using the Rank5 game colour.
                    GiantCoreData giantCoreData = AccountDataStore.instance.GetCoreData(this.id);
                    if (giantCoreData != null)
                    {
                        if (giantCoreData.coreType== CORE_TYPE.UNIQUE)
                        {
                            return string.Format("<color=#{0}>{1}</color>", GlobalDataStore.Inst.GetGameColorString(ColorType.Rank5), AccountDataStore.instance.GetCoreData(this.id).name);
                        }
                        else
                        {
                            return AccountDataStore.instance.GetCoreData(this.id).name;
                        }
                    }
                    break;
                case "feverStar": 
                    return Datatable.Inst.GetUIText(UITextEnum.COMMON_FEVER_STAR);
                case "inscription": 
                    // Inscription rewards use id as the hero key and value as the key into that
                    // hero's inscriptions.
                    if (AccountDataStore.instance.heroes.ContainsKey(this.id))
                    {
                        GiantHeroData giantHeroData = AccountDataStore.instance.heroes[this.id];
                        if (giantHeroData.inscription.ContainsKey(this.value))
                        {
                            return Datatable.Inst.GetInscriptionName(giantHeroData.inscription[this.value].idInscription);
                        }
                    }
                    
                    break;
                default: 
                    // Any other type, currencies and items included, is named from the item table
                    // by id.
                    return Datatable.Inst.GetItemName(this.id);
            }
            
            
            
            // Reached when a hero, core or inscription lookup finds nothing.
            return string.Empty;
        }
    }

    public bool isSystemResource
    {
        get
        {
            string type;
            type = this.type;
            // The fixed currency types are always system resources. For "item", the item table
            // decides, and any other type is not a system resource.
            switch (type) {
                case "exp": 
                case "energy": 
                case "feverStar": 
                case "gold": 
                case "cash": 
                case "ether": 
                case "ethereum": 
                case "dungeonToken": 
                case "darkether": 
                case "lumber": 
                case "cubic": 
                case "arenaCurrency": 
                case "guildPoint": 
                case "guildCoin": 
                    return true;
                case "item": 
                    return Datatable.Inst.IsSystemResource(this.id);
                default: 
                    break;
            }
            return false;
        }
    }

    public bool isEthereum
    {
        get
        {
            return this.type == "ethereum";
        }
    }

    public bool isCharacter
    {
        get
        {
            string type;
            type = this.type;
            // Only "hero" and "giant" count as characters.
            switch (type) {
                case "hero": 
                case "giant": 
                    return true;
                default: 
                    break;
            }
            return false;
        }
    }

    public bool isStackable
    {
        get
        {
            string type;
            type = this.type;
            // This list differs from isSystemResource: item and heroExp are stackable here, while
            // feverStar and guildCoin are not.
            switch (type) {
                case "exp": 
                case "energy": 
                case "cash": 
                case "ether": 
                case "ethereum": 
                case "dungeonToken": 
                case "gold": 
                case "item": 
                case "darkether": 
                case "lumber": 
                case "cubic": 
                case "heroExp": 
                case "arenaCurrency": 
                case "guildPoint": 
                    return true;
                default: 
                    break;
            }
            return false;
        }
    }

    public bool isExceptable
    {
        get
        {
            string type;
            type = this.type;
            // Membership is a fixed list of types; any other type, null included, returns false.
            switch (type) {
                case "pvpHeroPoint": 
                case "levelUp": 
                case "arenaGrade": 
                case "arenaPoint": 
                case "feverReady": 
                case "groupBattleChest": 
                case "starRewardCash": 
                    return true;
                default: 
                    break;
            }
            return false;
        }
    }

    public bool GetIsBigTreasureBoxScale()
    {
        // Non-stackable rewards never use the big scale; stackable ones defer to
        // GetIsHighQualityReward with id and value.
        if (!this.isStackable)
        {
            return false;
        }
        return Giant.Util.GetIsHighQualityReward(this.id, this.value);
    }

    public SpriteType spriteType
    {
        get
        {
            string type;
            type = this.type;
            // Types without an icon here, such as exp, item and heroExp, get SpriteType.None.
            switch (type) {
                case "energy": 
                    return SpriteType.Icon_Energy;
                case "cash": 
                    return SpriteType.Icon_Cash;
                case "ether": 
                    return SpriteType.Icon_Ether;
                case "ethereum": 
                    return SpriteType.Icon_Ethereum;
                case "gold": 
                    return SpriteType.Icon_Gold;
                case "darkether": 
                    return SpriteType.Icon_DarkEther;
                case "lumber": 
                    return SpriteType.Icon_Lumber;
                case "cubic": 
                    return SpriteType.Icon_Cubic;
                case "arenaCurrency": 
                    return SpriteType.Icon_ArenaCurrency;
                case "feverStar": 
                    return SpriteType.Icon_FeverStar_Large;
                case "dungeonToken": 
                    return SpriteType.Icon_DungeonToken;
                case "guildPoint": 
                    return SpriteType.Icon_GuildPoint;
                case "guildCoin": 
                    return SpriteType.Icon_GuildCoin;
                default: 
                    break;
            }
            return SpriteType.None;
        }
    }

    public override string ToString()
    {
        // Produces text such as "type:gold,id:1,value:100".
        return string.Format("type:{0},id:{1},value:{2}", this.type, this.id, this.value);
    }
}
