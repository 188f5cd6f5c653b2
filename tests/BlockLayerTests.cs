/*
 * Checks that BlockLayer.Show adds one layer and Remove takes it out a frame later, after a delay,
 * or in the frame it was shown.
 */
using UnityEngine;
using Xunit;

public class BlockLayerTests : World
{
    [Fact]
    public void ShowThenRemoveAtOnceOrAfterADelay()
    {
        // Removing first clears any layer an earlier test left.
        BlockLayer.Remove();
        Prefabs.Register();

        BlockLayer.Show();
        Host.Frame();
        Assert.NotNull(Object.FindObjectOfType<BlockLayer>());
        BlockLayer.Remove();
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<BlockLayer>());

        BlockLayer.Show();
        Host.Frame();
        BlockLayer.Remove(0.5f);
        // With a 0.5 s delay the layer is still there at 0.4 s and gone by 0.6 s.
        Host.Run(0.4f);
        Assert.NotNull(Object.FindObjectOfType<BlockLayer>());
        Host.Run(0.2f);
        Assert.Null(Object.FindObjectOfType<BlockLayer>());

        // Removed in the frame it is shown, before it has started.
        BlockLayer.Show();
        BlockLayer.Remove();
        Host.Frame();
        Assert.Null(Object.FindObjectOfType<BlockLayer>());
    }
}
