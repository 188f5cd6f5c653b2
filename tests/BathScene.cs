using System.Globalization;
using Bone2D;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The Bath scene as its scripts look it up: the page with its input manager, the view (tub, taps,
/// tools, babies, hands, blankets) and the UI under the Canvas, with the Inspector fields and wiring
/// a scene holds, built inactive and woken together as a loaded scene is; then the player's gestures.
/// </summary>
public abstract class BathScene : World
{
    protected BathManager bath;
    protected Transform ui, view, tub, tools, blankets, boy, girl;

    protected void BuildBath()
    {
        Prefabs.Register();
        Prefabs.Camera();
        GameObject page = Off("Bath", null), scene = Off("View", null), canvas = Off("UI", Prefabs.Canvas().transform);
        view = scene.transform;
        ui = canvas.transform;
        var v = scene.AddComponent<BathViewController>();
        BuildView(v, page);
        bath = page.AddComponent<BathManager>();
        bath.ViewController = v;
        bath.UIController = BuildUI(v);
        page.AddComponent<SpriteLayerInputManager>().receivers = new[] { page };
        foreach (GameObject go in new[] { canvas, scene, page }) go.SetActive(true);
    }

    void BuildView(BathViewController v, GameObject page)
    {
        Place(view, "ZoomZone/Tub 0 -1", "ZoomZone/Tub/hot_halter -2 1", "ZoomZone/Tub/cold_halter 2 1",
            "ZoomZone/Tub/bathtub/bathtub_toy 1.8 0.3", "ZoomZone/Tub/waterPos 0 -0.9", "ZoomZone/Blanket 6 0",
            "ZoomZone/Blanket/dealedPos -2.2 -0.5", "ZoomZone/Character/Boy -3 6", "ZoomZone/Character/Girl 3 6",
            "ZoomZone/Character/BoyPos -0.7 -1", "ZoomZone/Character/GirlPos 0.7 -1", "ZoneBedPos1 -6 0", "ZoneBedPos2 -4 0",
            "PackPos/boy -6 0", "PackPos/girl -6 0", "PackPos/2ndboy -4 0", "PackPos/2ndgirl -4 0",
            "Hand/ShowPos 0 -3", "Hand/HidePos 0 -6", "Tools/ShowPos 3.5 -2.5", "Tools/HidePos 7 -2.5");
        Paths(view, "ZoomZone/Tub/hot_halter/switch", "ZoomZone/Tub/cold_halter/switch", "ZoomZone/Arrow", "ZoomInfo",
            "Restrict/left", "Restrict/right", "Tools/Tool");
        v.Tub = tub = view.Find("ZoomZone/Tub");
        v.Character = view.Find("ZoomZone/Character");
        v.Tool = tools = view.Find("Tools/Tool");
        v.BlanketMat = new Material("blanket");
        blankets = view.Find("ZoomZone/Blanket");

        foreach (string p in new[] { "PouringWater", "water/water_d/HotWater", "water/water_up/HotWater", "bathtub/Particle", "bathtub/bathtub_toy" })
            Add<ParticleSystem>(tub, p);
        foreach (string p in new[] { "_d", "_seat", "_up", "_toy", "_dirty" }) Add<SpriteRenderer>(tub, "bathtub/bathtub" + p);
        Transform dirt = tub.Find("bathtub/bathtub_dirty");
        dirt.GetComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(300, 200), new Rect(0, 0, 300, 200), Vector2.one * 0.5f);
        Add<PaintCompleteChecker>(dirt, "");
        foreach (string p in new[] { "bathtub/bathtub_toy", "hot_halter", "cold_halter" }) Box(tub.Find(p), 0.5f, 0.5f, 0);

        boy = Baby(v.Character, "Boy");
        girl = Baby(v.Character, "Girl");

        Transform hands = Paths(view, "Hand/Hands/hand").parent;
        foreach (Transform t in new[] { hands, hands.Find("hand") }) Add<SpriteRenderer>(t, "").sortingOrder = 20;
        Add<SpriteDrag>(hands, "");
        Box(hands, 1.2f, 0.5f, -0.6f);
        hands.gameObject.SetActive(false);

        foreach (string name in new[] { "towel", "shampoo", "bathfoam", "sprinkler" })
        {
            Add<SpriteRenderer>(tools, name).sortingOrder = 30;
            Add<SpriteDrag>(tools, name);
            Box(tools.Find(name), 0.6f, 0.6f, 0);
            tools.Find(name).gameObject.SetActive(false);
        }
        Add<WipeTool>(tools, "towel").painters = new[] { Add<RenderTexturePainter>(dirt, "") };
        Bubbles("shampoo", "face", page);
        Bubbles("bathfoam", "body/body", page);
        Add<SpriteRemoveBubbleTool>(tools, "sprinkler");

        Paths(blankets, "Arrow", "ArrowPos/bottom", "ArrowPos/left", "ArrowPos/right", "ArrowPos/2ndbottom", "ArrowPos/2ndleft",
            "ArrowPos/2ndright", "PackedPos/bottom", "PackedPos/left", "PackedPos/right");
        Add<ParticleSystem>(blankets, "Particle");
        foreach (string b in new[] { "1", "2" })
        {
            Place(blankets, b + " 0 -0.5", b + "/blanket/root/xiapian_d 0 -0.6", b + "/blanket/root/zuopian_d_1 -0.6 0",
                b + "/blanket/root/youpian_d_1 0.6 0", b + "/blanket/root/back_d_1 0 0");
            Add<Armature>(blankets, b + "/blanket");
            Add<Animator>(blankets, b + "/blanket");
            Add<SpriteRenderer>(blankets, b + "/blanket/root/shadow");
            foreach (string part in new[] { "xiapian_d/xiapian_d", "xiapian_d/xiapian_u", "zuopian_d_1/zuopian_d_1",
                "zuopian_d_1/zuopian_u_1", "youpian_d_1/youpian_d_1", "youpian_d_1/youpian_u_1", "back_d_1/back_d_1", "back_d_1/back_u_1" })
            {
                Add<SpriteRenderer>(blankets, b + "/blanket/root/" + part);
                if (part.StartsWith("back")) Add<SpriteFrame>(blankets, b + "/blanket/root/" + part);
                else Add<SpriteMesh>(blankets, b + "/blanket/root/" + part);
            }
        }
    }

    /// <summary>A baby: its collider (off until it may be taken), armature, wet overlays, shadow, and the
    /// head and body spots the washing tools cover.</summary>
    Transform Baby(Transform character, string name)
    {
        Transform holder = character.Find(name);
        Box(holder, 1f, 1.4f, 0).enabled = false;
        Place(holder, name + "/root/hip/body/face 0 0.45");
        foreach (string p in new[] { "face/WetHair", "face/wateronface", "body/BodyWater" })
        {
            Add<SpriteRenderer>(holder, name + "/root/hip/body/" + p).gameObject.SetActive(false);
        }
        Add<SpriteRenderer>(holder, "babysh").gameObject.SetActive(false);
        Add<Armature>(holder, name);
        Add<Animator>(holder, name);
        foreach (string p in new[] { "face", "body/body" }) Add<CircleCollider2D>(holder, name + "/root/hip/body/" + p).radius = 0.25f;
        return holder.Find(name);
    }

    void Bubbles(string tool, string spot, GameObject page)
    {
        var add = Add<SpriteAddBubbleTool>(tools, tool);
        add.targets = new Collider2D[] { boy.Find("root/hip/body/" + spot).GetComponent<Collider2D>(), girl.Find("root/hip/body/" + spot).GetComponent<Collider2D>() };
        add.receivers = new[] { page, view.gameObject };
    }

    BathUIController BuildUI(BathViewController v)
    {
        Place(ui, "Top/ShowPos 0 3", "Top/HidePos 0 5", "Bottom/UIBar 0 -6", "Bottom/UIBar/ShowPos 0 -2", "Bottom/HidePos 0 -6",
            "TopRight/Done 6 3", "TopRight/DoneShowPos 4 3", "TopRight/DoneHidePos 6 3", "Gesture/BoyPos -1 0", "Gesture/GirlPos 1 0",
            "Left/ShowPos -4 0", "Left/HidePos -6 0");
        Paths(ui, "Top/thermograph/Pointer", "Top/Progress", "Bottom/UIBar/2ndSelectPanel/ScrollView/Viewport", "Arrows/Tub",
            "Arrows/Tap/hot", "Arrows/Tap/cold", "Bottom/Arrow/ChangeTub", "Bottom/Arrow/ChangeToy", "Bottom/Arrow/ChangeBlanket",
            "TopRight/Arrow", "Gesture/gesture", "Gesture/BottomPos", "Left/Scale/Pointer");
        Make("Bar", ui.Find("Top/Progress"), typeof(RectTransform));
        Add<ParticleSystem>(ui, "TopRight/Done");
        Add<ScrollRect>(ui, "Bottom/UIBar/2ndSelectPanel/ScrollView");
        for (int i = 0; i < 3; i++)
        {
            Transform slot = Paths(ui, "Bottom/UIBar/1stSelectPanel/content/" + i + "/done").parent;
            Add<Image>(slot, "bg");
            Add<Image>(slot, "Icon");
            Add<UITouchScale>(slot, "");
            Add<ToolIconButton>(slot, "");
        }
        foreach (var group in new (string name, UnityAction<GameObject> handler)[] { ("bathtub", v.ChangeTub), ("toy", v.ChangeToy), ("blanket", v.ChangeBlanket) })
        {
            GameObject icons = Make(group.name, ui.Find("Bottom/UIBar"), typeof(RectTransform));
            var toggles = icons.AddComponent<ToggleGroup>();
            for (int i = 1; i <= 2; i++)
            {
                Transform icon = Paths(icons.transform, group.name + "_" + i + "/Icon");
                icon.gameObject.AddComponent<Image>();
                Add<Toggle>(icon.parent, "").group = toggles;
                Add<ToolIconButton>(icon.parent, "").onClick.AddListener(group.handler);
            }
            icons.SetActive(false);
        }
        foreach (string p in new[] { "Top/thermograph", "Top/Progress", "Left/Scale", "Bottom/UIBar/2ndSelectPanel", "Arrows/Tub",
            "Arrows/Tap/hot", "Arrows/Tap/cold", "Bottom/Arrow/ChangeTub", "Bottom/Arrow/ChangeToy", "Bottom/Arrow/ChangeBlanket",
            "TopRight/Arrow", "Gesture/gesture" })
            ui.Find(p).gameObject.SetActive(false);
        var c = ui.gameObject.AddComponent<BathUIController>();
        c.AnchorTop = ui.Find("Top");
        c.AnchorBottom = ui.Find("Bottom");
        c.AnchorTopRight = ui.Find("TopRight");
        c.AnchorLeft = ui.Find("Left");
        c.Arrow = ui.Find("Arrows");
        c.Gesture = ui.Find("Gesture");
        return c;
    }

    static GameObject Off(string name, Transform parent)
    {
        GameObject go = Make(name, parent);
        go.SetActive(false);
        return go;
    }

    /// <summary>Adds a component to the object at the path below the root ("" for the root itself), made when missing.</summary>
    static T Add<T>(Transform root, string path) where T : Component
    {
        return (path == "" ? root : Paths(root, path)).gameObject.AddComponent<T>();
    }

    static BoxCollider2D Box(Transform t, float w, float h, float dy)
    {
        var box = t.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.offset = new Vector2(0, dy);
        return box;
    }

    /// <summary>Makes each "path x y" below the root and puts it at (x, y) in its parent.</summary>
    static void Place(Transform root, params string[] entries)
    {
        foreach (string e in entries)
        {
            string[] p = e.Split(' ');
            Paths(root, p[0]).localPosition = new Vector3(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture));
        }
    }

    // The player's gestures.

    protected string TipText()
    {
        return GameTipAlertPopController.instance ? GameTipAlertPopController.instance.word.text : null;
    }

    protected static void CloseTip()
    {
        GameTipAlertPopController.instance.OnClickClose();
        Host.Run(1f);
    }

    /// <summary>Presses on the tool, moves it through the points a frame per tenth of a unit, and lets go.</summary>
    protected static void Rub(Transform tool, params Vector3[] path)
    {
        Vector3 at = tool.position;
        Pointer(at, true);
        foreach (Vector3 p in path)
        {
            int n = Mathf.CeilToInt(Vector3.Distance(at, p) / 0.1f);
            for (int i = 1; i <= n; i++) Pointer(Vector3.Lerp(at, p, i / (float)n), true);
            at = p;
        }
        Pointer(at, false);
    }

    /// <summary>Wipes the whole dirty tub with the towel in four strokes, and waits for the bar.</summary>
    protected void WipeTub()
    {
        Host.Run(1f);
        var rows = new Vector3[8];
        for (int i = 0; i < 8; i++) rows[i] = tub.position + new Vector3((i + 1) % 4 < 2 ? -1.5f : 1.5f, -0.75f + i / 2 * 0.5f);
        Rub(tools.Find("towel"), rows);
        Host.Run(1f);
    }

    /// <summary>Rubs the washing tool over both babies' head or body, and waits for the bar.</summary>
    protected void Wash(string tool, string spot)
    {
        Host.Run(1.5f);
        Vector3 a = boy.Find("root/hip/body/" + spot).position, b = girl.Find("root/hip/body/" + spot).position;
        Rub(tools.Find(tool), a, b, a);
        Host.Run(0.5f);
    }

    /// <summary>Opens the item's icons from the first bar, taps the icon and then the done button.</summary>
    protected void Choose(int item, string icon)
    {
        bath.OnClick1stItem(item);
        Host.Run(1.5f);
        GameObject.Find(icon).GetComponent<ToolIconButton>().OnPointerClick(new PointerEventData(null));
        Host.Run(1f);
        bath.ClickDoneBtn();
        Host.Run(1.5f);
    }

    protected void Turn(bool hot)
    {
        Tap(tub.Find(hot ? "hot_halter" : "cold_halter").position);
    }

    /// <summary>What the thermograph's pointer reads (-1 cold to 1 hot) and the scale's (0 to 1 full).</summary>
    protected float Temperature() { return -ui.Find("Top/thermograph/Pointer").localPosition.x / 180f; }

    protected float Filled() { return ui.Find("Left/Scale/Pointer").localPosition.y / 300f; }

    /// <summary>With the hot tap running, waits for the tub to fill; keeping it warm, switches taps as the
    /// thermograph leaves the middle of the green band. Returns whether the hot tap runs at the end.</summary>
    protected bool FillTub(bool keepWarm)
    {
        bool hot = true;
        while (Filled() < 1f)
        {
            float t = Temperature();
            if (keepWarm && (hot ? t > 0.1f : t < -0.1f)) Turn(hot = !hot);
            else Host.Frame();
        }
        Host.Run(0.1f);
        return hot;
    }

    /// <summary>Drags the hands holding the baby so that the baby lies on its place in the tub.</summary>
    protected void Carry(Transform baby, string place)
    {
        Vector3 grab = view.Find("Hand/Hands").position + new Vector3(0, -0.6f);
        Drag(grab, grab + view.Find("ZoomZone/Character/" + place).position - baby.position, 16);
    }

    /// <summary>Presses the baby and drags to the right, which carries it along the room to its blanket.</summary>
    protected static void Pull(Transform baby)
    {
        Vector3 at = baby.parent.position + new Vector3(0, -0.55f);
        Drag(at, at + new Vector3(4, 0), 40);
    }

    /// <summary>Taps the blanket's bottom, left and right flaps in turn.</summary>
    protected void Pack(string blanket)
    {
        foreach (string flap in new[] { "xiapian_d/xiapian_d", "zuopian_d_1/zuopian_d_1", "youpian_d_1/youpian_d_1" })
        {
            Tap(blankets.Find(blanket + "/blanket/root/" + flap).position);
            Host.Run(1f);
        }
    }
}
