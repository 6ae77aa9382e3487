using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's sound player: one-shot effects, looping sounds with an id, and the background music.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private class Sound
    {
        public AudioSource source;
        public string id;
        public string path;
        public float volume;
        public bool keepOnLoad;
    }

    private static AudioManager m_instance;

    /// <summary>
    /// Made on first use, on its own object that survives scene loads.
    /// </summary>
    public static AudioManager Instance
    {
        get
        {
            if (!m_instance)
            {
                var go = new GameObject("[AudioManager]");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    private readonly List<Sound> m_sounds = new List<Sound>();
    private AudioSource m_bgMusic;
    private float m_volume = 1f;
    private float m_bgMusicVolume = 1f;

    /// <summary>
    /// Global volume, multiplied into every sound and the background music.
    /// </summary>
    public float volume
    {
        get { return m_volume; }
        set
        {
            m_volume = value;
            foreach (var sound in m_sounds)
            {
                sound.source.volume = sound.volume * m_volume;
            }
            UpdateBgVolume();
        }
    }

    public float bgMusicVolume
    {
        get { return m_bgMusicVolume; }
        set
        {
            m_bgMusicVolume = value;
            UpdateBgVolume();
        }
    }

    void Awake()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Plays the clip at Resources path once, after delay seconds. Unless keepOnLoad, a scene
    /// load cuts it off.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f, bool keepOnLoad = false)
    {
        PlayEffect(Resources.Load<AudioClip>(path), path, volume, delay, keepOnLoad);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        PlayEffect(clip, clip ? clip.name : null, volume, delay, false);
    }

    /// <summary>
    /// Starts a sound (looping by default) and returns the id that StopMusicByGUID takes. With
    /// unique, sounds already playing from the same path are stopped first.
    /// </summary>
    public string PlayMusic(string path, float volume = 1f, bool isLoop = true, bool keepOnLoad = false, bool unique = false)
    {
        if (unique)
        {
            StopMusicByPath(path);
        }
        return Play(Resources.Load<AudioClip>(path), path, volume, isLoop, keepOnLoad);
    }

    public string PlayMusic(AudioClip clip, float volume = 1f, bool isLoop = true, bool keepOnLoad = false)
    {
        return Play(clip, clip ? clip.name : null, volume, isLoop, keepOnLoad);
    }

    public void StopMusicByGUID(string id)
    {
        StopWhere(sound => sound.id == id);
    }

    public void StopMusicByPath(string path)
    {
        StopWhere(sound => sound.path == path);
    }

    /// <summary>
    /// Switches the looping background music to clip; the same clip already playing goes on.
    /// </summary>
    public void PlayBgMusic(AudioClip clip)
    {
        if (!m_bgMusic)
        {
            m_bgMusic = gameObject.AddComponent<AudioSource>();
            m_bgMusic.loop = true;
        }
        if (m_bgMusic.clip == clip && m_bgMusic.isPlaying)
        {
            return;
        }
        m_bgMusic.clip = clip;
        UpdateBgVolume();
        m_bgMusic.Play();
    }

    void Update()
    {
        // Sounds that have ended give their AudioSource back.
        StopWhere(sound => !sound.source.isPlaying);
    }

    private void PlayEffect(AudioClip clip, string path, float volume, float delay, bool keepOnLoad)
    {
        if (delay > 0)
        {
            StartCoroutine(PlayLater(clip, path, volume, delay, keepOnLoad));
        }
        else
        {
            Play(clip, path, volume, false, keepOnLoad);
        }
    }

    IEnumerator PlayLater(AudioClip clip, string path, float volume, float delay, bool keepOnLoad)
    {
        yield return new WaitForSeconds(delay);
        Play(clip, path, volume, false, keepOnLoad);
    }

    private string Play(AudioClip clip, string path, float volume, bool isLoop, bool keepOnLoad)
    {
        if (!clip)
        {
            return null;
        }
        var sound = new Sound
        {
            source = gameObject.AddComponent<AudioSource>(),
            id = Guid.NewGuid().ToString(),
            path = path,
            volume = volume,
            keepOnLoad = keepOnLoad
        };
        sound.source.clip = clip;
        sound.source.loop = isLoop;
        sound.source.volume = volume * m_volume;
        sound.source.Play();
        m_sounds.Add(sound);
        return sound.id;
    }

    private void StopWhere(Predicate<Sound> match)
    {
        for (int i = m_sounds.Count - 1; i >= 0; i--)
        {
            var sound = m_sounds[i];
            if (match(sound))
            {
                m_sounds.RemoveAt(i);
                sound.source.Stop();
                Destroy(sound.source);
            }
        }
    }

    private void UpdateBgVolume()
    {
        if (m_bgMusic)
        {
            m_bgMusic.volume = m_bgMusicVolume * m_volume;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        StopWhere(sound => !sound.keepOnLoad);
    }
}
