using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issue 4.
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance { get { throw new NotImplementedException(); } }

    public float bgMusicVolume = 1f;

    public void PlaySoundEffect(string path) { throw new NotImplementedException(); }
    public void PlaySoundEffect(string path, float volume, float delay) { throw new NotImplementedException(); }
    public void PlaySoundEffect(AudioClip clip) { throw new NotImplementedException(); }
    public string PlayMusic(string path, float volume = 1f, bool loop = true, bool unique = false) { throw new NotImplementedException(); }
    public string PlayMusic(AudioClip clip, float volume, bool loop, bool unique) { throw new NotImplementedException(); }
    public void StopMusicByPath(string path, float fade = 0f) { throw new NotImplementedException(); }
    public void StopMusicByGUID(string guid) { throw new NotImplementedException(); }
}
