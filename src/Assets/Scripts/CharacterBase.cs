/*
 * Sets up a pooled battle character from one of several data sources, tracks its buffs' visual
 * effects and icons, and derives skill levels, skill data and danger-skill timing from tables and
 * animation overrides. Each public Initialize overload runs the same sequence: InitValue resets
 * state and returns buff data to the static pools, InitSkillLvs fills skillLvs with one entry per
 * skill-set slot, the private Initialize builds the parallel activeSkillDatas list and preloads
 * resources, then statCalculator.SetData and CalcStat finish the stats. Buff visuals share
 * buffLayerDatas, which maps each effect layer to the one buff currently shown on it. StartNewGame
 * must recreate the static pools before characters for a new game are set up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public partial class CharacterBase : MonoBehaviour
{
	/// <summary>
	/// Updates the buff icon when one stack of a buff goes away; number is the stack count shown
	/// before the change, so 1 hides the icon and anything larger shows number - 1. An unknown buff
	/// (index below 0) leaves the UI untouched.
	/// </summary>
	private void HideBuffIcon( int idBuff, bool isBuff, int number )
	{
		var buffIndex = GetBuffIndex( idBuff, isBuff );

		if( buffIndex < 0 )
		{
			return;
		}

		var buffCount = GetBuffCount( isBuff, true );

		// Own elite characters show icons per slot in up to four positions, while other characters
		// use the character-based HideBuffIcon overload.
		if( isMyElite == true )
		{
			if( number == 1 )
			{
				// The last argument tells the UI whether more than three buffs remain. For
				// example, with buffCount 5 it passes 4 > 3, which is true.
				PreGameUIHandler.Inst.HideBuffIcon( uiSlotIndex, isBuff, buffIndex, ( buffCount - 1 ) > 3 );

				// When one of the first three icons is hidden, the stack at position 3 is shown
				// with its own stack count.
				if( buffIndex < 3 )
				{
					var stackData = GetBuffStackData( 3, isBuff );

					if( stackData != null )
					{
						PreGameUIHandler.Inst.ShowBuffIcon( uiSlotIndex, isBuff, true, Datatable.Inst.dtBuff[ stackData.idBuff ].Icon, stackData.buffDatas.Count );
					}
				}
			}
			else
			{
				PreGameUIHandler.Inst.ChangeBuffIconNumber( uiSlotIndex, isBuff, buffIndex, number - 1 );
			}
		}
		else
		{
			// Other characters hide their icon only when fewer than four buffs exist and this was
			// the last stack.
			if( buffCount < 4 && number == 1 )
			{
				PreGameUIHandler.Inst.HideBuffIcon( this, isBuff );
			}
		}
	}

	/// <summary>
	/// Plays a buff's start effect and then its loop effect, and reports each new effect through
	/// setEffectFunc so the caller can keep it in effect1 or effect2. A positive layer first takes
	/// that layer over, which can stop another buff's visible effect.
	/// </summary>
	private void PlayBuffEffect( string startEffect, string loopEffect, int layer, bool isSymbol, Material symbolMat, BasicBuffData buffData, Action< SkillEffect > setEffectFunc, CharacterBase from )
	{
		if( layer > 0 )
		{
			UpdateBuffEffectLayer( layer, buffData );
		}

		SkillEffect effect = null;

		if( string.IsNullOrEmpty( startEffect ) == false )
		{
			// A start effect that is named but not pooled leaves effect null, so neither the start
			// effect nor the loop effect plays.
			if( GameObjectPool.ContainsKey( startEffect ) )
			{
				effect = PlayEffect( from, this, null, startEffect, false, false );
			}

			if( effect )
			{
				if( isSymbol )
				{
					effect.ChangeSymbolMaterial( symbolMat );
				}

				setEffectFunc( effect );

				// When the start effect fires this callback, the loop effect replaces it only
				// while buffData.isShow is still true. A buff stopped by StopBuffEffect in the
				// meantime therefore gets no loop.
				effect.SetCallback( ( curEffect ) =>
				{
					if( string.IsNullOrEmpty( loopEffect ) == false &&
						GameObjectPool.ContainsKey( loopEffect ) == true )
					{
						if( buffData.isShow == true )
						{
							effect = PlayEffect( from, this, null, loopEffect, false, false );
	
							if( effect != null &&
								isSymbol )
							{
								effect.ChangeSymbolMaterial( symbolMat );
							}
	
							setEffectFunc( effect );
						}
					}
					else
					{
						// With no usable loop effect, the caller's slot is cleared so it no longer
						// holds the finished start effect.
						setEffectFunc( null );
					}
				} );
			}
		}
		else
		{
			// Buffs without a start effect go straight to the loop effect.
			if( string.IsNullOrEmpty( loopEffect ) == false &&
				GameObjectPool.ContainsKey( loopEffect ) == true )
			{
				effect = PlayEffect( from, this, null, loopEffect, false, false );

				if( effect != null &&
					isSymbol )
				{
					effect.ChangeSymbolMaterial( symbolMat );
				}

				setEffectFunc( effect );
			}
		}
	}

	/// <summary>
	/// Marks an arena buff as ended and swaps both of its effect slots to the end effects. A buff
	/// id missing from dtBuff returns early, before isEnd is set.
	/// </summary>
	public void PlayBuffEndEffects( ArenaBuffData arenaBuffData )
	{
		Datatable.Buff buff;

		if( Datatable.Inst.dtBuff.TryGetValue( arenaBuffData.idBuff, out buff ) == false )
		{
			return;
		}

		arenaBuffData.isEnd = true;

		// Only the first end effect takes the symbol material; the second always plays with
		// isSymbol false.
		PlayBuffEndEffect( buff.EndEffect1, buff.IsSymbol, arenaBuffData.symbolMaterial, arenaBuffData.effect1, ( effect ) =>
		{
			arenaBuffData.effect1 = effect;
		}, arenaBuffData.from );

		PlayBuffEndEffect( buff.EndEffect2, false, null, arenaBuffData.effect2, ( effect ) =>
		{
			arenaBuffData.effect2 = effect;
		}, arenaBuffData.from );
	}

	/// <summary>
	/// This is the same end sequence for ordinary buffs, with the table row and symbol material
	/// supplied by the caller.
	/// </summary>
	private void PlayBuffEndEffects( BasicBuffData buffData, Datatable.Buff buff, Material symbolMaterial, CharacterBase from )
	{
		buffData.isEnd = true;

		PlayBuffEndEffect( buff.EndEffect1, buff.IsSymbol, symbolMaterial, buffData.effect1, ( effect ) =>
		{
			buffData.effect1 = effect;
		}, from );

		PlayBuffEndEffect( buff.EndEffect2, false, null, buffData.effect2, ( effect ) =>
		{
			buffData.effect2 = effect;
		}, from );
	}

	/// <summary>
	/// Replaces prevEffect with the end effect and stores the result through setEffectFunc. If the
	/// end effect is empty or not pooled, it returns before stopping prevEffect, so the running
	/// effect keeps playing.
	/// </summary>
	private void PlayBuffEndEffect( string endEffect, bool isSymbol, Material symbolMaterial, SkillEffect prevEffect, Action< SkillEffect > setEffectFunc, CharacterBase from )
	{
		if( string.IsNullOrEmpty( endEffect ) == true ||
			GameObjectPool.ContainsKey( endEffect ) == false )
		{
			return;
		}

		if( prevEffect )
		{
			prevEffect.StopEffect();
		}

		var effect = PlayEffect( from, this, null, endEffect, false, false );

		if( effect != null &&
			isSymbol )
		{
			effect.ChangeSymbolMaterial( symbolMaterial );
		}

		setEffectFunc( effect );
	}

	/// <summary>
	/// Hides a buff: it clears isShow, stops both effects and frees the layers they held. A layer
	/// is released only when its effect was actually present. The dtBuff indexer throws if idBuff
	/// is not in the table.
	/// </summary>
	private void StopBuffEffect( BasicBuffData buffData )
	{
		var buff = Datatable.Inst.dtBuff[ buffData.idBuff ];

		buffData.isShow = false;

		if( buffData.effect1 )
		{
			buffData.effect1.StopEffect();
			buffData.effect1 = null;

			if( buff.Layer1 > 0 )
			{
				buffLayerDatas.Remove( buff.Layer1 );
			}
		}

		if( buffData.effect2 )
		{
			buffData.effect2.StopEffect();
			buffData.effect2 = null;

			if( buff.Layer2 > 0 )
			{
				buffLayerDatas.Remove( buff.Layer2 );
			}
		}
	}

	/// <summary>
	/// Keeps one buff per effect layer, and the newest caller wins. The previous owner is stopped
	/// only when it is a different buff that is still shown.
	/// </summary>
	private void UpdateBuffEffectLayer( int layer, BasicBuffData buffData )
	{
		if( buffLayerDatas.ContainsKey( layer ) )
		{
			var lastBuffData = buffLayerDatas[ layer ];

			if( lastBuffData != buffData &&
				lastBuffData.isShow == true )
			{
				StopBuffEffect( lastBuffData );
			}

			// StopBuffEffect may already have removed this key, and the indexer assignment adds it
			// back in that case.
			buffLayerDatas[ layer ] = buffData;
		}
		else
		{
			buffLayerDatas.Add( layer, buffData );
		}
	}

	public GameCharacterType gameCharType { get; private set; }
	public int characterIndex { get; private set; }
	public int characterIndexSelf { get; private set; }

	public int reservedPosIndex { get; private set; }
	public CHARACTER_TYPE charType { get; private set; }
	public int idData { get; private set; }
	public int idSubData { get; private set; }
	public float touchChargeTimeRate { get; private set; }

	public float hpPercent
	{
		get
		{
			// Divides as double before narrowing to float. For example, CurHP 250 and MaxHP 1000
			// give 0.25.
			return ( float )( ( double )CurHP / ( double )MaxHP );
		}
	}

	public long totalDamage
	{
		get
		{
			// Negative accumulated damage reads as 0.
			return Math.Max( _totalDamage, 0 );
		}
	}

	public bool isDead { get; private set; }
	public bool isSendDead { get; private set; }
	public bool isPlayingGame { get; private set; }
	public bool isWillPlayingGame { get; private set; }

	public bool isCanResurrect
	{
		get
		{
			// Summons have a non-null owner (set in InitializeSummon), so they can never be
			// resurrected.
			return isDead == true &&
					isExceptGame == false &&
					owner == null;
		}
	}

	private bool isArenaBattle
	{
		get
		{
			return PreGameHandler.Inst.isArenaBattle;
		}
	}

	public GameCharacterType	colleagueType { get; private set; }
	public GameCharacterType	enemyType { get; private set; }

	public Datatable.CharData	charData	{ get; private set; }
	public Quaternion			initialRot	{ get; private set; }

	public float capsuleRadius
	{
		get
		{
			return _capsuleRadius;
		}
	}

	public float capsuleHeight
	{
		get
		{
			return _capsuleHeight;
		}
	}

	public Transform GetBoneTransform( BoneType type )
	{
		// boneRefs is indexed by BoneType and filled in Start, so it is only valid after Start's
		// first frame.
		return boneRefs[ ( int )type ];
	}

	public CharacterBase skillObjective { get; private set; }

	/// <summary>
	/// Reuses a pooled instance when one is available and otherwise allocates a new one.
	/// </summary>
	private T PopData< T >( Stack< T > pool )
		where T : new()
	{
		if( pool.Count <= 0 )
		{
			return new T();
		}

		return pool.Pop();
	}

	private void PushData< T >( Stack< T > pool, T item )
	{
		pool.Push( item );
	}

	/// <summary>
	/// Replaces the static pools shared by all characters, so nothing pooled in an earlier game
	/// carries over. Only the buff-stack pool matching the battle type is rebuilt. Resetting
	/// uidNext makes the first uid handed out 1, because callers use ++uidNext.
	/// </summary>
	public static void StartNewGame()
	{
		if( PreGameHandler.Inst.isArenaRealBattle )
		{
			arenaBuffStackDataPool = new Stack< ArenaBuffData >();
		}
		else
		{
			buffStackDataPool = new Stack< BuffStackData >();
		}

		buffDataPool = new Stack< BuffData >();
		buffElementDataPool = new Stack< BuffElementData >();
		uidNext = 0;
	}

	/// <summary>
	/// This is a plain counter changed only by IncRef and DecRef; InitValue resets it to 0 except
	/// on resurrection.
	/// </summary>
	public int refCount { get; private set; }

	public void IncRef()
	{
		refCount++;
	}

	public void DecRef()
	{
		refCount--;
	}

	/// <summary>
	/// Caches components once per instance. MakeAnimationClipPairs needs animator, so it runs after
	/// that lookup.
	/// </summary>
	private void Awake()
	{
		nvAgent = GetComponent< NavMeshAgent >();
		animator = GetComponent< Animator >();
		capsuleCollider = GetComponent< CapsuleCollider >();
		transformRef = transform;

		MakeAnimationClipPairs();

		var baseInfo = GetComponent< CharacterBaseInfo >();

		// CharacterBaseInfo only carries RunAnimSpeed, so it is read here and then destroyed.
		if( baseInfo != null )
		{
			runAnimSpeed = baseInfo.RunAnimSpeed;
			Destroy( baseInfo );
		}

		renderers = GetComponentsInChildren< Renderer >();
	}

	/// <summary>
	/// Runs as a coroutine. Bone and projectile lookups happen at once, and material collection and
	/// the battle start follow from the next frame.
	/// </summary>
	private IEnumerator Start()
	{
		string[] boneNames = { "Master", "Ref_Bip01 Spine2", "Ref_Bip01 Head" };

		for( var i = 0; i < 3; ++i )
		{
			boneRefs[ i ] = Giant.Util.FindChildRecursively( transformRef, boneNames[ i ] );
		}

		var idx = 0;
		var charString = Giant.Util.GetStringBuilder();
		charString.Append( "ProjectileBone" );
		// Looks for children named ProjectileBone0, ProjectileBone1 and so on, and stops at the
		// first missing index.
		while( true )
		{
			charString.Append( idx );
			var projectileTrans = Giant.Util.FindChildRecursively( transformRef, charString.ToString() );

			if( projectileTrans != null )
			{
				projectileBones.Add( projectileTrans );
				charString.Remove( charString.Length - 1, 1 );
				++idx;
				continue;
			}

			break;
		}

		yield return null;

		// Renderer.materials returns per-renderer material instances. Only those using the named
		// shader are kept in characterMaterials.
		characterMaterials.Clear();

		for( var i = 0; i < renderers.Length; ++i )
		{
			var mats = renderers[ i ].materials;

			for( var j = 0; j < mats.Length; j++ )
			{
				if( mats[ j ].shader != null &&
					mats[ j ].shader.name.Equals( "TalvaRio/ToonBasicOverlay" ) == true )
				{
					characterMaterials.Add( mats[ j ] );
				}
			}
		}

		// Group-battle heroes start the group battle flow, and other characters start the arena
		// flow only in an arena battle.
		if( charType == CHARACTER_TYPE.GROUP_HERO )
		{
			PlayGameForGroupBattle();
		}
		else if( isArenaBattle )
		{
			PlayGameForArenaBattle();
		}
	}

	private void Update()
	{
		// The per-frame move check runs only while a move is in progress.
		if( isMoving == true )
		{
			UpdateCheckMove();
		}
	}

	/// <summary>
	/// Restores full opacity on every material with a _Color property whenever the object is
	/// enabled again, such as when it comes back from a pool.
	/// </summary>
	private void OnEnable()
	{
		if( renderers != null )
		{
			for( var i = 0; i < renderers.Length; ++i )
			{
				var mats = renderers[ i ].materials;

				for( var j = 0; j < mats.Length; j++ )
				{
					if( mats[ j ].HasProperty( "_Color" ) == true )
					{
						var color = mats[ j ].color;
						color.a = 1.0f;
						mats[ j ].color = color;
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets up a hero. Order matters here: InitValue clears skillLvs before InitSkillLvs appends to
	/// it, the private Initialize reads skillLvs, and SetData receives the freshly cleared
	/// contBuffElementDatas before CalcStat runs.
	/// </summary>
	public void Initialize( GiantHeroData heroData,
							float statMultiplier,
							GameCharacterType gameCharType,
							int characterIndex,
							bool isMyElite,
							Dictionary< int, float > buffEvents,
							GiantSearchBuff searchBuff,
							GiantDictionary< int, int > researchSkills,
							GiantDictionary< int, GiantCoreData > coreInventory,
							List< Datatable.WorldBossOption > worldBossOptions )
	{
		var idCharData = heroData.idCharData;

		InitValue( false );
		InitSkillLvs( idCharData, heroData.skill );
		Initialize( gameCharType, characterIndex, isMyElite, CHARACTER_TYPE.HERO, heroData.idHero, 0, idCharData );
		statCalculator.SetData( heroData, searchBuff, coreInventory, researchSkills, heroData.GetEquipCostumeID(), statMultiplier, buffEvents, contBuffElementDatas, worldBossOptions );
		CalcStat( 0, 0 );
	}

	public void Initialize( GiantGiantData giantData,
							GameCharacterType gameCharType,
							int characterIndex,
							GiantDictionary< int, int > researchSkills )
	{
		var giantExpData = giantData.giantExp;
		var idCharData = giantData.idCharData;

		InitValue( false );
		// Giants use their battle rank as the level of every skill, with the fatal skill scaled
		// inside InitSkillLvs.
		InitSkillLvs( idCharData, giantExpData.BattleRank, false );
		Initialize( gameCharType, characterIndex, false, CHARACTER_TYPE.GIANT, giantData.idGiant, 0, idCharData );
		statCalculator.SetData( giantData, researchSkills, null, contBuffElementDatas );
		CalcStat( 0, 0 );
	}

	public void Initialize( GiantSlot giantSlot,
							GameCharacterType gameCharType,
							int characterIndex,
							GiantDictionary< int, int > researchSkills,
							GiantDictionary< int, int > guildResearchSkills,
							long initHP,
							long maxHP )
	{
		var giantExpData = giantSlot.giantExp;
		var idCharData = giantSlot.idCharData;

		InitValue( false );
		InitSkillLvs( idCharData, giantExpData.BattleRank, false );
		Initialize( gameCharType, characterIndex, false, CHARACTER_TYPE.GIANT, giantSlot.idGiant, 0, idCharData );
		statCalculator.SetData( giantSlot, researchSkills, guildResearchSkills, contBuffElementDatas );
		// The slot's saved HP and maximum HP are passed to CalcStat, where the other overloads
		// pass zeros.
		CalcStat( initHP, maxHP );
	}

	public void Initialize( GiantTowerData towerData,
							GameCharacterType gameCharType,
							int characterIndex )
	{
		var towerUpCost = towerData.towerUpCost;
		var idCharData = towerData.idCharData;

		InitValue( false );
		InitSkillLvs( idCharData, towerUpCost.BattleRank, false );
		Initialize( gameCharType, characterIndex, false, CHARACTER_TYPE.TOWER, towerData.idTower, 0, idCharData );
		statCalculator.SetData( towerData, contBuffElementDatas );
		CalcStat( 0, 0 );
	}

	public void Initialize( GuildTowerData towerData,
							GameCharacterType gameCharType,
							int characterIndex )
	{
		var towerUpCost = towerData.towerUpCost;
		var idCharData = towerData.idCharData;

		InitValue( false );
		InitSkillLvs( idCharData, towerUpCost.BattleRank, false );
		Initialize( gameCharType, characterIndex, false, CHARACTER_TYPE.TOWER, towerData.idTower, 0, idCharData );
		statCalculator.SetData( towerData, contBuffElementDatas );
		CalcStat( 0, 0 );
	}

	public void Initialize( Datatable.StageEnemiesInfo stageEnemiesInfo,
							Datatable.MonsterData monsterData,
							GameCharacterType gameCharType,
							int characterIndex,
							CHARACTER_TYPE charType,
							int idMonsterStatBonus )
	{
		var idCharData = monsterData.CharID;
		// The skill level is SkillRankRate times the stage rank, truncated and kept at least 1.
		// For example, 0.5 × 3 = 1.5 gives 1, and 0.2 × 2 = 0.4 also gives 1.
		var skillLv = Mathf.Max( ( int )( monsterData.SkillRankRate * stageEnemiesInfo.Rank() ), 1 );

		InitValue( false );
		InitSkillLvs( idCharData, skillLv, false );
		// Monsters are the only source here that passes a scale multiplier.
		Initialize( gameCharType, characterIndex, false, charType, monsterData.MonsterID, 0, idCharData, monsterData.ScaleMultiplier );
		statCalculator.SetData( stageEnemiesInfo, monsterData, idMonsterStatBonus, contBuffElementDatas );
		CalcStat( 0, 0 );
	}

	public void Initialize( Datatable.SummonData summonData,
							GameCharacterType gameCharType,
							int characterIndex,
							int lv,
							int evo,
							int rank,
							int skillLv )
	{
		var idCharData = summonData.CharID;

		InitValue( false );
		InitSkillLvs( idCharData, skillLv, false );
		Initialize( gameCharType, characterIndex, false, CHARACTER_TYPE.SUMMON, summonData.SummonID, 0, idCharData );
		statCalculator.SetData( summonData, lv, evo, rank, skillLvs, contBuffElementDatas );
		CalcStat( 0, 0 );
	}

	public void Initialize( Datatable.GroupBattle groupBattle,
							int idHero,
							GameCharacterType gameCharType,
							int characterIndex )
	{
		var idCharData = Datatable.Inst.dtHeroData[ idHero ].CharID;

		InitValue( false );
		// Passing true zeroes the level of resurrect skills for group-battle heroes.
		InitSkillLvs( idCharData, groupBattle.Rank, true );
		// FakeKey is stored as idData and the hero id as idSubData.
		Initialize( gameCharType, characterIndex, false, CHARACTER_TYPE.GROUP_HERO, groupBattle.FakeKey, idHero, idCharData );
		statCalculator.SetData( groupBattle, idHero, contBuffElementDatas );
		CalcStat( 0, 0 );
	}

	/// <summary>
	/// Shared setup for every overload. It expects InitValue and InitSkillLvs to have run, because
	/// it reads skillLvs and appends to activeSkillDatas.
	/// </summary>
	private void Initialize( GameCharacterType gameCharType,
							int characterIndex,
							bool isMyElite,
							CHARACTER_TYPE charType,
							int idData,
							int idSubData,
							int idCharData,
							float scaleMultiplier = 1.0f )
	{
		this.characterIndex = characterIndex;
		// characterIndexSelf keeps this character's own index after InitializeSummon overwrites
		// characterIndex with the owner's.
		this.characterIndexSelf = characterIndex;
		this.isMyElite = isMyElite;
		this.charType = charType;
		this.idData = idData;
		this.idSubData = idSubData;
		charData = Datatable.Inst.dtCharData[ idCharData ];

		if( charType == CHARACTER_TYPE.TOWER )
		{
			towerMoveRef = Giant.Util.FindChildRecursively( transformRef, "TowerMove" );
		}

		SetCharType( gameCharType );

		var charSkillSets = Datatable.Inst.dtCharSkillSets.ContainsKey( idCharData ) == true ? Datatable.Inst.dtCharSkillSets[ idCharData ] : null;

		if( skillLvs != null &&
			charSkillSets != null )
		{
			// activeSkillDatas gets one entry per index, including nulls for missing, zero-level
			// or unknown skills, so index i stays aligned with skillLvs[i] and SKILL_TYPE i + 1.
			var maxSkillCount = ( int )SKILL_TYPE.MAX - 1;

			for( var i = 0; i < maxSkillCount; ++i )
			{
				Datatable.ActiveSkill skillData = null;

				if( charSkillSets[ i ] != null &&
					i < skillLvs.Count && skillLvs[ i ] > 0 )
				{
					var idSkill = charSkillSets[ i ].SkillID;

					if( Datatable.Inst.dtActiveSkill.ContainsKey( idSkill ) == true )
					{
						skillData = Datatable.Inst.dtActiveSkill[ idSkill ];

						if( skillData.UseType == ( int )SKILL_USE.CONDITION )
						{
							var condition = ( SKILL_CONDITION )skillData.Condition;
							var conditionSkillData = new ConditionSkillData();

							conditionSkillData.skillIndex = i;
							// Setting the last use one full cooldown in the past makes the
							// condition skill usable from time zero.
							conditionSkillData.lastTime = -skillData.CoolTime;
							conditionSkillData.count = 0;

							if( conditionSkillDatas.ContainsKey( condition ) == false )
							{
								conditionSkillDatas.Add( condition, new List< ConditionSkillData >() );
							}

							conditionSkillDatas[ condition ].Add( conditionSkillData );
						}

						if( Datatable.Inst.dtActiveSkillFunctionByID.ContainsKey( idSkill ) == true )
						{
							var activeSkillFunctions = Datatable.Inst.dtActiveSkillFunctionByID[ idSkill ];

							for( var j = 0; j < activeSkillFunctions.Count; ++j )
							{
								// Resources used by the skill's functions, and the rush effect for
								// rushing skills, are loaded during setup.
								ReadyResource( activeSkillFunctions[ j ] );
							}
						}

						if( skillData.MoveType == ( int )SKILL_MOVE_TYPE.RUSH )
						{
							ReadyResource( RushEffect );
						}
					}
				}

				activeSkillDatas.Add( skillData );
			}
		}

		// Without a skill set, activeSkillDatas stays empty and InitDangerSkill returns at once.
		InitDangerSkill( ref charSkillSets );

		if( charData.ReservedPos > 0 )
		{
			// The starting rotation is recorded only for characters that use a reserved position.
			initialRot = transformRef.rotation;
		}

		SetScale( charData.Scale * scaleMultiplier );

		capsuleCollider.enabled = true;
		nvAgent.enabled = true;
	}

	public void SetCharData( Datatable.CharData charData )
	{
		this.charData = charData;
	}

	/// <summary>
	/// Scales the cached capsule size along with the transform. For example, radius 0.5 at scale
	/// 1.2 becomes 0.6.
	/// </summary>
	private void SetScale( float scale )
	{
		_capsuleRadius = capsuleCollider.radius	* scale;
		_capsuleHeight = capsuleCollider.height	* scale;
		transformRef.localScale = Vector3.one * scale;
	}

	private void SetCharType( GameCharacterType gameCharType )
	{
		this.gameCharType = gameCharType;

		// Any other type leaves colleagueType and enemyType unchanged.
		switch( gameCharType )
		{
			case GameCharacterType.MyCharacter :	colleagueType = GameCharacterType.MyCharacter;		enemyType = GameCharacterType.EnemyCharacter;	break;
			case GameCharacterType.EnemyCharacter :	colleagueType = GameCharacterType.EnemyCharacter;	enemyType = GameCharacterType.MyCharacter;		break;
		}
	}

	private void SetTag()
	{
		switch( gameCharType )
		{
			case GameCharacterType.MyCharacter :	tag = "MyCharacter";		break;
			case GameCharacterType.EnemyCharacter :	tag = "EnemyCharacter";		break;
		}
	}

	public void SetMyElite()
	{
		isMyElite = true;
	}

	/// <summary>
	/// A new game slot also becomes the UI slot, and ChangeUISlot refreshes the HP display for it.
	/// </summary>
	public void InitializeSlot( int gameSlotIndex )
	{
		this.gameSlotIndex = gameSlotIndex;
		ChangeUISlot( gameSlotIndex );
	}

	public void ChangeUISlot( int uiSlotIndex )
	{
		this.uiSlotIndex = uiSlotIndex;
		CallUpdateHPAction();
	}

	public void InitializeReservedPos( int reservedPosIndex )
	{
		this.reservedPosIndex = reservedPosIndex;
	}

	/// <summary>
	/// Ties a summon to its owner, taking the owner's character index and game slot. It then adds
	/// one stat element carrying statValue for the requested child stat.
	/// </summary>
	public void InitializeSummon( CharacterBase owner,
								CHILD_STAT stat,
								double statValue,
								string birthEffectName )
	{
		this.owner = owner;
		characterIndex = owner.characterIndex;
		gameSlotIndex = owner.gameSlotIndex;

		var bufferElementIDs = Datatable.Inst.GetBuffElementIDs( BUFF_TYPE.CHILD_STAT, ( int )( stat ) );

		for( var i = 0; i < bufferElementIDs.Count; ++i )
		{
			var buffElement = Datatable.Inst.dtBuffElement[ bufferElementIDs[ i ] ];

			// Only the first element with a positive sign is used, because the loop breaks after
			// adding it.
			if( buffElement.Sign > 0 )
			{
				// The element is kept in buffElementDataForSummon so InitValue can return it to
				// the pool.
				buffElementDataForSummon = PopData( buffElementDataPool );
				buffElementDataForSummon.uid = ++uidNext;
				buffElementDataForSummon.param = statValue;
				buffElementDataForSummon.from = this;

				if( contBuffElementDatas.ContainsKey( buffElement.ID ) == false )
				{
					contBuffElementDatas.Add( buffElement.ID, new List< BuffElementData >() );
				}

				contBuffElementDatas[ buffElement.ID ].Add( buffElementDataForSummon );
				statCalculator.CalcChildStat( stat );
				break;
			}
		}

		PlayBirthEffect( birthEffectName );
	}

	private void PlayBirthEffect( string birthEffectName )
	{
		if( string.IsNullOrEmpty( birthEffectName ) == false )
		{
			PlayEffect( this, this, null, birthEffectName, false, false );
		}
	}

	/// <summary>
	/// Resets the character for reuse and returns every pooled buff and buff-element object to the
	/// static pools before the lists are cleared. On resurrection, refCount, the UI callbacks,
	/// skill levels and skill data are kept, and everything else is reset.
	/// </summary>
	private void InitValue( bool isResurrect )
	{
		reservedPosIndex = -1;
		isDead = false;
		isSendDead = false;
		isExceptGame = false;
		isMoving = false;
		isAllowAction = true;
		isCheckReservedPos = false;
		isCheckingAutoSkill = false;
		isDamageImmunity = false;
		isSimulateSkill = false;
		deadlyHitCheckCount = 0;
		deadlyHitCheckTime = 0.0f;
		deadlyHitImmunityEndTime = 0.0f;
		touchChargeTimeRate = 1.0f;
		worldBossDamageAmplify = 1.0f;
		_totalDamage = 0;
		owner = null;
		summons.Clear();
		curAnimState = AnimState.None;
		nextAnimState = AnimState.None;
		activeSkillIndices.Clear();
		arenaBuffDatas.Clear();

		for( var i = 0; i < buffStackDatas.Count; ++i )
		{
			for( var j = 0; j < buffStackDatas[ i ].buffDatas.Count; ++j )
			{
				var buffData = buffStackDatas[ i ].buffDatas[ j ];

				for( var k = 0; k < buffData.buffElementDatas.Count; ++k )
				{
					PushData( buffElementDataPool, buffData.buffElementDatas[ k ] );
				}

				buffData.buffElementDatas.Clear();
				PushData( buffDataPool, buffData );
			}

			buffStackDatas[ i ].buffDatas.Clear();

			for( var j = 0; j < buffStackDatas[ i ].removeBuffDatas.Count; ++j )
			{
				PushData( buffDataPool, buffStackDatas[ i ].removeBuffDatas[ j ] );
			}

			buffStackDatas[ i ].removeBuffDatas.Clear();
		}

		if( buffElementDataForSummon != null )
		{
			PushData( buffElementDataPool, buffElementDataForSummon );
			buffElementDataForSummon = null;
		}

		buffStackDatas.Clear();
		buffLayerDatas.Clear();
		contBuffElementDatas.Clear();
		uidRemoveBuffs.Clear();
		uidRemoveBuffElements.Clear();
		tempRemoveArenaBuffDatas.Clear();
		skillMyEffects.Clear();
		towerMoveRef = null;
		startKnockbackCoroutine = null;

		if( isResurrect == false )
		{
			refCount = 0;
			checkSkillObjectiveAction = null;
			updateHPGaugeAction = null;
			updateHPTotalDamageAction = null;
			updateHPMultiplierAction = null;
			skillLvs.Clear();
			activeSkillDatas.Clear();
			conditionSkillDatas.Clear();
			summonLimits.Clear();
		}
	}

	/// <summary>
	/// Appends one level per skill-set slot, using 0 when the slot is empty or the hero lacks that
	/// skill. It relies on InitValue having cleared skillLvs first.
	/// </summary>
	private void InitSkillLvs( int idCharData, GiantDictionary< int, int > skills )
	{
		var charSkillSets = Datatable.Inst.dtCharSkillSets[ idCharData ];

		for( var i = 0; i < charSkillSets.Length; ++i )
		{
			if( charSkillSets[ i ] != null &&
				skills.ContainsKey( charSkillSets[ i ].SkillID ) == true )
			{
				skillLvs.Add( skills[ charSkillSets[ i ].SkillID ] );
			}
			else
			{
				skillLvs.Add( 0 );
			}
		}
	}

	/// <summary>
	/// Slot i maps to SKILL_TYPE i + 1. Only the fatal skill is scaled, to FatalRankRate × skillLv
	/// truncated with a minimum of 1. For example, a rate of 0.5 at level 5 gives 2.
	/// </summary>
	private void InitSkillLvs( int idCharData, int skillLv, bool isExceptResurrect = false )
	{
		var charSkillSets = Datatable.Inst.dtCharSkillSets[ idCharData ];

		for( var i = 0; i < charSkillSets.Length; ++i )
		{
			if( charSkillSets[ i ] == null ||
				( isExceptResurrect == true &&
					Datatable.Inst.IsResurrectSkill( charSkillSets[ i ].SkillID ) == true ) )
			{
				skillLvs.Add( 0 );
			}
			else
			{
				if( ( SKILL_TYPE )( i + 1 ) == SKILL_TYPE.FATAL_SKILL )
				{
					skillLvs.Add( Mathf.Max( ( int )( Datatable.Inst.settingData.FatalRankRate * skillLv ), 1 ) );
				}
				else
				{
					skillLvs.Add( skillLv );
				}
			}
		}
	}

	/// <summary>
	/// Records, for enemy characters only, when each dangerous skill's first OnSkillEvent fires,
	/// keyed by skill index. Fighters check every skill from FATAL_SKILL upward that has a level
	/// and IsDanger set, and other roles check only the fatal skill, without the IsDanger flag.
	/// </summary>
	private void InitDangerSkill( ref Datatable.SkillSet[] skillSets )
	{
		dicDangerSkillInfos.Clear();

		if( activeSkillDatas.Count <= 0 ||
			gameCharType != GameCharacterType.EnemyCharacter )
		{
			return;
		}

		MakeAnimationClipPairs();

		var idx = -1;

		if( charData.Role == ( int )RoleType.FIGHTER )
		{
			for( var skillType = SKILL_TYPE.FATAL_SKILL; skillType < SKILL_TYPE.MAX; ++skillType )
			{
				idx = ( int )skillType - 1;

				if( skillSets[ idx ] != null &&
					skillSets[ idx ].IsDanger > 0 &&
					skillLvs[ idx ] > 0 )
				{
					CheckAndAddDangerSkill( skillType );
				}
			}
		}
		else
		{
			idx = ( int )SKILL_TYPE.FATAL_SKILL - 1;

			if( skillSets[ idx ] != null &&
				skillLvs[ idx ] > 0 )
			{
				CheckAndAddDangerSkill( SKILL_TYPE.FATAL_SKILL );
			}
		}
	}

	private void CheckAndAddDangerSkill( SKILL_TYPE skillType )
	{
		var eventTime = GetSkillEventTime( skillType );

		// float.MaxValue means no event was found, so the skill is left out.
		if( eventTime != float.MaxValue )
		{
			dicDangerSkillInfos.Add( ( int )skillType - 1, eventTime );
		}
	}

	/// <summary>
	/// Finds the earliest OnSkillEvent time in the overriding clip for a skill's animation. Names
	/// follow the skill type, and other types map to SKILL(type − 3), so type 5 gives SKILL2.
	/// Missing or non-overridden clips return float.MaxValue.
	/// </summary>
	private float GetSkillEventTime( SKILL_TYPE skillType, int skillAniIndex = 0 )
	{
		var skillIdx = -1;
		var animName = "";

		switch( skillType )
		{
			case SKILL_TYPE.NORMAL_SKILL :	animName = AL.Util.StringFormat( "NORMALSKILL{0}", skillAniIndex + 1 );	break;
			case SKILL_TYPE.FATAL_SKILL :	animName = "FATALSKILL";										break;
			case SKILL_TYPE.TOUCH_SKILL :	animName = "TOUCHSKILL";										break;
			default :
			{
				animName = AL.Util.StringFormat( "SKILL{0}", ( ( int )skillType - 4 ) + 1 );
				break;
			}
		}

		skillIdx = clipPairs.FindIndex( animName );

		if( skillIdx < 0 ||
			clipPairs.IsOriginalClip( skillIdx ) == true ||
			clipPairs[ skillIdx ] == null )
		{
			return float.MaxValue;
		}

		var animationEvents = clipPairs[ skillIdx ].events;
		var eventTime = float.MaxValue;

		for( var i = 0; i < animationEvents.Length; ++i )
		{
			if( animationEvents[ i ].functionName.Equals( "OnSkillEvent" ) == true &&
				animationEvents[ i ].time < eventTime )
			{
				eventTime = animationEvents[ i ].time;
			}
		}

		return eventTime;
	}

	public float GetSkillResultTime( int skillIndex, int skillAniIndex, int hitIndex )
	{
		var skillData = GetSkillData( skillIndex );
		// With no skill data at that index, it looks up skill id 0.
		return Datatable.Inst.GetActiveSkillTime( skillData != null ? skillData.ID : 0, skillAniIndex, hitIndex );
	}

	public int GetSkillLv( SKILL_TYPE skillType )
	{
		// The list indexer throws if the type lies beyond the filled levels.
		return skillLvs[ ( int )skillType - 1 ];
	}

	public Datatable.ActiveSkill GetSkillData( SKILL_TYPE skillType, SKILL_USE skillUse = SKILL_USE.NONE )
	{
		return GetSkillData( ( int )skillType - 1, skillUse );
	}

	/// <summary>
	/// Returns null past the end of the list. When skillUse is given, it also returns null unless
	/// the stored skill has that use type.
	/// </summary>
	public Datatable.ActiveSkill GetSkillData( int index, SKILL_USE skillUse = SKILL_USE.NONE )
	{
		if( index >= activeSkillDatas.Count )
		{
			return null;
		}

		if( skillUse != SKILL_USE.NONE )
		{
			if( activeSkillDatas[ index ] == null ||
				activeSkillDatas[ index ].UseType != ( int )skillUse )
			{
				return null;
			}
		}

		return activeSkillDatas[ index ];
	}

	/// <summary>
	/// Builds the override clip list once and keeps it afterwards. The hard cast throws if the
	/// animator's controller is not an AnimatorOverrideController.
	/// </summary>
	private void MakeAnimationClipPairs()
	{
		if( clipPairs != null )
		{
			return;
		}

		var animatorOverrideController = ( AnimatorOverrideController )( animator != null ? animator : GetComponent< Animator >() ).runtimeAnimatorController;
		clipPairs = new AnimationClipPairs( animatorOverrideController.overridesCount );
		animatorOverrideController.GetOverrides( clipPairs );
	}

	/// <summary>
	/// Preloads every effect named by the target and objective effect infos and by the string
	/// parameter of each animation event in the overriding clips. Group-battle heroes also preload
	/// their birth effect.
	/// </summary>
	public void ReadyResource()
	{
		var effectPrefabName = "";

		for( var i = 0; i < targetEffectInfos.Length; ++i )
		{
			effectPrefabName = targetEffectInfos[ i ].effectPrefabName;
			ReadyResource( effectPrefabName );
		}

		for( var i = 0; i < objectiveEffectInfos.Length; ++i )
		{
			effectPrefabName = objectiveEffectInfos[ i ].effectPrefabName;
			ReadyResource( effectPrefabName );
		}

		MakeAnimationClipPairs();

		for( var i = 0; i < clipPairs.Count; ++i )
		{
			if( clipPairs.IsOriginalClip( i ) == true ||
				clipPairs[ i ] == null )
			{
				continue;
			}

			var animationEvents = clipPairs[ i ].events;

			for( var j = 0; j < animationEvents.Length; ++j )
			{
				var stringParameter = animationEvents[ j ].stringParameter;
				ReadyResource( stringParameter );
			}
		}

		if( charType == CHARACTER_TYPE.GROUP_HERO )
		{
			ReadyResource( GroupBirthEffect );
		}
	}
}
