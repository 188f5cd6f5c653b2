// Replacement for the sprite toolkit: what its tools share. The pointer in world space (through
// the main camera), the hit test (of the enabled colliders under a point, the one drawn on top:
// highest sortingOrder of the SpriteRenderer on its object or a parent, then the later one), the
// point a drag acts at, and the messages by name to the receivers set in the Inspector.
using UnityEngine;

static class SpriteTouch
{
    public static Vector3 WorldPointer()
    {
        return Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

    public static Collider2D TopHit(Vector3 world)
    {
        Collider2D top = null;
        int topOrder = 0;
        foreach (Collider2D c in Physics2D.OverlapPointAll(world))
        {
            SpriteRenderer sr = c.GetComponentInParent<SpriteRenderer>();
            int order = sr ? sr.sortingOrder : 0;
            if (top == null || order >= topOrder)
            {
                top = c;
                topOrder = order;
            }
        }
        return top;
    }

    /// <summary>The first of the colliders that is enabled, on an active object and over the point; null if none.</summary>
    public static Collider2D Over(Collider2D[] cols, Vector3 point)
    {
        if (cols == null) return null;
        foreach (Collider2D c in cols)
        {
            if (c && c.isActiveAndEnabled && c.OverlapPoint(point)) return c;
        }
        return null;
    }

    /// <summary>Where a drag acts: its triggerPos when set, else its dragTarget.</summary>
    public static Vector3 DragPoint(SpriteDrag drag)
    {
        return (drag.triggerPos ? drag.triggerPos : drag.dragTarget).position;
    }

    /// <summary>The point of the segment a-b nearest to p, in x/y (a when the segment has no length).</summary>
    public static Vector2 OnSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector3 ab = b - a;
        float t = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot((Vector3)(p - a), ab) / ab.sqrMagnitude) : 0f;
        return a + (b - a) * t;
    }

    public static void Send(GameObject[] receivers, string message, object arg)
    {
        if (receivers == null) return;
        foreach (GameObject r in receivers)
        {
            if (r) r.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
