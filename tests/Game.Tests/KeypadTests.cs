/*
 * Tests the keypad minigame and birth year input by building keypads and switches the way levels
 * hold them, then pressing buttons through OnClick or keys through Input for one frame each and
 * reading the keypad's screen label. A keypad's buttons are bound by name to its digit handlers,
 * so a click and a key reach the same input. A birth year typed on a keypad or in a field is
 * stored in the Player_Birth_Year preference, which a BirthYearCombination keypad then takes as
 * its code. Achievements, the keyboard flag and the platform are reset around each test.
 */
using System;
using System.Collections.Generic;
using Trollpants.CloudOnce;
using Trollpants.CloudOnce.Internal;
using UnityEngine;
using Xunit;

// The keypads (KeycodeController, BirthYearCombination) and the birth year field (BirthYearValidator).
public class KeypadTests : TestHost, IDisposable
{
    /// <summary>
    /// Clears achievements unlocked by earlier tests, so accessGenerator can only count as unlocked
    /// through this test.
    /// </summary>
    public KeypadTests() { UnifiedAchievement.unlocked.Clear(); }

    /// <summary>
    /// Resets the static keyboard-or-controller flag and the platform before the host's own
    /// teardown.
    /// </summary>
    void IDisposable.Dispose()
    {
        MenuController.UsingKeyboardOrController = false;
        Application.platform = RuntimePlatform.WindowsPlayer;
        Dispose();
    }

    // A switch as the levels hold it: its mesh, its icon (with the prompt label) and a sound source.
    internal static InterrupteurController Switch()
    {
        var sw = Scenes.Inactive(null, "Switch", typeof(AudioSource), typeof(InterrupteurController));
        Scenes.Child(sw, "Mesh", typeof(MeshRenderer));
        Scenes.Anim(Scenes.Child(sw, "Icon", typeof(UILabel)), "IconSpawn");
        sw.SetActive(true);
        // Set after activation; the keypad clears it while in use and sets it back when left, as
        // the tests check.
        sw.GetComponent<InterrupteurController>().canBeUsed = true;
        return sw.GetComponent<InterrupteurController>();
    }

    // A keypad: its screen label and buttons 0-9 (a sprite two levels under each UIButton) wired to their handlers.
    static KeycodeController Keypad(string name, InterrupteurController sw, params int[] code)
    {
        var pad = Scenes.Inactive(null, name, typeof(AudioSource), typeof(KeycodeController));
        Scenes.Anim(pad, "ShowKeycodeMinigame");
        // The screen label lies three levels down, under Screen/Label.
        Scenes.Child(Scenes.Child(Scenes.Child(pad, "Screen"), "Label"), "Label.Label", typeof(UILabel));
        var k = pad.GetComponent<KeycodeController>();
        GameObject buttons = Scenes.Child(pad, "Buttons");
        for (int i = 0; i < 10; i++)
        {
            var button = Scenes.Child(buttons, i.ToString(), typeof(BoxCollider), typeof(UIButton));
            Scenes.Child(Scenes.Child(button, "Background"), "Sprite", typeof(UISprite));
            // Each button's onClick calls the controller method named Button<i>Pressed, looked up
            // by name; CreateDelegate throws if any of the ten is missing.
            EventDelegate.Set(button.GetComponent<UIButton>().onClick, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), k, "Button" + i + "Pressed"));
        }
        k.sourceToPlayOn = pad.GetComponent<AudioSource>();
        k.wrongSound = Scenes.Sound("Wrong");
        k.winSound = Scenes.Sound("Win");
        // A keypad may have no switch, as the birthday keypad shows.
        k.attachedSwitch = sw != null ? sw.gameObject : null;
        k.onWin = new GameObject[0];
        // The code to enter is the given digits; the typed digits start empty.
        k.keycode = new KeycodeController.Keycode { combination = new List<int>(code), inputCombination = new List<int>(), buttons = new UISprite[0] };
        return k;
    }

    static void Key(KeyCode key)
    {
        // Held for exactly one frame, so each call is one key press.
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
    }

    static void Type(params KeyCode[] keys) { foreach (KeyCode key in keys) Key(key); }

    /// <summary>
    /// The builder does not set keycode.label; it is read after activation.
    /// </summary>
    static UILabel Screen(KeycodeController pad) { return pad.keycode.label; }

    [Fact]
    public void TheKeypadTakesButtonsAndKeysClearsAWrongCodeAndOnTheRightOneOpensItsTargetsAndPlaysItsCutscene()
    {
        LoadLevel(1);
        Cloud.Provider.Initialize();
        InterrupteurController sw = Switch();
        var gate = new GameObject("Gate", typeof(Animation));
        var open = new AnimationClip("Open", 1f);
        gate.GetComponent<Animation>().AddClip(open, "Open");
        gate.AddComponent<PlayAnimation>().clipToPlay = open;
        var cutscene = new GameObject("Cutscene", typeof(Camera), typeof(AudioListener), typeof(Animation), typeof(KineScript));
        KeycodeController pad = Keypad("GeneratorKeycode", sw, 1, 9, 8, 4);
        pad.onWin = new[] { gate, cutscene };

        pad.gameObject.SetActive(true);
        Engine.Step(45);
        // 45 frames after activation the player is in the minigame and the switch can't be used.
        Assert.True(Controls.Instance.GetInMiniGame());
        Assert.False(sw.canBeUsed);
        Assert.Equal("----", Screen(pad).text);

        pad.transform.FindChild("Buttons/1").SendMessage("OnClick");
        // A click and both kinds of digit key, top row and keypad, feed the same input: 1, 2, 3
        // gives "123-".
        Type(KeyCode.Alpha2, KeyCode.Keypad3);
        Assert.Equal("123-", Screen(pad).text);
        pad.transform.FindChild("Buttons/4").SendMessage("OnClick");
        // The fourth digit completes the wrong code 1234, which turns the screen red.
        Assert.Equal(new Color(1, 0.4f, 0.4f), Screen(pad).color);
        Key(KeyCode.Alpha5); // refused while the buttons are locked
        Assert.Equal("1234", Screen(pad).text);
        Engine.Step(62);
        // After 62 frames the wrong code is cleared and input is taken again.
        Assert.Equal("----", Screen(pad).text);

        Type(KeyCode.Alpha1, KeyCode.Alpha9, KeyCode.Keypad8, KeyCode.Alpha4);
        Assert.Equal("1984", Screen(pad).text);
        // The right code 1984 turns the screen green, and later keys are ignored.
        Assert.Equal(new Color(0.2f, 1f, 0.2f), Screen(pad).color);
        Key(KeyCode.Alpha4);
        Assert.Equal("1984", Screen(pad).text);
        Engine.Step(110);
        // 110 frames later each onWin object has acted: the gate plays Open and the cutscene
        // starts a camera transition; the achievement is unlocked and the keypad destroyed.
        Assert.True(gate.GetComponent<Animation>().IsPlaying("Open"));
        Assert.True(Controls.Instance.GetCameraTransitionState());
        Assert.True(Achievements.accessGenerator.IsUnlocked);
        // Compared with == so that Unity's equality counts the destroyed keypad as null.
        Assert.True(pad == null);
    }

    [Fact]
    public void ABirthdayKeypadSavesTheTypedYearWhichBecomesTheCodeOfAKeypadThatCancelLeaves()
    {
        LoadLevel(1);
        // With birthdayInput set, the four typed digits are saved as the year string.
        KeycodeController birthday = Keypad("BirthdayKeycode", null, 0, 0, 0, 0);
        birthday.keycode.birthdayInput = true;
        birthday.gameObject.SetActive(true);
        Engine.Step(45);
        Type(KeyCode.Alpha1, KeyCode.Alpha9, KeyCode.Alpha7, KeyCode.Alpha7);
        Assert.Equal("1977", PlayerPrefs.GetString("Player_Birth_Year"));
        Engine.Step(110);

        InterrupteurController sw = Switch();
        KeycodeController vent = Keypad("VentKeycode", sw, 2, 0, 1, 6);
        // Added before activation, so the saved year 1977, not the 2016 the keypad was built with,
        // is the code that turns it green below.
        vent.gameObject.AddComponent<BirthYearCombination>();
        vent.gameObject.SetActive(true);
        Engine.Step(45);
        // Backspace leaves the keypad: it turns off, the player leaves the minigame and the switch
        // can be used again.
        Key(KeyCode.Backspace);
        Engine.Step(50);
        Assert.False(vent.gameObject.activeSelf);
        Assert.False(Controls.Instance.GetInMiniGame());
        Assert.True(sw.canBeUsed);

        vent.gameObject.SetActive(true);
        Engine.Step(45);
        Type(KeyCode.Alpha1, KeyCode.Alpha9, KeyCode.Alpha7, KeyCode.Alpha7);
        Assert.Equal(new Color(0.2f, 1f, 0.2f), Screen(vent).color);
    }

    [Fact]
    public void TheBirthYearFieldSavesATypedOrTouchKeyboardYearAndRefusesAnEmptyFieldOrThePlaceholder()
    {
        var field = Scenes.Inactive(null, "Year", typeof(UIInput), typeof(BirthYearValidator));
        var label = Scenes.Child(field, "Label", typeof(UILabel)).GetComponent<UILabel>();
        field.SetActive(true);
        // On activation the field shows the YYYY placeholder.
        Assert.Equal("YYYY", label.text);
        // Submitting the placeholder, and then an empty field, saves nothing; the empty field gets
        // the placeholder back.
        field.SendMessage("OnSubmit");
        label.text = field.GetComponent<UIInput>().value = "";
        field.SendMessage("OnSubmit");
        Assert.Equal("YYYY", label.text);
        Assert.False(PlayerPrefs.HasKey("Player_Birth_Year"));

        label.text = field.GetComponent<UIInput>().value = "1990";
        field.SendMessage("OnSubmit");
        Assert.Equal("1990", PlayerPrefs.GetString("Player_Birth_Year"));

        // On Android a click opens the touch keyboard, and the year is saved one frame after the
        // keyboard reports done.
        Application.platform = RuntimePlatform.Android;
        field.SendMessage("OnClick");
        TouchScreenKeyboard.last.text = "2001";
        TouchScreenKeyboard.last.done = true;
        Engine.Step();
        Assert.Equal("2001", PlayerPrefs.GetString("Player_Birth_Year"));
    }
}
