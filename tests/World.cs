using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean stand-in world, with PlayerPrefs in a fresh folder, and fails if
/// game code threw an exception that Unity would only have logged.
/// </summary>
public abstract class World : IDisposable
{
    readonly string m_dir = Path.Combine(Path.GetTempPath(), "dailycare-" + Guid.NewGuid().ToString("N"));

    protected World()
    {
        Host.Reset(m_dir);
    }

    public virtual void Dispose()
    {
        Exception[] errors = Host.exceptions.ToArray();
        Host.Reset(m_dir);
        if (Directory.Exists(m_dir)) Directory.Delete(m_dir, true);
        Assert.Empty(errors);
    }

    /// <summary>An object under the parent with the given components, built as a scene would hold it.</summary>
    protected static GameObject Make(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>Every '/'-path below the root (missing steps are made); returns the last one.</summary>
    protected static Transform Paths(Transform root, params string[] paths)
    {
        Transform last = root;
        foreach (string path in paths)
        {
            last = root;
            foreach (string part in path.Split('/'))
            {
                Transform next = last.Find(part);
                last = next ? next : Make(part, last).transform;
            }
        }
        return last;
    }

    /// <summary>Puts the pointer over a world point (through Camera.main), held or not, and runs a frame.</summary>
    protected static void Pointer(Vector3 world, bool held)
    {
        Host.pointer = Camera.main.WorldToScreenPoint(world);
        Host.pointerHeld = held;
        Host.Frame();
    }

    /// <summary>A press and release on a world point.</summary>
    protected static void Tap(Vector3 world)
    {
        Pointer(world, true);
        Pointer(world, false);
    }

    /// <summary>Presses at from, moves to to in steps (a frame each), and releases there.</summary>
    protected static void Drag(Vector3 from, Vector3 to, int steps = 8)
    {
        Pointer(from, true);
        for (int i = 1; i <= steps; i++) Pointer(Vector3.Lerp(from, to, i / (float)steps), true);
        Pointer(to, false);
    }
}
