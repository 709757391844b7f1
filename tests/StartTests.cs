/*
 * Checks where Boot.Run sends a fresh save. A first run at level 0 goes to the Loading scene, set
 * up for level one of the normal customs mode, while a save with a past login day goes straight to
 * the UI scene.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstRunGoesIntoLevelOneThroughLoading()
    {
        string save = TestHost.FreshSave();
        UIManager.gameData.CurrentLevel = 0;

        Assert.Equal("Loading", Boot.Run(save));
        Assert.Equal("Shooting2D", Loading.NextScene);
        Assert.Equal(PLAY_MODE_ENUM.play_mode_customs, UIManager.gameData.GameMode);
        Assert.Equal(Difficulty_Type_Enum.E_Normal, UIManager.gameData.Difficulty);
        Assert.Equal(1, UIManager.gameData.CurrentLevel);
    }

    [Fact]
    public void ReturningPlayerGoesToTheMenu()
    {
        string save = TestHost.FreshSave();
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        info.lastLoginDay = 100;
        LocalDataService.UpdatePlayerInfo(info);

        Assert.Equal("UI", Boot.Run(save));
    }
}
