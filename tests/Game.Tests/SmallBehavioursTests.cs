/*
 * Builds each small script on its own object, wakes it, steps frames, and checks the transforms,
 * camera settings, recorded GUI draws and scene changes the scripts leave behind. Add is the
 * shared builder: it sets inspector values on an inactive object before waking it, so Awake and
 * OnEnable see those values. Drawn narrows the recorded GUI calls of one kind to their texts,
 * keeping their recorded order.
 */
using System;
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;

// The small scripts, one test a group: motion helpers, debug overlays, InControl's samples, the WP8 back button, small helpers.
public class SmallBehavioursTests : TestHost
{
    // Adds T to a new inactive object, sets its inspector values, then wakes it, as a loaded scene would.
    static T Add<T>(string name, Action<T> set = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    static string[] Drawn(string kind) => GUI.drawn.Where(d => d.kind == kind).Select(d => d.text).ToArray();

    [Fact]
    public void MotionHelpersSpinFaceAndFitTheirObjects()
    {
        Add<Camera>("Main Camera", c => { c.tag = "MainCamera"; c.transform.position = new Vector3(0f, 5f, -10f); });
        Transform spin = Add<Rotate>("Spin").transform, world = Add<Worldmap>("World").transform;
        Transform fan = Add<Rotation>("Fan", r => r.rotationSpeed = 90f).transform;
        Transform saw = Add<RotationScie>("Saw", r => r.vitesseRotation = 45f).transform;
        Transform wheel = Add<SelectiveRotation>("Wheel", r => { r.y = true; r.speed = 1f; }).transform;
        Transform board = Add<BillboardLaub>("Board", b => b.transform.position = new Vector3(10f, 0f, 0f)).transform;
        var fit = Add<XScaleModifayer>("Fit", x => x.gameObject.AddComponent<MeshRenderer>());
        var view = Add<UIViewport>("View", v => { v.gameObject.AddComponent<Camera>().enabled = false; v.fullSize = 10f;
            v.topLeft = new GameObject("TL").transform; v.topLeft.position = new Vector3(-1f, 6f, 0f);
            v.bottomRight = new GameObject("BR").transform; v.bottomRight.position = new Vector3(1f, 4f, 0f); });
        Transform grow = Add<AppearSmoothly>("Grow", a => a.transform.localScale = Vector3.one * 2f).transform;
        // AppearSmoothly shrinks the object to 0.01 at wake. After the 60 frames below it has
        // grown back to the scale of 2 set before waking.
        Assert.Equal(0.01f, grow.localScale.x, 4);
        Assert.Equal(new Vector3(3f, 3f, 3f), Add<ScaleAtAwake>("Big", s => s.scaleToSet = Vector3.one * 3f).transform.localScale);
        Assert.Equal(Vector3.one * 0.5f, Add<ScaleOnEnable>("Small", s => s.scaleToSet = Vector3.one * 0.5f).transform.localScale);
        Assert.Equal(Vector3.up, Add<LocalPositionOnEnable>("Up", l => l.positionToSet = Vector3.up).transform.localPosition);
        Assert.Equal(RenderingPath.Forward, Add<SetForwardOnAwake>("Cam", s => s.gameObject.AddComponent<Camera>()).GetComponent<Camera>().renderingPath);

        // The speeds fit 60 frames being one second: the fan at 90 and the saw at 45 turn 90 and
        // 45 degrees, while the wheel, at a degree a frame, turns 60.
        Engine.Step(60);
        Assert.Equal(100f, spin.eulerAngles.y, 1);
        Assert.Equal(90f, fan.eulerAngles.z, 1);
        Assert.Equal(45f, saw.eulerAngles.y, 1);
        Assert.Equal(60f, wheel.localEulerAngles.y, 1); // a degree a frame
        Assert.Equal(3f, world.eulerAngles.y, 1);
        // From the board at (10,0,0), the camera at (0,5,-10) lies along (-10,5,-10). Dropping the
        // height and normalising gives about (-0.707, 0, -0.707).
        Assert.Equal("(-0.7, 0.0, -0.7)", board.forward.ToString()); // level, toward the camera
        Assert.Equal(Screen.width / 10f, PreviewScreenUtil.getObjectBounds(fit.gameObject).width, 0);
        Assert.Equal(2f, grow.localScale.x, 4);
        Camera viewCam = view.GetComponent<Camera>();
        Assert.True(viewCam.enabled);
        // The corners (-1,6,0) and (1,4,0) sit either side of x 0 and are 2 units tall, 10 units
        // in front of the main camera at (0,5,-10). At 60 degrees the view there is 2·10·tan 30° ≈
        // 11.55 units tall, so the rect is 2/11.55 ≈ 0.1732 tall and centred at 0.5. The
        // orthographic size is that fraction of fullSize 10.
        Assert.Equal(0.5f, viewCam.rect.x + viewCam.rect.width / 2f, 4);
        Assert.Equal(0.1732f, viewCam.rect.height, 3); // 2 units tall seen 10 units away through 60 degrees
        Assert.Equal(1.732f, viewCam.orthographicSize, 2);
        // Deactivating one corner makes the viewport turn its camera off on the next frame.
        view.topLeft.gameObject.SetActive(false);
        Engine.Step();
        Assert.False(viewCam.enabled);
    }

    [Fact]
    public void DebugOverlaysShowTheFrameRateAndTheLogUntilTheMenuRemovesThem()
    {
        // The reporter is kept across loads, so its absence after StartMenu can only come from the
        // menu removing it.
        var reporter = Add<ReporterGUI>("Reporter", r => r.gameObject.AddComponent<Reporter>()).gameObject;
        UnityEngine.Object.DontDestroyOnLoad(reporter);
        Add<FpsCounter>("Fps");
        Add<BackButtonHandler>("Back").SendMessage("OnClick"); // the game's own log line

        Engine.Step(130);
        Assert.Equal(new[] { "ds", "FPS : 61.00" }, Drawn("Label")); // frames counted over just over a second
        // Holding F1 hides the frame-rate label while the log label stays.
        Input.SetKey(KeyCode.F1, true);
        Engine.Step();
        Assert.Equal(new[] { "ds" }, Drawn("Label"));

        StartMenu(); // outside debug
        Assert.Null(GameObject.Find("Reporter"));
    }

    [Fact]
    public void InControlSamplesFollowTheActiveDevice()
    {
        var pad = new InputDevice("Pad");
        InputManager.AttachDevice(pad);
        // The attached pad becomes the device the samples read. Its stick and Action1 drive the
        // cube, and DPadRight moves focus from Left to Right, the only neighbour set.
        var cube = Add<BasicExample.BasicExample>("Cube", b => b.gameObject.AddComponent<MeshRenderer>());
        var manager = new GameObject("Buttons").AddComponent<InterfaceMovement.ButtonManager>();
        var left = Add<InterfaceMovement.Button>("Left", b => { b.transform.SetParent(manager.transform); b.gameObject.AddComponent<MeshRenderer>(); });
        var right = Add<InterfaceMovement.Button>("Right", b => { b.transform.SetParent(manager.transform); b.gameObject.AddComponent<MeshRenderer>(); });
        right.transform.position = new Vector3(2f, 0f, 0f);
        left.right = right;
        manager.focusedButton = left;
        Transform focus = Add<InterfaceMovement.ButtonFocus>("Focus", f => f.transform.SetParent(manager.transform)).transform;

        pad.LeftStickX.SetValue(0.5f);
        pad.Action1.SetValue(1f);
        pad.DPadRight.SetValue(1f);
        Engine.Step(30);
        Assert.Equal(new Color(1f, 0.5f, 0.5f), cube.GetComponent<Renderer>().material.color); // red and white, halfway
        // Turning the negative way wraps, so -125 degrees reads as 235.
        Assert.Equal(360f - 125f, cube.transform.eulerAngles.y, 1); // half a stick for half a second at 500 a second
        Assert.Same(right, manager.focusedButton);
        Assert.Equal(right.transform.position, focus.position); // the marker slides to it
        // The button that lost focus is drawn at half alpha.
        Assert.Equal(0.5f, left.GetComponent<Renderer>().material.color.a, 3);
    }

    [Fact]
    public void Wp8BackButtonLeadsBackToTheSceneItWokeIn()
    {
        LoadLevel(1);
        // Created in level 1, the button draws nothing there. After level 2 loads it appears with
        // its left edge 144 pixels from the screen's right, which leaves a 24-pixel margin on the
        // right and at the top.
        WP8NativePreviewBackButton.Create();
        Engine.Step();
        Assert.DoesNotContain("Back", Drawn("Button"));

        Application.LoadLevel(2);
        Engine.Step(3);
        Assert.Equal(new Rect(Screen.width - 144f, 24f, 120f, 48f), GUI.drawn.Single(d => d.text == "Back").rect);
        GUI.Click("Back");
        Engine.Step(3);
        Assert.Equal("Level1", Application.loadedLevelName);
    }

    [Fact]
    public void AnImpactMarkIsRemovedEightSecondsAfterItIsAskedTo()
    {
        var impact = Add<Impact>("Impact");
        Engine.Step();
        Assert.False(impact.enabled); // idle from its start, yet its request still runs

        impact.AskForDestroy();
        // At 60 frames a second, eight seconds are 480 frames: the mark is still there at 470 and
        // gone by 490.
        Engine.Step(470);
        Assert.NotNull(GameObject.Find("Impact"));
        Engine.Step(20);
        Assert.Null(GameObject.Find("Impact"));
    }
}
