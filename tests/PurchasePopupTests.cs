/*
 * Drives the purchase, video-unlock, scene-lock and alert popups through their click handlers,
 * then checks what they unlock, which scene they lead to and when they answer. Page wires a
 * BedTime page that holds one decoration icon and one first-bar level icon. Icon makes a locked
 * icon whose clicks are recorded in m_clicked, and Offer finds the open purchase popup and checks
 * which prefab and shop it shows. Most flows are tried twice, first refused and then granted, by
 * setting payment or video results on PluginManager.Instance between two clicks. Host.Frame and
 * Host.Run let closes and deferred callbacks finish before the assertions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Shop = IapPopUp.IapShopType;
using Lock = ToolIconButton.LockType;

public class PurchasePopupTests : World
{
    /// <summary>
    /// The canvas that popups are expected to be parented to.
    /// </summary>
    readonly GameObject m_canvas;
    /// <summary>
    /// Every GameObject an icon's onClick passed on, in order; stays empty while a locked icon
    /// swallows the click.
    /// </summary>
    readonly List<GameObject> m_clicked = new List<GameObject>();

    public PurchasePopupTests()
    {
        Prefabs.Register();
        m_canvas = Prefabs.Canvas();
    }

    /// <summary>An icon as the bars hold it: the Inspector wires onClick to a view's ChangeX(GameObject).</summary>
    ToolIconButton Icon(Transform parent, Lock lockType, Shop shop)
    {
        var icon = Make("bed_3", parent, typeof(RectTransform), typeof(ToolIconButton)).GetComponent<ToolIconButton>();
        // The id is the object's name, "bed_3"; the video test uses it as the PlayerPrefs key for
        // the unlock time.
        icon.id = icon.name;
        icon.lockType = lockType;
        icon.iapShopType = shop;
        icon.lockIcon = Make("lock", icon.transform);
        // onClick hands over a GameObject, so the recorded entry is the icon's own object, as the
        // tests compare against icons[n].gameObject.
        icon.onClick.AddListener(m_clicked.Add);
        return icon;
    }

    /// <summary>The open page (BedTime, its scene not loaded): a decoration icon and a first-bar level icon.</summary>
    ToolIconButton[] Page()
    {
        var go = new GameObject("BedTime");
        // Components added to an inactive object don't get Awake until it is activated, so the
        // fields below are wired before any of their own setup runs.
        go.SetActive(false);
        var ui = go.AddComponent<BedTimeUIController>();
        var page = go.AddComponent<BedTimeManager>();
        page.uiController = ui;
        // All four decoration bars share one RectTransform, because the tests only need a
        // decoration icon to sit under a bar.
        ui.bedIcons = ui.blanketIcons = ui.pillowIcons = ui.bedToyIcons = (RectTransform)Make("bed", go.transform, typeof(RectTransform)).transform;
        ui.firstIconBar = (RectTransform)Make("first", go.transform, typeof(RectTransform)).transform;
        // ShowSceneLock is reached through this static, so the tests that call it depend on Page
        // having set it.
        GamePageManager.gamePageInstance = page;
        return new[] { Icon(ui.bedIcons, Lock.Iap, Shop.Full_Decora), Icon(ui.firstIconBar, Lock.Iap, Shop.Full_Level) };
    }

    static IapPopUp Offer(string prefab, Shop shop)
    {
        IapPopUp pop = Object.FindObjectOfType<IapPopUp>();
        // Instantiate names a copy "<prefab>(Clone)", so this checks which prefab was opened and
        // not only that some popup is open.
        Assert.Equal(prefab + "(Clone)", pop.name);
        Assert.Equal(shop, pop.shopType);
        return pop;
    }

    [Fact]
    public void BuyingUnlocksOnlyWhenPaidAndReachesTheOpenPage()
    {
        ToolIconButton[] icons = Page();
        // A click on a locked purchase icon must open the offer for its shop and must not reach
        // onClick.
        icons[0].OnPointerClick(null);
        Assert.Empty(m_clicked);
        IapPopUp pop = Offer("IapPopUp", Shop.Full_Decora);
        Assert.Same(m_canvas.transform, pop.transform.parent);

        // The first buy happens before the product is paid: the popup must stay open, nothing
        // unlocks, and the icon keeps its lock.
        pop.OnClickBuy();
        Host.Frame();
        Assert.True(pop);
        Assert.False(UnlockManager.instance.GetUnlockAllContent());
        Assert.True(icons[0].lockIcon.activeSelf);

        PluginManager.Instance.SetProductPaid(UnlockManager.all_content);
        pop.OnClickBuy();
        Host.Frame();
        // A destroyed Unity object compares as false, so this asserts the paid buy closed the
        // popup.
        Assert.False(pop);
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.False(icons[0].lockIcon.activeSelf);
        // The level icon belongs to the Full_Level shop, so buying all content unlocks the
        // decoration icon only.
        Assert.True(icons[1].lockIcon.activeSelf);
        icons[0].OnPointerClick(null);
        Assert.Equal(new[] { icons[0].gameObject }, m_clicked);
    }

    [Fact]
    public void LockedSceneCallsBackOnceAfterTheLevelsPurchase()
    {
        ToolIconButton[] icons = Page();
        int started = 0;
        // The callback counts how often the locked scene is allowed to start; it must stay at zero
        // until the levels are paid.
        GamePageManager.gamePageInstance.ShowSceneLock(UnlockManager.Level2, () => started++);
        IapPopUp pop = Offer("IapPopUp", Shop.Full_Level);
        pop.OnClickBuy();
        Host.Frame();
        Assert.Equal(0, started);

        PluginManager.Instance.SetProductPaid(UnlockManager.all_level);
        pop.OnClickBuy();
        // Half a second is given because the callback is only expected once the popup has finished
        // closing, not on the click.
        Host.Run(0.5f);
        Assert.Equal(1, started);
        Assert.False(pop);
        Assert.False(icons[1].lockIcon.activeSelf);
        Assert.True(icons[0].lockIcon.activeSelf);

        // All levels are now paid, so a second lock request calls back at once (started goes from
        // 1 to 2) and opens no popup.
        GamePageManager.gamePageInstance.ShowSceneLock(UnlockManager.Level4, () => started++);
        Assert.Equal(2, started);
        Assert.Null(Object.FindObjectOfType<IapPopUp>());
    }

    [Fact]
    public void ClosingTheSceneLockWithoutAnUnlockLeadsHome()
    {
        Page();
        // Closing without buying must never start the scene, so the callback fails the test if it
        // runs.
        GamePageManager.gamePageInstance.ShowSceneLock(UnlockManager.Level3, () => Assert.Fail("started"));
        Offer("IapPopUp", Shop.Full_Level).OnClickClose();
        Assert.Equal("HomePage", Object.FindObjectOfType<Loading>().nextScene);
    }

    [Fact]
    public void VideoOpensAnIconForADayAndADisabledIconDoesNothing()
    {
        // With no parent, the icon sits under no bar; a video-locked icon opens the smaller
        // MiniIapPopup instead.
        ToolIconButton icon = Icon(null, Lock.Video, Shop.Full_Decora);
        Host.Frame();
        icon.OnPointerClick(null);
        IapPopUp pop = Offer("MiniIapPopup", Shop.Full_Decora);
        // No video has been watched yet, so this click leaves the popup open and the icon locked.
        pop.OnClickVideo();
        Host.Frame();
        Assert.True(pop);
        Assert.True(icon.lockIcon.activeSelf);

        PluginManager.Instance.SetVideoWatched(true);
        pop.OnClickVideo();
        Host.Frame();
        Assert.False(pop);
        Assert.False(icon.lockIcon.activeSelf);
        icon.OnPointerClick(null);
        // After the unlock, only the enabled click is recorded; the click on the disabled icon
        // adds nothing.
        icon.enabled = false;
        icon.OnPointerClick(null);
        Assert.Equal(new[] { icon.gameObject }, m_clicked);

        foreach (double hours in new[] { 12.0, 48.0 })
        {
            // Stores the unlock time as whole minutes (ticks are 100 ns, so ×0.0000001 gives
            // seconds and /60 minutes), shifted 12 or 48 hours back; a new icon must stay unlocked
            // at 12 hours and be locked again at 48.
            PlayerPrefs.SetInt(icon.id, (int)((DateTime.Now.AddHours(-hours).Ticks * 0.0000001f) / 60));
            ToolIconButton again = Icon(null, Lock.Video, Shop.Full_Decora);
            Host.Frame();
            Assert.Equal(hours > 24, again.lockIcon.activeSelf);
        }
    }

    [Fact]
    public void LevelSelectOffersTheLevelsPurchaseForALockedLevelAndLoadsBath()
    {
        LevelSelectPopup.Show();
        LevelSelectPopup map = Object.FindObjectOfType<LevelSelectPopup>();
        Assert.Same(m_canvas.transform, map.transform.parent);
        // Level 4 is locked on a fresh save, so it offers the levels purchase and starts no
        // loading.
        map.OnClickLevel(4);
        Offer("IapPopUp", Shop.Full_Level);
        Assert.Null(Object.FindObjectOfType<Loading>());

        map.OnClickLevel(1);
        // Level 1 is open, so a Loading object appears whose target scene is the Level1 constant.
        Assert.Equal(UnlockManager.Level1, Object.FindObjectOfType<Loading>().nextScene);
        Host.Frame();
        Assert.False(map);
    }

    /// <summary>Two clicks, the second during the close: one answer, the first click's, only after the ~0.6 s close.</summary>
    static void AnswersOnceAfterTheClose(MonoBehaviour pop, Action first, Action second, Func<int> answers)
    {
        // The popup must have been parented to the object tagged "Canvas".
        Assert.Same(GameObject.FindGameObjectWithTag("Canvas").transform, pop.transform.parent);
        int before = answers();
        // One second lets the opening finish before the first click. The second click comes 0.1 s
        // later; at 0.5 s after the first there is still no answer, and at 0.7 s there is exactly
        // one.
        Host.Run(1f);
        first();
        Host.Run(0.1f);
        second();
        Host.Run(0.4f);
        Assert.Equal(before, answers());
        Host.Run(0.2f);
        Assert.Equal(before + 1, answers());
        Assert.False(pop);
    }

    [Fact]
    public void PopUpsAnswerOnceOnlyAfterTheirCloseAnimation()
    {
        var answers = new List<bool>();
        int shown = 0;
        Action popup = () => shown++;
        Messenger.AddListener("event_popup", popup);
        foreach (bool yes in new[] { true, false })
        {
            ConfirmPopUpController confirm = ConfirmPopUpController.CreateAlert();
            // An empty message leaves the prefab's text in place, which the next line checks.
            confirm.Show(yes ? "Quit?" : "", answers.Add);
            Assert.Equal(yes ? "Quit?" : "prefab text", confirm.txtInfo.text);
            // On the yes pass YES is clicked first and NO during the close, and the other way
            // round on the no pass; only the first click is expected to count.
            AnswersOnceAfterTheClose(confirm, yes ? confirm.OnClickYES : (Action)confirm.OnClickNO, yes ? confirm.OnClickNO : (Action)confirm.OnClickYES, () => answers.Count);
            Assert.Null(ConfirmPopUpController.instance);

            BackMapAlertPopController back = BackMapAlertPopController.CreateAlert();
            back.Show(answers.Add);
            AnswersOnceAfterTheClose(back, yes ? back.OnClickYES : (Action)back.OnClickNO, yes ? back.OnClickNO : (Action)back.OnClickYES, () => answers.Count);
        }
        // The order proves the first click wins: the yes pass gives two trues (confirm, then
        // back), and the no pass gives two falses.
        Assert.Equal(new[] { true, true, false, false }, answers);

        int closed = 0;
        GameTipAlertPopController tip = GameTipAlertPopController.CreateAlert();
        tip.Show("Task 1", 40, () => closed++);
        Assert.Equal(("Task 1", 40), (tip.word.text, tip.word.fontSize));
        AnswersOnceAfterTheClose(tip, tip.OnClickClose, tip.OnClickClose, () => closed);
        Assert.Null(GameTipAlertPopController.instance);
        Messenger.RemoveListener("event_popup", popup);
        // Five alerts were created (two confirms, two back alerts and one tip), and "event_popup"
        // is expected five times in all.
        Assert.Equal(5, shown);
    }

    [Fact]
    public void CommonButtonsPhotoMapAndHomeOnlyAfterYes()
    {
        var buttons = Make("buttons", m_canvas.transform, typeof(CommUIButtonController)).GetComponent<CommUIButtonController>();
        buttons.OnClickCameraButton();
        // The camera button must add the photo popup under the canvas at full scale.
        Assert.Equal(Vector3.one, m_canvas.transform.Find("PhotoPopUp(Clone)").localScale);
        buttons.OnClickMapButton();
        Assert.Same(m_canvas.transform, Object.FindObjectOfType<LevelSelectPopup>().transform.parent);

        foreach (bool yes in new[] { false, true })
        {
            buttons.OnClickHomeButton();
            BackMapAlertPopController alert = Object.FindObjectOfType<BackMapAlertPopController>();
            // Wait a second before answering and another second after, so the close and any scene
            // load have finished; NO must leave the active scene name empty, and YES must make it
            // HomePage.
            Host.Run(1f);
            (yes ? (Action)alert.OnClickYES : alert.OnClickNO)();
            Host.Run(1f);
            Assert.Equal(yes ? "HomePage" : "", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void RatingFromTheHomePageSavesTheFlagAndOpensTheStorePage()
    {
        var home = new GameObject("ui").AddComponent<HomePageUIController>();
        // Disabled so that its own Start and Update don't run; only ShowRateus is exercised.
        home.enabled = false;
        foreach (bool rate in new[] { false, true })
        {
            home.ShowRateus();
            RateUsPopUp popup = Object.FindObjectOfType<RateUsPopUp>();
            Assert.Same(m_canvas.transform, popup.transform.parent);
            (rate ? (Action)popup.OnClickRate : popup.OnClickClose)();
            Host.Frame();
            Assert.False(Object.FindObjectOfType<RateUsPopUp>());
            Assert.Equal(rate, UnlockManager.instance.GetRateused());
            // The store page is requested only by Rate; the count is cumulative, so it reads 0
            // after the close pass and 1 after the rate pass.
            Assert.Equal(rate ? 1 : 0, PluginManager.Instance.storePageRequests);
        }
    }
}
