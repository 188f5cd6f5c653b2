/*
 * Plays audio by adding one AudioSource component per sound to the single persistent object. The
 * PlaySoundEffect overloads all end in PlayOnce, which destroys its source once the delay and the
 * clip have passed. PlayMusic keeps its sources in m_channels under a new Guid string, so they can
 * be stopped by that id or by clip. A channel that ended on its own is removed only when PlayMusic
 * next scans the dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays the game's sounds from Resources: one-shot effects, and stoppable channels started by
/// PlayMusic. Always there; survives scene changes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager m_instance;

    /// <summary>
    /// Multiplies only PlayMusic's volume, so one-shot effects ignore it: a volume of 0.5 with
    /// bgMusicVolume 0.8 plays at 0.4.
    /// </summary>
    public float bgMusicVolume = 1f;

    // The channels started by PlayMusic, by the id PlayMusic returned.
    readonly Dictionary<string, AudioSource> m_channels = new Dictionary<string, AudioSource>();

    public static AudioManager Instance
    {
        get
        {
            // Unity's overloaded bool test is false for a destroyed instance too, so a destroyed
            // manager is replaced by a new object.
            if (!m_instance)
            {
                m_instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public void PlaySoundEffect(string path)
    {
        PlaySoundEffect(path, 1f, 0f);
    }

    public void PlaySoundEffect(string path, float volume, float delay)
    {
        PlayOnce(Resources.Load<AudioClip>(path), volume, delay);
    }

    public void PlaySoundEffect(AudioClip clip)
    {
        PlayOnce(clip, 1f, 0f);
    }

    void PlayOnce(AudioClip clip, float volume, float delay)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.PlayDelayed(delay);
        // Removes only the AudioSource component, not the object: with a delay of 1 and a 2 s
        // clip, the source goes after 3 s.
        Destroy(source, delay + clip.length);
    }

    public string PlayMusic(string path, float volume = 1f, bool loop = true, bool unique = false)
    {
        return PlayMusic(Resources.Load<AudioClip>(path), volume, loop, unique);
    }

    /// <summary>
    /// Starts a channel and returns its id; a clip already playing on a channel is not started
    /// again, and that channel's id is returned.
    /// </summary>
    public string PlayMusic(AudioClip clip, float volume, bool loop, bool unique)
    {
        // Loops over a copy because StopMusicByGUID removes entries as it goes. A destroyed or
        // stopped channel is pruned. A playing channel with the same clip returns its own id
        // before anything later is checked, so unique is never read.
        foreach (KeyValuePair<string, AudioSource> channel in new List<KeyValuePair<string, AudioSource>>(m_channels))
        {
            if (!channel.Value || !channel.Value.isPlaying)
                StopMusicByGUID(channel.Key);
            else if (channel.Value.clip == clip)
                return channel.Key;
        }

        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume * bgMusicVolume;
        source.loop = loop;
        source.Play();

        string guid = Guid.NewGuid().ToString();
        m_channels[guid] = source;
        return guid;
    }

    public void StopMusicByPath(string path, float fade = 0f)
    {
        AudioClip clip = Resources.Load<AudioClip>(path);
        // Every channel playing that clip leaves m_channels at once, so PlayMusic cannot hand its
        // id out while it fades.
        foreach (KeyValuePair<string, AudioSource> channel in new List<KeyValuePair<string, AudioSource>>(m_channels))
        {
            if (channel.Value && channel.Value.clip == clip)
            {
                m_channels.Remove(channel.Key);
                StartCoroutine(FadeOut(channel.Value, fade));
            }
        }
    }

    public void StopMusicByGUID(string guid)
    {
        AudioSource source;
        // A null id, as PlayAudio passes before its first voice, or an id already pruned, does
        // nothing.
        if (guid != null && m_channels.TryGetValue(guid, out source))
        {
            m_channels.Remove(guid);
            Destroy(source);
        }
    }

    IEnumerator FadeOut(AudioSource source, float fade)
    {
        float volume = source.volume;
        // The volume falls linearly from its value at the call over fade seconds of scaled time:
        // with fade 2 and volume 0.8 it is 0.4 after 1 s. A fade of 0 skips the loop and destroys
        // the source during the StartCoroutine call.
        for (float t = 0f; t < fade; t += Time.deltaTime)
        {
            source.volume = volume * (1f - t / fade);
            yield return null;
        }
        Destroy(source);
    }
}
