// Replacement for the sprite toolkit's SpriteDrag: a press on this object's own enabled collider,
// when it is the one drawn on top (see SpriteTouch), starts a drag; dragTarget (this transform
// unless set) then follows the pointer in world space, keeping the grab offset and its own z, with
// OnDragAction on each frame the pointer moved. The release ends the drag, and so do
// enabled = false, canDrag = false (at the next frame), deactivation and Destroy: each ending
// raises OnEndDragAction once. Handlers may unsubscribe, disable or destroy it while it raises.
using System;
using UnityEngine;

public class SpriteDrag : MonoBehaviour
{
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public bool canDrag = true;
    public Transform dragTarget;
    public Transform triggerPos;
    public bool isDragging { get; private set; }

    Vector3 m_offset;
    Vector3 m_lastPointer;

    void Awake()
    {
        if (!dragTarget) dragTarget = transform;
    }

    void OnDisable()
    {
        EndDrag();
    }

    void Update()
    {
        if (!isDragging)
        {
            if (canDrag && Input.GetMouseButtonDown(0)) BeginDrag();
        }
        else if (!canDrag || !Input.GetMouseButton(0))
        {
            EndDrag();
        }
        else if (Input.mousePosition != m_lastPointer)
        {
            m_lastPointer = Input.mousePosition;
            Vector3 pos = SpriteTouch.WorldPointer() + m_offset;
            pos.z = dragTarget.position.z;
            dragTarget.position = pos;
            if (OnDragAction != null) OnDragAction(this);
        }
    }

    void BeginDrag()
    {
        Vector3 world = SpriteTouch.WorldPointer();
        Collider2D hit = SpriteTouch.TopHit(world);
        if (!hit || hit.gameObject != gameObject) return;
        isDragging = true;
        m_offset = dragTarget.position - world;
        m_lastPointer = Input.mousePosition;
        if (OnBeginDragAction != null) OnBeginDragAction(this);
    }

    void EndDrag()
    {
        if (!isDragging) return;
        isDragging = false;
        if (OnEndDragAction != null) OnEndDragAction(this);
    }
}
