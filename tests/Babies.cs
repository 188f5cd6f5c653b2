using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base of the Dressup and BedTime tests: the babies both levels dress (BodyPart), the bottom
/// bars and icons both UI controllers hold, and the gestures a player repeats in both.
/// </summary>
public abstract class Babies : World
{
    /// <summary>The scene root and the tagged canvas, inactive while a test fills them in.</summary>
    protected GameObject scene, canvas;
    readonly Dictionary<string, RectTransform> m_bars = new Dictionary<string, RectTransform>();
    RectTransform m_firstBar;

    protected Babies()
    {
        Prefabs.Register();
    }

    protected void NewScene()
    {
        Prefabs.Camera();
        canvas = Prefabs.Canvas();
        canvas.SetActive(false);
        scene = new GameObject("Scene");
        scene.SetActive(false);
    }

    /// <summary>Wakes the scene as Unity does once it is loaded.</summary>
    protected void OpenScene()
    {
        canvas.SetActive(true);
        scene.SetActive(true);
    }

    /// <summary>A baby: BodyPart with every slot a sprite over the bare skin, and its Animator idling.</summary>
    protected static BodyPart Baby(string name, Transform parent, string idle = "")
    {
        GameObject baby = Make(name, parent, typeof(BodyPart), typeof(Animator));
        Transform skin = Make("skin", baby.transform, typeof(SpriteRenderer)).transform;
        var part = baby.GetComponent<BodyPart>();
        foreach (FieldInfo f in typeof(BodyPart).GetFields())
        {
            if (f.FieldType == typeof(SpriteRenderer)) f.SetValue(part, Make(f.Name, skin, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        }
        baby.GetComponent<Animator>().Play(idle);
        return part;
    }

    /// <summary>The slot shows the image loaded from the StreamingAssets path.</summary>
    protected static void Worn(SpriteRenderer slot, string path)
    {
        Assert.True(slot.sprite, slot.name + " is empty");
        Assert.Equal(path, slot.sprite.texture.name);
    }

    protected static Transform Particles(Transform parent, params string[] names)
    {
        Transform particles = Make("Particles", parent).transform;
        foreach (string name in names) Make(name, particles, typeof(ParticleSystem));
        return particles;
    }

    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field).SetValue(target, value);
    }

    static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0)
    {
        var rect = (RectTransform)Make(name, parent, typeof(RectTransform)).transform;
        rect.anchoredPosition = new Vector2(x, y);
        return rect;
    }

    /// <summary>The finish button (off screen, wired to finish) and the bottom bars, down.</summary>
    protected void Bars(MonoBehaviour ui, UnityAction finish)
    {
        var button = Rect("Finish", ui.transform, 60).gameObject.AddComponent<Button>();
        button.onClick.AddListener(finish);
        RectTransform bar = Rect("UIBar", ui.transform, 0, -210), second = Rect("SecondBar", ui.transform);
        m_firstBar = Rect("FirstBar", bar);
        Set(ui, "buttonFinish", button);
        Set(ui, "uiBar", bar);
        Set(ui, "firstIconBar", m_firstBar);
        Set(ui, "secondIconBar", second);
        Set(ui, "secondContent", Rect("Content", second));
    }

    /// <summary>The icon bar in ui's field, opened by its icon in the first bar (show), holding the
    /// items item_id, each handing itself to change.</summary>
    protected void IconBar(MonoBehaviour ui, string field, Action<RectTransform> show, UnityAction<GameObject> change, params string[] ids)
    {
        RectTransform bar = Rect(field, ui.transform);
        Set(ui, field, bar);
        m_bars[field] = bar;
        Icon(field, m_firstBar, go => show(bar));
        foreach (string id in ids) Icon("item_" + id, bar, change);
    }

    static void Icon(string name, Transform parent, UnityAction<GameObject> click)
    {
        var icon = Rect(name, parent).gameObject.AddComponent<ToolIconButton>();
        Rect("Icon", icon.transform);
        icon.onClick.AddListener(click);
    }

    static void Click(Transform icon)
    {
        icon.GetComponent<ToolIconButton>().OnPointerClick(new PointerEventData(null));
    }

    /// <summary>Opens the icon bar from its icon in the first bar.</summary>
    protected void OpenBar(string bar)
    {
        Click(m_firstBar.Find(bar));
    }

    /// <summary>Opens the bar from the first bar, taps the item and waits for it to fly into place.</summary>
    protected void Choose(string bar, string id)
    {
        OpenBar(bar);
        Host.Run(0.8f);
        Click(m_bars[bar].Find("item_" + id));
        Host.Run(0.7f);
    }

    protected static float FinishX(MonoBehaviour ui)
    {
        return ((RectTransform)ui.transform.Find("Finish")).anchoredPosition.x;
    }

    /// <summary>Presses the finish button, which must have slid in and be clickable.</summary>
    protected static void PressFinish(MonoBehaviour ui)
    {
        var finish = ui.transform.Find("Finish").GetComponent<Button>();
        Assert.Equal(-60, FinishX(ui), 2);
        Assert.True(finish.enabled);
        finish.onClick.Invoke();
    }

    /// <summary>Closes the task tip with its button, and waits for it to go and what it starts to come.</summary>
    protected static void CloseTip(string text)
    {
        Assert.Equal(text, GameTipAlertPopController.instance.word.text);
        GameTipAlertPopController.instance.OnClickClose();
        Host.Run(2);
    }
}
