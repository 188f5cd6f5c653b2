using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PageFlowTests : World
{
    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>A page that records its hooks and whether a Loading lived at each.</summary>
    class TestPage : GamePageManager
    {
        public readonly List<string> calls = new List<string>();
        protected override void Init() { calls.Add("Init " + (Loading.current != null)); }
        protected override void OnLoadingRemoved() { calls.Add("Removed " + (Loading.current != null)); }
    }

    /// <summary>The launch scene's object, with the store ids the Inspector holds ("ios.no_ads"…).</summary>
    static void Launch()
    {
        Prefabs.Register();
        var launch = Make("Launch", null, typeof(LaunchManager)).GetComponent<LaunchManager>();
        foreach (string store in new[] { "ios", "gp", "amazon" })
            foreach (string product in new[] { "full_version", "all_content", "all_level", "no_ads" })
                typeof(LaunchManager).GetField(store + "_" + product).SetValue(launch, " " + store + "." + product + " ");
    }

    [Fact]
    public void LaunchAppliesTheSavedSoundEntersTheStudioAndLoadsHome()
    {
        PlayerPrefs.SetInt("audio", 0);
        Launch();
        Host.Run(4f);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(new KeyValuePair<string, bool>("dailycare1.0_studio", false), ModuleManager.Instance.entered.Single());
        Assert.Equal("", Scene);
        Host.Run(0.2f);
        Assert.Equal("HomePage", Scene);
        Host.Run(0.1f);
        Assert.Null(Loading.current);
    }

    [Theory]
    [InlineData(RuntimePlatform.Android, 32, "gp")]
    [InlineData(RuntimePlatform.Android, 7, "amazon")]
    [InlineData(RuntimePlatform.IPhonePlayer, 32, "ios")]
    public void LaunchPicksTheStoreIdsByPlatformAndStoreCode(RuntimePlatform platform, int code, string store)
    {
        Host.platform = platform;
        AndroidHelper.getIapManagerAndroidObject().SetStatic("platformCode", code);
        Launch();
        Host.Frame();
        Assert.Equal(new[] { "full_version", "all_content", "all_level", "no_ads" }.Select(p => store + "." + p),
            new[] { UnlockManager.full_version, UnlockManager.all_content, UnlockManager.all_level, UnlockManager.no_ads });
    }

    [Fact]
    public void ALoadingWaitsThenStartsTheNewPageOnceItIsGone()
    {
        Prefabs.Register();
        Host.AddScene("Next", () => Make("Page", null, typeof(TestPage)));
        Loading loading = Object.Instantiate(Resources.Load<Loading>("Loading"));
        loading.nextScene = "Next";
        loading.delay = 1.6f;
        Host.Run(1.55f);
        Assert.Equal("", Scene);
        Host.Run(0.2f);
        TestPage page = Object.FindObjectOfType<TestPage>();
        Assert.Equal("Next", Scene);
        Assert.Same(page, GamePageManager.gamePageInstance);
        Host.Run(1f);
        Assert.Equal(new[] { "Init True", "Removed False" }, page.calls);

        Loading.Create("Next", 1.5f);
        Host.Run(1.45f);
        Assert.Same(page, GamePageManager.gamePageInstance);
        Host.Run(0.2f);
        Assert.False(page);
        Assert.Equal(new[] { "Init True", "Removed False" }, Object.FindObjectOfType<TestPage>().calls);
    }

    [Fact]
    public void APageWithoutALoadingStartsAtOnce()
    {
        TestPage page = Make("Page", null, typeof(TestPage)).GetComponent<TestPage>();
        Host.Frame();
        Assert.Equal(new[] { "Init False", "Removed False" }, page.calls);
    }
}
