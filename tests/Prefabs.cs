/*
 * Builds the game's UI root, main camera and each named prefab as inactive GameObjects, then hands
 * them to Host.AddPrefab under their path names. Register uses Simple for roots that hold one
 * component type or none, and Popup for pop-ups whose controllers need references to child
 * objects. Both go through Root, which creates the object inactive before adding any controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What every scene and pop-up of the game holds, built as the scenes and prefabs would hold it.
/// </summary>
public static class Prefabs
{
    /// <summary>The UI root every pop-up is put under: tagged and named "Canvas".</summary>
    public static GameObject Canvas()
    {
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.tag = "Canvas";
        return canvas;
    }

    /// <summary>The main camera, which the toolkit maps the pointer through.</summary>
    public static Camera Camera()
    {
        var go = new GameObject("Main Camera", typeof(Camera));
        go.tag = "MainCamera";
        // A z of -10 puts the camera in front of objects at z 0, so they fall within its view.
        go.transform.position = new Vector3(0, 0, -10);
        return go.GetComponent<Camera>();
    }

    /// <summary>Registers the Loading screens and every pop-up prefab of the game.</summary>
    public static void Register()
    {
        Simple("Loading", typeof(Loading));
        Simple("Loading2", typeof(Loading));
        Simple("BlockLayer", typeof(BlockLayer));
        Simple("PhotoPopUp");
        Simple("RateUsPopUp", typeof(RateUsPopUp));
        Simple("IapPopUp", typeof(IapPopUp));
        Simple("MiniIapPopup", typeof(IapPopUp));
        Simple("LevelSelectPopup", typeof(LevelSelectPopup));
        // Each lambda sets only the fields its controller takes. BackMapAlertPop ignores the text
        // argument, but the text child is still built.
        Popup<ConfirmPopUpController>("ConfirmPopUp", (c, mask, box, text) => { c.mask = mask; c.container = box; c.txtInfo = text; });
        Popup<BackMapAlertPopController>("BackMapAlertPop", (c, mask, box, text) => { c.mask = mask; c.container = box; });
        Popup<GameTipAlertPopController>("GameTipAlertPop", (c, mask, box, text) => { c.mask = mask; c.container = box; c.word = text; });
    }

    static GameObject Root(string path, params Type[] components)
    {
        // Only RectTransform is passed to the constructor, because it must replace the default
        // Transform. When no types are given, as for PhotoPopUp, the root keeps a plain Transform.
        var go = new GameObject(path, Array.FindAll(components, t => t == typeof(RectTransform)));
        // The object is deactivated first so the components added next do not run Awake until it
        // is activated.
        go.SetActive(false);
        foreach (Type t in components) if (t != typeof(RectTransform)) go.AddComponent(t);
        return go;
    }

    static void Simple(string path, params Type[] components)
    {
        Host.AddPrefab(path, Root(path, components));
    }

    static void Popup<T>(string path, Action<T, Image, RectTransform, Text> wire) where T : Component
    {
        GameObject root = Root(path, typeof(RectTransform), typeof(T));
        var mask = new GameObject("mask", typeof(RectTransform), typeof(Image));
        mask.transform.SetParent(root.transform, false);
        var box = new GameObject("container", typeof(RectTransform));
        box.transform.SetParent(root.transform, false);
        var text = new GameObject("text", typeof(RectTransform), typeof(Text));
        // The text is parented to container rather than the root, so it moves with the box.
        text.transform.SetParent(box.transform, false);
        text.GetComponent<Text>().text = "prefab text";
        wire(root.GetComponent<T>(), mask.GetComponent<Image>(), (RectTransform)box.transform, text.GetComponent<Text>());
        Host.AddPrefab(path, root);
    }
}
