// Replacement for the sprite toolkit's Particle2DSystem: holds whether it plays; nothing is drawn.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = true;
    }
}
