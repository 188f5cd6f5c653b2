// Replacement for the sprite toolkit's RenderTexturePainter: an eraser over the sprite of the
// SpriteRenderer on this object. Nothing is drawn; it keeps a grid of Cells x Cells cells over the
// sprite's area: the sprite rect divided by its pixelsPerUnit, placed with its pivot on this
// transform's position, times its lossyScale (rotation left out). Drawing(screenPos) erases the
// cells whose centres lie within brushRadius (world units) of the stroke from the previous
// Drawing point to this one; EndDraw ends the stroke, and Init starts from a clean grid.
// sourceTexture only holds the texture the game gives it.
using UnityEngine;

public class RenderTexturePainter : MonoBehaviour
{
    const int Cells = 32;

    public Texture sourceTexture;
    public float brushRadius = 0.5f;

    bool[] m_erased;
    int m_erasedCount;
    bool m_inStroke;
    Vector2 m_last;

    /// <summary>The fraction of the area erased, 0..1.</summary>
    internal float erased { get { return m_erasedCount / (float)(Cells * Cells); } }

    public void Init()
    {
        m_erased = new bool[Cells * Cells];
        m_erasedCount = 0;
        m_inStroke = false;
    }

    public void Drawing(Vector3 screenPos)
    {
        if (m_erased == null) Init();
        Vector2 point = Camera.main.ScreenToWorldPoint(screenPos);
        Vector2 from = m_inStroke ? m_last : point;
        m_inStroke = true;
        m_last = point;

        Sprite sprite = GetComponent<SpriteRenderer>().sprite;
        Vector3 scale = transform.lossyScale / sprite.pixelsPerUnit;
        Vector2 a = transform.position + Vector3.Scale(-(Vector3)sprite.pivot, scale);
        Vector2 size = Vector3.Scale(new Vector3(sprite.rect.width, sprite.rect.height), scale);
        for (int i = 0; i < m_erased.Length; i++)
        {
            Vector2 cell = a + new Vector2(size.x * (i % Cells + 0.5f), size.y * (i / Cells + 0.5f)) / Cells;
            if (!m_erased[i] && (SpriteTouch.OnSegment(cell, from, point) - cell).magnitude <= brushRadius)
            {
                m_erased[i] = true;
                m_erasedCount++;
            }
        }
    }

    public void EndDraw()
    {
        m_inStroke = false;
    }
}
