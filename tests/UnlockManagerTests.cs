using System;
using UnityEngine;
using Xunit;

public class UnlockManagerTests : World
{
    [Fact]
    public void FullVersionUnlocksEverything()
    {
        UnlockManager.instance.SaveUnlockFullVersion();
        var icon = new GameObject("icon").AddComponent<ToolIconButton>();
        Assert.True(UnlockManager.instance.GetUnlockAllContent());
        Assert.True(UnlockManager.instance.GetUnlockAllLevel());
        Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus(UnlockManager.Level4));
        Assert.True(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.GRUEL_CONTENT));
        Assert.True(UnlockManager.instance.GetSideIconUnlockStatus(icon));
    }

    /// <summary>The icons' day is proven through their lock (PurchasePopupTests); the food's is here.</summary>
    [Fact]
    public void FoodVideoUnlockHoldsForADay()
    {
        Assert.False(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.JUICE_CONTENT));
        UnlockManager.instance.SaveFoodContentUnlock(FeedManager.JUICE_CONTENT);
        Assert.True(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.JUICE_CONTENT));
        PlayerPrefs.SetInt(FeedManager.JUICE_CONTENT, (int)((DateTime.Now.AddDays(-2).Ticks * 0.0000001f) / 60));
        Assert.False(UnlockManager.instance.GetFoodContentUnlockStatus(FeedManager.JUICE_CONTENT));
    }
}
