using UnityEngine;
using System;

// PLACEHOLDER so that the build passes; written for real in issues 4 and 5.
public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    protected abstract void Init();
    protected abstract void OnLoadingRemoved();
    protected virtual void OnUnlockContents() { }
    protected virtual void OnUnlockLevels() { }

    public void ShowSceneLock(string sceneId, Action onUnlocked) { throw new NotImplementedException(); }
    public void PlayAudio(string path, bool interrupt) { throw new NotImplementedException(); }
    public void PlayRandomSound() { throw new NotImplementedException(); }
    public void PlayRandomSoundImmediately() { throw new NotImplementedException(); }
    public void PlayRandomSoundEffect() { throw new NotImplementedException(); }
}
