// Replacement for the sprite toolkit's PaintCompleteChecker: measures the erased fraction of the
// RenderTexturePainter on this object. Drawing and EndDraw take a new measure, which Progress
// (0..1) holds until the next.
using UnityEngine;

public class PaintCompleteChecker : MonoBehaviour
{
    public float Progress { get; private set; }

    public void Drawing(Vector3 screenPos)
    {
        Measure();
    }

    public void EndDraw()
    {
        Measure();
    }

    void Measure()
    {
        Progress = GetComponent<RenderTexturePainter>().erased;
    }
}
