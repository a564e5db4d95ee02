/*
 * Holds the game's one set of input actions in a static field and fills it with default keyboard,
 * mouse and controller bindings. Instance finds the component already in the scenes or makes a new
 * one that survives scene loads. Init creates the static PlayerActions set only when none exists,
 * and BindControls calls Init before adding bindings, so the set is ready after either call.
 * Because playerActions is static, it outlives any one InControlSingleton object and is shared by
 * all of them. PlayerActions names each action and joins the directional ones into three two-axis
 * actions.
 */
using UnityEngine;
using InControl;

/// <summary>
/// The game's InControl wrapper: owns the action set that every script reads through
/// InControlSingleton.playerActions, and its keyboard, mouse and controller bindings.
/// </summary>
public class InControlSingleton : MonoBehaviour
{
    /// <summary>
    /// Cached result of the Instance lookup; Unity's null check also treats a destroyed component
    /// as null, so after that the lookup runs again.
    /// </summary>
    private static InControlSingleton _instance;

    /// <summary>
    /// Null until Init or BindControls runs; reading an action before then throws a
    /// NullReferenceException.
    /// </summary>
    public static PlayerActions playerActions;

    /// <summary>
    /// A level started without the menu has no InControlSingleton yet, so one is created and kept
    /// across scene loads.
    /// </summary>
    public static InControlSingleton Instance
    {
        get
        {
            // The scene search runs only while the cache is empty, so an InControlSingleton
            // already placed in a scene is reused and no second one is made.
            if (_instance == null)
            {
                _instance = (InControlSingleton)FindObjectOfType(typeof(InControlSingleton));

                if (_instance == null)
                {
                    GameObject singleton = new GameObject("InControlSingleton");
                    _instance = singleton.AddComponent<InControlSingleton>();
                    // DontDestroyOnLoad is applied only to the object made here; one found in the
                    // scene keeps whatever lifetime it already has.
                    DontDestroyOnLoad(singleton);
                }
            }
            return _instance;
        }
    }

    public void Init()
    {
        // The guard keeps the existing set, with the bindings already on it, when Init is called
        // again.
        if (playerActions == null)
        {
            playerActions = new PlayerActions();
        }
    }

    /// <summary>
    /// Safe to call again on every controller connection: a binding already there is not added twice.
    /// </summary>
    public void BindControls()
    {
        // The set has to exist before the bindings below can be added to it.
        Init();

        playerActions.MoveLeft.AddDefaultBinding(Key.A);
        playerActions.MoveLeft.AddDefaultBinding(Key.LeftArrow);
        playerActions.MoveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
        playerActions.MoveLeft.AddDefaultBinding(InputControlType.DPadLeft);
        playerActions.MoveRight.AddDefaultBinding(Key.D);
        playerActions.MoveRight.AddDefaultBinding(Key.RightArrow);
        playerActions.MoveRight.AddDefaultBinding(InputControlType.LeftStickRight);
        playerActions.MoveRight.AddDefaultBinding(InputControlType.DPadRight);
        playerActions.MoveUp.AddDefaultBinding(Key.W);
        playerActions.MoveUp.AddDefaultBinding(Key.UpArrow);
        playerActions.MoveUp.AddDefaultBinding(InputControlType.LeftStickUp);
        playerActions.MoveUp.AddDefaultBinding(InputControlType.DPadUp);
        playerActions.MoveDown.AddDefaultBinding(Key.S);
        playerActions.MoveDown.AddDefaultBinding(Key.DownArrow);
        playerActions.MoveDown.AddDefaultBinding(InputControlType.LeftStickDown);
        playerActions.MoveDown.AddDefaultBinding(InputControlType.DPadDown);

        // Mouse movement and the right stick feed the same Look actions, so Look reads both the
        // pointer and the stick.
        playerActions.LookLeft.AddDefaultBinding(Mouse.NegativeX);
        playerActions.LookLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        playerActions.LookRight.AddDefaultBinding(Mouse.PositiveX);
        playerActions.LookRight.AddDefaultBinding(InputControlType.RightStickRight);
        playerActions.LookUp.AddDefaultBinding(Mouse.PositiveY);
        playerActions.LookUp.AddDefaultBinding(InputControlType.RightStickUp);
        playerActions.LookDown.AddDefaultBinding(Mouse.NegativeY);
        playerActions.LookDown.AddDefaultBinding(InputControlType.RightStickDown);

        // Mouse movement alone, used to switch the menus back to pointer mode.
        playerActions.MouseLeft.AddDefaultBinding(Mouse.NegativeX);
        playerActions.MouseRight.AddDefaultBinding(Mouse.PositiveX);
        playerActions.MouseUp.AddDefaultBinding(Mouse.PositiveY);
        playerActions.MouseDown.AddDefaultBinding(Mouse.NegativeY);

        // Controller Action1 is bound to both Jump and Submit, so one press drives both actions.
        playerActions.Jump.AddDefaultBinding(Key.Space);
        playerActions.Jump.AddDefaultBinding(InputControlType.Action1);
        playerActions.Submit.AddDefaultBinding(Key.Return);
        playerActions.Submit.AddDefaultBinding(InputControlType.Action1);
        playerActions.Cancel.AddDefaultBinding(Key.Backspace);
        playerActions.Cancel.AddDefaultBinding(InputControlType.Action2);
        // The interaction prompts name the controller's Action3 button.
        playerActions.Interact.AddDefaultBinding(Key.E);
        playerActions.Interact.AddDefaultBinding(InputControlType.Action3);
        playerActions.Pause.AddDefaultBinding(Key.Escape);
        playerActions.Pause.AddDefaultBinding(InputControlType.Start);

        // The two mouse buttons are also bound to LeftClick and RightClick below, so a click
        // drives Shoot or Aim and the matching click action together.
        playerActions.Shoot.AddDefaultBinding(Mouse.LeftButton);
        playerActions.Shoot.AddDefaultBinding(InputControlType.RightTrigger);
        playerActions.Aim.AddDefaultBinding(Mouse.RightButton);
        playerActions.Aim.AddDefaultBinding(InputControlType.LeftTrigger);
        playerActions.LeftClick.AddDefaultBinding(Mouse.LeftButton);
        playerActions.RightClick.AddDefaultBinding(Mouse.RightButton);

        playerActions.TabLeft.AddDefaultBinding(Key.Q);
        playerActions.TabLeft.AddDefaultBinding(InputControlType.LeftBumper);
        // Key.E is Interact's key too, so on the keyboard one press drives both Interact and
        // TabRight, while on a controller the two stay on separate buttons.
        playerActions.TabRight.AddDefaultBinding(Key.E);
        playerActions.TabRight.AddDefaultBinding(InputControlType.RightBumper);
    }

    /// <summary>
    /// Without the menu nobody has looked for a controller yet: one already attached is taken as the
    /// active controller, as the menu does at startup.
    /// </summary>
    public void CheckDevices()
    {
        MenuController.InitiateControlsDebug();
    }
}

/// <summary>
/// InControl action set: the constructor registers each named single-direction action with the set,
/// then builds the three two-axis actions from them.
/// </summary>
public class PlayerActions : PlayerActionSet
{
    public PlayerAction MoveLeft, MoveRight, MoveUp, MoveDown;
    public PlayerAction LookLeft, LookRight, LookUp, LookDown;
    public PlayerAction MouseLeft, MouseRight, MouseUp, MouseDown;
    public PlayerAction Aim, Cancel, Interact, Jump, LeftClick, RightClick, Pause, Shoot, Submit, TabLeft, TabRight;
    public PlayerTwoAxisAction Move, Look, MouseOnly;

    public PlayerActions()
    {
        MoveLeft = CreatePlayerAction("Move Left");
        MoveRight = CreatePlayerAction("Move Right");
        MoveUp = CreatePlayerAction("Move Up");
        MoveDown = CreatePlayerAction("Move Down");
        LookLeft = CreatePlayerAction("Look Left");
        LookRight = CreatePlayerAction("Look Right");
        LookUp = CreatePlayerAction("Look Up");
        LookDown = CreatePlayerAction("Look Down");
        MouseLeft = CreatePlayerAction("Mouse Left");
        MouseRight = CreatePlayerAction("Mouse Right");
        MouseUp = CreatePlayerAction("Mouse Up");
        MouseDown = CreatePlayerAction("Mouse Down");
        Aim = CreatePlayerAction("Aim");
        Cancel = CreatePlayerAction("Cancel");
        Interact = CreatePlayerAction("Interact");
        Jump = CreatePlayerAction("Jump");
        LeftClick = CreatePlayerAction("Left Click");
        RightClick = CreatePlayerAction("Right Click");
        Pause = CreatePlayerAction("Pause");
        Shoot = CreatePlayerAction("Shoot");
        Submit = CreatePlayerAction("Submit");
        TabLeft = CreatePlayerAction("Tab Left");
        TabRight = CreatePlayerAction("Tab Right");

        // CreateTwoAxisPlayerAction takes negative X, positive X, negative Y and positive Y in
        // that order, which is why MoveDown comes before MoveUp; holding D alone moves Move toward
        // X = +1, Y = 0.
        Move = CreateTwoAxisPlayerAction(MoveLeft, MoveRight, MoveDown, MoveUp);
        Look = CreateTwoAxisPlayerAction(LookLeft, LookRight, LookDown, LookUp);
        // MouseOnly reads only mouse axes, unlike Look, which also takes the right stick.
        MouseOnly = CreateTwoAxisPlayerAction(MouseLeft, MouseRight, MouseDown, MouseUp);
    }
}
