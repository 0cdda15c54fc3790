/*
 * Plays background music and sound effects for the game through a single persistent SoundManager.
 * Awake keeps the first instance, reads the saved sound settings and builds one BGM audio source
 * plus two pools of effect sources, which the play methods draw from. BGM and named effects are
 * turned from enum values into clip names through fixed tables, while battle effects take an
 * AudioClip directly and use their own pool. Mute flags and volumes are read from soundSettingData
 * at the moment each sound starts, and a muted effect call returns null instead of a source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {
    private static SoundManager s_Instance;

    /// <summary>
    /// Starting sizes of the two effect pools, not limits: when every source is busy the getters
    /// add another one, so a pool can grow past these counts and never shrinks here.
    /// </summary>
    private const int EffectAudioSourceMaxCount = 5;
    private const int BattleEffectAudioSourceMaxCount = 10;

    [SerializeField]
    private GameObject _bgmGameObject;
    /// <summary>
    /// Last requested BGM and loop flag; PlayBGM compares against them to avoid restarting the same
    /// track, and PlayCurrentBGM replays them, for example after an unmute.
    /// </summary>
    private SoundBGM _bgmType;
    private bool _isLoopBGM;

    [SerializeField]
    private GameObject _effectGameObject;

    [SerializeField]
    private GameObject _battleEffectGameObject;

    /// <summary>
    /// Maps each BGM value to a clip name. GuildBaseNormal shares the BaseNormal clip, but PlayBGM
    /// compares enum values, so switching between those two still calls Play again. SoundBGM.None
    /// has no entry, which makes PlayCurrentBGM do nothing after StopBGM.
    /// </summary>
    private Dictionary<SoundBGM, string> _bgmNameDictionary = new Dictionary<SoundBGM, string>
    {
        { SoundBGM.Title, "BGM_Title" },
        { SoundBGM.Lobby, "BGM_Lobby" },

        { SoundBGM.ExplorationNormal, "BGM_Explore_Normal" },
        { SoundBGM.ExplorationFever, "BGM_Explore_Fever" },

        { SoundBGM.BaseNormal, "BGM_Base_Normal" },

        { SoundBGM.BattleNormal, "BGM_Battle_Normal" },
        { SoundBGM.BattleBoss, "BGM_Battle_Boss" },
        
        { SoundBGM.GuildBaseNormal, "BGM_Base_Normal" },
    };

    private SoundManagerAudioSource _bgmAudioSource;
    private List<SoundManagerAudioSource> _effectAudioSourceList = new List<SoundManagerAudioSource>();
    private List<SoundManagerAudioSource> _battleEffectAudioSourceList = new List<SoundManagerAudioSource>();

    /// <summary>
    /// Clip names for the enum-based PlayEffect overloads; an effect value missing here plays
    /// nothing and returns null.
    /// </summary>
    private Dictionary<SoundEffect, string> _effectNameDictionary = new Dictionary<SoundEffect, string>
    {
        { SoundEffect.ButtonA, "SE_UI_ButtonA" },
        { SoundEffect.ButtonB, "SE_UI_ButtonB" },
        { SoundEffect.ExploreButton, "SE_UI_ExploreButton" },

        { SoundEffect.ShowEPCard, "SE_UI_ShowEPCard" },
        { SoundEffect.NewTarget, "SE_UI_NewTarget" },
        { SoundEffect.FindTarget, "SE_UI_FindTarget" },
        { SoundEffect.TargetClear, "SE_UI_TargetClear" },
        { SoundEffect.TargetMark, "SE_UI_TargetMark" },
        { SoundEffect.QuestMark, "SE_UI_QuestMark" },

        { SoundEffect.OpenEPCardGold, "SE_UI_OpenEPCardGold" },
        { SoundEffect.OpenEPCardCash, "SE_UI_OpenEPCardCash" },
        { SoundEffect.OpenEPCardEther, "SE_UI_OpenEPCardEther" },
        { SoundEffect.OpenEPCardItem, "SE_UI_OpenEPCardItem" },

        { SoundEffect.CollectGold, "SE_UI_CollectGold" },
        { SoundEffect.CollectCash, "SE_UI_CollectCash" },
        { SoundEffect.CollectEther, "SE_UI_CollectEther" },
        { SoundEffect.CollectItem, "SE_UI_CollectItem" },
        
        { SoundEffect.ThrowReward, "SE_UI_ThrowReward" },    
        
        { SoundEffect.ExplorationBaseBattle, "SE_UI_ExplorationBaseBattle" },
        { SoundEffect.ExplorationExtraEP, "SE_UI_ExplorationExtraEP" },
        { SoundEffect.ExplorationFever, "SE_UI_ExplorationFever" },
        { SoundEffect.DungeonMoveFloor, "SE_UI_DungeonMoveFloor" },
        { SoundEffect.UnlockContents, "SE_UI_UnlockContents" },
        { SoundEffect.ExplorationTreasureBox, "SE_UI_ExplorationTreasureBox" },
        { SoundEffect.ExplorationWorldBoss, "SE_UI_ExplorationWorldBoss" },
        
        { SoundEffect.RefillGold, "SE_UI_RefillGold" },
        { SoundEffect.BaseLevelup, "SE_UI_BaseLevelup" },
        { SoundEffect.ShowMerchant, "SE_UI_ShowMerchant" },
        { SoundEffect.ItemSummon, "SE_UI_ItemSummon" },
        { SoundEffect.ClearArea, "SE_UI_ClearArea" },
        
        { SoundEffect.HeroLevelup, "SE_UI_HeroLevelup" },
        { SoundEffect.HeroLevelupGauge, "SE_UI_HeroLevelupGauge" },
        { SoundEffect.HeroSkillup, "SE_UI_HeroSkillup" },
        { SoundEffect.HeroEquipItem, "SE_UI_HeroEquipItem" },
        { SoundEffect.HeroMakeItem, "SE_UI_HeroMakeItem" },
        { SoundEffect.HeroRankup, "SE_UI_HeroRankup" },
        { SoundEffect.HeroEvolution, "SE_UI_HeroEvolution" },
        { SoundEffect.HeroSummon, "SE_UI_HeroSummon" },

        { SoundEffect.QuestAdd, "SE_UI_QuestAdd" },
        { SoundEffect.QuestGiveUp, "SE_UI_QuestGiveUp" },
        { SoundEffect.QuestComplete, "SE_UI_QuestComplete" },

        { SoundEffect.HeroInForm, "SE_UI_HeroInForm" },
        { SoundEffect.HeroOutForm, "SE_UI_HeroOutForm" },

        { SoundEffect.ResultGood, "SE_UI_ResultGood" },
        { SoundEffect.ResultBad, "SE_UI_ResultBad" },

        { SoundEffect.BattleWin, "SE_UI_BattleWin" },
        { SoundEffect.BattleLose, "SE_UI_BattleLose" },
        { SoundEffect.BattleWarning, "SE_UI_BattleWarning" },
        { SoundEffect.BattleDanger, "SE_UI_BattleDanger" },
    };

    /// <summary>
    /// Settings object taken from DeviceSaveManager in Awake; mute flags and volumes are read from
    /// it on every play rather than copied into fields here.
    /// </summary>
    public SoundSettingData soundSettingData;

    public static SoundManager instance {
        get { return s_Instance; }
    }

    // Unity 기본 함수
    private void Awake() {
        // Turns off Unity's OnGUI layout pass for this component.
        useGUILayout = false;

        // A second SoundManager destroys its whole GameObject, so only the first instance's
        // settings and audio sources are used; s_Instance is never cleared in this class.
        if (s_Instance != null) {
            Destroy(gameObject);
        } else {
            s_Instance = this;
            soundSettingData = DeviceSaveManager.Inst.soundSettingData;
           
            // The sources must exist before any play call, because the play methods use
            // _bgmAudioSource and the pools without null checks.
            MakeAudioSourceObject();
        }
    }

    public void Clear()
    {
        SoundManagerAudioSource.Clear();    
    }

    public void PlayCurrentBGM(bool isTemp_ = false) {
        // Muted BGM returns before touching the source, so whatever is already playing is not
        // stopped; PlayBGM has still recorded the new track.
        if (soundSettingData.isMuteSoundBGM == true) {
            return;
        }

        if (_bgmNameDictionary.ContainsKey(_bgmType) == false) {
            return;
        }

        string audioClipName = _bgmNameDictionary[_bgmType];
        _bgmAudioSource.Play(audioClipName, soundSettingData.volumeBGM, _isLoopBGM, isTemp_);
    }

    public void PlayBGM(SoundBGM bgmType_, bool isLoop_ = true, bool isTemp_ = false) {
        // The same track with the same loop flag is ignored so repeated calls do not restart it;
        // PlayBGM(Lobby) twice plays once, but PlayBGM(Lobby, false) afterwards replays it. The
        // state is stored before PlayCurrentBGM, so it is kept even when the play is muted.
        if (_bgmType == bgmType_ && _isLoopBGM == isLoop_) {
            return;
        }

        _bgmType = bgmType_;
        _isLoopBGM = isLoop_;
        PlayCurrentBGM(isTemp_);
    }

    public void PauseBGM() {
        _bgmAudioSource.Pause();
    }

    public void StopBGM() {
        // Resetting to None lets the next PlayBGM of the previous track pass the duplicate check
        // and start again.
        _bgmType = SoundBGM.None;
        _bgmAudioSource.Stop();
    }

    /// <summary>
    /// Defaults: no delay and normal speed 1.0.
    /// </summary>
    public SoundManagerAudioSource PlayEffect(SoundEffect effectType_) {
        return PlayEffect(effectType_, 0f, 1.0f);
    }

    public SoundManagerAudioSource PlayEffect(SoundEffect effectType_, float delay_) {
        return PlayEffect(effectType_, delay_, 1.0f);
    }

    /// <summary>
    /// Returns null for None, muted effects or values missing from the table, so callers must check
    /// the result before using it.
    /// </summary>
    public SoundManagerAudioSource PlayEffect(SoundEffect effectType_, float delay_, float speed_) {
        if (effectType_ == SoundEffect.None) {
            return null;
        }

        if (soundSettingData.isMuteSoundEft == true) {
            return null;
        }

        if (_effectNameDictionary.ContainsKey(effectType_) == false) {
            return null;
        }

        string audioClipName = _effectNameDictionary[effectType_];

        // Speed is set before Play on each call, so a source reused from the pool runs at this
        // call's speed; effects never loop.
        SoundManagerAudioSource playableEffectAudioSource = GetPlayableEffectAudioSource();
        playableEffectAudioSource.SetSpeed(speed_);
        playableEffectAudioSource.Play(audioClipName, soundSettingData.volumeEffect, false, delay_);
        return playableEffectAudioSource;
    }

    /// <summary>
    /// Takes the clip name directly, skipping the None and table checks; only the effect mute flag
    /// can stop it.
    /// </summary>
    public SoundManagerAudioSource PlayEffect(string path_, float delay_, float speed_)
    {
        if (soundSettingData.isMuteSoundEft == true) {
            return null;
        }

        SoundManagerAudioSource playableEffectAudioSource = GetPlayableEffectAudioSource();
        playableEffectAudioSource.SetSpeed(speed_);
        playableEffectAudioSource.Play(path_, soundSettingData.volumeEffect, false, delay_);
        return playableEffectAudioSource;
    }

    /// <summary>
    /// Only the regular effect pool is stopped; battle effect sources keep playing.
    /// </summary>
    public void StopAllEffect() {
        for (int i = 0; i < _effectAudioSourceList.Count; i++) {
            if (_effectAudioSourceList[i].isPlaying == true) {
                _effectAudioSourceList[i].Stop();
            }
        }
    }

    /// <summary>
    /// Battle effects use their own pool with no delay and no loop, and hand endDelegate_ to the
    /// source with the clip; when muted the method returns null without calling it.
    /// </summary>
    public SoundManagerAudioSource PlayBattleEffect(AudioClip clip_, Action<SoundManagerAudioSource> endDelegate_) {
        if (soundSettingData.isMuteSoundEft == true) {
            return null;
        }

        SoundManagerAudioSource playableSoundManagerAudioSource = GetPlayableBattleEffectAudioSource();
        playableSoundManagerAudioSource.Play(clip_, soundSettingData.volumeEffect, false, 0, endDelegate_);
        return playableSoundManagerAudioSource;
    }

    /// <summary>
    /// Changes only the current BGM source's volume; soundSettingData is not written, and
    /// PlayCurrentBGM uses soundSettingData.volumeBGM on its next play.
    /// </summary>
    public void AdjustBGMVolume(float volume)
    {
        _bgmAudioSource.SetVolume(volume);
    }

    /// <summary>
    /// Idle sources are skipped because each PlayEffect call sets the volume again from
    /// soundSettingData; battle effect sources are not touched.
    /// </summary>
    public void AdjustEffectVolume(float volume) {
        for (int i = 0; i < _effectAudioSourceList.Count; i++) {
            if (_effectAudioSourceList[i].isPlaying == true) {
                _effectAudioSourceList[i].SetVolume(volume);
            }
        }
    }

    // 내부 함수

    private void MakeAudioSourceObject() {
        MakeBGMAudioSource();
        MakeEffectAudioSource();
        MakeBattleEffectAudioSource();
    }

    private void MakeBGMAudioSource() {
        // Keeps a repeat call from adding a second BGM source.
        if (_bgmAudioSource != null) {
            return;
        }

        // Falls back to a new GameObject when none was assigned in the Inspector; the effect pools
        // below do the same.
        if (_bgmGameObject == null) {
            _bgmGameObject = new GameObject("BGM");
        }

        _bgmAudioSource = _bgmGameObject.AddComponent<SoundManagerAudioSource>();
    }

    private void MakeEffectAudioSource() {
        if (_effectAudioSourceList.Count >= EffectAudioSourceMaxCount) {
            return;
        }

        if (_effectGameObject == null) {
            _effectGameObject = new GameObject("Effect");
        }

        // Adds only the shortfall: with 2 existing sources, 5 - 2 = 3 new components are added,
        // bringing the pool to exactly EffectAudioSourceMaxCount.
        int count = EffectAudioSourceMaxCount - _effectAudioSourceList.Count;

        for (int i = 0; i < count; i++) {
            _effectAudioSourceList.Add(_effectGameObject.AddComponent<SoundManagerAudioSource>());
        }
    }

    private void MakeBattleEffectAudioSource() {
        if (_battleEffectAudioSourceList.Count >= BattleEffectAudioSourceMaxCount) {
            return;
        }

        if (_battleEffectGameObject == null) {
            _battleEffectGameObject = new GameObject("BattleEffect");
        }

        // Same top-up for battle sounds: with none existing, all 10 components are added to the
        // one BattleEffect object.
        int count = BattleEffectAudioSourceMaxCount - _battleEffectAudioSourceList.Count;

        for (int i = 0; i < count; i++) {
            _battleEffectAudioSourceList.Add(_battleEffectGameObject.AddComponent<SoundManagerAudioSource>());
        }
    }

    /// <summary>
    /// Returns the first source that is not playing; when all are busy it adds a new component to
    /// the Effect object, so six overlapping effects leave the pool at six sources.
    /// </summary>
    private SoundManagerAudioSource GetPlayableEffectAudioSource() {
        for (int i = 0; i < _effectAudioSourceList.Count; i++) {
            if (_effectAudioSourceList[i].isPlaying == false) {
                return _effectAudioSourceList[i];
            }
        }

        SoundManagerAudioSource audioSource = _effectGameObject.AddComponent<SoundManagerAudioSource>();
        _effectAudioSourceList.Add(audioSource);

        return audioSource;
    }

    /// <summary>
    /// Same search over the battle pool; an eleventh overlapping battle sound adds a source that
    /// then stays in the pool.
    /// </summary>
    private SoundManagerAudioSource GetPlayableBattleEffectAudioSource() {
        for (int i = 0; i < _battleEffectAudioSourceList.Count; i++) {
            if (_battleEffectAudioSourceList[i].isPlaying == false) {
                return _battleEffectAudioSourceList[i];
            }
        }

        SoundManagerAudioSource audioSource = _battleEffectGameObject.AddComponent<SoundManagerAudioSource>();
        _battleEffectAudioSourceList.Add(audioSource);

        return audioSource;
    }
}
