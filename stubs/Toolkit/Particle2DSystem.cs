// Replacement for the sprite toolkit's Particle2DSystem: nothing is drawn, so Play has nothing to do.
using UnityEngine;

public class Particle2DSystem : MonoBehaviour
{
    public void Play()
    {
    }
}
