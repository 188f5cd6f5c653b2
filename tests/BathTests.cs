/*
 * Plays the Bath scene in simulated time and checks the BathManager step, sprites, particles and
 * saved prefs after each move. Each test calls BuildBath and lets the opening run with Host.Run.
 * It then drives the scene with the base class's input helpers (CloseTip, WipeTub, Choose, Turn,
 * FillTub, Carry, Wash, Pull, Pack) or with bath's own methods. StartAndWipe and PlayToWater chain
 * those calls so later tests begin at the tub choice or the water step. The Host.Run waits let
 * zooms and hand moves finish before the next assertion; a shorter wait can find the step not yet
 * advanced.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;
using static BathManager.BathStep;

public class BathTests : BathScene
{
    /// <summary>
    /// Reads the sprite name on a part under the tub's bathtub child, so a choice is checked by
    /// name; after bathtub_2 is chosen, Sprite("bathtub_d") gives "bathtub_d_2".
    /// </summary>
    string Sprite(string part)
    {
        return tub.Find("bathtub/" + part).GetComponent<SpriteRenderer>().sprite.name;
    }

    [Fact]
    public void PlayerBathesBothBabiesAndGoesOnToFeed()
    {
        // The whole scene in order: tip, wipe, tub, water, toy, both babies, hair and body washes,
        // blanket, then each baby lifted out and wrapped before Feed loads.
        BuildBath();
        Host.Run(1f);
        // No step is active during the first second; closing the Task 1 tip is what starts
        // CleanTub.
        Assert.Equal(None, bath.CurrentStep);
        Assert.StartsWith("Task 1", TipText());
        CloseTip();
        Assert.Equal(CleanTub, bath.CurrentStep);
        WipeTub();
        Assert.Equal(ChangeTub, bath.CurrentStep);
        // Choose takes the first-bar item and the icon name; in these tests item 1 opens tubs, 3
        // toys and 9 blankets.
        Choose(1, "bathtub_2");
        Assert.Equal("bathtub_d_2", Sprite("bathtub_d"));
        Assert.Equal(SetWaterTemperature, bath.CurrentStep);
        CloseTip();
        Turn(true);
        Turn(FillTub(true));    // the water is accepted; the running tap ends the step
        Host.Frame();
        Assert.Equal(ChangeToy, bath.CurrentStep);
        Choose(3, "toy_1");
        Assert.Equal("toy_1", Sprite("bathtub_toy"));
        Assert.Equal(PlaceBaby, bath.CurrentStep);
        Host.Run(2f);           // the view zooms in, the hands bring the boy
        Carry(boy, "BoyPos");
        Host.Run(3.5f);         // he is set down, the hands bring the girl
        Carry(girl, "GirlPos");
        Host.Run(1.5f);
        Assert.Equal(WashHair, bath.CurrentStep);
        Wash("shampoo", "face");
        // Shampoo and bath foam each lead to WashBubble, and the sprinkler on the same part moves
        // the step on.
        Assert.Equal(WashBubble, bath.CurrentStep);
        Wash("sprinkler", "face");
        Assert.Equal(Bath, bath.CurrentStep);
        Wash("bathfoam", "body/body");
        Assert.Equal(WashBubble, bath.CurrentStep);
        Wash("sprinkler", "body/body");
        Host.Run(3.5f);         // the babies laugh, the view turns to the bed
        Assert.Equal(ChangeBlanket, bath.CurrentStep);
        Choose(9, "blanket_2");
        // The blanket is a 3D renderer, so its choice shows in the material texture rather than a
        // sprite.
        Assert.Equal("xiapian_d_2", blankets.Find("2/blanket/root/xiapian_d/xiapian_d").GetComponent<Renderer>().material.mainTexture.name);
        foreach (Transform baby in new[] { boy, girl })
        {
            Host.Run(1.5f);     // the view zooms in on the tub
            // Each baby goes through TakeBady then Packbady; Pack is given "1" for the boy and "2"
            // for the girl.
            Assert.Equal(TakeBady, bath.CurrentStep);
            Pull(baby);
            Host.Run(1.5f);
            Assert.Equal(Packbady, bath.CurrentStep);
            Pack(baby == boy ? "1" : "2");
        }
        Assert.True(bath.AllDone);
        Host.Run(1f);
        bath.ClickDoneBtn();
        Host.Run(4f);
        Assert.Equal("Feed", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Ends with the tub wiped, so the step is ChangeTub.
    /// </summary>
    void StartAndWipe()
    {
        BuildBath();
        Host.Run(1f);
        CloseTip();
        WipeTub();
    }

    /// <summary>
    /// Ends at SetWaterTemperature with its tip closed, after tub 2 is chosen.
    /// </summary>
    void PlayToWater()
    {
        StartAndWipe();
        Choose(1, "bathtub_2");
        CloseTip();
    }

    [Fact]
    public void AFullBarEndsItsStepOnce()
    {
        BuildBath();
        Host.Run(1f);
        CloseTip();
        // The wipe reports a full bar twice in a frame, then once more after it has filled.
        Messenger.DispatchEvent<float>("EVENT_UIEVENT_SET_PROGRESS", 1f);
        Messenger.DispatchEvent<float>("EVENT_UIEVENT_SET_PROGRESS", 1f);
        Host.Run(0.5f);
        Messenger.DispatchEvent<float>("EVENT_UIEVENT_SET_PROGRESS", 1f);
        // Had each of the three reports advanced the step, it would have gone past ChangeTub.
        Host.Run(1f);
        Assert.Equal(ChangeTub, bath.CurrentStep);
    }

    [Fact]
    public void WaterIsJudgedWhenTheTubIsFull()
    {
        PlayToWater();
        System.Func<bool> steam = () => tub.Find("water/water_d/HotWater").GetComponent<ParticleSystem>().isPlaying;
        Turn(true);
        Host.Run(2f);
        // Two seconds of tap give a temperature that must come back the same after the reject,
        // checked to 5 digits below.
        float ramp = Temperature();
        Assert.False(steam());
        // Unsuitable water starts the steam and shows the not-suitable tip.
        FillTub(false);
        Assert.True(steam());
        Assert.StartsWith("The temperature is not suitable", TipText());
        CloseTip();
        // Rejected water resets the temperature to -1 and the fill to 0 so the step can be
        // retried.
        Assert.Equal(-1f, Temperature());
        Assert.Equal(0f, Filled());
        Turn(true);
        Host.Run(2f);
        Assert.Equal(ramp, Temperature(), 5);
        Assert.False(steam());
        // FillTub returns which tap is left running; the other handle's collider is off and only
        // that tap's arrow shows, so Turn(hot) closes it and the step ends a frame later.
        bool hot = FillTub(true);
        Assert.Null(TipText());
        Assert.False(tub.Find(hot ? "cold_halter" : "hot_halter").GetComponent<Collider2D>().enabled);
        Assert.True(ui.Find(hot ? "Arrows/Tap/hot" : "Arrows/Tap/cold").gameObject.activeSelf);
        Assert.False(ui.Find(hot ? "Arrows/Tap/cold" : "Arrows/Tap/hot").gameObject.activeSelf);
        Turn(hot);
        Host.Frame();
        Assert.Equal(ChangeToy, bath.CurrentStep);
    }

    [Fact]
    public void ResetTakesTheToyBackAndStillKeepsOneToyChosen()
    {
        PlayToWater();
        Turn(true);
        Turn(FillTub(true));
        Host.Frame();
        // Opening item 3 slides in the toy icons; the wait lets them appear before toy_1 is found
        // by name.
        bath.OnClick1stItem(3);
        Host.Run(1.5f);
        GameObject icon = GameObject.Find("toy_1");
        Toggle toggle = icon.GetComponent<Toggle>();
        toggle.isOn = true;     // the icon's toggle takes the tap too
        icon.GetComponent<ToolIconButton>().OnPointerClick(new PointerEventData(null));
        Host.Run(1f);
        Assert.Equal("toy_1", Sprite("bathtub_toy"));
        // Reset clears the toy sprite and unticks the icon, yet the group still disallows
        // switching off.
        bath.Reset();
        Assert.False(tub.Find("bathtub/bathtub_toy").GetComponent<SpriteRenderer>().sprite);
        Assert.False(toggle.isOn);
        Assert.False(toggle.group.allowSwitchOff);
    }

    [Fact]
    public void ResetDuringTheTubStepBringsTubEightBack()
    {
        // Three tub parts change together: tub 1 gives the _1 sprites, and a frame after Reset
        // they show _8.
        string[] parts = { "bathtub_d", "bathtub_seat", "bathtub_up" };
        StartAndWipe();
        bath.OnClick1stItem(1);
        Host.Run(1.5f);
        GameObject.Find("bathtub_1").GetComponent<ToolIconButton>().OnPointerClick(new PointerEventData(null));
        Host.Run(1f);
        Assert.Equal(parts.Select(p => p + "_1"), parts.Select(Sprite));
        bath.Reset();
        Host.Frame();
        Assert.Equal(parts.Select(p => p + "_8"), parts.Select(Sprite));
    }

    [Fact]
    public void FirstBarOpensTheIconsOfTheCurrentStepOnly()
    {
        StartAndWipe();
        Transform panel = ui.Find("Bottom/UIBar/2ndSelectPanel");
        // After the wipe only the first of three first-bar icons is enabled; items 3 and 9 leave
        // the second panel hidden, item 1 shows it with the tub list.
        Assert.Equal(new[] { true, false, false },
            ui.Find("Bottom/UIBar/1stSelectPanel/content").Cast<Transform>().Select(s => s.GetComponent<ToolIconButton>().enabled));
        foreach (int item in new[] { 3, 9 })
        {
            bath.OnClick1stItem(item);
            Host.Run(1.5f);
            Assert.False(panel.gameObject.activeSelf);
        }
        bath.OnClick1stItem(1);
        Host.Run(1.5f);
        Assert.True(panel.gameObject.activeSelf);
        Assert.NotNull(panel.Find("ScrollView/Viewport/bathtub"));
    }

    /// <summary>
    /// Rows: a counter of 0 stays 0, 5 becomes 6 without asking, 6 resets to 1 and shows the popup
    /// before the Task 1 tip, and once rated 6 stays 6.
    /// </summary>
    [Theory]
    [InlineData(0, false, 0, false)]
    [InlineData(5, false, 6, false)]
    [InlineData(6, false, 1, true)]
    [InlineData(6, true, 6, false)]
    public void RateUsAsksEveryFifthStartUntilRated(int count, bool rated, int after, bool asks)
    {
        PlayerPrefs.SetInt("RateusTime", count);
        if (rated) UnlockManager.instance.SaveRateused();
        BuildBath();
        Host.Run(1f);
        Assert.Equal(after, PlayerPrefs.GetInt("RateusTime"));
        var popup = Object.FindObjectOfType<RateUsPopUp>();
        Assert.Equal(asks, popup != null);
        if (asks)
        {
            Assert.Null(TipText());
            popup.OnClickClose();
            Host.Frame();
        }
        Assert.StartsWith("Task 1", TipText());
    }
}
