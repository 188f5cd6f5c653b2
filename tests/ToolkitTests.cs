using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ToolkitTests : World
{
    static Sprite Square()
    {
        return Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), Vector2.one * 0.5f, 100);
    }

    static GameObject Painter(float x)
    {
        GameObject go = Make("dirt", null, typeof(SpriteRenderer), typeof(RenderTexturePainter), typeof(PaintCompleteChecker));
        go.GetComponent<SpriteRenderer>().sprite = Square();
        go.transform.position = new Vector3(x, 0, 0);
        return go;
    }

    [Fact]
    public void WipeToolReportsRescaledAverageAndSwapsSprites()
    {
        Prefabs.Camera();
        GameObject[] dirt = { Painter(-1), Painter(1) };
        GameObject go = Make("sponge", null, typeof(BoxCollider2D), typeof(SpriteDrag), typeof(SpriteRenderer), typeof(WipeTool));
        go.transform.position = new Vector3(-3, 0, 0);
        Sprite normal = Square(), used1 = Square(), used2 = Square();
        go.GetComponent<SpriteRenderer>().sprite = normal;
        var tool = go.GetComponent<WipeTool>();
        tool.painters = new[] { dirt[0].GetComponent<RenderTexturePainter>(), dirt[1].GetComponent<RenderTexturePainter>() };
        tool.usedSprite1 = used1;
        tool.usedSprite2 = used2;
        tool.CompleteProgress = 80;
        var reports = new List<float>();
        System.Action<float> listen = reports.Add;
        Messenger.AddListener("EVENT_UIEVENT_SET_PROGRESS", listen);
        try
        {
            Host.Frame();
            Pointer(go.transform.position, true);
            Assert.Same(used1, go.GetComponent<SpriteRenderer>().sprite);
            for (int i = 1; i <= 9; i++) Pointer(new Vector3(-3 + i * 1.5f / 9, 0, 0), true);
            Assert.Same(used2, go.GetComponent<SpriteRenderer>().sprite);
            Pointer(new Vector3(-1.5f, 0, 0), false);
            Assert.Same(normal, go.GetComponent<SpriteRenderer>().sprite);

            float first = dirt[0].GetComponent<PaintCompleteChecker>().Progress;
            Assert.InRange(first, 0.2f, 0.6f);
            Assert.Equal(0f, dirt[1].GetComponent<PaintCompleteChecker>().Progress);
            Assert.Equal(first / 2 * 100 / 80, reports[reports.Count - 1], 4);
        }
        finally
        {
            Messenger.RemoveListener("EVENT_UIEVENT_SET_PROGRESS", listen);
        }
    }

    [Fact]
    public void UGUIDragLineKeepsTheDragOnItsSegment()
    {
        // start, end, pointer, where the target stays
        Vector2[,] cases =
        {
            { new Vector2(0, 0), new Vector2(1, 4), new Vector2(3, 2), new Vector2(0.5f, 2) },
            { new Vector2(1, 4), new Vector2(0, 0), new Vector2(3, 9), new Vector2(1, 4) },
            { new Vector2(0, 0), new Vector2(4, 1), new Vector2(2, 3), new Vector2(2, 0.5f) },
            { new Vector2(0, 0), new Vector2(4, 1), new Vector2(-5, 0), new Vector2(0, 0) },
            { new Vector2(2, 2), new Vector2(2, 2), new Vector2(5, 7), new Vector2(2, 7) },
        };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            GameObject go = Make("handle", null, typeof(RectTransform), typeof(UGUIDrag), typeof(UGUIDragLine));
            var line = go.GetComponent<UGUIDragLine>();
            line.dragStartPos = Make("start", null).transform;
            line.dragEndPos = Make("end", null).transform;
            line.dragStartPos.position = cases[i, 0];
            line.dragEndPos.position = cases[i, 1];
            Host.Frame();
            go.GetComponent<UGUIDrag>().OnDrag(new PointerEventData(null) { position = cases[i, 2] });
            Assert.Equal((Vector3)cases[i, 3], go.transform.position);
        }
    }
}
