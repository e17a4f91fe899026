using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays sound effects, tracks kept by their Resources path, and the background music. Created on
/// first use on its own GameObject, kept across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;

    AudioSource m_effectAudio;
    AudioSource m_bgAudio;
    Dictionary<string, AudioSource> m_musics = new Dictionary<string, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            if (!m_instance)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay);
    }

    /// <summary>
    /// Plays the clip once, after delay seconds. A missing clip plays nothing.
    /// </summary>
    public void PlaySoundEffect(AudioClip clip, float volume = 1, float delay = 0)
    {
        if (!clip)
            return;
        if (!m_effectAudio)
            m_effectAudio = CreateAudio();
        if (delay > 0)
            StartCoroutine(PlayLater(clip, volume, delay));
        else
            m_effectAudio.PlayOneShot(clip, volume);
    }

    IEnumerator PlayLater(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_effectAudio.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Plays the track at path on its own source. With restart false a track of that path that is
    /// already playing is left alone; with restart true it starts again from the beginning.
    /// </summary>
    public void PlayMusic(string path, float volume, bool loop, bool restart)
    {
        AudioSource audio;
        if (!m_musics.TryGetValue(path, out audio) || !audio)
        {
            audio = CreateAudio();
            audio.clip = Resources.Load<AudioClip>(path);
            m_musics[path] = audio;
        }
        audio.volume = volume;
        audio.loop = loop;
        if (restart || !audio.isPlaying)
            audio.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource audio;
        if (m_musics.TryGetValue(path, out audio) && audio)
            audio.Stop();
    }

    /// <summary>
    /// Replaces the background music.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop)
    {
        if (!m_bgAudio)
            m_bgAudio = CreateAudio();
        m_bgAudio.clip = clip;
        m_bgAudio.loop = loop;
        m_bgAudio.Play();
    }

    AudioSource CreateAudio()
    {
        AudioSource audio = gameObject.AddComponent<AudioSource>();
        audio.playOnAwake = false;
        return audio;
    }
}
