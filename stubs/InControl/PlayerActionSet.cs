// Stand-in for InControl's PlayerActionSet, PlayerAction, PlayerTwoAxisAction, Key and Mouse (Gallant Games plug-in, absent here): actions read from their bindings each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace InControl
{
    public enum Key
    {
        A = (int)KeyCode.A, D = (int)KeyCode.D, E = (int)KeyCode.E, Q = (int)KeyCode.Q, S = (int)KeyCode.S, W = (int)KeyCode.W,
        Space = (int)KeyCode.Space, Return = (int)KeyCode.Return, Escape = (int)KeyCode.Escape, Backspace = (int)KeyCode.Backspace,
        UpArrow = (int)KeyCode.UpArrow, DownArrow = (int)KeyCode.DownArrow, LeftArrow = (int)KeyCode.LeftArrow, RightArrow = (int)KeyCode.RightArrow
    }

    public enum Mouse
    {
        LeftButton, RightButton, NegativeX, PositiveX, NegativeY, PositiveY
    }

    public abstract class PlayerActionSet
    {
        static readonly List<PlayerActionSet> s_Sets = new List<PlayerActionSet>();

        readonly List<PlayerAction> actions = new List<PlayerAction>();
        readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        static PlayerActionSet()
        {
            Engine.FrameStarted += () =>
            {
                foreach (PlayerActionSet set in s_Sets)
                {
                    set.actions.ForEach(a => a.Update());
                    set.twoAxisActions.ForEach(a => a.Update());
                }
            };
        }

        protected PlayerActionSet()
        {
            s_Sets.Add(this);
        }

        /// <summary>
        /// The name is ignored in this stub, whereas InControl keeps it as the action's name.
        /// </summary>
        public PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction();
            actions.Add(action);
            return action;
        }

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            var action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            twoAxisActions.Add(action);
            return action;
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        static readonly InputControlType[] directions =
        {
            InputControlType.LeftStickLeft, InputControlType.LeftStickRight, InputControlType.LeftStickDown, InputControlType.LeftStickUp,
            InputControlType.RightStickLeft, InputControlType.RightStickRight, InputControlType.RightStickDown, InputControlType.RightStickUp
        };
        static readonly InputControlType[] axes =
        {
            InputControlType.LeftStickX, InputControlType.LeftStickY, InputControlType.RightStickX, InputControlType.RightStickY
        };

        // Each binding once, by a readable key; the action's value is the strongest of them.
        readonly Dictionary<string, Func<float>> bindings = new Dictionary<string, Func<float>>();

        internal PlayerAction()
        {
        }

        public void AddDefaultBinding(params Key[] keys)
        {
            bindings["Key " + string.Join("+", keys)] = () => keys.All(k => Input.GetKey((KeyCode)k)) ? 1f : 0f;
        }

        public void AddDefaultBinding(Mouse control)
        {
            bindings["Mouse " + control] = () =>
            {
                switch (control)
                {
                    case Mouse.LeftButton: return Input.GetMouseButton(0) ? 1f : 0f;
                    case Mouse.RightButton: return Input.GetMouseButton(1) ? 1f : 0f;
                    case Mouse.NegativeX: return Mathf.Max(0f, -Input.GetAxisRaw("Mouse X"));
                    case Mouse.PositiveX: return Mathf.Max(0f, Input.GetAxisRaw("Mouse X"));
                    case Mouse.NegativeY: return Mathf.Max(0f, -Input.GetAxisRaw("Mouse Y"));
                    default: return Mathf.Max(0f, Input.GetAxisRaw("Mouse Y"));
                }
            };
        }

        public void AddDefaultBinding(InputControlType control)
        {
            bindings["Device " + control] = () =>
            {
                InputDevice device = InputManager.ActiveDevice;
                int i = Array.IndexOf(directions, control);
                if (i < 0)
                {
                    return device.GetControl(control).Value;
                }
                return Mathf.Max(0f, device.GetControl(axes[i / 2]).Value * (i % 2 == 0 ? -1f : 1f));
            };
        }

        internal void Update()
        {
            float value = 0f;
            foreach (Func<float> binding in bindings.Values)
            {
                float v = binding();
                if (Mathf.Abs(v) > Mathf.Abs(value))
                {
                    value = v;
                }
            }
            UpdateState(value);
        }
    }

    public class PlayerTwoAxisAction : TwoAxisInputControl
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        internal void Update()
        {
            UpdateState(new Vector2(positiveX.Value - negativeX.Value, positiveY.Value - negativeY.Value));
        }
    }
}
