using UnityEngine;
using Xunit;

// Issue: the start — the host does the Unity player's part.
public class HostTests : HostTest
{
    [Fact]
    public void StartReachesTheMenuAndNewGameBuildsALevelAroundThePlayer()
    {
        Run("1", "show");
        string menu = Take();
        Assert.Contains("Loaded scene 0", menu);
        Assert.Contains("/UI Scripts/OptionsPanel/ControlsTab/Up/Key: W", menu);

        Run("click /UI Scripts/New game", "click /UI Scripts/Difficulty/Normal", "1");
        Assert.Contains("Loaded scene 1", Take());
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotNull(Camera.main.GetComponent<LevelCreator>());
        Vector3 player = GameObject.Find("player").transform.position;
        Assert.Equal(128, LevelCreator._levelTable.GetLength(0));
        Assert.Equal(BlockHandler.BlockType.empty, LevelCreator.GetBlockInThisPosition(player.x, player.y).blockType);
    }
}
