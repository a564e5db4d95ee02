/*
 * Starts from the menu scene and checks that New Game and Continue each reach their level with a
 * player, with New Game starting from a reset save.
 */
using UnityEngine;
using Xunit;

// The start as example/ joins it: the menu scene, New Game and Continue.
public class StartTests : TestHost
{
    [Fact]
    public void FirstLaunchShowsTheMainMenuAndNewGameStartsLevelOneAtItsSpawn()
    {
        // Has_Gun is set to Yes first, so the test can see New Game reset it to No and the
        // checkpoint to Start.
        PlayerPrefs.SetString("Has_Gun", "Yes");
        StartMenu();
        Assert.Equal(MenuController.UIContext.MAIN_MENU, MenuController.GetInstance().GetUIContext());
        Assert.Contains((ButtonController[])Object.FindObjectsOfType(typeof(ButtonController)), b => b.m_type == ButtonController.Type.NEW_GAME);

        Scenes.Click(ButtonController.Type.NEW_GAME);
        StepUntilLevel(1);

        Assert.Equal(1, Application.loadedLevel);
        Vector3 spawn = GameObject.Find("LevelDesign/Checkpoints/Start/Spawn").transform.position;
        Assert.True(Vector3.Distance(spawn, Controls.Instance.transform.position) < 0.1f);
        Assert.Equal("No", PlayerPrefs.GetString("Has_Gun"));
        Assert.Equal("Start", PlayerPrefs.GetString("Last_Checkpoint"));
    }

    [Fact]
    public void ContinueLoadsTheSavedLevel()
    {
        // Continue goes to the saved Current_Level 3. The saved checkpoint Room5 is set, but only
        // the level and the player's presence are checked.
        PlayerPrefs.SetInt("Current_Level", 3);
        PlayerPrefs.SetString("Last_Checkpoint", "Room5");
        StartMenu();

        Scenes.Click(ButtonController.Type.RESUME);
        StepUntilLevel(3);

        Assert.Equal(3, Application.loadedLevel);
        Assert.NotNull(Controls.Instance);
    }
}
