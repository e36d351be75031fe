/*
 * Checks GameStateController's rules for flags and inventory. Reading a flag it does not hold
 * throws NullReferenceException, and so does any inventory call naming an item missing from
 * availableInventoryItems. A repeated item is counted once for each add.
 */
using System;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameStateRulesTests
{
    readonly GameStateController state;

    /// <summary>
    /// The engine's state is static, so it is reset and Instance is cleared before each test builds
    /// its own objects. The Player-tagged object is made before the controller, and one frame runs
    /// before any test calls the controller.
    /// </summary>
    public GameStateRulesTests()
    {
        Engine.reset();
        GameStateController.Instance = null;
        new GameObject("Player").tag = "Player";
        state = new GameObject("GameStateController").AddComponent<GameStateController>();
        state.availableInventoryItems = new[] { new GameStateController.InventoryItem { name = "fuse", prettyName = "Fuse" } };
        Engine.runFrame();
    }

    [Fact]
    public void unknownFlagThrowsOnRead()
    {
        Assert.False(state.getBoolState("powerEnabled"));
        Assert.Throws<NullReferenceException>(() => state.getBoolState("noSuchFlag"));
    }

    [Fact]
    public void itemNotAvailableThrowsOnAddRemoveAndHas()
    {
        Assert.Throws<NullReferenceException>(() => state.addInventoryItem("cake"));
        Assert.Throws<NullReferenceException>(() => state.removeInventoryItem("cake"));
        Assert.Throws<NullReferenceException>(() => state.hasInventoryItem("cake"));
    }

    [Fact]
    public void sameItemTwiceCountsTwiceAndIsRemovedOneAtATime()
    {
        state.addInventoryItem("fuse");
        state.addInventoryItem("fuse");
        Assert.True(state.removeInventoryItem("fuse"));
        Assert.True(state.hasInventoryItem("fuse"));
        Assert.True(state.removeInventoryItem("fuse"));
        Assert.False(state.hasInventoryItem("fuse"));
        Assert.False(state.removeInventoryItem("fuse"));
    }
}
