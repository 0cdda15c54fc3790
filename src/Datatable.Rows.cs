using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Datatable
{
    // Singleton
    private static Datatable _inst = new Datatable();

    // delimiters when splitting string
    private static char[] DELIMITERCHARS = { ' ' };
    //korean delimiter
    private static string DELIMITERCHARS_KO = " ,;/'\"\n\r.~!@#$%^&*()+|-=`[]";
    private static Type TypeOfListInt = typeof(List<int>);
    #region Datatable Class

    /// <summary>
    /// Row type of the Achieve table. Name and Desc hold no text of their own; each read goes
    /// through Datatable.Inst.GetML, keyed by ID. Reward slots pair by index: RwdItemID_0 with
    /// RwdItemValue_0, and RwdItemID_1 with RwdItemValue_1.
    /// </summary>
    public class Achieve
    {
        //For Col : AchievementThumb
        public string AchievementThumb;
        //For Col : ClearVal
        public int ClearVal;
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                // Built on every read and never stored in the row. The key is ID.ToString(), so ID
                // 1203 asks for "1203". this.GetType() is the runtime type, so an instance of a
                // subclass looks up text under its own type, not under Achieve. The literal "Desc"
                // names the column to read. Renaming the property leaves the lookup unchanged,
                // while renaming the column means editing this string.
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        //For Col : ID
        public int ID;
        //For Col : IsResetDaily
        public int IsResetDaily;
        //For Col : IsResetWeekly
        public int IsResetWeekly;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                // Same lookup as Desc but for the column "Name". ID is a public field, so changing
                // it after load makes this return another row's text.
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : NextAchieveID
        public int AchieveIDForUnlock;
        //For Col : ReqID
        public int ConditionType;
        //For Col : ReqParam0
        public int ConditionParam_0;
        //For Col : ReqParam1
        public int ConditionParam_1;
        //For Col : RewardID0
        public int RwdItemID_0;
        //For Col : RewardID1
        public int RwdItemID_1;
        //For Col : RewardIDCount
        public int RwdItemValue_0;
        //For Col : RewardIDRate
        public int RwdItemValue_1;
        
        public int Category;
        
        public int SortingOrder;
    }
    
    public class AchievementOS
    {
        public string Code;
        public int ID;
        public int Param;
    }

    /// <summary>
    /// Row type for active skills. Desc, DescAfter and Name are looked up per read by ID, and every
    /// other member is a plain field holding the loaded cell value.
    /// </summary>
    public class ActiveSkill
    {
        //For Col : ActiveStart
        public int ActiveStart;
        //For Col : AggroAdd
        public int AggroAdd;
        //For Col : AggroRate
        public float AggroRate;
        //For Col : Auto
        public int Auto;
        //For Col : Condition
        public int Condition;
        //For Col : ConVal
        public int ConVal;
        //For Col : CoolTime
        public float CoolTime;
        //For Col : Count
        public int Count;
        //For Col : DamageType
        public int DamageType;
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        //For Col : DescAfter
        
        public virtual string DescAfter
        {
            get
            {
                // DescAfter reads its own column under the same ID. It is a separate text entry
                // from Desc, not something appended to it.
                return Datatable.Inst.GetML(this.GetType(), "DescAfter", ID.ToString());
            }
        }
        
        //For Col : DescAfterSkillLv
        public int DescAfterSkillLv;
        //For Col : Icon
        public string Icon;
        //For Col : ID
        public int ID;
        //For Col : IsNoticed
        public int IsNoticed;
        //For Col : IsSpell
        public int IsSpell;
        //For Col : MoveType
        public int MoveType;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : Objective
        public int Objective;
        //For Col : Priority
        public int Priority;
        //For Col : Projectile
        public int Projectile;
        //For Col : Range
        public float Range;
        //For Col : ReuseTime
        public float ReuseTime;
        //For Col : Time_0
        public string Time_0;
        //For Col : Time_1
        public string Time_1;
        //For Col : UseType
        public int UseType;
        //For Col : Voice_Skill
        public string Voice_Skill;
    }

    /// <summary>
    /// Refers to a skill through ActiveSkillID and carries its own Key. Any code matching rows to a
    /// skill has to go through ActiveSkillID, because Key belongs to this row alone.
    /// </summary>
    public class ActiveSkillFunction
    {
        //For Col : ActiveSkillID
        public int ActiveSkillID;
        //For Col : BuffID
        public int BuffID;
        //For Col : EffectSubjectNum
        public int EffectSubjectNum;
        //For Col : FuncIndex
        public int FuncIndex;
        //For Col : FuncMaxLv
        public int FuncMaxLv;
        //For Col : FuncMinLv
        public int FuncMinLv;
        //For Col : Function
        public int Function;
        //For Col : Key
        public int Key;
        //For Col : Param1
        public float Param1;
        //For Col : Param2
        public float Param2;
        //For Col : Param3
        public float Param3;
        //For Col : Param4
        public float Param4;
        //For Col : SummonID
        public int SummonID;
        //For Col : TargetArea
        public float TargetArea;
        //For Col : TargetNum
        public int TargetNum;
        //For Col : TargetType
        public int TargetType;
    }
    
    /// <summary>
    /// This row has no ID field, so Key is what its localized Name is looked up by.
    /// </summary>
    public class ArenaGrade
    {
        //For Col : ConditionPoint
        public int ConditionPoint;
        //For Col : ConditionRanking
        public int ConditionRanking;
        //For Col : DailyMaxCurrency
        public int DailyMaxCurrency;
        //For Col : DailyMaxGold
        public int DailyMaxGold;
        //For Col : Grade
        public int Grade;
        //For Col : GradeGroup
        public int GradeGroup;
        //For Col : Key
        public int Key;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                // Keyed by Key, the only identifier this row has. A row that shares a Key with
                // another gets the same Name.
                return Datatable.Inst.GetML(this.GetType(), "Name", Key.ToString());
            }
        }
        
        //For Col : Rank
        public int Rank;
        //For Col : SeasonRewardItemID_0
        public int SeasonRewardItemID_0;
        //For Col : SeasonRewardItemID_1
        public int SeasonRewardItemID_1;
        //For Col : SeasonRewardItemVal_0
        public int SeasonRewardItemVal_0;
        //For Col : SeasonRewardItemVal_1
        public int SeasonRewardItemVal_1;
        //For Col : SubRank
        public int SubRank;
    }
    
    /// <summary>
    /// Four localized strings, all keyed by ID: Desc, Name, PlantProductionName and
    /// PlantStorageName. TowerEnableHallLevel_0 to _2 are three separate fields, not an array, so a
    /// fourth level needs a new field.
    /// </summary>
    public class BaseBuilding
    {
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        //For Col : EnableHallLevel
        public int EnableHallLevel;
        //For Col : ID
        public int ID;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : PlantInitCapacity
        public int PlantInitCapacity;
        //For Col : PlantInitResource
        public int PlantInitResource;
        //For Col : PlantProductionName
        
        public virtual string PlantProductionName
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "PlantProductionName", ID.ToString());
            }
        }
        
        //For Col : PlantStorageName
        
        public virtual string PlantStorageName
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "PlantStorageName", ID.ToString());
            }
        }
        
        //For Col : ResourceItemID
        public int ResourceItemID;
        //For Col : TowerEnableHallLevel_0
        public int TowerEnableHallLevel_0;
        //For Col : TowerEnableHallLevel_1
        public int TowerEnableHallLevel_1;
        //For Col : TowerEnableHallLevel_2
        public int TowerEnableHallLevel_2;
    }
    
    public class BaseResourceCost
    {
        //For Col : BeginCash
        public int BeginCash;
        //For Col : BeginResource
        public int BeginResource;
        //For Col : EndCash
        public int EndCash;
        //For Col : EndResource
        public int EndResource;
        //For Col : Key
        public int Key;
    }
    
    public class BaseUnlock
    {
        //For Col : BuildingID
        public int BuildingID;
        //For Col : ID
        public int ID;
        //For Col : Level
        public int Level;
        //For Col : Type
        public int Type;
        //For Col : Val
        public int Val;
    }

    public class BattleSceneData
    {
        //For Col : BuildingID
        public int BuildingID;
        //For Col : Category
        public int Category;
        //For Col : FakeKey
        public int FakeKey;
        //For Col : Scene
        public int Scene;
        //For Col : StageHelperIndex
        public int StageHelperIndex;
    }
    
    public class BattleSpeed
    {
        //For Col : ID
        public int ID;
        //For Col : Speed
        public float Speed;
    }
    
    public class BonusAggro
    {
        //For Col : Aggro
        public int Aggro;
        //For Col : Param
        public float Param;
    }
    
    public class BonusStatValue
    {
        //For Col : FakeKey
        public int FakeKey;
        //For Col : GroupID
        public int GroupID;
        //For Col : Stat
        public int Stat;
        //For Col : StatType
        public int StatType;
        //For Col : Value
        public float Value;
    }
    
    /// <summary>
    /// Effects come in two parallel sets with the suffixes 1 and 2. Each set has its own ElementID,
    /// Layer and Start, Loop and End effect. IsDispelled and IsSymbol are bool, unlike the int
    /// flags used in most other rows here.
    /// </summary>
    public class Buff
    {
        //For Col : Duration
        public float Duration;
        //For Col : ElementID1
        public int ElementID1;
        //For Col : ElementID2
        public int ElementID2;
        //For Col : EndEffect1
        public string EndEffect1;
        //For Col : EndEffect2
        public string EndEffect2;
        //For Col : Icon
        public string Icon;
        //For Col : ID
        public int ID;
        //For Col : IsDispelled
        public bool IsDispelled;
        //For Col : IsSymbol
        public bool IsSymbol;
        //For Col : Layer1
        public int Layer1;
        //For Col : Layer2
        public int Layer2;
        //For Col : LoopEffect1
        public string LoopEffect1;
        //For Col : LoopEffect2
        public string LoopEffect2;
        //For Col : MaxStack
        public int MaxStack;
        //For Col : StartEffect1
        public string StartEffect1;
        //For Col : StartEffect2
        public string StartEffect2;
        //For Col : Texture
        public string Texture;
    }
    
    public class BuffElement
    {
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        //For Col : ID
        public int ID;
        //For Col : Sign
        public int Sign;
        //For Col : TextSign
        public int TextSign;
        //For Col : Time
        public int Time;
        //For Col : TypeGroup
        public int TypeGroup;
        //For Col : Value
        public int Value;
    }
    
    public class BuffEvent
    {
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        //For Col : DetailDesc
        
        public virtual string DetailDesc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "DetailDesc", ID.ToString());
            }
        }
        
        //For Col : Icon
        public string Icon;
        //For Col : ID
        public int ID;
        //For Col : StatDisplay
        public int StatDisplay;
        //For Col : StatID
        public int StatID;
        //For Col : StatOperator
        public int StatOperator;
        //For Col : StatType
        public int StatType;
    }

    public class CharData
    {
        //For Col : Attack_RangeType
        public bool Attack_RangeType;
        public float DialogOffsetX;
        public float DialogOffsetY;
        public float DialogScale;
        public float EffectScale;
        //For Col : FaceImage
        public string FaceImage;
        public int Group;
        //For Col : ID
        public int ID;
        //For Col : IllustImage
        public string IllustImage;
        public int ImmuneAbnormalID;
        //For Col : MoveSpeed
        public float MoveSpeed;
        //For Col : PrefabName
        public string PrefabName;
        //For Col : Protect
        public int Protect;
        //For Col : ReservedPos
        public int ReservedPos;
        public int Role;
        public float Scale;
        //For Col : UIScale
        public float UIScale;
        //For Col : Voice_Get
        public string Voice_Get;
        //For Col : Voice_Lose
        public string Voice_Lose;
        //For Col : Voice_Win
        public string Voice_Win;
        //For Col : WorldBossImage
        public string WorldBossImage;
    }

    public class ChatInputLimit
    {
        public int ID;
        public int LimitTime;
    }

    public class CombatPoint
    {
        public int FakeKey;
        public float Multiplier;
        public int Stat;
        public int StatType;
    }
    
    public class Core
    {
        //For Col : CharID
        public int CharID;
        //For Col : CharType
        public int CharType;
        //For Col : CharTypeID
        public int CharTypeID;
        //For Col : CoreType
        public int CoreType;
        //For Col : DescID
        public int DescID;
        //For Col : ID
        public int ID;
        //For Col : InitEnchantLevel
        public int InitEnchantLevel;
        //For Col : InitEvo
        public int InitEvo;
        //For Col : InitRank
        public int InitRank;
        //For Col : IsCoreEquip
        public int IsCoreEquip;
        //For Col : IsCoreEvoMighty
        public int IsCoreEvoMighty;
        //For Col : IsCoreStat
        public int IsCoreStat;
        //For Col : IsDecompose
        public int IsDecompose;
        //For Col : IsEnchantBase
        public int IsEnchantBase;
        //For Col : IsEnchantMaterial
        public int IsEnchantMaterial;
        //For Col : IsEvoBase
        public int IsEvoBase;
        //For Col : IsEvoMaterial
        public int IsEvoMaterial;
        //For Col : IsHeroEvoMaterial
        public int IsHeroEvoMaterial;
        //For Col : IsHeroEvoMighty
        public int IsHeroEvoMighty;
        //For Col : IsRandEvoMaterial
        public int IsRandEvoMaterial;
        //For Col : IsSynthesis
        public int IsSynthesis;
    }
    
    public class CoreCost
    {
        //For Col : CoreEnchantCostItemID
        public int CoreEnchantCostItemID;
        //For Col : CoreEnchantCostItemVal
        public int CoreEnchantCostItemVal;
        //For Col : CoreEvoCostItemID
        public int CoreEvoCostItemID;
        //For Col : CoreEvoCostItemVal
        public int CoreEvoCostItemVal;
        //For Col : HeroEvoAddCostItemID
        public int HeroEvoAddCostItemID;
        //For Col : HeroEvoAddCostItemVal
        public int HeroEvoAddCostItemVal;
        //For Col : HeroEvoCostItemID
        public int HeroEvoCostItemID;
        //For Col : HeroEvoCostItemVal
        public int HeroEvoCostItemVal;
        //For Col : ID
        public int ID;
    }
    
    public class CoreDecompose
    {
        //For Col : DecomposeItemID
        public int DecomposeItemID;
        //For Col : ID
        public int ID;
    }
    
    /// <summary>
    /// Holds only an ID. The text lives in the localized column "Text" and is fetched on each read,
    /// so this row does no more than give that lookup its key.
    /// </summary>
    public class CoreDesc
    {
        public int ID;
        
        public virtual string Text
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Text", ID.ToString());
            }
        }
    }
    
    public class CoreEnchantRate
    {
        public float BonusRate;
        public int GradeDiff;
        public float SuccessRate;
    }
    
    public class CoreEvo
    {
        public int ID;
        public int StatCount;
    }
    
    public class CoreInven
    {
        public int CostItemID;
        public int CostItemVal;
        public int ID;
        public int SlotCount;
    }
    
    public class CoreSelect
    {
        public int CoreID;
        public int Evo;
        public int ID;
        public int Rank;
        public int SelectID;
    }

    public class CoreStat
    {
        //For Col : BeginVal
        public float BeginVal;
        //For Col : ConditionContent
        public int ConditionContent;
        //For Col : ConditionGroup
        public int ConditionGroup;
        //For Col : ConditionRole
        public int ConditionRole;
        //For Col : ID
        public int ID;
        //For Col : RankAddVal
        public float RankAddVal;
        //For Col : RankVal
        public float RankVal;
        //For Col : Stat
        public int Stat;
        //For Col : StatCal
        public int StatCal;
        //For Col : StatLvAddVal
        public float StatLvAddVal;
        //For Col : StatLvVal
        public float StatLvVal;
        //For Col : StatType
        public int StatType;
    }
    
    public class CoreStatChange
    {
        //For Col : CostItemID
        public int CostItemID;
        //For Col : CostItemVal
        public int CostItemVal;
        //For Col : ID
        public int ID;
    }
    
    public class CoreSummon
    {
        //For Col : CoreID
        public int CoreID;
        public int ID;
        //For Col : SummonID
        public int SummonID;
    }
    
    public class CoreSynthesis
    {
        //For Col : Cost
        public int Cost;
        //For Col : EnchantBonus
        public float EnchantBonus;
        public float EvoBonus;
        //For Col : ID
        public int ID;
        public float RankBonus;
        //For Col : UniqueBonus
        public float UniqueBonus;
    }
    
    /// <summary>
    /// Name is keyed by ID.
    /// </summary>
    public class CoreUnique
    {
        //For Col : DecomposeItemID
        public int DecomposeItemID;
        //For Col : Icon
        public string Icon;
        //For Col : ID
        public int ID;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : SmeltGold
        public int SmeltGold;
        //For Col : SmeltItemID
        public int SmeltItemID;
        //For Col : SmeltItemVal
        public int SmeltItemVal;
    }
    
    public class CoreUniqueStat
    {
        //For Col : CoreID
        public int CoreID;
        //For Col : CoreStatID
        public int CoreStatID;
        //For Col : ID
        public int ID;
        //For Col : StatMaxLevel
        public int StatMaxLevel;
        //For Col : StatMinLevel
        public int StatMinLevel;
    }

    public class CostumeData
    {
        //For Col : CostumeDesc
        
        public virtual string CostumeDesc
        {
            get
            {
                // This row has no ID field, so both CostumeDesc and CostumeName are keyed by
                // CostumeID. HeroID and ItemID play no part in the text lookup.
                return Datatable.Inst.GetML(this.GetType(), "CostumeDesc", CostumeID.ToString());
            }
        }
        
        //For Col : CostumeID
        public int CostumeID;
        //For Col : CostumeImage
        public string CostumeImage;
        //For Col : CostumeName
        
        public virtual string CostumeName
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "CostumeName", CostumeID.ToString());
            }
        }
        
        //For Col : GoodsID
        public int GoodsID;
        //For Col : HeroID
        public int HeroID;
        //For Col : Index
        public int Index;
        //For Col : IsDefault
        public int IsDefault;
        //For Col : ItemID
        public int ItemID;
    }
    
    public class CPWeightRate
    {
        public int CharID;
        public int FakeKey;
        public int Role;
        public int Stat;
        public int StatType;
        public float WeightRate;
    }
    
    public class CraftExtract
    {
        //For Col : HeroXP
        public int HeroXP;
        //For Col : Price
        public int Price;
        //For Col : Product_0_GroupID
        public int Product_0_GroupID;
        //For Col : Product_1_GroupID
        public int Product_1_GroupID;
        //For Col : Product_2_GroupID
        public int Product_2_GroupID;
        //For Col : SearchIDMin_Hard
        public int SearchIDMin_Hard;
        //For Col : SearchIDMin_Normal
        public int SearchIDMin_Normal;
        //For Col : SourceItemID
        public int SourceItemID;
        //For Col : Time
        public int Time;
        //For Col : Type
        public int Type;
        //For Col : UnlockLike
        public int UnlockLike;
        //For Col : UnlockLv
        public int UnlockLv;
    }
    
    public class CraftItemGroup
    {
        //For Col : GroupID
        public int GroupID;
        //For Col : ItemID
        public int ItemID;
        //For Col : Key
        public int Key;
    }
    
    /// <summary>
    /// Up to six cost slots. CostItemID_n pairs with CostItemVal_n for n from 0 to 5. The slots are
    /// separate fields, so the count is fixed by this type.
    /// </summary>
    public class CraftMix
    {
        //For Col : CostItemID_0
        public int CostItemID_0;
        //For Col : CostItemID_1
        public int CostItemID_1;
        //For Col : CostItemID_2
        public int CostItemID_2;
        //For Col : CostItemID_3
        public int CostItemID_3;
        //For Col : CostItemID_4
        public int CostItemID_4;
        //For Col : CostItemID_5
        public int CostItemID_5;
        //For Col : CostItemVal_0
        public int CostItemVal_0;
        //For Col : CostItemVal_1
        public int CostItemVal_1;
        //For Col : CostItemVal_2
        public int CostItemVal_2;
        //For Col : CostItemVal_3
        public int CostItemVal_3;
        //For Col : CostItemVal_4
        public int CostItemVal_4;
        //For Col : CostItemVal_5
        public int CostItemVal_5;
        //For Col : HeroXP
        public int HeroXP;
        //For Col : Price
        public int Price;
        //For Col : SearchIDMin_Hard
        public int SearchIDMin_Hard;
        //For Col : SearchIDMin_Normal
        public int SearchIDMin_Normal;
        //For Col : TargetItemID
        public int TargetItemID;
        //For Col : Time
        public int Time;
        //For Col : Type
        public int Type;
        //For Col : UnlockLike
        public int UnlockLike;
        //For Col : UnlockLv
        public int UnlockLv;
    }
    
    public class CRMPopup
    {
        public int AppearType;
        public int Condition;
        public int ID;
    }
    
    public class CRMPopupDetail
    {
        //For Col : GoodsID0
        public int GoodsID0;
        //For Col : GoodsID1
        public int GoodsID1;
        //For Col : GoodsRes
        public string GoodsRes;
        public int ID;
        //For Col : LootBoxNotice
        public int LootBoxNotice;
        //For Col : PopupID
        public int PopupID;
        //For Col : Style
        public int Style;
    }
    
    public class DeckSlot
    {
        public int Battle10;
        public int Battle5;
        public int ID;
        public int Pvp;
    }
    
    /// <summary>
    /// Three fixed ban slots, BannedHeroID_0 to _2, under one GroupId.
    /// </summary>
    public class DuelHeroBan
    {
        //For Col : BannedHeroID_0
        public int BannedHeroID_0;
        //For Col : BannedHeroID_1
        public int BannedHeroID_1;
        //For Col : BannedHeroID_2
        public int BannedHeroID_2;
        //For Col : GroupId
        public int GroupId;
    }
    
    /// <summary>
    /// Three reward slots, where RewardItemID_n pairs with RewardItemVal_n for n from 0 to 2.
    /// </summary>
    public class DuelRankReward
    {
        public int ID;
        public int RankingNum;
        //For Col : RankingRate
        public float RankingRate;
        public int RewardGroup;
        //For Col : RewardItemID_0
        public int RewardItemID_0;
        //For Col : RewardItemID_1
        public int RewardItemID_1;
        //For Col : RewardItemID_2
        public int RewardItemID_2;
        //For Col : RewardItemVal_0
        public int RewardItemVal_0;
        //For Col : RewardItemVal_1
        public int RewardItemVal_1;
        //For Col : RewardItemVal_2
        public int RewardItemVal_2;
    }
    
    /// <summary>
    /// The season dates are kept both as the strings that were loaded and as long times made by
    /// OnLoaded. The string fields are never changed by this type.
    /// </summary>
    public class DuelSeason
    {
        //For Col : End
        public string End;
        //For Col : GroupBuff
        public int GroupBuff;
        //For Col : HeroBanGroup
        public int HeroBanGroup;
        //For Col : RewardEnd
        public string RewardEnd;
        //For Col : RewardStart
        public string RewardStart;
        public int Season;
        //For Col : Start
        public string Start;
        //For Col : Len_Readonly
        public long StartTime;
        public long EndTime;
        public long RewardStartTime;
        public long RewardEndTime;
        
        /// <summary>
        /// Reads the four string fields, so it has to run after they are filled. Until it runs,
        /// StartTime, EndTime, RewardStartTime and RewardEndTime keep their default of 0. Each call
        /// overwrites all four, so calling it again after editing a string refreshes the matching
        /// time.
        /// </summary>
        public void OnLoaded()
        {
            StartTime = Datatable.MakeTime(Start);
            EndTime = Datatable.MakeTime(End);
            RewardStartTime = Datatable.MakeTime(RewardStart);
            RewardEndTime = Datatable.MakeTime(RewardEnd);
        }
    }
    
    public class DummyArena
    {
        public string Data;
        public int Key;
    }
    
    public class DummyDuel
    {
        //For Col : Data
        public string Data;
        //For Col : DuelScore
        public int DuelScore;
        //For Col : Key
        public int Key;
    }
    
    /// <summary>
    /// Each base stat has one int field. Item_0 to Item_5 are six fixed slots. RankUpBonus0 to
    /// RankUpBonus3 are four ID, Type and Val triples, and each triple belongs together by its
    /// digit.
    /// </summary>
    public class EquipTree
    {
        //For Col : BaseDEF_MASTERY
        public int BaseDEF_MASTERY;
        //For Col : BaseDEX
        public int BaseDEX;
        //For Col : BaseDODGE
        public int BaseDODGE;
        //For Col : BaseHIT_RATE
        public int BaseHIT_RATE;
        //For Col : BaseIGNORE_MAGICAL_DEF
        public int BaseIGNORE_MAGICAL_DEF;
        //For Col : BaseIGNORE_PHYSICAL_DEF
        public int BaseIGNORE_PHYSICAL_DEF;
        //For Col : BaseINT
        public int BaseINT;
        //For Col : BaseMAGICAL
        public int BaseMAGICAL;
        //For Col : BaseMAGICAL_CRITICAL_CHANCE
        public int BaseMAGICAL_CRITICAL_CHANCE;
        //For Col : BaseMAGICAL_CRITICAL_DAMAGE
        public int BaseMAGICAL_CRITICAL_DAMAGE;
        //For Col : BaseMAGICAL_DEF
        public int BaseMAGICAL_DEF;
        //For Col : BaseMAX_HP
        public int BaseMAX_HP;
        //For Col : BasePHYSICAL
        public int BasePHYSICAL;
        //For Col : BasePHYSICAL_CRITICAL_CHANCE
        public int BasePHYSICAL_CRITICAL_CHANCE;
        //For Col : BasePHYSICAL_CRITICAL_DAMAGE
        public int BasePHYSICAL_CRITICAL_DAMAGE;
        //For Col : BasePHYSICAL_DEF
        public int BasePHYSICAL_DEF;
        //For Col : BaseSTR
        public int BaseSTR;
        //For Col : BaseVAMPIRIC
        public int BaseVAMPIRIC;
        //For Col : BaseVIT
        public int BaseVIT;
        //For Col : ID
        public int ID;
        //For Col : Item_0
        public int Item_0;
        //For Col : Item_1
        public int Item_1;
        //For Col : Item_2
        public int Item_2;
        //For Col : Item_3
        public int Item_3;
        //For Col : Item_4
        public int Item_4;
        //For Col : Item_5
        public int Item_5;
        //For Col : Rank
        public int Rank;
        //For Col : RankUpBonus0ID
        public int RankUpBonus0ID;
        //For Col : RankUpBonus0Type
        public int RankUpBonus0Type;
        //For Col : RankUpBonus0Val
        public int RankUpBonus0Val;
        //For Col : RankUpBonus1ID
        public int RankUpBonus1ID;
        //For Col : RankUpBonus1Type
        public int RankUpBonus1Type;
        //For Col : RankUpBonus1Val
        public int RankUpBonus1Val;
        //For Col : RankUpBonus2ID
        public int RankUpBonus2ID;
        //For Col : RankUpBonus2Type
        public int RankUpBonus2Type;
        //For Col : RankUpBonus2Val
        public int RankUpBonus2Val;
        //For Col : RankUpBonus3ID
        public int RankUpBonus3ID;
        //For Col : RankUpBonus3Type
        public int RankUpBonus3Type;
        //For Col : RankUpBonus3Val
        public int RankUpBonus3Val;
        //For Col : TreeID
        public int TreeID;
    }
    
    public class EventAction
    {
        //For Col : CharacterID
        public int CharacterID;
        //For Col : CharacterType
        public int CharacterType;
        //For Col : DialogText
        
        public virtual string DialogText
        {
            get
            {
                // The text follows Key, not EventID, so two rows with the same EventID still read
                // separate dialog entries.
                return Datatable.Inst.GetML(this.GetType(), "DialogText", Key.ToString());
            }
        }
        
        //For Col : DialogType
        public int DialogType;
        //For Col : EnterAction
        public string EnterAction;
        //For Col : EventID
        public int EventID;
        //For Col : ExitAction
        public string ExitAction;
        //For Col : Key
        public int Key;
    }
    
    /// <summary>
    /// Holds two trigger slots, 0 and 1, each a Type with two values. ForcedClear uses the same
    /// Type, Val1 and Val2 shape.
    /// </summary>
    public class EventTrigger
    {
        //For Col : ForcedClearType
        public int ForcedClearType;
        //For Col : ForcedClearVal1
        public int ForcedClearVal1;
        //For Col : ForcedClearVal2
        public int ForcedClearVal2;
        public int ID;
        //For Col : Trigger0Type
        public int Trigger0Type;
        //For Col : Trigger0Val1
        public int Trigger0Val1;
        //For Col : Trigger0Val2
        public int Trigger0Val2;
        //For Col : Trigger1Type
        public int Trigger1Type;
        //For Col : Trigger1Val1
        public int Trigger1Val1;
        //For Col : Trigger1Val2
        public int Trigger1Val2;
    }
    
    public class EvoStat
    {
        public int Evo;
        public int FakeKey;
        public int HeroID;
        //For Col : StatID
        public int StatID;
        //For Col : StatType
        public int StatType;
        //For Col : StatVal
        public float StatVal;
    }

    public class ExtraBoss
    {
        public int BossPointGrade;
        //For Col : ClearEXBoss
        public int ClearEXBoss;
    }
    
    /// <summary>
    /// The reward amount is given as a separate min and max column. Nothing in this type checks how
    /// they relate.
    /// </summary>
    public class Gather_Herb
    {
        //For Col : Grade
        public int Grade;
        //For Col : HeroXP
        public int HeroXP;
        public int ID;
        //For Col : ImageRes
        public string ImageRes;
        public int RewardItemID;
        //For Col : RewardItemValMax
        public int RewardItemValMax;
        //For Col : RewardItemValMin
        public int RewardItemValMin;
        //For Col : SearchID
        public int SearchID;
        //For Col : Time
        public int Time;
    }
    
    /// <summary>
    /// Name is keyed by ID. The lumber amount comes as a separate min and max pair of columns.
    /// </summary>
    public class Gather_Tree
    {
        //For Col : Grade
        public int Grade;
        //For Col : HeroXP
        public int HeroXP;
        public int ID;
        //For Col : ImageRes
        public string ImageRes;
        //For Col : LumberMax
        public int LumberMax;
        //For Col : LumberMin
        public int LumberMin;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : SearchID
        public int SearchID;
        //For Col : Time
        public int Time;
    }
    
    /// <summary>
    /// Name is keyed by ID, like Gather_Tree.
    /// </summary>
    public class Gather_Vein
    {
        //For Col : CubicMax
        public int CubicMax;
        //For Col : CubicMin
        public int CubicMin;
        //For Col : Grade
        public int Grade;
        //For Col : HeroXP
        public int HeroXP;
        public int ID;
        //For Col : ImageRes
        public string ImageRes;
        public int RewardItemID;
        //For Col : RewardItemValMax
        public int RewardItemValMax;
        //For Col : RewardItemValMin
        public int RewardItemValMin;
        //For Col : SearchID
        public int SearchID;
        //For Col : Time
        public int Time;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
    }

    /// <summary>
    /// Two reward slots, RewardItemID_n with RewardItemVal_n for n 0 and 1.
    /// </summary>
    public class GBRanking
    {
        public int Ranking;
        //For Col : RewardItemID_0
        public int RewardItemID_0;
        //For Col : RewardItemID_1
        public int RewardItemID_1;
        //For Col : RewardItemVal_0
        public int RewardItemVal_0;
        //For Col : RewardItemVal_1
        public int RewardItemVal_1;
    }
    
    public class GBResearchCost
    {
        //For Col : CostGuildCoinVal
        public int CostGuildCoinVal;
        //For Col : CostRes_Cubic
        public int CostRes_Cubic;
        //For Col : CostRes_Dark
        public int CostRes_Dark;
        //For Col : CostRes_Lumber
        public int CostRes_Lumber;
        //For Col : CostResVal
        public int CostResVal;
        //For Col : CostType
        public int CostType;
        //For Col : EnableGuildLevel
        public int EnableGuildLevel;
        public int ID;
        //For Col : Level
        public int Level;
    }
    
    /// <summary>
    /// Desc and Name are keyed by ID. TargetRole is held as a string, while the other stat columns
    /// in this row are int.
    /// </summary>
    public class GBResearchSkill
    {
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        public int ID;
        
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        public int ResearchCostType;
        public int Stat;
        //For Col : StatAdd
        public float StatAdd;
        public int StatCal;
        public int StatDisplay;
        public int StatType;
        public string TargetRole;
    }

    public class GBSeason
    {
        //For Col : End
        public string End;
        public int Season;
        //For Col : Start
        public string Start;
    }

    /// <summary>
    /// Identified by GiantID. CharID, ItemTreeID, StatDataID and BonusStatGroupID are references
    /// held as plain ints.
    /// </summary>
    public class GiantData
    {
        public int BonusStatGroupID;
        public int CharID;
        public int GiantID;
        public int ItemTreeID;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                // Keyed by GiantID, not CharID. Two giants built on the same CharID therefore
                // still get their own names.
                return Datatable.Inst.GetML(this.GetType(), "Name", GiantID.ToString());
            }
        }
        
        public int StatDataID;
    }
    
    public class GiantExp
    {
        public int AccumExp;
        //For Col : BattleEvo
        public int BattleEvo;
        //For Col : BattleLevel
        public int BattleLevel;
        //For Col : BattleRank
        public int BattleRank;
        public int Level;
    }
    
    /// <summary>
    /// Every localized text here (BonusTag, DescPopupText, DescText, Name, UnlockText) is keyed by
    /// ID. The sale window arrives as two strings and becomes StartTime and EndTime only through
    /// OnLoaded.
    /// </summary>
    public class Goods
    {
        //For Col : AmountDisplay
        public int AmountDisplay;
        //For Col : BonusTag
        
        public virtual string BonusTag
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "BonusTag", ID.ToString());
            }
        }
        
        //For Col : BuffEventID
        public int BuffEventID;
        //For Col : BuyCountInitType
        public int BuyCountInitType;
        //For Col : ByMail
        public int ByMail;
        //For Col : ByMailUnit
        public int ByMailUnit;
        //For Col : Category
        public int Category;
        //For Col : CostItemID
        public int CostItemID;
        //For Col : CostItemVal
        public int CostItemVal;
        //For Col : CostTicketID
        public int CostTicketID;
        //For Col : CostTicketVal
        public int CostTicketVal;
        //For Col : DailyDuration
        public int DailyDuration;
        //For Col : DescPopupText
        
        public virtual string DescPopupText
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "DescPopupText", ID.ToString());
            }
        }
        
        //For Col : DescText
        
        public virtual string DescText
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "DescText", ID.ToString());
            }
        }
        
        //For Col : EffectCoreEvo
        public int EffectCoreEvo;
        //For Col : EffectCoreRank
        public int EffectCoreRank;
        //For Col : EffectIndex
        public int EffectIndex;
        //For Col : EffectItemTier
        public int EffectItemTier;
        public int ID;
        //For Col : ImageRes
        public string ImageRes;
        //For Col : InappID
        public int InappID;
        //For Col : IsEquipSummon
        public int IsEquipSummon;
        //For Col : IsExtinction
        public int IsExtinction;
        //For Col : IsVisible
        public int IsVisible;
        //For Col : KeepAfterMaxBuy
        public int KeepAfterMaxBuy;
        //For Col : MainQuestID
        public int MainQuestID;
        //For Col : MaxBuyCoolTime
        public int MaxBuyCoolTime;
        //For Col : MaxBuyCount
        public int MaxBuyCount;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : Order
        public int Order;
        //For Col : ResultColCount
        public int ResultColCount;
        //For Col : ResultNoMerge
        public int ResultNoMerge;
        //For Col : SaleEndDate
        public string SaleEndDate;
        //For Col : SaleStartDate
        public string SaleStartDate;
        //For Col : SubCategory
        public int SubCategory;
        //For Col : TagType
        public int TagType;
        //For Col : TriggerID
        public int TriggerID;
        public int Type;
        //For Col : UnlockText
        
        public virtual string UnlockText
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "UnlockText", ID.ToString());
            }
        }
        
        //For Col : Len_Readonly
        public long StartTime;
        public long EndTime;
        
        /// <summary>
        /// Reads SaleStartDate and SaleEndDate, so it has to run after those are set. Until then
        /// StartTime and EndTime stay 0. Each call rewrites both times from the current strings.
        /// </summary>
        public void OnLoaded()
        {
            // The start time is built from SaleStartDate and the end time from SaleEndDate. The
            // long fields do not share a name with the strings they come from, so renaming either
            // side has to keep this pairing.
            StartTime = Datatable.MakeTime(SaleStartDate);
            EndTime = Datatable.MakeTime(SaleEndDate);
        }
    }
    
    public class GoodsDesc
    {
        public int GoodsID;
        //For Col : GoodsRefID
        public int GoodsRefID;
        public int ID;
        //For Col : IsFirstBonus
        public int IsFirstBonus;
        //For Col : IsMainItem
        public int IsMainItem;
        //For Col : IsPaid
        public int IsPaid;
        public int ItemID;
        public int ItemVal;
        //For Col : ProvideType
        public int ProvideType;
        //For Col : SummonRate
        public float SummonRate;
    }
    
    /// <summary>
    /// Three reward slots, ItemID_n with ItemVal_n for n from 0 to 2. ConditionText is keyed by ID.
    /// </summary>
    public class GoodsGoal
    {
        //For Col : Condition
        public int Condition;
        //For Col : ConditionParam
        public int ConditionParam;
        //For Col : ConditionText
        
        public virtual string ConditionText
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "ConditionText", ID.ToString());
            }
        }
        
        //For Col : GoodsID
        public int GoodsID;
        //For Col : ID
        public int ID;
        //For Col : ItemID_0
        public int ItemID_0;
        //For Col : ItemID_1
        public int ItemID_1;
        //For Col : ItemID_2
        public int ItemID_2;
        //For Col : ItemVal_0
        public int ItemVal_0;
        //For Col : ItemVal_1
        public int ItemVal_1;
        //For Col : ItemVal_2
        public int ItemVal_2;
    }

    public class GroupBattle
    {
        //For Col : EnemyType
        public int EnemyType;
        public int Evo;
        public int FakeKey;
        public int Group;
        public int Level;
        //For Col : LimitBreak
        public int LimitBreak;
        public int Point;
        public int Rank;
        //For Col : StartPos
        public int StartPos;
        public int Time;
    }
    
    public class GroupBattleReward
    {
        public int Gold;
        public int Grade;
        public int Max;
        public int Min;
        public int OpenTime;
    }
    
    /// <summary>
    /// Desc and Name are keyed by ID. Upgrade costs are three separate resource columns rather than
    /// an item list.
    /// </summary>
    public class GuildBuilding
    {
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        //For Col : EnableHallLv
        public int EnableHallLv;
        public int ID;
        //For Col : MaxUpgradeLevel
        public int MaxUpgradeLevel;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : UpgradeRes_Cubic
        public int UpgradeRes_Cubic;
        //For Col : UpgradeRes_Dark
        public int UpgradeRes_Dark;
        //For Col : UpgradeRes_Lumber
        public int UpgradeRes_Lumber;
    }
    
    public class GuildShop
    {
        //For Col : CostItemID
        public int CostItemID;
        //For Col : CostItemVal
        public int CostItemVal;
        //For Col : GuildLv
        public int GuildLv;
        //For Col : ItemID
        public int ItemID;
        //For Col : Key
        public int Key;
        //For Col : Num
        public int Num;
        //For Col : NumAddPerGuildLv
        public float NumAddPerGuildLv;
        //For Col : Season
        public int Season;
    }
    
    public class GuildUpgrade
    {
        //For Col : BattleTowerSlot
        public int BattleTowerSlot;
        //For Col : BattleTowerUpCost
        public int BattleTowerUpCost;
        //For Col : HallUpCost
        public int HallUpCost;
        public int Level;
        //For Col : MaxMember
        public int MaxMember;
        //For Col : StorageCapacity
        public int StorageCapacity;
        //For Col : StorageEnableHallLevel
        public int StorageEnableHallLevel;
        //For Col : StorageUpCost
        public int StorageUpCost;
    }

    /// <summary>
    /// Three cost slots, CostItemID_n with CostItemVal_n for n from 0 to 2.
    /// </summary>
    public class Hall
    {
        //For Col : BuildTime
        public int BuildTime;
        //For Col : CostItemID_0
        public int CostItemID_0;
        //For Col : CostItemID_1
        public int CostItemID_1;
        //For Col : CostItemID_2
        public int CostItemID_2;
        //For Col : CostItemVal_0
        public int CostItemVal_0;
        //For Col : CostItemVal_1
        public int CostItemVal_1;
        //For Col : CostItemVal_2
        public int CostItemVal_2;
        //For Col : EnableMasterLevel
        public int EnableMasterLevel;
        public int IsFreeComplete;
        //For Col : Level
        public int Level;
        //For Col : StorageRaidRate
        public float StorageRaidRate;
    }

    /// <summary>
    /// Holds only an ID. Title is looked up per read under that ID.
    /// </summary>
    public class HelpGroup
    {
        public int ID;
        
        //For Col : Title
        
        public virtual string Title
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Title", ID.ToString());
            }
        }
    }
    
    public class HelpText
    {
        //For Col : GroupID
        public int GroupID;
        //For Col : Key
        public int Key;
        //For Col : Text
        
        public virtual string Text
        {
            get
            {
                // Keyed by Key. GroupID plays no part in which text is returned.
                return Datatable.Inst.GetML(this.GetType(), "Text", Key.ToString());
            }
        }
    }

    /// <summary>
    /// Identified by HeroID. The three inscription slots are the fixed fields InscriptionID_0 to
    /// _2.
    /// </summary>
    public class HeroData
    {
        public int BonusStatGroupID;
        public int CharID;
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                // Keyed by HeroID. CharID is a separate field and is not used for any text here.
                return Datatable.Inst.GetML(this.GetType(), "Desc", HeroID.ToString());
            }
        }
        
        //For Col : HeroID
        public int HeroID;
        //For Col : HeroPieceItemID
        public int HeroPieceItemID;
        //For Col : InitEvoGrade
        public int InitEvoGrade;
        //For Col : InscriptionID_0
        public int InscriptionID_0;
        //For Col : InscriptionID_1
        public int InscriptionID_1;
        //For Col : InscriptionID_2
        public int InscriptionID_2;
        public int ItemTreeID;
        public int MaxEvoGrade;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", HeroID.ToString());
            }
        }
        
        public int StatDataID;
        public int ListState;
    }
    
    public class HeroEvoUp
    {
        //For Col : EvoCostHeroPiece
        public int EvoCostHeroPiece;
        //For Col : EvoCostItemID
        public int EvoCostItemID;
        //For Col : EvoCostItemVal
        public int EvoCostItemVal;
        //For Col : HeroCoreSlot
        public int HeroCoreSlot;
        //For Col : HeroEvoNext
        public int HeroEvoNext;
        //For Col : SummonAgainHeroPiece
        public int SummonAgainHeroPiece;
        //For Col : SummonCostHeroPiece
        public int SummonCostHeroPiece;
    }
    
    public class HeroExp
    {
        public int AccumExp;
        public int FitRank;
        public int Level;
    }
    
    public class HeroSelect
    {
        public int Evo;
        //For Col : HeroID
        public int HeroID;
        public int ID;
        //For Col : SelectID
        public int SelectID;
    }

    public class ImmuneAbnormal
    {
        public int AbnormalState;
        public int FakeKey;
        public int ID;
    }
    
    /// <summary>
    /// Product IDs are kept per store as strings. Price is also a string, so it has to be parsed
    /// before any arithmetic.
    /// </summary>
    public class Inapp
    {
        //For Col : ID
        public int ID;
        //For Col : ItemIDApple
        public string ItemIDApple;
        //For Col : ItemIDGoogle
        public string ItemIDGoogle;
        //For Col : Price
        public string Price;
    }
    
    /// <summary>
    /// Three cost items, CostItemID_0 to _2, each with five amounts. CostItemVal_i_j belongs to
    /// CostItemID_i, with j running from 0 to 4. For example, CostItemVal_1_3 is the fourth amount
    /// for CostItemID_1.
    /// </summary>
    public class InscriptionData
    {
        //For Col : CostItemID_0
        public int CostItemID_0;
        //For Col : CostItemID_1
        public int CostItemID_1;
        //For Col : CostItemID_2
        public int CostItemID_2;
        //For Col : CostItemVal_0_0
        public int CostItemVal_0_0;
        //For Col : CostItemVal_0_1
        public int CostItemVal_0_1;
        //For Col : CostItemVal_0_2
        public int CostItemVal_0_2;
        //For Col : CostItemVal_0_3
        public int CostItemVal_0_3;
        //For Col : CostItemVal_0_4
        public int CostItemVal_0_4;
        //For Col : CostItemVal_1_0
        public int CostItemVal_1_0;
        //For Col : CostItemVal_1_1
        public int CostItemVal_1_1;
        //For Col : CostItemVal_1_2
        public int CostItemVal_1_2;
        //For Col : CostItemVal_1_3
        public int CostItemVal_1_3;
        //For Col : CostItemVal_1_4
        public int CostItemVal_1_4;
        //For Col : CostItemVal_2_0
        public int CostItemVal_2_0;
        //For Col : CostItemVal_2_1
        public int CostItemVal_2_1;
        //For Col : CostItemVal_2_2
        public int CostItemVal_2_2;
        //For Col : CostItemVal_2_3
        public int CostItemVal_2_3;
        //For Col : CostItemVal_2_4
        public int CostItemVal_2_4;
        public int ID;
        //For Col : ImageRes
        public string ImageRes;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        public int StatID;
        public int StatType;
        public int StatVal;
    }
    
    public class InscriptionSlot
    {
        //For Col : Key
        public int Key;
        //For Col : Lv
        public int Lv;
        //For Col : Price
        public int Price;
        //For Col : SlotNum
        public int SlotNum;
        //For Col : Time
        public int Time;
        //For Col : UnlockHeroLv
        public int UnlockHeroLv;
    }
    
    /// <summary>
    /// Six stat slots, each an ID, Type and Val triple, from Stat_0 to Stat_5. As the column notes
    /// show, the fields add underscores that the column names lack. Name and Tooltip are keyed by
    /// ID.
    /// </summary>
    public class ItemBase
    {
        //For Col : GoldForCraft
        public int GoldForCraft;
        public string Icon;
        public int ID;
        public int InstantPurchase;
        public int InvenHidden;
        public int IsFrame;
        //For Col : IsTooltipAmount
        public int IsTooltipAmount;
        //For Col : Level
        public int Level;
        //For Col : MaterialID
        public int MaterialID;
        //For Col : MaterialNum
        public int MaterialNum;
        //For Col : MaterialSubID
        public int MaterialSubID;
        //For Col : MaterialSubNum
        public int MaterialSubNum;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : PriceCash
        public int PriceCash;
        //For Col : PriceGold
        public int PriceGold;
        public int Rank;
        //For Col : SaleGold
        public int SaleGold;
        //For Col : Stat0ID
        public int Stat_0_ID;
        //For Col : Stat0Type
        public int Stat_0_Type;
        //For Col : Stat0Val
        public int Stat_0_Val;
        //For Col : Stat1ID
        public int Stat_1_ID;
        //For Col : Stat1Type
        public int Stat_1_Type;
        //For Col : Stat1Val
        public int Stat_1_Val;
        //For Col : Stat2ID
        public int Stat_2_ID;
        //For Col : Stat2Type
        public int Stat_2_Type;
        //For Col : Stat2Val
        public int Stat_2_Val;
        //For Col : Stat3ID
        public int Stat_3_ID;
        //For Col : Stat3Type
        public int Stat_3_Type;
        //For Col : Stat3Val
        public int Stat_3_Val;
        //For Col : Stat4ID
        public int Stat_4_ID;
        //For Col : Stat4Type
        public int Stat_4_Type;
        //For Col : Stat4Val
        public int Stat_4_Val;
        //For Col : Stat5ID
        public int Stat_5_ID;
        //For Col : Stat5Type
        public int Stat_5_Type;
        //For Col : Stat5Val
        public int Stat_5_Val;
        public int Tier;
        //For Col : Tooltip
        
        public virtual string Tooltip
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Tooltip", ID.ToString());
            }
        }
        
        public int Type;
        public int Val0;
        public int Val1;
    }
    
    public class ItemSelect
    {
        public int ItemID;
        public int Key;
        //For Col : SelectID
        public int SelectID;
    }

    public class LanguageSupport
    {
        //For Col : Code
        public string Code;
        //For Col : Name
        public string Name;
        //For Col : SystemLanguage
        public string SystemLanguage;
    }
    
    /// <summary>
    /// One row per level, with the caps and unlocks for that level held as plain ints.
    /// </summary>
    public class LevelData
    {
        public int Exp;
        public int Level;
        public int MaxDungeonToken;
        public int MaxEnergyCharge;
        //For Col : MaxEther
        public int MaxEther;
        public int UnlockContents;
    }
    
    /// <summary>
    /// Four reward slots, where RewardItemID_n pairs with RewardItemVal_n for n from 0 to 3.
    /// </summary>
    public class MainQuest
    {
        public int ID;
        //For Col : ObjStageID
        public int ObjStageID;
        //For Col : RewardItemID_0
        public int RewardItemID_0;
        //For Col : RewardItemID_1
        public int RewardItemID_1;
        //For Col : RewardItemID_2
        public int RewardItemID_2;
        //For Col : RewardItemID_3
        public int RewardItemID_3;
        //For Col : RewardItemVal_0
        public int RewardItemVal_0;
        //For Col : RewardItemVal_1
        public int RewardItemVal_1;
        //For Col : RewardItemVal_2
        public int RewardItemVal_2;
        //For Col : RewardItemVal_3
        public int RewardItemVal_3;
        //For Col : SearchID
        public int SearchID;
    }
    
    /// <summary>
    /// Identified by MonsterID. The scale and skill-rank values are float multipliers stored as
    /// loaded.
    /// </summary>
    public class MonsterData
    {
        public int CharID;
        public int ItemTreeID;
        public int MonsterID;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                // Keyed by MonsterID, not CharID, so monsters sharing a CharID can still carry
                // different names.
                return Datatable.Inst.GetML(this.GetType(), "Name", MonsterID.ToString());
            }
        }
        
        //For Col : ScaleMultiplier
        public float ScaleMultiplier;
        //For Col : SkillRankRate
        public float SkillRankRate;
        public int StatDataID;
    }
    
    public class MonsterStatBonus
    {
        //For Col : Damage
        public float Damage;
        public float Def;
        //For Col : Grade
        public int Grade;
        //For Col : IsBoss
        public int IsBoss;
        //For Col : Key
        public int Key;
        //For Col : MaxHP
        public float MaxHP;
        //For Col : SearchID
        public int SearchID;
    }

    public class NewbieAttend
    {
        public int Day;
        public int ItemID;
        public int ItemVal;
    }

    /// <summary>
    /// Name and Title are both keyed by ID. CharID takes no part in the text lookup.
    /// </summary>
    public class NPCData
    {
        //For Col : CashValForScout
        public int CashValForScout;
        public int CharID;
        public int CraftType_0;
        public int CraftType_1;
        public int DialogCraft00;
        public int DialogCraft01;
        public int DialogCraft10;
        public int DialogCraft11;
        //For Col : DialogCraftBusy
        public int DialogCraftBusy;
        //For Col : DialogCraftStart
        public int DialogCraftStart;
        public int DialogIntro;
        public int DialogShopBuy;
        public int DialogShopDefault;
        //For Col : DialogShopSoldout
        public int DialogShopSoldout;
        public int ID;
        public int LikeForAddSlot_0;
        public int LikeForAddSlot_1;
        public int LikeForScout;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : Title
        
        public virtual string Title
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Title", ID.ToString());
            }
        }
    }

    public class ParentDist
    {
        //For Col : Child
        public int Child;
        public int FakeKey;
        public int Parent;
        public float Value;
    }

    public partial class PassiveSkill
    {
        //For Col : Desc
        
        public virtual string Desc
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Desc", ID.ToString());
            }
        }
        
        public string Icon;
        public int ID;
        //For Col : Name
        
        public virtual string Name
        {
            get
            {
                return Datatable.Inst.GetML(this.GetType(), "Name", ID.ToString());
            }
        }
        
        //For Col : Stat0Base
        public float Stat_0_Base;
        //For Col : Stat0ID
        public int Stat_0_ID;
        //For Col : Stat0Type
        public int Stat_0_Type;
        //For Col : Stat0Up
        public float Stat_0_Up;
        //For Col : Stat1Base
        public float Stat_1_Base;
        //For Col : Stat1ID
        public int Stat_1_ID;
        //For Col : Stat1Type
        public int Stat_1_Type;
        //For Col : Stat1Up
        public float Stat_1_Up;
    }
    #endregion
}
