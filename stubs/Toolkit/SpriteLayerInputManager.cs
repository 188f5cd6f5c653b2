// Replacement for the sprite toolkit's SpriteLayerInputManager: turns the pointer into touches on
// 2D colliders (the one drawn on top, see SpriteTouch) and sends them by name to the receivers set
// in the Inspector: OnDown on a press, OnMove on each frame the held pointer moved, OnUp on the
// release and then OnClick when the release is over the object pressed. Each message carries its
// own TouchEvent (receivers may keep it); the objects are null over empty space, and position is
// the pointer in world space. A press that a SpriteDrag on the object pressed takes for a drag is
// the drag's and no touch.
using UnityEngine;

public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
        public Vector3 position;
    }

    public GameObject[] receivers;

    bool m_pressed;
    GameObject m_pressObject;
    Vector3 m_lastPointer;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            TouchEvent evt = Touch();
            SpriteDrag drag = evt.pointerOnObject ? evt.pointerOnObject.GetComponent<SpriteDrag>() : null;
            if (drag && drag.isActiveAndEnabled && drag.canDrag) return;
            m_pressed = true;
            m_lastPointer = Input.mousePosition;
            m_pressObject = evt.pressObject = evt.pointerOnObject;
            SpriteTouch.Send(receivers, "OnDown", evt);
        }
        else if (m_pressed && Input.GetMouseButton(0))
        {
            if (Input.mousePosition == m_lastPointer) return;
            m_lastPointer = Input.mousePosition;
            SpriteTouch.Send(receivers, "OnMove", Touch());
        }
        else if (m_pressed)
        {
            m_pressed = false;
            TouchEvent evt = Touch();
            SpriteTouch.Send(receivers, "OnUp", evt);
            if (evt.pressObject && evt.pointerOnObject == evt.pressObject) SpriteTouch.Send(receivers, "OnClick", evt);
        }
    }

    TouchEvent Touch()
    {
        Vector3 world = SpriteTouch.WorldPointer();
        Collider2D hit = SpriteTouch.TopHit(world);
        return new TouchEvent { pressObject = m_pressObject, pointerOnObject = hit ? hit.gameObject : null, position = world };
    }
}
