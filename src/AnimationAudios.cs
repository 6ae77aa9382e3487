/*
 * Keeps an AudioSource in step with the float playIndex. When playIndex sits on a new whole
 * number, Update plays that clip, or stops on -1, and reports the index through onChanage.
 * StopAudio pauses and remembers whether audio was playing, and ResumeAudio replays only in that
 * case.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[ExecuteInEditMode]
public class AnimationAudios : MonoBehaviour {
    public AudioClip[] clips;
    public Action<int> onChanage;
    public float playIndex = -1;
    private AudioSource m_audioSource;
    private int m_currIndex;
    private bool m_isStopped;
    private bool m_cacheIsPlay;

    void Awake() {            
        m_audioSource = GetComponent<AudioSource>();
        m_audioSource.playOnAwake = false;
    }

    void Start() {            
        // Start assigns no clip. Storing the rounded starting index makes Update treat that index
        // as already applied.
        m_currIndex = Mathf.RoundToInt(playIndex);
        if (m_currIndex == -1) {
            m_audioSource.Stop();
        }
        else if (onChanage != null) {
            onChanage(m_currIndex);
        }
    }

    void Update() {
        int tmpIndex = Mathf.RoundToInt(playIndex);
        // The equality holds only for whole values, so 1.4 while moving from 1 to 2 is skipped and
        // 2.0 switches to clips[2]. An index past the array still updates m_currIndex and fires
        // the callback.
        if(tmpIndex == playIndex && m_currIndex != tmpIndex) {                
            if (tmpIndex == -1) {
                m_audioSource.Stop();
            }
            else if (tmpIndex < clips.Length) {
                m_audioSource.clip = clips[tmpIndex];
                // While paused by StopAudio, the clip is swapped but not started.
                if (!m_isStopped) {
                    m_audioSource.Play();
                }
            }
            m_currIndex = tmpIndex;
            if (onChanage != null) {
                onChanage(m_currIndex);
            }
        }
    }

    public void StopAudio() {
        m_isStopped = true;
        m_cacheIsPlay = m_audioSource.isPlaying;
        if (m_audioSource.isPlaying) {
            m_audioSource.Pause();
        }
    }

    public void ResumeAudio() {
        m_isStopped = false;
        if (m_cacheIsPlay) {
            m_audioSource.Play();
        }
    }

    void OnAudio(int i) {
        playIndex = i;
    }
}
