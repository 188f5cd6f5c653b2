/*
 * Checks the unlock rules kept in UnlockManager.instance: the full version opens every map scene,
 * food item and side icon; content plus levels count as the full version only once ads are
 * removed; the map level never goes down; the rate-us flag is saved; and a food video unlock
 * expires after a day. Each test starts from a fresh save, so every flag starts unset.
 */
using System;
using UnityEngine;
using Xunit;

public class UnlockManagerTests : World
{
    [Fact]
    public void FullVersionUnlocksEverything()
    {
        UnlockManager.instance.SaveUnlockFullVersion();
        // The icon has default fields and no lock set up, and the full version must still report
        // it unlocked.
        var icon = new GameObject("icon").AddComponent<ToolIconButton>();
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.True(UnlockManager.instance.GetUnlockAllLevel());
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level4));
        Assert.True(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.GRUEL_CONTENT));
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(icon));
    }

    [Fact]
    public void ContentAndLevelsCountAsFullVersionOnlyWithAdsRemoved()
    {
        UnlockManager.instance.SaveUnlockAllContent();
        UnlockManager.instance.SaveUnlockAllLevel();
        // All content and all levels alone are not enough; removing ads completes the full
        // version.
        Assert.False(UnlockManager.instance.GetUnlockFullVersion());
        PluginManager.Instance.SetAdRemoved(true);
        Assert.True(UnlockManager.instance.GetUnlockFullVersion());
    }

    [Fact]
    public void MapLevelOnlyRisesAndResetsToOne()
    {
        UnlockManager.instance.SetMapLevel(3);
        // A lower level is ignored, so 3 remains; a reset sets both the saved level and currentLv
        // back to 1.
        UnlockManager.instance.SetMapLevel(2);
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        UnlockManager.instance.ResetMapLevel();
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.currentLv);
    }

    [Fact]
    public void RateUsFlagIsSaved()
    {
        Assert.False(UnlockManager.instance.GetRateused());
        UnlockManager.instance.SaveRateused();
        Assert.True(UnlockManager.instance.GetRateused());
    }

    /// <summary>The icons' day is proven through their lock (PurchasePopupTests); the food's is here.</summary>
    [Fact]
    public void FoodVideoUnlockHoldsForADay()
    {
        Assert.False(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.JUICE_CONTENT));
        UnlockManager.instance.SaveFoodContentUnlock(FeedManager.JUICE_CONTENT);
        Assert.True(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.JUICE_CONTENT));
        // Writes the unlock time as whole minutes, two days in the past, which lies beyond the
        // one-day window and so relocks the juice.
        PlayerPrefs.SetInt(FeedManager.JUICE_CONTENT, (int)((DateTime.Now.AddDays(-2).Ticks * 0.0000001f) / 60));
        Assert.False(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.JUICE_CONTENT));
    }
}
