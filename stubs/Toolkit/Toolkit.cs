// Replacement for the sprite toolkit: PLACEHOLDER declarations only, so that the build passes;
// the working replacement is issue 6.
using System;
using UnityEngine;

public class SpriteLayerInputManager : MonoBehaviour
{
    public class TouchEvent
    {
        public GameObject pressObject;
        public GameObject pointerOnObject;
        public Vector3 position;
    }
}

public class SpriteDrag : MonoBehaviour
{
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;
    public bool canDrag = true;
    public bool isDragging { get; private set; }
    public Transform dragTarget;
    public Transform triggerPos;
}

public class SpriteDragLine : MonoBehaviour
{
    public Transform dragStartPos;
    public Transform dragEndPos;
}

public class SpriteDistanceTool : MonoBehaviour
{
    public Sprite usedSprite;
}

public class SpriteCollisionTriggerTool : MonoBehaviour
{
    public Collider2D[] cols;
}

public class SpriteAddBubbleTool : MonoBehaviour
{
    public float progress { get; private set; }
}

public class SpriteRemoveBubbleTool : MonoBehaviour
{
    public SpriteAddBubbleTool bubbleTool;
    public Action<float> onProgress;
    public Action onComplete;
}

public class RenderTexturePainter : MonoBehaviour
{
    public Texture sourceTexture;
    public void Init() { throw new NotImplementedException(); }
    public void Drawing(Vector3 screenPos) { throw new NotImplementedException(); }
    public void EndDraw() { throw new NotImplementedException(); }
}

public class PaintCompleteChecker : MonoBehaviour
{
    public float Progress { get { throw new NotImplementedException(); } }
    public void Drawing(Vector3 screenPos) { throw new NotImplementedException(); }
    public void EndDraw() { throw new NotImplementedException(); }
}

public class UGUIDrag : MonoBehaviour
{
    public event Action<UGUIDrag> OnDragMoveAction;
    public Transform dragTarget;
}

public class Particle2DSystem : MonoBehaviour
{
    public void Play() { throw new NotImplementedException(); }
}

public class SpriteMask : MonoBehaviour
{
    public Rect maskSize;
}

public class ScribbleTool : MonoBehaviour
{
    public Texture2D sourceTex;
}
