/*
 * Plays the Feed scene that FeedScene builds: unlocking content, making and warming milk, mixing
 * juice, cooking gruel, the food purchase lock and the rate-us counter. PrepareMilk carries both
 * bottles up to the heating step and is shared by the two milk tests; Shake fills the progress bar
 * by pointer moves. RunMachine checks that a machine's switch is off while it runs and that the
 * next tap moves to the given step. Temperature turns the thermograph pointer back into a value
 * the heating tests hold against the 0.4 to 0.61 band.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Step = FeedManager.MakingStep;

public class FeedTests : FeedScene
{
    /// <summary>
    /// The pointer's x maps to a temperature: x 180 gives 0, x 0 gives 0.5 and x -180 gives 1.
    /// </summary>
    float Temperature { get { return (180 - ui.Find("Top/thermograph/Pointer").localPosition.x) / 360; } }

    /// <summary>
    /// Level2 is always unlocked; with no foods given, only milk is open.
    /// </summary>
    void Unlock(params string[] foods)
    {
        UnlockManager.instance.SaveMapSceneUnlocked(UnlockManager.Level2);
        foreach (string food in foods) UnlockManager.instance.SaveFoodContentUnlock(food);
    }

    /// <summary>Caps off, powder and water in both bottles, caps on, both shaken: the milk wants heating.</summary>
    Transform[] PrepareMilk()
    {
        Choose("Milk");
        // Choosing milk records the milk module as entered, with false.
        Assert.Contains(new KeyValuePair<string, bool>("dailycare1.0_none_core_make_milk", false), ModuleManager.Instance.entered);
        Transform[] bottles = { Milk("Bottle/Boy"), Milk("Bottle/Girl") };
        // Both caps come off by tap; after three seconds the step must be PutMilkPowder.
        foreach (Transform b in bottles) TapOn(b.Find("Cap"), 1);
        Host.Run(3);
        Assert.Equal(Step.PutMilkPowder, feed.CurrentStep);
        Transform spoon = Milk("MilkPowderCan/Spoon");
        foreach (Transform b in bottles)
        {
            // For each bottle the spoon fills at the can, then tips over the bottle, which shows
            // its powder.
            Move(spoon, Milk("MilkPowderCan/SpoonPos").position, 3.5f);
            Move(spoon, b.Find("SpoonPos").position, 2);
            Assert.True(Shown(b.Find("Powder")));
        }
        Host.Run(1.5f);
        // Both bottles get water; the second one's water reaches full height y 1.
        foreach (Transform b in bottles) Move(Milk("WaterBottle"), b.Find("WaterBottlePos").position, 4.5f);
        Assert.Equal(1f, bottles[1].Find("water").localScale.y, 3);
        // Putting both caps on at CapPos2 moves the step to ShakeBottle.
        foreach (Transform b in bottles) Move(b.Find("Cap"), b.Find("CapPos2").position, 1.5f);
        Assert.Equal(Step.ShakeBottle, feed.CurrentStep);
        foreach (Transform b in bottles) Shake(b);
        Assert.Equal(Step.HeatMilk, feed.CurrentStep);
        Host.Run(1);
        return bottles;
    }

    /// <summary>Picks the bottle up and shakes it: the bar grows by move events, not by time.</summary>
    void Shake(Transform bottle)
    {
        var bar = (RectTransform)ui.Find("Top/Progress/Bar");
        Vector3 at = bottle.position;
        Pointer(at, true);
        Host.Run(0.6f);
        // i % 2 alternates between the grab point and 0.2 to its right, so each of the 240 events
        // is a move. After 180 of them the bar must be 300 to 370 wide.
        for (int i = 0; i < 240; i++)
        {
            if (i == 180) Assert.InRange(bar.sizeDelta.x, 300, 370);
            Pointer(at + Vector3.right * (i % 2 * 0.2f), true);
        }
        Pointer(at, false);
        Host.Run(1);
        // Both bottles end on the boy bottle's "milk/3" sprite object.
        Assert.Same(Milk("Bottle/Boy/milk/3").GetComponent<SpriteRenderer>().sprite, bottle.Find("milk").GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void MilkForBothBabiesThenAnotherThenDressup()
    {
        Unlock();
        Open();
        foreach (bool another in new[] { true, false })
        {
            Transform[] bottles = PrepareMilk();
            Transform bowl = Milk("Bowl");
            // Hot water into the bowl; then the hand shows the boy's bottle into it first.
            Move(Milk("Kettle"), bowl.Find("PourPos").position, 0);
            // After the kettle pours, the hand must point within 0.1 of the boy's bottle.
            RunUntil(() => HandShown);
            Assert.InRange((view.Find("hand").position - bottles[0].position).magnitude, 0, 0.1f);
            foreach (Transform b in bottles)
            {
                Vector3 slot = b.position;
                // It warms until the hand says "take it out", while the milk is just right.
                Move(b, bowl.position, 0);
                RunUntil(() => HandShown);
                // The hand comes while the temperature is in the 0.4 to 0.61 band.
                Assert.InRange(Temperature, 0.4f, 0.61f);
                // A tap takes the bottle out, then it goes back to its slot.
                TapOn(b, 1.2f);
                Move(b, slot, 1);
            }
            Host.Run(3);
            Assert.Equal(Step.FeedBaby, feed.CurrentStep);
            // Each baby drinks, or refuses: either way it is fed; then "another food?".
            Move(bottles[0], boy.Find("MousePos").position, 1);
            // Five seconds after the girl's bottle, the "another food?" dialog is up.
            Move(bottles[1], girl.Find("MousePos").position, 5);
            if (another)
            {
                // Yes goes back to ChooseFood with milk shown, so the loop's second round makes
                // milk again and answers no.
                ConfirmPopUpController.instance.OnClickYES();
                Host.Run(3);
                Assert.Equal(Step.ChooseFood, feed.CurrentStep);
                Assert.True(Shown(Food("Milk")));
            }
            else
            {
                ConfirmPopUpController.instance.OnClickNO();
                Host.Run(6);
                Assert.Equal("Dressup", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            }
        }
    }

    [Fact]
    public void OverheatedMilkFailsTheBoilAndStartsItAgain()
    {
        Unlock();
        Open();
        Transform bottle = PrepareMilk()[0], bowl = Milk("Bowl");
        Vector3 slot = bottle.position;
        // The kettle pours first and has eight seconds before the bottle goes in.
        Move(Milk("Kettle"), bowl.Find("PourPos").position, 8);
        Move(bottle, bowl.position, 0);
        // Left in past 0.61: "too hot", and the boil starts again from cold.
        RunUntil(() => GameTipAlertPopController.instance != null);
        Assert.True(Temperature > 0.61f);
        GameTipAlertPopController.instance.OnClickClose();
        Host.Run(1.5f);
        // After "too hot" the bottle is back in its slot and the thermograph is hidden.
        Assert.True(bottle.position == slot);
        Assert.False(Shown(ui.Find("Top/thermograph")));
        // The second heating starts near 0, within 0.1 after 1.6 s.
        Move(bottle, bowl.position, 1.6f);
        Assert.InRange(Temperature, 0, 0.1f);
        RunUntil(() => HandShown);
        TapOn(bottle, 1.2f);
        Move(bottle, slot, 1);
        Assert.True(bottle.position == slot);
    }

    [Fact]
    public void JuiceAndGruelAreLockedUntilAVideoIsWatched()
    {
        Unlock();
        Open();
        Transform juice = Food("Juice"), gruel = Food("Gruel");
        Assert.True(Shown(juice.Find("lock")) && Shown(gruel.Find("lock")));
        // Tapping a locked food opens the Full_Level offer.
        TapOn(juice, 0.5f);
        var offer = Object.FindObjectOfType<IapPopUp>();
        Assert.Equal(IapPopUp.IapShopType.Full_Level, offer.shopType);
        // Without a watched video, the video button leaves the lock, the content flag, the type
        // None and the step unchanged.
        offer.OnClickVideo();
        Host.Run(1);
        Assert.True(Shown(juice.Find("lock")));
        Assert.False(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.JUICE_CONTENT));
        Assert.Equal(FeedManager.FoodType.None, feed.CurrentType);
        Assert.Equal(Step.ChooseFood, feed.CurrentStep);
        offer.OnClickClose();

        // Once a video counts as watched, the same button unlocks gruel and removes its lock.
        PluginManager.Instance.SetVideoWatched(true);
        TapOn(gruel, 0.5f);
        Object.FindObjectOfType<IapPopUp>().OnClickVideo();
        Host.Run(1);
        Assert.False(Shown(gruel.Find("lock")));
        Assert.True(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.GRUEL_CONTENT));
        Choose("Gruel");
        Assert.Equal(FeedManager.FoodType.Gruel, feed.CurrentType);
    }

    /// <summary>Switches the machine on: it runs its time (its switch is not offered before), then off moves on.</summary>
    void RunMachine(Transform onOff, float seconds, Step next)
    {
        // Worked example with a machine time of 5: the first tap waits 4.7 s and the switch must
        // be off, 1.3 s more reaches 6, then the second tap moves to next.
        TapOn(onOff, seconds - 0.3f);
        Assert.False(onOff.GetComponent<BoxCollider2D>().enabled);
        Host.Run(1.3f);
        TapOn(onOff, 5);
        Assert.Equal(next, feed.CurrentStep);
    }

    [Fact]
    public void JuiceIsMixedForItsTimeAndPouredIntoBothCups()
    {
        Unlock(FeedManager.JUICE_CONTENT);
        Open();
        Choose("Juice");
        Assert.Equal(Step.ShowMixer, feed.CurrentStep);
        Transform lid = Juice("Mixer/lid"), top = Juice("Mixer/lidUpPos");
        // Opening the lid moves the step to ChooseFruit.
        TapOn(lid, 2.5f);
        Assert.Equal(Step.ChooseFruit, feed.CurrentStep);
        // The apple dropped at the lid's up position goes in; then the lid is put back.
        Move(Juice("Fruit/apple/apple"), top.position, 1.5f);
        TapOn(lid, 0.5f); // the first touch shows how the lid goes back
        Move(lid, top.position, 2.5f);
        Assert.Equal(Step.MakeJuice, feed.CurrentStep);
        RunMachine(Juice("Mixer/Switch"), FeedManager.FRUIT_MIX_TIME, Step.GetJuice);

        Transform bottle = Juice("WaterBottle"), girlCup = Juice("Cup/Girl");
        // Held 0.95 above the girl's cup, outside the catch radius sqrt(0.8) every cup uses: no pour.
        Move(bottle, girlCup.Find("PourPos").position + Vector3.up * 0.95f, 1.5f);
        Assert.False(Shown(girlCup.Find("juice")));
        // Held at the pour point, the bottle fills the girl's cup within six seconds; the boy's
        // cup completes the step.
        Move(bottle, girlCup.Find("PourPos").position, 6);
        Assert.True(Shown(girlCup.Find("juice")));
        Move(bottle, Juice("Cup/Boy/PourPos").position, 7);
        Assert.Equal(Step.FeedBaby, feed.CurrentStep);
        // Each cup carried to its baby's mouth leads to the "another food?" dialog.
        Move(Juice("Cup/Boy"), boy.Find("MousePos").position, 1);
        Move(girlCup, girl.Find("MousePos").position, 5);
        Assert.NotNull(ConfirmPopUpController.instance);
    }

    [Fact]
    public void GruelIsCookedForItsTimeMixedAndSpoonedToBothBabies()
    {
        Unlock(FeedManager.GRUEL_CONTENT);
        Open();
        Choose("Gruel");
        // Tapping the carrot makes a "carrot(Clone)" and moves the step to Cook.
        TapOn(Gruel("vegetable/carrot/food"), 2.5f);
        Assert.Equal(Step.Cook, feed.CurrentStep);
        Transform spatula = Gruel("Spatula"), pot = Gruel("PotAndHeater"), mixer = Gruel("Mixer");
        // The spatula's tip takes the chosen vegetable into the pot; the heater then cooks it.
        Move(spatula, spatula.position + Gruel("carrot(Clone)").position - spatula.Find("tip").position, 1.5f);
        Move(spatula, pot.Find("SpatulaPos").position, 1.5f);
        // The heater runs for COOKING_TIME, then the step is PutInMixer.
        RunMachine(pot.Find("Heater/HeaterSwitch"), FeedManager.COOKING_TIME, Step.PutInMixer);

        // Lid off, the cooked food from the pot into the mixer, lid back on; the mixer mixes it.
        TapOn(mixer.Find("lid"), 3);
        Move(spatula, pot.Find("SpatulaPos2").position, 3.5f);
        Move(spatula, mixer.Find("SpatulaPos").position, 1.5f);
        Move(mixer.Find("lid"), mixer.Find("lidUpPos").position, 1.5f);
        Assert.Equal(Step.Mix, feed.CurrentStep);
        // The mixer runs for GRUEL_MIX_TIME, then the step is GetGruel.
        RunMachine(mixer.Find("MixerSwitch"), FeedManager.GRUEL_MIX_TIME, Step.GetGruel);

        TapOn(mixer.Find("lid"), 3);
        // Pouring the mixer into the bowl moves the step to FeedBaby.
        Move(mixer, Gruel("Bowl/MixerPos").position, 6.5f);
        Assert.Equal(Step.FeedBaby, feed.CurrentStep);
        Random.InitState(2); // the boy refuses the first spoonful, the girl eats it
        Transform spoon = Gruel("Spoon");
        foreach (Transform baby in new[] { boy, girl })
        {
            // The spoon is refilled only when it has no gruel, so after the boy refuses, the girl
            // gets the same spoonful.
            if (!spoon.Find("gruel")) Move(spoon, Gruel("Bowl/SpoonPos").position, 3.5f);
            Move(spoon, baby.Find("MousePos").position, 2.5f);
            // After the boy the spoon still holds gruel; after the girl it is empty.
            Assert.Equal(baby == boy, (bool)spoon.Find("gruel"));
        }
        Host.Run(4);
        Assert.NotNull(ConfirmPopUpController.instance);
        // Neither the refusal nor the meal leaves the spoon a handler that feeds with it later.
        Assert.Null(typeof(SpriteDrag).GetField("OnDragAction", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(spoon.GetComponent<SpriteDrag>()));
    }

    [Fact]
    public void LockedFeedStartsOnlyOnceTheLevelsAreBought()
    {
        // With nothing unlocked, the scene opens the purchase offer and no tip.
        Build();
        Host.Run(1);
        var offer = Object.FindObjectOfType<IapPopUp>();
        Assert.Null(GameTipAlertPopController.instance);
        PluginManager.Instance.SetProductPaid(UnlockManager.all_level);
        offer.OnClickBuy();
        Host.Run(1);
        // Buying all levels removes both food locks and brings up the task tip.
        Assert.False(Food("Juice").Find("lock").gameObject.activeSelf || Food("Gruel").Find("lock").gameObject.activeSelf);
        Assert.NotNull(GameTipAlertPopController.instance);
    }

    /// <summary>
    /// Counter rows: 0 stays 0, 3 becomes 4, 6 wraps to 1 and asks, and once rated, 6 stays 6.
    /// </summary>
    [Theory]
    [InlineData(0, false, 0)]
    [InlineData(3, false, 4)]
    [InlineData(6, false, 1)]
    [InlineData(6, true, 6)]
    public void RateUsCountsFeedStartsAndAsksAtTheSixth(int before, bool rated, int after)
    {
        Unlock();
        PlayerPrefs.SetInt("RateusTime", before);
        if (rated) UnlockManager.instance.SaveRateused();
        Build();
        Host.Run(1);
        Assert.Equal(after, PlayerPrefs.GetInt("RateusTime"));
        var popup = Object.FindObjectOfType<RateUsPopUp>();
        // The rating popup appears only when the counter reaches 1; otherwise the tip shows at
        // once.
        Assert.Equal(after == 1, popup != null);
        Assert.Equal(after != 1, GameTipAlertPopController.instance != null);
        // Closing the popup brings up the tip, so every row ends with a tip.
        if (popup) popup.OnClickClose();
        Host.Run(1);
        Assert.NotNull(GameTipAlertPopController.instance);
    }
}
