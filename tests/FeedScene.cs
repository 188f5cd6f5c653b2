/*
 * Builds a Feed scene in code, with the names and positions the feeding scripts find by path, and
 * gives derived tests the gestures to play it. Build makes the camera and canvas, a FeedManager
 * whose input manager sends to it, the view with the three-food choice and two babies, the top bar
 * and done button, then the milk, juice and gruel tool groups. Shared builders split the work: At
 * places an empty child at a local position, Touch adds a sprite, a disabled collider and an
 * optional disabled drag, Sprites gives paths distinct sprites, and Hide deactivates named
 * children. Tests call Open first, then read the built transforms through the lookup helpers.
 */
using System;
using UnityEngine;

/// <summary>
/// The Feed scene as its scripts look it up: the page with its input manager, the view's tool groups
/// (milk, juice, gruel) with their markers, the food choice, the babies (behind the table, z 1) and
/// the top bar. Tools the steps show start hidden; colliders a step turns on start off, drags too.
/// Plus the gestures a player makes on it.
/// </summary>
public abstract class FeedScene : World
{
    /// <summary>
    /// Build sets these fields, so the lookup and gesture helpers need Build or Open to have run
    /// first.
    /// </summary>
    protected FeedManager feed;
    protected Transform view, ui, boy, girl;

    protected void Build()
    {
        Prefabs.Register();
        Prefabs.Camera();
        Transform canvas = Prefabs.Canvas().transform;
        var manager = Make("FeedManager", null, typeof(FeedManager), typeof(SpriteLayerInputManager));
        // The input manager's only receiver is its own GameObject, which also holds the
        // FeedManager.
        manager.GetComponent<SpriteLayerInputManager>().receivers = new[] { manager };
        feed = manager.GetComponent<FeedManager>();
        view = Make("View", null, typeof(FeedViewController)).transform;
        var v = view.GetComponent<FeedViewController>();
        feed.ViewController = v;

        ui = Make("UI", canvas, typeof(RectTransform), typeof(FeedUIController)).transform;
        var bar = ui.GetComponent<FeedUIController>();
        feed.UIController = bar;
        // AnchorTop must be the Top node, because the next lines find Progress and HidePos
        // directly under it.
        bar.AnchorTop = Paths(ui, "Top/thermograph/Pointer", "Top/HidePos", "Top/ShowPos", "Top/Progress").parent;
        Make("Bar", bar.AnchorTop.Find("Progress"), typeof(RectTransform));
        // The hidden position of the top bar is 500 units up.
        bar.AnchorTop.Find("HidePos").localPosition = new Vector3(0, 500);
        bar.AnchorTopRight = Paths(ui, "TopRight/Done", "TopRight/DoneShowPos", "TopRight/DoneHidePos").parent;
        // The thermograph, progress bar and done button start hidden until a step shows them.
        Hide(bar.AnchorTop, "thermograph", "Progress");
        Hide(bar.AnchorTopRight, "Done");

        Paths(view, "Arrow", "hand", "ZoomInfo", "ZoomZone/Choice");
        Hide(view, "Arrow", "hand", "ZoomZone/Choice");
        Transform choice = view.Find("ZoomZone/Choice");
        string[] foods = { "Milk", "Juice", "Gruel" };
        for (int i = 0; i < 3; i++)
        {
            // The foods sit at x = 2i - 2: Milk at -2, Juice at 0, Gruel at 2. Their colliders
            // start on with no drag, so they can be tapped at once.
            Transform food = Touch(choice, foods[i], 2 * i - 2, 0, false, true);
            food.gameObject.AddComponent<ParticleSystem>();
            At(food, "ArrowPos", 0, -0.6f);
            // Only Juice and Gruel get a lock child; Milk is always open.
            if (i > 0) Make("lock", food, typeof(SpriteRenderer));
        }
        // The boy is placed to the left and the girl to the right, at x -3.5 and 3.5.
        v.Boy = boy = Baby("Boy", -3.5f);
        v.Girl = girl = Baby("Girl", 3.5f);

        Transform tools = At(view, "Tools", 0, 0);
        At(tools, "HidePos", 0, -10);
        BuildMilk(v.MilkPowder = At(tools, "MilkPowder", 0, 0));
        BuildJuice(v, v.FruitJuice = At(tools, "FruitJuice", 0, 0));
        BuildGruel(v.Gruel = At(tools, "Gruel", 0, 0));
    }

    static void BuildMilk(Transform milk)
    {
        Paths(milk, "BottleShowPos", "BottleShowPos2");
        At(milk, "CanShowPos", 0, 2);
        At(milk, "BowlShowPos", 0, -2);
        Transform bottles = At(milk, "Bottle", 0, 0);
        foreach (string who in new[] { "Boy", "Girl" })
        {
            // Each bottle sits 1.5 to its side, with a larger 0.8 by 1.2 collider and a drag the
            // steps enable.
            float x = who == "Boy" ? -1.5f : 1.5f;
            At(bottles, who + "Pos", x, 0);
            Transform b = Touch(bottles, who, x, 0, true, false, 0.8f, 1.2f);
            Touch(b, "Cap", 0, 0.6f, true);
            At(b, "CapPos", 0.7f, -0.4f);
            At(b, "CapPos2", 0, 0.8f);
            At(b, "SpoonPos", 0, 1.5f);
            At(b, "WaterBottlePos", 0.3f, 1.8f);
            Paths(b, "water", "shadow");
            // The "milk/0" to "milk/3" children each get their own sprite; the shake check
            // compares against "milk/3". Powder stays hidden until the spoon brings some.
            Hide(Sprites(b, "Powder", "milk", "naipin_d", "milk/0", "milk/1", "milk/2", "milk/3"), "Powder");
        }
        Transform can = At(milk, "MilkPowderCan", 0, 0);
        At(can, "SpoonInitPos", 1.2f, 0);
        At(can, "SpoonPos", 0, 0.5f);
        // The spoon's collider starts on, so it can be grabbed at the powder step.
        Hide(Sprites(Touch(can, "Spoon", 0, 0, true, true), "Powder", "BeginPos"), "Powder");
        Make("Pouring", Sprites(Touch(milk, "WaterBottle", 0, 0, true, true), "Slope", "Horizontal"), typeof(ParticleSystem));
        Make("Pouring", Touch(milk, "Kettle", 0, 0, true), typeof(ParticleSystem), typeof(Renderer));
        Transform bowl = At(milk, "Bowl", 0, 0);
        At(bowl, "PourPos", 0.5f, 1.2f);
        At(bowl, "BottlePos", 0, 0.3f);
        Paths(bowl, "FinalPos", "ShowPart2Pos", "Water/water_1");
        bowl.Find("Water").gameObject.AddComponent<ParticleSystem>();
        Sprites(bowl, "part2");
        // Only the tools are hidden; the show and hide positions stay active as plain markers.
        Hide(milk, "Bottle", "MilkPowderCan", "WaterBottle", "Kettle", "Bowl");
    }

    static void BuildJuice(FeedViewController v, Transform juice)
    {
        // The list is filled below with each fruit's touchable transform, in apple, pear order.
        v._fruits = new System.Collections.Generic.List<Transform>();
        At(juice, "MixerPos", -1, 0);
        At(juice, "FruitPos", 2.5f, 1.5f);
        At(juice, "CupShowPos", 0, -2.5f);
        At(juice, "BottlePos", 1.5f, 0);
        Transform mixer = At(juice, "Mixer", 0, 0);
        Touch(mixer, "lid", 0, 1, true);
        At(mixer, "lidUpPos", 0, 2.5f);
        At(mixer, "lidDownPos", 1.2f, -1.2f);
        Touch(mixer, "Switch", -0.8f, -1, false);
        Paths(mixer, "Juice/juiceTop", "Juice/TopPos", "Juice/JuicePos");
        Make("Juice", mixer.Find("Juice"), typeof(SpriteRenderer), typeof(SpriteMask));
        Make("PouringJuice", mixer, typeof(ParticleSystem));
        Hide(mixer, "Juice");
        Transform bottle = Touch(juice, "WaterBottle", 0, 0, true);
        Hide(Paths(bottle, "juice", "juiceInfo", "juice2").parent, "juice2");
        Make("Pouring", bottle, typeof(ParticleSystem));
        Transform fruit = At(juice, "Fruit", 0, 0);
        foreach (string name in new[] { "apple", "pear" })
        {
            // childCount is read before At adds the group, so apple lands at y 0 and pear at y
            // -1.2.
            Transform group = At(fruit, name, 0, fruit.childCount * -1.2f);
            v._fruits.Add(Touch(group, name, 0, 0, true));
            Hide(Paths(group, "InitPos", "Chosed").parent, "Chosed");
        }
        Transform cups = At(juice, "Cup", 0, 0);
        foreach (string who in new[] { "Boy", "Girl" })
        {
            float x = who == "Boy" ? -1.5f : 1.5f;
            At(cups, who + "Pos", x, 0);
            Transform cup = Touch(cups, who, x, 0, true);
            At(cup, "PourPos", 0, 0.5f);
            Paths(cup, "juice");
        }
        Hide(juice, "Cup");
        // The whole juice group starts inactive, unlike milk and gruel, whose tools are hidden one
        // by one.
        juice.gameObject.SetActive(false);
    }

    static void BuildGruel(Transform gruel)
    {
        At(gruel, "VegetablePos", 0, 2);
        At(gruel, "HeaterPos", -1, -1.5f);
        At(gruel, "MixerPos", 2, 0.5f);
        At(gruel, "SpatulaPos", 4, -2.5f);
        At(gruel, "chosedPos", -3, 1);
        Transform vegetables = At(gruel, "vegetable", 0, 0);
        foreach (string name in new[] { "carrot", "pumpkin" })
        {
            // childCount is again read first: carrot lands at x -1 and pumpkin at x 1.
            Transform group = At(vegetables, name, vegetables.childCount * 2 - 1, 0);
            At(group, "SpatulaPos", 0.5f, -0.3f);
            Paths(group, "shadow");
            Transform food = Sprites(Touch(group, "food", 0, 0, false), "Normal", "sauce/left", "sauce/right", "sauce/final", "sauce/spoon");
            // The sauce node gets a renderer and a mask next to its sprite children.
            food.Find("sauce").gameObject.AddComponent<SpriteRenderer>();
            food.Find("sauce").gameObject.AddComponent<SpriteMask>();
            Hide(food.Find("sauce"), "spoon");
        }
        Transform pot = At(gruel, "PotAndHeater", 0, 0);
        Transform heater = Sprites(At(pot, "Heater", 0, -0.5f), "On", "Off");
        heater.gameObject.AddComponent<SpriteRenderer>();
        Touch(heater, "HeaterSwitch", 1, 0, false);
        At(pot, "SpatulaPos", 0, 1);
        At(pot, "SpatulaPos2", 0.5f, 1);
        At(pot, "VegetablePos", 0, 0.3f);
        Make("Steam", pot, typeof(ParticleSystem));
        Transform spatula = Touch(gruel, "Spatula", 0, 0, true, false, 0.4f, 1.2f);
        // The spatula's trigger point is a tip 0.6 above it; the gruel test lines that tip up with
        // the vegetable.
        spatula.GetComponent<SpriteDrag>().triggerPos = At(spatula, "tip", 0, 0.6f);
        Transform mixer = Touch(gruel, "Mixer", 0, 0, true, false, 1, 1.6f);
        // Dragging the mixer moves its DragPart child rather than the mixer itself.
        mixer.GetComponent<SpriteDrag>().dragTarget = At(mixer, "DragPart", 0, 0);
        At(mixer, "DragPartPos", 0, 0);
        Touch(mixer, "lid", 0, 1.2f, true, false, 0.8f, 0.3f);
        At(mixer, "lidUpPos", 0, 1.4f);
        At(mixer, "lidDownPos", 1.5f, -1.5f);
        Touch(mixer, "MixerSwitch", -0.9f, -0.8f, false);
        At(mixer, "SpatulaPos", 0, 2);
        At(mixer, "VegetablePos", 0, 0.2f);
        Sprites(mixer, "MixBase/On", "MixBase/Off", "MixBase");
        Transform bowl = At(gruel, "Bowl", 0, 0);
        At(bowl, "MixerPos", 1, 1);
        At(bowl, "SpoonPos", 0.3f, 0.5f);
        Paths(bowl, "GruelPos");
        At(Touch(gruel, "Spoon", 0, 0, true), "GruelPos", 0, 0.3f);
        Hide(gruel, "vegetable", "PotAndHeater", "Spatula", "Mixer", "Bowl", "Spoon");
    }

    static Transform Baby(string name, float x)
    {
        Transform baby = Make(name, null, typeof(Animator)).transform;
        baby.position = new Vector3(x, -2.5f, 1);
        // MousePos, 1.5 above each baby, is where tests carry food to feed it.
        At(baby, "MousePos", 0, 1.5f);
        return baby;
    }

    static Transform At(Transform parent, string name, float x, float y)
    {
        Transform t = Make(name, parent).transform;
        // The z is always 0 locally, so a child shares its parent's depth.
        t.localPosition = new Vector3(x, y);
        return t;
    }

    /// <summary>Something the player touches: a collider over its sprite, and a drag when the steps move it.</summary>
    static Transform Touch(Transform parent, string name, float x, float y, bool drag, bool on = false, float w = 0.6f, float h = 0.6f)
    {
        // The collider stays off unless on is true, and any SpriteDrag starts disabled. The
        // default size is 0.6 by 0.6.
        Transform t = At(parent, name, x, y);
        t.gameObject.AddComponent<SpriteRenderer>();
        var box = t.gameObject.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.enabled = on;
        if (drag) t.gameObject.AddComponent<SpriteDrag>().enabled = false;
        return t;
    }

    /// <summary>Sprites at the paths, each with its own picture; returns the root.</summary>
    static Transform Sprites(Transform root, params string[] paths)
    {
        foreach (string path in paths)
        {
            // A fresh one-pixel texture for each path gives each path a distinct sprite object,
            // named after the path, so Assert.Same can tell which one a renderer shows.
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = path;
            (Paths(root, path).GetComponent<SpriteRenderer>() ?? Paths(root, path).gameObject.AddComponent<SpriteRenderer>()).sprite = sprite;
        }
        return root;
    }

    static void Hide(Transform root, params string[] names)
    {
        // Transform.Find returns null for a missing name, so every name must already exist under
        // root or this throws.
        foreach (string name in names) root.Find(name).gameObject.SetActive(false);
    }

    // ==== What the player sees and does ====

    protected Transform Milk(string path) { return view.Find("Tools/MilkPowder/" + path); }
    protected Transform Juice(string path) { return view.Find("Tools/FruitJuice/" + path); }
    protected Transform Gruel(string path) { return view.Find("Tools/Gruel/" + path); }
    protected Transform Food(string name) { return view.Find("ZoomZone/Choice/" + name); }
    /// <summary>
    /// activeInHierarchy means a thing under a hidden parent also counts as not shown.
    /// </summary>
    protected bool Shown(Transform t) { return t.gameObject.activeInHierarchy; }
    protected bool HandShown { get { return Shown(view.Find("hand")); } }

    /// <summary>The scene comes up, the task tip is read and closed, and the food choice slides in.</summary>
    protected void Open()
    {
        Build();
        Host.Run(1);
        // The tip must exist after the first second, or this call throws.
        GameTipAlertPopController.instance.OnClickClose();
        Host.Run(3);
    }

    protected void Choose(string food)
    {
        // Taps the food's world position, then allows four seconds for the step change.
        Tap(Food(food).position);
        Host.Run(4);
    }

    /// <summary>Takes the thing where it is and drags it over the point on the screen, then watches for a while.</summary>
    protected static void Move(Transform thing, Vector3 to, float watch)
    {
        // Only x and y come from the target; the thing keeps its own z, so the drag stays in its
        // plane.
        Drag(thing.position, new Vector3(to.x, to.y, thing.position.z));
        Host.Run(watch);
    }

    protected static void TapOn(Transform thing, float watch)
    {
        Tap(thing.position);
        Host.Run(watch);
    }

    protected static void RunUntil(Func<bool> done, float seconds = 20)
    {
        // done is checked before each frame. With 20 seconds, frames 0 to 1200 run, and the check
        // at 1201 throws.
        for (int frames = 0; !done(); frames++)
        {
            if (frames > seconds * 60) throw new TimeoutException();
            Host.Frame();
        }
    }
}
