/*
 * Plays background music, one-shot effects and looping effects through a single persistent manager
 * created on first use. Instance builds the manager's object, restores the mute state from the
 * "audio" preference and keeps the object across scene loads; every static play method goes
 * through it. Each one-shot and looping sound gets its own GameObject and AudioSource, tracked in
 * a dictionary keyed by clip name so the same sound is not started twice at once. Volume changes
 * are pushed to the music source and every tracked source, and muting sets the volume to zero,
 * which also stops new sounds from starting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// SoundManager
/// </summary>
public class SoundManager : MonoBehaviour
{
    private GameObject _gameObject;
    private static SoundManager _instance;
    private AudioSource _bgMusic;
    /// <summary>
    /// Holds one-shot sources by clip name; an entry lives from the moment playback is scheduled
    /// until the clip has finished and its object is destroyed.
    /// </summary>
    private Dictionary<string, AudioSource> _oneShot = new Dictionary<string, AudioSource>();
    /// <summary>
    /// Holds looping sources by clip name, or by clip name plus index for the indexed overloads;
    /// entries stay until StopContinuousSound removes them.
    /// </summary>
    private Dictionary<string, AudioSource> _continuousShot = new Dictionary<string, AudioSource>();
    private const float MAX_VOLUME = 0.2f;
    [Range(0.0f, 1.0f)]
    private float _volume = MAX_VOLUME;
    private bool _isMute;

    public AudioSource BGMusic
    {
        get
        {
            // Created lazily on the manager's own object. _gameObject is already set because
            // AddComponent in Instance runs Awake at once.
            if (_bgMusic == null)
            {
                _bgMusic = _gameObject.AddComponent<AudioSource>();
                _bgMusic.loop = true;
                _bgMusic.volume = _volume;
            }
            return _bgMusic;
        }
    }

    public float Volume
    {
        get { return _volume; }
        set
        {
            _volume = value;
            // Updates music, one-shots and looping sounds.
            if (_bgMusic != null)
                _bgMusic.volume = _volume;
            foreach (KeyValuePair<string, AudioSource> kv in _oneShot)
            {
                if (kv.Value != null)
                    kv.Value.volume = _volume;
            }
            foreach (KeyValuePair<string, AudioSource> kv in _continuousShot)
            {
                if (kv.Value != null)
                    kv.Value.volume = _volume;
            }
        }
    }

    public bool IsMute
    {
        get
        {
            return _isMute;
        }
        set
        {
            // Each assignment flips the mute state regardless of the value given, then stores -1
            // (muted) or 1 (unmuted) in the preference.
            _isMute = !_isMute;
            if (_isMute)
            {
                Volume = 0;
                PlayerPrefs.SetInt("audio", -1);
            }
            else
            {
                Volume = MAX_VOLUME;
                PlayerPrefs.SetInt("audio", 1);
            }
        }
    }

    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("SoundManager");
                _instance = go.AddComponent<SoundManager>();

                int audio = PlayerPrefs.GetInt("audio");
                // A stored 0, the default when the key was never saved, means unmuted at
                // MAX_VOLUME. A stored 1 means unmuted, and any other value, such as -1, means
                // muted with volume 0.
                if (audio != 0)
                {
                    _instance._volume = audio == 1 ? MAX_VOLUME : 0;
                    _instance._isMute = !(audio == 1);
                }
                else
                {
                    _instance._volume = MAX_VOLUME;
                    _instance._isMute = false;
                }
                DontDestroyOnLoad(go);
            }
            return _instance;
        }
    }

    void Awake()
    {
        _gameObject = this.gameObject;
    }

    public static void PlayBGMusic(AudioClip clip)
    {
        if (Instance.BGMusic == null || clip == null)
            return;

        // The same clip name already playing keeps playing and is not restarted.
        if (Instance.BGMusic.isPlaying && Instance.BGMusic.clip != null && Instance.BGMusic.clip.name.CompareTo(clip.name) == 0)
        {
            return;
        }
        Instance.PlayLoopMusic(clip, Instance.BGMusic);
    }

    public static void StopBGMusic()
    {
        if (Instance.BGMusic == null)
            return;
        Instance.BGMusic.Stop();
    }

    public static void ResumeBGMusic()
    {
        if (Instance.BGMusic == null)
            return;
        Instance.BGMusic.Play();
    }

    public static AudioClip PlayContinuous(string path, float volume = 0)
    {
        var clip = ResourcesLoader.loadResources(path) as AudioClip;
        PlayContinuous(clip, volume);
        return clip;
    }
    
    public static void PlayContinuous(AudioClip clip, float volume = 0)
    {
        if (clip == null)
            return;
        // A volume under 0.01, as when muted, skips starting the loop altogether.
        if (Instance.Volume < 0.01)
            return;
        // Keyed by clip name, so a second request for a sound that is already looping is ignored;
        // a source a scene load destroyed is replaced.
        if (Instance._continuousShot.ContainsKey(clip.name) && Instance._continuousShot[clip.name] != null)
            return;
        GameObject go = new GameObject(clip.name);
        AudioSource source = go.AddComponent<AudioSource>();
        Instance._continuousShot[clip.name] = source;
        source.loop = true;
        source.clip = clip;
        // A volume argument of 0 means the manager's current volume is used: with Volume 0.2, an
        // argument of 0 gives 0.2, while an argument of 0.5 gives 0.5.
        source.volume = volume == 0 ? Instance.Volume : volume;
        source.Play();
    }

    public static void PlayContinuous(AudioClip clip, int index)
    {
        if (clip == null)
            return;
        if (Instance.Volume < 0.01)
            return;

        // The key is the clip name followed by the index, so clip "rain" with index 3 gives
        // "rain3" and several copies of one clip can loop. StopContinuousSound(name, index) builds
        // the same key.
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(clip.name);
        _sb.Append(index);
        string _name = _sb.ToString();

        if (Instance._continuousShot.ContainsKey(_name) && Instance._continuousShot[_name] != null)
            return;
        GameObject go = new GameObject(_name);
        AudioSource source = go.AddComponent<AudioSource>();
        Instance._continuousShot[_name] = source;
        source.loop = true;
        source.clip = clip;
        source.volume = Instance.Volume;
        source.Play();
    }

    public static float PlayOneShot(string path, float delay = 0, bool needDontDestroy = false, float volume = 0)
    {
        AudioClip clip = ResourcesLoader.loadResources(path) as AudioClip;
        PlayOneShot(clip, delay, needDontDestroy, volume);
        if (clip != null)
        {
            return clip.length;
        }

        return 0f;
    }

    public static float PlayOneShot(AudioClip clip, float delay = 0, bool needDontDestroy = false, float volume = 0)
    {
        if (clip == null)
            return 0f;
        // Even when nothing is played, because of mute or because the clip is already playing, the
        // clip length is returned so callers can time against it.
        if (Instance.Volume < 0.01)
            return clip.length;
        if (Instance._oneShot.ContainsKey(clip.name))
            return clip.length;
        // The coroutine adds the dictionary entry before its first yield, so a second call in the
        // same frame already sees the key and is skipped.
        Instance.StartCoroutine(Instance.RealPlayOneShot(clip, needDontDestroy, delay, volume));
        return clip.length;
    }

    IEnumerator RealPlayOneShot(AudioClip clip, bool needDontDestroy = false, float delay = 0, float volume = 0)
    {
        GameObject go = new GameObject(clip.name);
        // Without needDontDestroy a scene load destroys the source, which is why the later steps
        // check for null before using it.
        if (needDontDestroy)
            DontDestroyOnLoad(go);
        AudioSource source = go.AddComponent<AudioSource>();
        Instance._oneShot.Add(clip.name, source);
        source.clip = clip;
        source.volume = volume == 0 ? Instance.Volume : volume;
        yield return new WaitForSeconds(delay);
        if (source != null)
            source.Play();
        if (source != null)
            yield return new WaitForSeconds(source.clip.length);
        if (Instance._oneShot[clip.name] != null)
            Destroy(Instance._oneShot[clip.name].gameObject);
        Instance._oneShot.Remove(clip.name);
    }

    private void PlayLoopMusic(AudioClip clip, AudioSource source)
    {
        source.clip = clip;
        source.Play();
    }

    public static void StopContinuousSound(string name)
    {
        if (!Instance._continuousShot.ContainsKey(name))
            return;
        // A source a scene load destroyed has nothing left to stop.
        if (Instance._continuousShot[name] != null)
        {
            Instance._continuousShot[name].Stop();
            Destroy(Instance._continuousShot[name].gameObject);
        }
        Instance._continuousShot.Remove(name);
    }

    public static void StopContinuousSound(string name, int index)
    {
        System.Text.StringBuilder _sb = new System.Text.StringBuilder(name);
        _sb.Append(index);
        string _name = _sb.ToString();

        if (!Instance._continuousShot.ContainsKey(_name))
            return;
        if (Instance._continuousShot[_name] != null)
        {
            Instance._continuousShot[_name].Stop();
            Destroy(Instance._continuousShot[_name].gameObject);
        }
        Instance._continuousShot.Remove(_name);
    }
}
