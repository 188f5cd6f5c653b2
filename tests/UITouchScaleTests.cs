/*
 * Checks the press animation on buttons and toggles: a press calls onTouchDown once and runs a
 * squash-and-rebound that settles back on baseScale. Press builds a started component with a given
 * base scale, optionally changes it after startup, then presses it, so refusals apply to a
 * component that is already set up. Near compares scales within a 0.005 tolerance on the
 * difference, because the animation ends at a sampled time rather than exactly on its last value.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UITouchScaleTests : World
{
    /// <summary>
    /// Counts onTouchDown calls over all presses made in one test.
    /// </summary>
    int m_touches;

    /// <summary>A started UITouchScale on a button or toggle whose scale is baseScale, then pressed.</summary>
    UITouchScale Press(Type kind, Vector3 baseScale, bool onlyScale = false, Action<UITouchScale> setUp = null)
    {
        var touch = Make("button", null, kind, typeof(UITouchScale)).GetComponent<UITouchScale>();
        touch.transform.localScale = touch.baseScale = baseScale;
        touch.onlyScale = onlyScale;
        touch.onTouchDown = new UnityEngine.Events.UnityEvent();
        touch.onTouchDown.AddListener(() => m_touches++);
        // One frame lets the component start before setUp may disable it or its Selectable, and
        // before the press.
        Host.Frame();
        setUp?.Invoke(touch);
        touch.OnPointerDown(new PointerEventData(null));
        return touch;
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.005f, expected + " != " + actual);
    }

    [Fact]
    public void EnabledPressInvokesAndSquashesBackToBaseScale()
    {
        Transform t = Press(typeof(Button), Vector3.one).transform;
        Assert.Equal(1, m_touches);
        Host.Run(0.1f);
        // At 0.1 s the button is wider and flatter than its base; at 0.3 s it has rebounded
        // narrower and taller; by 0.5 s it is back at base scale.
        Assert.True(t.localScale.x > 1.05f && t.localScale.y < 0.95f);
        Host.Run(0.2f);
        Assert.True(t.localScale.x < 1f && t.localScale.y > 1f);
        Host.Run(0.2f);
        Near(Vector3.one, t.localScale);
    }

    [Fact]
    public void RefusedPressesNeitherInvokeNorAnimate()
    {
        // Three ways to refuse a press: the component disabled, the Selectable not interactable,
        // or the Selectable disabled; each is tried on a Button and on a Toggle, so six presses in
        // all.
        var refusals = new Action<UITouchScale>[]
        {
            u => u.enabled = false,
            u => u.GetComponent<Selectable>().interactable = false,
            u => u.GetComponent<Selectable>().enabled = false,
        };
        foreach (Type kind in new[] { typeof(Button), typeof(Toggle) })
        {
            foreach (Action<UITouchScale> refuse in refusals)
            {
                Transform t = Press(kind, Vector3.one, false, refuse).transform;
                Host.Run(0.1f);
                Near(Vector3.one, t.localScale);
            }
        }
        Assert.Equal(0, m_touches);
    }

    [Fact]
    public void OnlyScalePulsesAndMirroredSquashesTheOtherWay()
    {
        Transform pulse = Press(typeof(Button), Vector3.one, true).transform;
        Transform mirrored = Press(typeof(Toggle), new Vector3(-1, 1, 1)).transform;
        Host.Run(0.1f);
        // A mirrored base of x = -1 squashes with its sign kept, so x moves further below -1 while
        // y shrinks.
        Assert.True(mirrored.localScale.x < -1.05f && mirrored.localScale.y < 0.95f);
        Host.Run(0.15f);
        // With onlyScale, all three axes grow together instead of squashing.
        Assert.True(pulse.localScale.x > 1.05f && pulse.localScale.y > 1.05f && pulse.localScale.z > 1.05f);
        Host.Run(0.25f);
        Near(Vector3.one, pulse.localScale);
        Near(new Vector3(-1, 1, 1), mirrored.localScale);
    }
}
