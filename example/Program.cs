// The start: plays the Unity host's part for the launch scene. It registers the Loading prefabs,
// builds the launch scene's object as the Inspector holds it, runs about six seconds of frames
// and prints what happened.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

Host.Reset(Path.Combine(Path.GetTempPath(), "dailycare-example"));

foreach (string path in new[] { "Loading2", "Loading" })
{
    var prefab = new GameObject(path);
    prefab.SetActive(false);
    prefab.AddComponent<Loading>();
    Host.AddPrefab(path, prefab);
}

var launch = new GameObject("LaunchManager").AddComponent<LaunchManager>();
// The store ids the Inspector holds, e.g. "gp.no_ads" for gp_no_ads.
foreach (string store in new[] { "ios", "gp", "amazon" })
    foreach (string product in new[] { "full_version", "all_content", "all_level", "no_ads" })
        typeof(LaunchManager).GetField(store + "_" + product).SetValue(launch, store + "." + product);

Host.Run(6f);

foreach (var module in ModuleManager.Instance.entered)
    Console.WriteLine("module entered: " + module.Key + " (ads allowed: " + module.Value + ")");
Console.WriteLine("store id for the full version: " + UnlockManager.full_version);
Console.WriteLine("sound volume: " + AudioListener.volume);
Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
