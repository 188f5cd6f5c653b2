// Replacement for the sprite toolkit's SpriteDragLine: on each move of the SpriteDrag on this
// object it puts the drag's target on the segment from dragStartPos to dragEndPos, at the point
// nearest to where the drag put it (clamped at both ends), as src/UGUIDragLine.cs does for UI.
// When dragStartPos is the dragged handle itself, the segment starts where it stood at Start.
using UnityEngine;

public class SpriteDragLine : MonoBehaviour
{
    public Transform dragStartPos;
    public Transform dragEndPos;

    SpriteDrag m_drag;
    Vector3 m_start;

    void Start()
    {
        m_drag = GetComponent<SpriteDrag>();
        m_drag.OnDragAction += OnDrag;
        if (dragStartPos) m_start = dragStartPos.position;
    }

    void OnDrag(SpriteDrag drag)
    {
        if (!dragStartPos || !dragEndPos) return;
        Vector3 start = dragStartPos == drag.dragTarget ? m_start : dragStartPos.position;
        Vector3 pos = drag.dragTarget.position;
        Vector2 on = SpriteTouch.OnSegment(pos, start, dragEndPos.position);
        drag.dragTarget.position = new Vector3(on.x, on.y, pos.z);
    }
}
