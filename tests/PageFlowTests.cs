/*
 * Covers moving between pages: launch with its sound setting and store product ids, the Loading
 * object that delays a scene change, the home page's reveal, music, sound toggle, shop, privacy
 * and quit dialog, and the story page that leads to Bath. Each scene is registered with
 * Host.AddScene as a builder that makes only what the scripts look up. Loading.Create or a Loading
 * instance starts each change. Tests advance Host time and read the active scene name. TestPage
 * records its two hooks so the order of page start and loading removal can be checked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PageFlowTests : World
{
    /// <summary>
    /// The name is "" until the first scene is loaded.
    /// </summary>
    static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>A page that records its hooks and whether a Loading lived at each.</summary>
    class TestPage : GamePageManager
    {
        public readonly List<string> calls = new List<string>();
        /// <summary>
        /// Each hook records whether a Loading still exists when it runs.
        /// </summary>
        protected override void Init() { calls.Add("Init " + (Loading.current != null)); }
        protected override void OnLoadingRemoved() { calls.Add("Removed " + (Loading.current != null)); }
    }

    /// <summary>The launch scene's object, with the store ids the Inspector holds ("ios.no_ads"…).</summary>
    static void Launch()
    {
        Prefabs.Register();
        var launch = Make("Launch", null, typeof(LaunchManager)).GetComponent<LaunchManager>();
        // Sets twelve fields, such as ios_no_ads, by reflection to padded values; the platform
        // test expects the ids without the spaces.
        foreach (string store in new[] { "ios", "gp", "amazon" })
            foreach (string product in new[] { "full_version", "all_content", "all_level", "no_ads" })
                typeof(LaunchManager).GetField(store + "_" + product).SetValue(launch, " " + store + "." + product + " ");
    }

    [Fact]
    public void LaunchAppliesTheSavedSoundEntersTheStudioAndLoadsHome()
    {
        // A stored audio of 0 gives a listener volume of 0 after launch.
        PlayerPrefs.SetInt("audio", 0);
        Launch();
        Host.Run(4f);
        Assert.Equal(0f, AudioListener.volume);
        // At 4 s the studio module has been entered once and no scene is loaded; by 4.2 s HomePage
        // is active, and by 4.3 s the Loading is gone.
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
        // Android with code 32 uses the gp ids, Android with code 7 uses the third store set, and
        // iPhone uses the ios ids.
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
        // With a delay of 1.6, the scene is still "" at 1.55 s and is Next by 1.75 s.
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
        // Init runs while the Loading exists; OnLoadingRemoved runs after it is gone.
        Assert.Equal(new[] { "Init True", "Removed False" }, page.calls);

        // A second change to the same scene keeps the old page until past 1.45 s and replaces it
        // by 1.65 s.
        Loading.Create("Next", 1.5f);
        Host.Run(1.45f);
        Assert.Same(page, GamePageManager.gamePageInstance);
        Host.Run(0.2f);
        Assert.False(page);
        Assert.Equal(new[] { "Init True", "Removed False" }, Object.FindObjectOfType<TestPage>().calls);
    }

    /// <summary>The clips AudioManager is playing (named by their path's last part).</summary>
    static string[] Playing()
    {
        return AudioManager.Instance.GetComponents<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name).ToArray();
    }

    /// <summary>A click on a sprite, as SpriteLayerInputManager sends it to the HomePageUIController.</summary>
    static void Click(Component receiver, string sprite)
    {
        GameObject go = GameObject.Find(sprite);
        // GameObject.Find returns null when no active object has the name; here the pressed object
        // and the object under the pointer are the same.
        receiver.SendMessage("OnClick", new SpriteLayerInputManager.TouchEvent { pressObject = go, pointerOnObject = go });
    }

    /// <summary>Registers the home scene (as it holds what the scripts look up) and loads it.</summary>
    static void Home()
    {
        Prefabs.Register();
        Host.AddScene("HomePage", () =>
        {
            Transform canvas = Prefabs.Canvas().transform;
            var ui = Make("UI", canvas, typeof(HomePageUIController)).GetComponent<HomePageUIController>();
            Make("HomePageManager", null, typeof(HomePageManager)).GetComponent<HomePageManager>().uiController = ui;
            ui.btnShop = (RectTransform)Make("Shop", canvas, typeof(RectTransform)).transform;
            ui.btnSound = (RectTransform)Make("Sound", canvas, typeof(RectTransform), typeof(Toggle)).transform;
            ui.btnPrivacy = (RectTransform)Make("Privacy", canvas, typeof(RectTransform)).transform;
            ui.btnRateus = (RectTransform)Make("Rateus", canvas, typeof(RectTransform)).transform;
            // The sprite play button starts with its collider off; the reveal turns it on.
            ui.btnPlay = Make("playbutton", null, typeof(BoxCollider2D)).GetComponent<Collider2D>();
            ui.btnPlay.enabled = false;
            Paths(ui.btnPlay.transform, "pb_3/pb_3");
            Paths(Make("Play", canvas, typeof(RectTransform), typeof(Button), typeof(HomePagePlayButtonController)).transform, "ButtonPlay");
        });
        // A zero-delay Loading, then one frame to start the change.
        Loading.Create("HomePage", 0f);
        Host.Frame();
    }

    [Fact]
    public void HomeRevealsItsButtonsWithTheTitleMusicAndTheSoundToggleMutes()
    {
        PlayerPrefs.SetInt("audio", 0);
        Home();
        Host.Run(0.1f);
        var ui = Object.FindObjectOfType<HomePageUIController>();
        Assert.Equal(new KeyValuePair<string, bool>("dailycare1.0_home", true), ModuleManager.Instance.entered.Single());
        // The sound button starts 200 up; by 6.6 s all four buttons are at zero and the title
        // music has started, which it has not at 5.8 s.
        Assert.Equal(new Vector2(0, 200), ui.btnSound.anchoredPosition);
        Host.Run(5.8f);
        Assert.DoesNotContain("title", Playing());
        Host.Run(0.8f);
        Assert.Contains("title", Playing());
        Assert.All(new[] { ui.btnShop, ui.btnSound, ui.btnPrivacy, ui.btnRateus }, b => Assert.Equal(Vector2.zero, b.anchoredPosition));
        Assert.True(ui.btnPlay.enabled);

        Toggle sound = ui.btnSound.GetComponent<Toggle>();
        Assert.True(sound.isOn);
        // Turning the toggle off stores 1 and sets volume 1; turning it on stores 0 and sets
        // volume 0.
        sound.isOn = false;
        Assert.Equal((1, 1f), (PlayerPrefs.GetInt("audio"), AudioListener.volume));
        sound.isOn = true;
        Assert.Equal((0, 0f), (PlayerPrefs.GetInt("audio"), AudioListener.volume));

        ui.ShowPrivacy();
        // ShowPrivacy opens exactly one URL through Host.
        Assert.Equal("https://www.kidsplay.example/privacy/", Host.openedURLs.Single());
        ui.OnClickShop();
        // The shop offer is placed under the same parent as the UI.
        Assert.Same(ui.transform.parent, Object.FindObjectOfType<IapPopUp>().transform.parent);
    }

    [Theory]
    [InlineData(true, "StoryPage")]
    [InlineData(false, "Comic1Page")]
    public void ThePlayButtonsLeadToTheirScenes(bool sprite, string scene)
    {
        Home();
        // Seven seconds covers the reveal that enables the play button.
        Host.Run(7f);
        if (sprite) Click(Object.FindObjectOfType<HomePageUIController>(), "playbutton");
        else Object.FindObjectOfType<HomePagePlayButtonController>().OnPointerClick(new PointerEventData(null));
        // Either play button changes the scene after more than 1.55 s and by 1.65 s.
        Host.Run(1.55f);
        Assert.Equal("HomePage", Scene);
        Host.Run(0.1f);
        Assert.Equal(scene, Scene);
    }

    [Fact]
    public void EscapeOpensOneQuitDialogOnceTheLoadingIsGone()
    {
        Home();
        for (int i = 0; i < 3; i++)
        {
            Host.PressKey(KeyCode.Escape);
            Host.Frame();
            // The first Escape, while the Loading is still there, opens nothing; later presses
            // never open a second dialog.
            Assert.Equal(i == 0 ? 0 : 1, GameObject.FindGameObjectWithTag("Canvas").GetComponentsInChildren<ConfirmPopUpController>().Length);
        }
        ConfirmPopUpController.instance.OnClickYES();
        Host.Run(1f);
        Assert.True(Host.quit);
    }

    /// <summary>Registers the story scene and a Bath scene that counts its loads, and loads the story.</summary>
    static StoryPageManager Story(List<string> baths)
    {
        Prefabs.Register();
        // The Bath builder adds an entry each time it runs, so the list counts Bath loads.
        Host.AddScene("Bath", () => baths.Add("Bath"));
        Host.AddScene("StoryPage", () =>
        {
            var story = Make("Story", null, typeof(StoryPageManager)).GetComponent<StoryPageManager>();
            story.anim = Make("anim", null).transform;
            Make("baby", story.anim, typeof(Animator));
            story.skipBtn = Make("Skip", null, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        });
        Loading.Create("StoryPage", 0f);
        Host.Run(0.1f);
        return Object.FindObjectOfType<StoryPageManager>();
    }

    [Fact]
    public void TheStoryPlaysItsVoiceOverThenLeadsToBath()
    {
        var baths = new List<string>();
        Story(baths);
        var heard = new List<string>();
        // Sixteen seconds at 60 frames; each story clip is recorded the first time it is heard
        // playing.
        for (int i = 0; i < 60 * 16; i++)
        {
            Host.Frame();
            heard.AddRange(Playing().Where(n => n.StartsWith("story") && !heard.Contains(n)));
        }
        Assert.Equal(new[] { "story 1", "story 2", "story 3" }, heard);
        Assert.Equal("Bath", Scene);
        Assert.Single(baths);
    }

    [Fact]
    public void SkipLeadsToBathAtOnceAndOnlyOnce()
    {
        var baths = new List<string>();
        StoryPageManager story = Story(baths);
        Host.Run(4.5f);
        // The skip button is enabled by 4.5 s.
        Assert.True(story.skipBtn.enabled);
        story.OnClickSkip();
        Host.Run(0.1f);
        Assert.Equal("Bath", Scene);
        // Fifteen more seconds leave only one Bath load, so the story does not load Bath again
        // after a skip.
        Host.Run(15f);
        Assert.Single(baths);
    }
}
