/*
 * Drives three gauge minigames with simulated keys and mouse axes. The slider minigame is won by
 * stopping sliders in their zones, the big-door minigame by holding two gauges full, and the
 * button quick-time minigame by steering a connector onto the gauges. Each minigame is built
 * inactive by Minigame, its UISliders are wired up by Slider, and the game is then activated and
 * stepped. HoldUntil presses keys across frames. Static input flags and unlocked achievements are
 * reset around each test so the tests do not affect one another.
 */
using System;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using Xunit;

// The gauge minigames: RestartGeneratorController, OpenBigDoorController and ActivateButtonQTController.
public class GaugeTests : TestHost, IDisposable
{
    /// <summary>
    /// Built from Color32 so that it matches exactly the colour the game writes, which Lit and the
    /// equality asserts need.
    /// </summary>
    static readonly Color Green = new Color32(0, 255, 0, 255);

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts with no unlocked
    /// achievements.
    /// </summary>
    public GaugeTests() { UnifiedAchievement.unlocked.Clear(); }

    /// <summary>
    /// Restores the static controller flags and the mouse axis that the tests change, then runs the
    /// shared Dispose.
    /// </summary>
    void IDisposable.Dispose()
    {
        MenuController.UsingKeyboardOrController = MenuController.controllerConnected = false;
        Input.SetAxis("Mouse X", 0f);
        Dispose();
    }

    /// <summary>
    /// Makes a UISlider child with a thumb sprite, since the minigames colour slider.thumb's
    /// UISprite.
    /// </summary>
    static UISlider Slider(GameObject parent, string name)
    {
        var slider = Scenes.Child(parent, name, typeof(UISlider)).GetComponent<UISlider>();
        slider.thumb = Scenes.Child(slider.gameObject, "Thumb", typeof(UISprite)).transform;
        return slider;
    }

    /// <summary>
    /// True when the slider's thumb shows exactly Green.
    /// </summary>
    static bool Lit(UISlider s) { return s.thumb.GetComponent<UISprite>().color.Equals(Green); }

    /// <summary>
    /// Creates the minigame inactive with its "ShowKeycodeMinigame" clip, so tests can set its
    /// fields before activation runs its startup.
    /// </summary>
    static T Minigame<T>(string name) where T : MonoBehaviour
    {
        var go = Scenes.Inactive(null, name, typeof(AudioSource), typeof(T));
        Scenes.Anim(go, "ShowKeycodeMinigame");
        return go.GetComponent<T>();
    }

    // Holds the key for a frame and on until the condition holds (or a time-out), then lets it go for a frame.
    static void HoldUntil(KeyCode key, Func<bool> until)
    {
        Input.SetKey(key, true);
        // Capped at 900 steps so that a condition that never holds cannot hang the test.
        for (int i = 0; i < 900; i++) { Engine.Step(); if (until()) break; }
        Input.SetKey(key, false);
        // The extra step lets the game see the key go up before the caller checks anything.
        Engine.Step();
    }

    [Fact]
    public void EachGeneratorSliderStoppedInItsZoneMovesOnAMissGoesBackAndTheRestartButtonRestartsTheGenerator()
    {
        LoadLevel(1);
        Cloud.Provider.Initialize();
        var r = Minigame<RestartGeneratorController>("RestartGenerator");
        GameObject go = r.gameObject;
        UISlider[] sliders = { r.slider1 = Slider(go, "Slider1"), r.slider2 = Slider(go, "Slider2"), r.slider3 = Slider(go, "Slider3") };
        r.slider1GoodValueStart = r.slider2GoodValueStart = r.slider3GoodValueStart = 0.6f;
        r.slider1GoodValueEnd = r.slider2GoodValueEnd = r.slider3GoodValueEnd = 0.7f;
        r.slider1Speed = r.slider2Speed = r.slider3Speed = 0.5f;
        r.activeSliderColor = Color.red;
        r.okSliderColor = Green;
        r.audioSource = r.generatorAudioSource = go.GetComponent<AudioSource>();
        r.inputCollider = Scenes.Child(go, "Input", typeof(BoxCollider)).GetComponent<BoxCollider>();
        r.restartButton = Scenes.Inactive(go, "RestartButton", typeof(BoxCollider), typeof(UIButton));
        EventDelegate.Set(r.restartButton.GetComponent<UIButton>().onClick, r.RestartGeneratorPressed);
        Scenes.Child(Scenes.Child(go, "Content"), "Window");
        r.objectiveLabel = Scenes.Child(Scenes.Child(go, "Objective", typeof(TweenAlpha)), "Label", typeof(UILabel)).GetComponent<UILabel>();
        r.success = Scenes.Inactive(go, "GeneratorOn");
        go.SetActive(true);
        // The 110 steps let the show animation finish before any input is given.
        Engine.Step(110);

        // The checks use 0.61–0.69 rather than the 0.6–0.7 zone so that a stop in a frame on the
        // zone's edge still counts as a hit.
        HoldUntil(KeyCode.Return, () => sliders[0].value > 0.61f && sliders[0].value < 0.69f);
        // Stopping the second slider above 0.8 is a miss, and it hands control back to the first
        // slider, whose thumb shows the active red again.
        HoldUntil(KeyCode.Return, () => sliders[1].value > 0.8f);
        Assert.Equal(Color.red, sliders[0].thumb.GetComponent<UISprite>().color);
        // All three sliders are then stopped in their zones in order, which shows the restart
        // button and leaves the last thumb green.
        foreach (UISlider s in sliders) HoldUntil(KeyCode.Return, () => s.value > 0.61f && s.value < 0.69f);
        Assert.True(r.restartButton.activeSelf);
        Assert.Equal(Green, sliders[2].thumb.GetComponent<UISprite>().color);

        // OnClick reaches UIButton, which runs the onClick delegate set earlier,
        // RestartGeneratorPressed.
        r.restartButton.SendMessage("OnClick");
        Assert.True(r.success.activeSelf);
        Assert.True(Achievements.restartGenerator.IsUnlocked);
    }

    [Fact]
    public void TheBigDoorOpensOnceMoveAndLookHoldBothGaugesAtNinetyPercent()
    {
        LoadLevel(1);
        Cloud.Provider.Initialize();
        // controllerConnected makes the minigame read the held A key and the "Mouse X" axis as its
        // two inputs.
        MenuController.controllerConnected = true;
        var c = Minigame<OpenBigDoorController>("BigDoorMinigame");
        c.gauge1 = Slider(c.gameObject, "Gauge1");
        c.gauge2 = Slider(c.gameObject, "Gauge2");
        c.gauge1.value = c.gauge2.value = 0f;
        c.onWin = new[] { Scenes.Inactive(null, "GreatDoor") };
        c.gameObject.SetActive(true);
        Input.SetKey(KeyCode.A, true);
        // After 150 steps of A, gauge1 is full but there is no win, because gauge2 is still empty.
        Engine.Step(150);
        Assert.True(Controls.Instance.GetInMiniGame());
        Assert.Equal(1f, c.gauge1.value);
        Assert.False(c.onWin[0].activeSelf);

        Input.SetAxis("Mouse X", 1f);
        Engine.Step(170);
        Input.SetKey(KeyCode.A, false);
        // Once both gauges have been held for 170 steps, onWin is shown, the achievement unlocks,
        // the player leaves the minigame, and the controller is destroyed.
        Assert.True(c.onWin[0].activeSelf);
        Assert.True(Achievements.openGreatDoor.IsUnlocked);
        Assert.False(Controls.Instance.GetInMiniGame());
        Assert.True(c == null);
    }

    [Fact]
    public void TheBigDoorMinigameKeptAfterAWinStartsEmptyWhenActivatedAndIsWonAgain()
    {
        LoadLevel(1);
        MenuController.controllerConnected = true;
        var c = Minigame<OpenBigDoorController>("BigDoorMinigame");
        c.gauge1 = Slider(c.gameObject, "Gauge1");
        c.gauge2 = Slider(c.gameObject, "Gauge2");
        c.gauge1.value = c.gauge2.value = 0f;
        // With destroyOnWin false the controller survives the win, so the same instance can be
        // activated for a second round.
        c.destroyOnWin = false;
        GameObject door = Scenes.Inactive(null, "GreatDoor");
        c.onWin = new[] { door };
        for (int round = 0; round < 2; round++)
        {
            c.Activate();
            Engine.Step(90);
            // After 90 idle steps gauge1 is still below 0.9, which shows that Activate starts the
            // gauges empty again in both rounds.
            Assert.True(Controls.Instance.GetInMiniGame() && c.gauge1.value < 0.9f);
            // Hiding the door again lets each round's assert prove that that round's win showed
            // it.
            door.SetActive(false);
            Input.SetKey(KeyCode.A, true);
            Input.SetAxis("Mouse X", 1f);
            Engine.Step(200);
            Input.SetKey(KeyCode.A, false);
            Input.SetAxis("Mouse X", 0f);
            Assert.True(door.activeSelf);
            Assert.False(c.gameObject.activeSelf || Controls.Instance.GetInMiniGame());
        }
    }

    [Fact]
    public void CancelLeavesTheButtonQuickTimeAndSubmitWinsWithTheConnectorSteeredOntoBothGauges()
    {
        LoadLevel(1);
        MenuController.UsingKeyboardOrController = true;
        // Borrows the switch helper from KeypadTests; the minigame marks that switch unusable
        // while it is open.
        InterrupteurController sw = KeypadTests.Switch();
        var q = Minigame<ActivateButtonQTController>("ButtonQTE");
        q.gauge1 = Slider(q.gameObject, "Gauge1");
        q.gauge2 = Slider(q.gameObject, "Gauge2");
        q.connector = Slider(q.gameObject, "Connector");
        q.gauge1Speed = 0.3f;
        q.attachedSwitch = sw.gameObject;
        q.sourceToPlayOn = q.GetComponent<AudioSource>();
        q.wrongSound = Scenes.Sound("Wrong");
        q.onWin = new[] { Scenes.Inactive(null, "Bridge") };
        q.gameObject.SetActive(true);
        Engine.Step();
        Assert.False(sw.canBeUsed);
        // Backspace acts as cancel: within 50 steps the minigame closes, the switch can be used
        // again, and the player leaves the minigame.
        HoldUntil(KeyCode.Backspace, () => true);
        Engine.Step(50);
        Assert.False(q.gameObject.activeSelf);
        Assert.True(sw.canBeUsed);
        Assert.False(Controls.Instance.GetInMiniGame());

        q.gameObject.SetActive(true);
        // Steers the connector with D or A, whichever side gauge2 lies on, until the two are
        // within 0.02 of each other.
        HoldUntil(q.connector.value < q.gauge2.value ? KeyCode.D : KeyCode.A, () => Mathf.Abs(q.connector.value - q.gauge2.value) < 0.02f);
        // Waits until gauge1 has drifted at least 0.2 away from the connector, so that the
        // following submit is a miss that plays the "Wrong" clip.
        for (int i = 0; i < 600 && Mathf.Abs(q.gauge1.value - q.connector.value) < 0.2f; i++) Engine.Step();
        HoldUntil(KeyCode.Return, () => true);
        Assert.Equal("Wrong", q.sourceToPlayOn.clip.name);
        // Waits for the connector thumb to turn Green, the state in which a submit wins; the win
        // shows the bridge, keeps the switch unusable and destroys the controller.
        for (int i = 0; i < 600 && !Lit(q.connector); i++) Engine.Step();
        HoldUntil(KeyCode.Return, () => true);
        Engine.Step(110);
        Assert.True(q.onWin[0].activeSelf);
        Assert.False(sw.canBeUsed);
        Assert.True(q == null);
    }
}
