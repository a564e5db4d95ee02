using System;
using System.IO;
using System.Linq;
using InControl;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from an empty engine and empty saved preferences in a folder of its own.
public abstract class TestHost : IDisposable
{
    protected TestHost()
    {
        Engine.Reset();
        foreach (InputDevice device in InputManager.Devices.ToArray()) InputManager.DetachDevice(device);
        Localization.language = "English";
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        MenuController.UsingKeyboardOrController = false; // the game's static, as at a fresh launch
    }

    // The menu scene as example/ builds it, after its first frames.
    protected static void StartMenu()
    {
        Scenes.Register();
        Application.LoadLevel("Menu");
        Engine.Step(90);
    }

    // A level loaded directly (without the menu), with its player rig, after its first frames.
    protected static void LoadLevel(int level)
    {
        Scenes.Register();
        Application.LoadLevel(level);
        Engine.Step(5);
    }

    protected static void StepUntilLevel(int level)
    {
        for (int i = 0; i < 600 && Application.loadedLevel != level; i++) Engine.Step();
        Engine.Step(30);
    }

    // A saved game continued from the menu (RESUME) into its level.
    protected static void ContinueInto(int level, string checkpoint)
    {
        PlayerPrefs.SetInt("Current_Level", level);
        PlayerPrefs.SetString("Last_Checkpoint", checkpoint);
        StartMenu();
        Scenes.Click(ButtonController.Type.RESUME);
        StepUntilLevel(level);
    }

    // A key pressed for one frame and released in the next, as a player taps it.
    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(Application.persistentDataPath, true);
    }
}
