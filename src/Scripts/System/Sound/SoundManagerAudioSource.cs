/*
 * Plays sounds through one AudioSource that this component adds to its own GameObject, either from
 * a given clip or from an asset-bundle path. Every Play overload first stops current playback,
 * then starts a coroutine that plays after an optional delay. Path-based calls first load the clip
 * into a static cache keyed by path, which all instances share. Non-looping playback waits for the
 * clip to end, resets the source, then calls the end delegate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManagerAudioSource : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance, so a clip loaded once by path is reused everywhere until Clear
    /// empties it.
    /// </summary>
    private static Dictionary<string, AudioClip> AudioClipCache = new Dictionary<string, AudioClip>();

    private AudioSource _audioSource;
    private bool _isPaused;
    public bool isPlaying { get; private set; }

    //ClearAudioClipCache
    public static void Clear()
    {
        AudioClipCache.Clear();
    }

    private void Awake()
    {
        // The AudioSource only exists after Awake, so any other method called before it would
        // fail.
        _audioSource = gameObject.AddComponent<AudioSource>();
    }

    public bool IsReady()
    {
        // Also true while paused, because AudioSource.isPlaying is false during a pause.
        return !_audioSource.isPlaying;
    }

    public void SetSpeed(float speed_)
    {
        _audioSource.pitch = speed_;
    }

    public void SetVolume(float value)
    {
        _audioSource.volume = value;
    }

    public void Play(AudioClip clip_, float volume_, bool isLoop_)
    {
        Play(clip_, volume_, isLoop_, 0f, null);
    }

    public void Play(AudioClip clip_, float volume_, bool isLoop_, float delay_)
    {
        Play(clip_, volume_, isLoop_, delay_, null);
    }

    public void Play(AudioClip clip_, float volume_, bool isLoop_, float delay_, Action<SoundManagerAudioSource> endDelegate_)
    {
        // 강제 Stop
        Stop();

        // Set before the delay or load finishes, so isPlaying is already true while nothing is
        // audible yet.
        isPlaying = true;

        StartCoroutine(PlayClip(clip_, volume_, isLoop_, delay_, endDelegate_));

        return;
    }

    public void Play(string path_, float volume_, bool isLoop_, bool isTemp_)
    {
        Play(path_, volume_, isLoop_, 0f, null, isTemp_);
    }
    public void Play(string path_, float volume_, bool isLoop_, float delay_, bool isTemp_ = false)
    {
        Play(path_, volume_, isLoop_, delay_, null, isTemp_);
    }
    public void Play(string path_, float volume_, bool isLoop_, float delay_, Action<SoundManagerAudioSource> endDelegate_, bool isTemp_)
    {
        // 강제 Stop
        Stop();

        isPlaying = true;
        StartCoroutine(PlayClip(path_, volume_, isLoop_, delay_, endDelegate_, isTemp_));

        return;
    }

    public void Continue()
    {
        _isPaused = false;
        this._audioSource.Play();
    }

    public void Pause()
    {
        _isPaused = true;
        this._audioSource.Pause();
    }

    public void EnableReverb(AudioReverbPreset _preset = AudioReverbPreset.Generic)
    {
    }

    public void Stop()
    {
        // Cancels any pending delay, load or end wait, so a replaced clip never triggers its end
        // delegate.
        StopAllCoroutines();
        _audioSource.Stop();
        _audioSource.clip = null;
        _isPaused = false;

        isPlaying = false;
    }

    private IEnumerator PlayClip(string path_, float volume_, bool isLoop_, float delay_, Action<SoundManagerAudioSource> endDelegate_, bool isTemp_)
    {
        yield return StartCoroutine(LoadClip(path_, isTemp_));

        AudioClip audioClip = null;

        // If loading produced no AudioClip, there is no cache entry, so nothing plays and no end
        // delegate runs.
        if (AudioClipCache.TryGetValue(path_, out audioClip))
        {
            yield return StartCoroutine(PlayClip(audioClip, volume_, isLoop_, delay_, endDelegate_));
        }

        yield break;
    }

    private IEnumerator PlayClip(AudioClip clip_, float volume_, bool isLoop_, float delay_, Action<SoundManagerAudioSource> endDelegate_)
    {
        // 딜레이 시간
        if (delay_ > 0f)
        {
            yield return new WaitForSeconds(delay_);
        }

        _audioSource.clip = clip_;
        _audioSource.loop = isLoop_;
        _audioSource.volume = volume_;

        _audioSource.Play();

        // Looping clips never finish on their own, so the coroutine ends right after Play and no
        // delegate is called.
        if (isLoop_ == false)
        {
            // _isPaused keeps this wait going through a pause, when isPlaying alone would read
            // false.
            while (_audioSource.isPlaying || _isPaused)
            {
                yield return null;
            }

            // The source is reset before the delegate runs, so the delegate sees isPlaying false
            // and can start a new sound.
            Stop();

            if (endDelegate_ != null)
            {
                endDelegate_(this);
            }
        }
    }
    private IEnumerator LoadClip(string path_, bool isTemp_)
    {
        Action<UnityEngine.Object> cb = (obj) =>
        {
            AudioClip clip = obj as AudioClip;
            // A null result or a non-clip asset leaves the cache unchanged.
            if (clip == null) return;

            AudioClipCache[path_] = clip;
        };

        // Unity's null check also treats a destroyed cached clip as missing, so it is loaded
        // again.
        if (AudioClipCache.ContainsKey(path_) == false || AudioClipCache[path_] == null)
        {
            bool isLoaded = false;

            if (isTemp_)
            {
                AssetBundleManager.Inst.AsyncLoadAssetBundleTemp<UnityEngine.Object>(path_, path_, (assetBundle, obj) =>
                {
                    isLoaded = true;
                    cb.Invoke(obj);

                    if (assetBundle != null)
                    {
                        // Passing false unloads only the bundle and keeps the loaded clip alive in
                        // the cache.
                        assetBundle.Unload(false);
                    }
                });
            }
            else
            {
                AssetBundleManager.Inst.AsyncLoadAssetBundle(path_, (obj) =>
                {
                    isLoaded = true;
                    cb.Invoke(obj);
                });
            }

            // Polls once per frame; if the load callback never fires, this waits until Stop
            // cancels it.
            while (!isLoaded)
            {
                yield return null;
            }
        }
    }
}
