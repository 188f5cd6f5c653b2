/*
 * Builds the BedTime scene from plain GameObjects and checks the bedtime play in simulated time.
 * Build gives a BedTimeManager a bedroom view, a diaper view placed 11.2 units right in the same
 * container, a UI controller and four icon bars, then opens the scene; Piece and Zone supply the
 * draggable pieces and drop colliders. The full-play test saves Dressup outfits and unlocks all
 * levels, drags ten pieces and the blanket, swaps looks, waits for each cry and changes each
 * diaper, then finishes twice. The other tests cover a locked start with its rate-us order and the
 * toy's one-shot squeak.
 */
using System.Linq;
using Bone2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BedTimeTests : Babies
{
    /// <summary>
    /// Opening tip text, handed to CloseTip in both tests that reach the bedroom.
    /// </summary>
    const string Tip = "Task 4 Coax the babies to sleep.";
    /// <summary>
    /// Set by Build and read by the helpers; ToySqueaksOnce sets view alone.
    /// </summary>
    BedTimeManager page;
    BedTimeUIController ui;
    BedTimeViewController view;
    DiaperViewController diaper;
    Transform diaperZone;

    /// <summary>The BedTime scene: the bedroom and, beside it in the sliding container, the diaper
    /// view (on screen once the container has moved by -11.2).</summary>
    void Build()
    {
        NewScene();
        page = scene.AddComponent<BedTimeManager>();
        page.container = Make("Container", scene.transform).transform;
        view = page.viewController = Make("Bedroom", page.container).AddComponent<BedTimeViewController>();
        diaper = page.diaperViewController = Make("Diaper", page.container).AddComponent<DiaperViewController>();
        ui = page.uiController = Make("UI", canvas.transform).AddComponent<BedTimeUIController>();

        view.boy = Baby("boy", view.transform, "sleep_breath").transform;
        view.girl = Baby("girl", view.transform, "sleep_breath").transform;
        // Click zones below each baby, left and right of centre; AwaitCry expects them off until
        // that baby cries.
        view.boyClickZone = Zone(view.boy, -3, -1);
        view.girlClickZone = Zone(view.girl, 3, -1);
        // Set fills the view's pillow, bed and toy fields by name with new sprite renderers.
        foreach (string name in new[] { "pillow", "bed", "toy" }) Set(view, name, Make(name, view.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        view.dragTip = Make("DragTip", view.transform).transform;
        view.particles = Particles(view.transform, "BedParticle", "BlanketParticle", "PillowParticle", "ToyParticle");
        // Ten IK targets in a row at y 3, each dragged down to y 2: bone0 at x -4.5, bone9 at x
        // 4.5.
        view.iKs = new BoneIK[10];
        for (int i = 0; i < 10; i++)
        {
            view.iKs[i] = Make("bone" + i, view.transform).AddComponent<BoneIK>();
            view.iKs[i].targetIK = Piece("ik" + i, -4.5f + i, 3, 2).transform;
        }
        // The blanket travels from y -3 to -1.5; its collider is expected off until all ten pieces
        // are placed.
        view.blanket = Piece("blanket", 0, -3, -1.5f).GetComponent<SpriteRenderer>();

        diaper.boy = Baby("boy", diaper.transform).transform;
        diaper.girl = Baby("girl", diaper.transform).transform;
        // At x 11.2 the diaper babies sit where the view looks once the container has moved by
        // -11.2.
        diaper.boy.localPosition = diaper.girl.localPosition = new Vector3(11.2f, 0, 0);
        // The drop zone for the pant, also at x 11.2.
        diaperZone = Zone(diaper.transform, 11.2f, -1).transform;
        diaper.tip = Make("Tip", diaper.transform).transform;
        diaper.completeParticle = Make("Complete", diaper.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        diaper.pant = Make("Pant", diaper.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(SpriteFrame)).transform;
        // The pant starts hidden with dragging and its trigger off; ChangeDiaper later drags it
        // onto the zone.
        diaper.pant.gameObject.SetActive(false);
        var pantDrag = diaper.pant.gameObject.AddComponent<SpriteDrag>();
        var pantTool = diaper.pant.gameObject.AddComponent<SpriteCollisionTriggerTool>();
        // The trigger watches only the diaper zone and reports to the diaper view.
        pantTool.cols = new[] { diaperZone.GetComponent<Collider2D>() };
        pantTool.receivers = new[] { diaper.gameObject };
        pantDrag.enabled = pantTool.enabled = false;

        // Bars wires finish to OnClickFinish; each IconBar pairs a bar with its opener and view
        // method, and "2" is the icon Choose picks later.
        Bars(ui, ui.OnClickFinish);
        IconBar(ui, "bedIcons", ui.ShowSecondIconBar, view.ChangeBed, "2");
        IconBar(ui, "pillowIcons", ui.ShowSecondIconBar, view.ChangePillow, "2");
        IconBar(ui, "bedToyIcons", ui.ShowSecondIconBar, view.ChangeToy, "2");
        IconBar(ui, "blanketIcons", ui.ShowSecondIconBar, view.ChangeBlanket, "2");
        OpenScene();
    }

    /// <summary>
    /// Returned as a Collider2D so tests can assert its enabled flag.
    /// </summary>
    static Collider2D Zone(Transform parent, float x, float y)
    {
        GameObject zone = Make("Zone", parent, typeof(BoxCollider2D));
        zone.transform.position = new Vector3(x, y, 0);
        return zone.GetComponent<Collider2D>();
    }

    /// <summary>A piece the player drags from (x, y) down to (x, endY), where the view is told it arrived.</summary>
    GameObject Piece(string name, float x, float y, float endY)
    {
        GameObject piece = Make(name, view.transform, typeof(SpriteRenderer), typeof(BoxCollider2D));
        piece.transform.position = new Vector3(x, y, 0);
        piece.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        piece.GetComponent<SpriteRenderer>().sortingOrder = 10;
        var line = piece.AddComponent<SpriteDragLine>();
        line.dragStartPos = piece.transform;
        line.dragEndPos = Make(name + "End", view.transform).transform;
        line.dragEndPos.position = new Vector3(x, endY, 0);
        piece.AddComponent<SpriteDrag>();
        piece.AddComponent<SpriteDistanceTool>().receivers = new[] { view.gameObject };
        return piece;
    }

    /// <summary>
    /// Drags along the piece's own line, from its start transform to its end transform.
    /// </summary>
    static void DragPiece(Component piece)
    {
        var line = piece.GetComponent<SpriteDragLine>();
        Drag(line.dragStartPos.position, line.dragEndPos.position);
    }

    /// <summary>The outfits Dressup saved: the boy in top 1, the girl in dress 1, hidden.</summary>
    static void SaveOutfits()
    {
        BodyPart boy = Baby("boy(Clone)", null), girl = Baby("girl(Clone)", null);
        boy.ChangeBoyCloth("1");
        girl.ChangeGirlOnepiece("1");
        boy.gameObject.SetActive(false);
        girl.gameObject.SetActive(false);
        GameManager.Instance.savedBoy = boy.gameObject;
        GameManager.Instance.savedGirl = girl.gameObject;
    }

    /// <summary>The baby behind the zone starts crying between 12 and 17 s after since.</summary>
    static void AwaitCry(float since, Collider2D zone, string crying)
    {
        // Run is given the time left until since plus 11.5; with since 10 and the clock at 12 it
        // runs 9.5 s.
        Host.Run(since + 11.5f - Time.time);
        Assert.False(zone.enabled);
        Host.Run(since + 17.1f - Time.time);
        Assert.True(zone.enabled);
        Assert.True(zone.GetComponentInParent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(crying));
    }

    /// <summary>Waits for the diaper to come in and drags it onto the baby, who is then happy.</summary>
    void ChangeDiaper(Transform baby, string happy)
    {
        // 4.1 s covers the slide to -11.2; 1.6 s after the drop the baby is in the happy state.
        Host.Run(4.1f);
        Assert.Equal(-11.2f, page.container.localPosition.x, 2);
        Drag(diaper.pant.position, diaperZone.position);
        Host.Run(1.6f);
        Assert.True(baby.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(happy));
        Assert.True(diaper.completeParticle.isPlaying);
    }

    [Fact]
    public void PlayerPutsBothBabiesToBed()
    {
        // Unlocked first, so the opening starts the play instead of the buy popup the locked test
        // meets.
        UnlockManager.instance.SaveUnlockAllLevel();
        SaveOutfits();
        Build();
        Host.Run(1);
        // Saved outfits appear on the bedroom babies and the _1 looks come from the sprite cache;
        // the blanket shows blanket3_1 while its drag tool holds blanket1_1.
        Worn(view.boy.GetComponent<BodyPart>().body, "Dressup/Boy/Body/top_1_body.png");
        Worn(view.girl.GetComponent<BodyPart>().oneBody, "Dressup/Girl/One/dress1_body.png");
        Assert.Same(BasePageManager.cacheSprite["BedTime/Bed/bed_1.png"], view.bed.sprite);
        Assert.Same(BasePageManager.cacheSprite["BedTime/Pillow/pillow_1.png"], view.pillow.sprite);
        Assert.Same(BasePageManager.cacheSprite["BedTime/Blanket/blanket3_1.png"], view.blanket.sprite);
        Assert.Same(BasePageManager.cacheSprite["BedTime/Blanket/blanket1_1.png"], view.blanket.GetComponent<SpriteDistanceTool>().usedSprite);
        CloseTip(Tip);

        // The ten pieces into place, then the blanket over the babies.
        var blanket = view.blanket.GetComponent<Collider2D>();
        Assert.False(blanket.enabled);
        foreach (BoneIK ik in view.iKs) DragPiece(ik.targetIK);
        Host.Run(1.5f);
        // A destroyed BoneIK reads as false, so this checks all ten are gone.
        Assert.True(view.iKs.All(ik => !ik));
        Assert.True(blanket.enabled);
        // The finish button sits at x 60 until the blanket covers the babies, then slides to -60.
        Assert.Equal(60, FinishX(ui));
        DragPiece(view.blanket);
        // The first cry is timed from this moment.
        float covered = Time.time;
        Host.Run(1.5f);
        Assert.Equal(-60, FinishX(ui), 2);
        Assert.False(view.dragTip.gameObject.activeSelf);

        // A new bed, pillow, toy and blanket while they fall asleep.
        var looks = new (string, SpriteRenderer, string)[] {
            ("bedIcons", view.bed, "BedTime/Bed/bed_2.png"), ("pillowIcons", view.pillow, "BedTime/Pillow/pillow_2.png"),
            ("bedToyIcons", view.toy, "BedTime/Toy/toy2.png"), ("blanketIcons", view.blanket, "BedTime/Blanket/blanket1_2.png") };
        // Icon "2" on each bar swaps that look to its second sprite.
        foreach (var (bar, sprite, path) in looks)
        {
            Choose(bar, "2");
            Worn(sprite, path);
        }

        // The girl cries first, then the boy; each gets a clean diaper.
        AwaitCry(covered, view.girlClickZone, "girlbaby_diapers_crying");
        // Clicking the crying girl slides the container to the diaper view.
        view.OnClickBaby(false);
        ChangeDiaper(diaper.girl, "girlbaby_diapers_happyclean");
        float back = Time.time; // BackView has just run
        Host.Run(3.1f);
        // 3.1 s after BackView the container is back at 0; the boy's cry is timed from BackView.
        Assert.Equal(0, page.container.localPosition.x, 2);
        AwaitCry(back, view.boyClickZone, "boybaby_diapers_crying");
        view.OnClickBaby(true);
        ChangeDiaper(diaper.boy, "boybaby_diapers_happyclean");
        Host.Run(3.1f);

        // The first finish asks for a rating; the next goes to Bath.
        PressFinish(ui);
        var rateUs = Object.FindObjectOfType<RateUsPopUp>();
        Assert.Equal(1, PlayerPrefs.GetInt("RateusTime"));
        rateUs.OnClickClose();
        Host.Run(1);
        PressFinish(ui);
        Host.Run(3);
        Assert.Equal("Bath", SceneManager.GetActiveScene().name);
    }

    /// <summary>BedTime's own copy of the scene lock and of the rate-us counter.</summary>
    [Fact]
    public void LockedBedTimeStartsOnceBoughtAndAsksForARatingAtTheSixthStart()
    {
        // With the counter at 6 and the scene locked, the buy popup opens and rating waits; once
        // paid, the counter resets to 1 and the popup opens before any tip.
        PlayerPrefs.SetInt("RateusTime", 6);
        Build();
        Host.Run(1);
        var iap = Object.FindObjectOfType<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, iap.shopType);
        Assert.False(Object.FindObjectOfType<RateUsPopUp>());
        PluginManager.Instance.SetProductPaid(UnlockManager.all_level);
        iap.OnClickBuy();
        Host.Run(1);
        Assert.Equal(1, PlayerPrefs.GetInt("RateusTime"));
        Assert.False(GameTipAlertPopController.instance);
        Object.FindObjectOfType<RateUsPopUp>().OnClickClose();
        Host.Run(1);
        CloseTip(Tip);
    }

    /// <summary>The toy's squeak is a one-shot, as Bath plays it, not a channel left playing.</summary>
    [Fact]
    public void ToySqueaksOnce()
    {
        // Built alone, without Build, since only the toy's sprite and sound are needed.
        view = Make("Bedroom", null).AddComponent<BedTimeViewController>();
        view.toy = Make("toy", null, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        view.toy.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        view.PlayToyAnim(true);
        Host.Frame();
        // A frame later an AudioManager source plays squeak; after 1.1 s no source is playing.
        Assert.Contains(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying && s.clip.name == "squeak");
        Host.Run(1.1f);
        Assert.DoesNotContain(AudioManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying);
    }
}
