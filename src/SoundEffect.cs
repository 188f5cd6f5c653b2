using UnityEngine;

/// <summary>
/// Exposes PlaySoundEffect(path), whose empty body performs no action at all.
/// </summary>
public class SoundEffect : MonoBehaviour
{
    public void PlaySoundEffect(string path)
    {
    }
}
