/*
 * Covers two engine services: Autodestroy removing its GameObject once its delay has run out, and
 * the PlayerPrefsExtensions helpers storing a bool and a Vector3 that still read back correctly
 * after the prefs file has been saved and reloaded.
 */
using UnityEngine;
using Xunit;

public class EngineJobsTests : TestHost
{
    [Fact]
    public void AutodestroyRemovesItsObjectAfterItsDelay()
    {
        var go = new GameObject("Spark");
        // The component is added while the object is inactive, so delay is already set before
        // activation starts its countdown.
        go.SetActive(false);
        go.AddComponent<Autodestroy>().delay = 0.5f;
        go.SetActive(true);

        Engine.Step(20);
        // Unity's == on a destroyed object compares equal to null, so these two asserts tell
        // "still alive" from "destroyed".
        Assert.True(go != null);
        Engine.Step(15);
        Assert.True(go == null);
        Assert.Null(GameObject.Find("Spark"));
    }

    [Fact]
    public void SavedBoolAndVector3SurviveAReloadOfThePrefsFile()
    {
        PlayerPrefsExtensions.SetBool("Game_Finished", true);
        PlayerPrefsExtensions.SetVector3("Checkpoint", new Vector3(1.5f, -2f, 30f));
        PlayerPrefs.Save();
        // The reload makes the reads come from the saved file rather than from values held in
        // memory; the missing key reads back false.
        PlayerPrefs.Reload();

        Assert.True(PlayerPrefsExtensions.GetBool("Game_Finished"));
        Assert.False(PlayerPrefsExtensions.GetBool("Missing"));
        Assert.Equal(new Vector3(1.5f, -2f, 30f), PlayerPrefsExtensions.GetVector3("Checkpoint"));
    }
}
