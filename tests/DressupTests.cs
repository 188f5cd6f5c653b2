/*
 * Drives the Dressup scene and the baby outfit component through play. Build assembles the scene:
 * a DressupManager page, a view with the two babies, their cloth, shoe and hip anchor points and
 * particle groups, and a UI with a finish control and eight icon bars, each bound to one view
 * change method. The first test chooses outfits, finishes, and checks that the dressed babies
 * reach BedTime inactive. Three tests call the outfit methods on single babies to see which parts
 * show or swap. The last enters a locked scene, buys it, and follows the RateusTime counter across
 * later starts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

public class DressupTests : Babies
{
    /// <summary>
    /// Both tests that open the scene close the tip with this text, so the scene must show the same
    /// tip each time it starts.
    /// </summary>
    const string Tip = "Task 3 Style the babies~Make them happy.";
    /// <summary>
    /// Build sets both fields each time it runs, so after a rebuild they point at the newest
    /// scene's controllers.
    /// </summary>
    DressupUIController ui;
    DressupViewController view;

    /// <summary>The Dressup scene with what its page, UI and view look up.</summary>
    void Build()
    {
        // NewScene runs before any component is added and OpenScene runs last, after every field
        // the page, UI and view read has been set.
        NewScene();
        var page = scene.AddComponent<DressupManager>();
        view = page.viewController = Make("View", scene.transform).AddComponent<DressupViewController>();
        ui = page.uiController = Make("UI", canvas.transform).AddComponent<DressupUIController>();
        view.boy = Baby("boy", view.transform, "boybaby_breath");
        view.girl = Baby("girl", view.transform, "girlbaby_breath");
        // Builds six anchor transforms and sets the view field of the same name; for example "boy"
        // + "ShoePos" gives boyShoePos.
        foreach (string pos in new[] { "ClothPos", "ShoePos", "HipPos" })
        {
            Set(view, "boy" + pos, Make("boy" + pos, view.transform).transform);
            Set(view, "girl" + pos, Make("girl" + pos, view.transform).transform);
        }
        // Both babies get particle groups with the same four names; the first test finds
        // "ClothParticle" under boyParticles.
        string[] particles = { "ClothParticle", "ShoeParticle", "OnePieceParticle", "PantParticle" };
        view.boyParticles = Particles(view.transform, particles);
        view.girlParticls = Particles(view.transform, particles);

        Bars(ui, ui.OnClickFinish);
        // Pairs each icon bar field with the view method for that baby and garment; each bar gets
        // three icons named "1" to "3", and those are the names the tests choose.
        var bars = new (string, UnityAction<GameObject>)[] {
            ("boyBodyIcons", view.ChangeBoyCoth), ("boyDressIcons", view.ChangeBoyOnepiece),
            ("boyShoeIcons", view.ChangeBoyShoe), ("boyHipIcons", view.ChangeBoyHip),
            ("girlBodyIcons", view.ChangeGirlCoth), ("girlDressIcons", view.ChangeGirlOnepiece),
            ("girlShoeIcons", view.ChangeGirlShoe), ("girlHipIcons", view.ChangeGirlHip) };
        foreach (var (field, change) in bars) IconBar(ui, field, ui.ShowSecondIconBar, change, "1", "2", "3");
        OpenScene();
    }

    [Fact]
    public void PlayerDressesBothBabiesAndTakesThemToBed()
    {
        // Unlocked before Build. The purchase test shows that a locked scene opens a purchase
        // offer instead.
        UnlockManager.instance.SaveUnlockAllLevel();
        Build();
        Host.Run(1);
        // While the tip is open, the finish control reads 60 and the bar waits at y -210; once the
        // tip is closed, the bar has slid to y 0.
        Assert.Equal(60, FinishX(ui));
        Assert.Equal(-210, ui.uiBar.anchoredPosition.y);
        CloseTip(Tip);
        Assert.Equal(0, ui.uiBar.anchoredPosition.y, 2);

        // A top and shoes for the boy, a dress for the girl; the shoes first opened while the
        // second bar is still growing in.
        OpenBar("boyShoeIcons");
        Host.Run(0.1f);
        Choose("boyBodyIcons", "1");
        // The second bar, opened 0.1 s before, has grown to full scale 1 after the choice.
        Assert.Equal(1, ui.secondIconBar.localScale.x, 3);
        Worn(view.boy.body, "Dressup/Boy/Body/top_1_body.png");
        Worn(view.boy.armR, "Dressup/Boy/Body/top_1_arm_r.png");
        // Choosing a top starts the boy's cloth particles.
        Assert.True(view.boyParticles.Find("ClothParticle").GetComponent<ParticleSystem>().isPlaying);
        Choose("boyShoeIcons", "1");
        Worn(view.boy.shoeR, "Dressup/Boy/Shoe/shoes_1_l.png");
        Choose("boyShoeIcons", "3"); // no image ships for these shoes
        // After the third shoes, both shoe sprites are empty, so the earlier shoes are not kept.
        Assert.False(view.boy.shoeL.sprite || view.boy.shoeR.sprite);
        Choose("girlDressIcons", "1");
        Worn(view.girl.oneBody, "Dressup/Girl/One/dress1_body.png");

        // Finish: the outfits go along, hidden, to BedTime.
        PressFinish(ui);
        // Three seconds covers the whole move to BedTime.
        Host.Run(3);
        Assert.Equal("BedTime", SceneManager.GetActiveScene().name);
        // A destroyed UnityEngine.Object tests as false, so this checks that the Dressup view went
        // with its scene.
        Assert.False(view);
        // The babies saved on GameManager keep their outfits while inactive.
        GameObject boy = GameManager.Instance.savedBoy, girl = GameManager.Instance.savedGirl;
        Assert.False(boy.activeSelf || girl.activeSelf);
        Worn(boy.GetComponent<BodyPart>().body, "Dressup/Boy/Body/top_1_body.png");
        Worn(girl.GetComponent<BodyPart>().oneBody, "Dressup/Girl/One/dress1_body.png");
    }

    [Fact]
    public void ChangingARestoredOutfitKeepsTheSavedOne()
    {
        // The saved clones are named as Unity names instances. The boy gets top 1 before it is
        // stored as savedBoy.
        BodyPart saved = Baby("boy(Clone)", null), girl = Baby("girl(Clone)", null);
        saved.ChangeBoyCloth("1");
        GameManager.Instance.savedBoy = saved.gameObject;
        GameManager.Instance.savedGirl = girl.gameObject;
        BodyPart boy = Baby("boy", null);
        // After one frame the new "boy" shows the saved boy's top.
        Host.Frame();
        Worn(boy.body, "Dressup/Boy/Body/top_1_body.png");
        // Changing the new boy to top 2 leaves the saved boy on top 1, so the change does not
        // reach the saved object.
        boy.ChangeBoyCloth("2");
        Worn(boy.body, "Dressup/Boy/Body/top_2_body.png");
        Worn(saved.body, "Dressup/Boy/Body/top_1_body.png");
    }

    [Fact]
    public void BoyTopAndOnePieceTakeEachOthersPlace()
    {
        // A one-piece hides the top's body and the hip and shows its own legs; a top turns that
        // around again.
        BodyPart boy = Baby("boy", null);
        boy.ChangeBoyOnepiece("1");
        Assert.True(boy.oneLegL.gameObject.activeSelf && !boy.body.gameObject.activeSelf && !boy.hip.gameObject.activeSelf);
        boy.ChangeBoyCloth("1");
        Assert.True(boy.body.gameObject.activeSelf && boy.armL.gameObject.activeSelf);
        Assert.False(boy.oneBody.gameObject.activeSelf || boy.oneLegL.gameObject.activeSelf || boy.oneForeArmR.gameObject.activeSelf);
        // With the top on, the renderer of the hip's parent is enabled again.
        Assert.True(boy.hip.transform.parent.GetComponent<Renderer>().enabled);
        boy.ChangeBoyOnepiece("1");
        Assert.False(boy.body.gameObject.activeSelf || boy.armR.gameObject.activeSelf);
    }

    [Fact]
    public void GirlTopAndBottomKeepEachOther()
    {
        // After a one-piece, a girl's top goes onto oneBody, while the one-piece's hip and leg
        // sprites are cleared.
        BodyPart girl = Baby("girl", null);
        girl.ChangeGirlOnepiece("1");
        girl.ChangeGirlCloth("1");
        Worn(girl.oneBody, "Dressup/Girl/Body/cloth1_body.png");
        Assert.False(girl.oneHip.sprite || girl.oneLegL.sprite);
        Assert.True(girl.oneHip.transform.parent.GetComponent<Renderer>().enabled);

        // Order matters: with a bottom chosen first, a one-piece and then a top leave the legs on
        // the bottom's image.
        girl.ChangeGirlHip("1");
        girl.ChangeGirlOnepiece("1");
        girl.ChangeGirlCloth("1");
        Worn(girl.oneLegL, "Dressup/Girl/Hip/cloth1_leg_l.png");
        // A one-piece followed by a bottom ends with the top's arm and the bottom's hip both
        // shown.
        girl.ChangeGirlOnepiece("1");
        girl.ChangeGirlHip("1");
        Worn(girl.oneArmL, "Dressup/Girl/Body/cloth1_arm_l.png");
        Worn(girl.oneHip, "Dressup/Girl/Hip/cloth1_hip.png");
    }

    /// <summary>
    /// Loads by name, so it relies on a scene registered through Host.AddScene, and waits one
    /// second for the start-up popups.
    /// </summary>
    void Enter()
    {
        SceneManager.LoadScene("Dressup");
        Host.Run(1);
    }

    [Fact]
    public void LockedDressupStartsOnceBoughtAndAsksForARatingEveryFifthStart()
    {
        // Registers Build as the Dressup scene, so every Enter rebuilds it fresh.
        Host.AddScene("Dressup", Build);
        Enter();
        // A locked start shows the Full_Level purchase offer and no task tip.
        var iap = Object.FindObjectOfType<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, iap.shopType);
        Assert.False(GameTipAlertPopController.instance);
        // The product is marked paid before OnClickBuy so that the purchase succeeds.
        PluginManager.Instance.SetProductPaid(UnlockManager.all_level);
        iap.OnClickBuy();
        Host.Run(1);
        // The first start after buying leaves RateusTime at 0.
        Assert.Equal(0, PlayerPrefs.GetInt("RateusTime"));
        CloseTip(Tip);
        Assert.Equal(0, ui.uiBar.anchoredPosition.y, 2);

        // Counter trace: 5 becomes 6 with no rating popup and the tip shown; the next start turns
        // 6 into 1, shows the rating popup and holds back the tip until rated.
        PlayerPrefs.SetInt("RateusTime", 5);
        Enter();
        Assert.Equal(6, PlayerPrefs.GetInt("RateusTime"));
        Assert.False(Object.FindObjectOfType<RateUsPopUp>());
        Assert.True(GameTipAlertPopController.instance);
        Enter();
        Assert.Equal(1, PlayerPrefs.GetInt("RateusTime"));
        Assert.False(GameTipAlertPopController.instance);
        Object.FindObjectOfType<RateUsPopUp>().OnClickRate();
        Host.Run(1);
        CloseTip(Tip);

        // Once rated, a start at 6 stays at 6 and asks nothing.
        PlayerPrefs.SetInt("RateusTime", 6);
        Enter();
        Assert.False(Object.FindObjectOfType<RateUsPopUp>());
        Assert.Equal(6, PlayerPrefs.GetInt("RateusTime"));
        CloseTip(Tip);
    }
}
