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
launch.ios_full_version = "ios.full_version";
launch.ios_all_content = "ios.all_content";
launch.ios_all_level = "ios.all_level";
launch.ios_no_ads = "ios.no_ads";
launch.gp_full_version = "gp.full_version";
launch.gp_all_content = "gp.all_content";
launch.gp_all_level = "gp.all_level";
launch.gp_no_ads = "gp.no_ads";
launch.amazon_full_version = "amazon.full_version";
launch.amazon_all_content = "amazon.all_content";
launch.amazon_all_level = "amazon.all_level";
launch.amazon_no_ads = "amazon.no_ads";

Host.Run(6f);

foreach (var module in ModuleManager.Instance.entered)
    Console.WriteLine("module entered: " + module.Key + " (ads allowed: " + module.Value + ")");
Console.WriteLine("store id for the full version: " + UnlockManager.full_version);
Console.WriteLine("sound volume: " + AudioListener.volume);
Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
