// Stand-in for InControl's OneAxisInputControl, InputControl, TwoAxisInputControl and InputControlType (Gallant Games plug-in, absent here): state set by the host or by actions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public enum InputControlType
    {
        None,
        LeftStickX, LeftStickY, RightStickX, RightStickY,
        LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight,
        RightStickUp, RightStickDown, RightStickLeft, RightStickRight,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        Action1, Action2, Action3, Action4,
        LeftBumper, RightBumper, LeftTrigger, RightTrigger,
        Start, Back
    }

    public class OneAxisInputControl
    {
        static readonly List<Action> s_EdgeResets = new List<Action>();

        static OneAxisInputControl()
        {
            Engine.FrameEnded += () =>
            {
                foreach (Action reset in s_EdgeResets)
                {
                    reset();
                }
                s_EdgeResets.Clear();
            };
        }

        public bool IsPressed { get; private set; }
        public bool WasPressed { get; private set; }
        public bool WasReleased { get; private set; }
        public float Value { get; private set; }

        public static implicit operator float(OneAxisInputControl instance)
        {
            return instance.Value;
        }

        // A press or release stays visible until the end of the frame it happened in.
        internal static void ClearAtFrameEnd(Action reset)
        {
            s_EdgeResets.Add(reset);
        }

        internal void UpdateState(float value)
        {
            bool was = IsPressed;
            Value = value;
            // Any nonzero value, negative included, counts as pressed in this stub; InControl's
            // controls first apply dead zones and a threshold before deciding the pressed state.
            IsPressed = value != 0f;
            if (IsPressed == was)
            {
                return;
            }
            if (IsPressed)
            {
                WasPressed = true;
            }
            else
            {
                WasReleased = true;
            }
            ClearAtFrameEnd(() => WasPressed = WasReleased = false);
        }
    }

    public class InputControl : OneAxisInputControl
    {
        readonly InputDevice device;

        internal InputControl(InputDevice device, InputControlType target, string handle)
        {
            this.device = device;
            Target = target;
            Handle = handle;
        }

        public string Handle { get; private set; }
        public InputControlType Target { get; private set; }

        internal bool IsButton
        {
            get { return Target > InputControlType.RightStickY; }
        }

        public void SetValue(float value)
        {
            UpdateState(value);
            if (IsButton && device != null)
            {
                device.RefreshAnyButton();
            }
        }
    }

    public class TwoAxisInputControl
    {
        bool pressed;

        public Vector2 Value { get; private set; }
        public float X { get { return Value.x; } }
        public float Y { get { return Value.y; } }
        public bool WasPressed { get; private set; }
        public bool WasReleased { get; private set; }

        internal void UpdateState(Vector2 value)
        {
            bool was = pressed;
            Value = value;
            pressed = value.x != 0f || value.y != 0f;
            if (pressed == was)
            {
                return;
            }
            if (pressed)
            {
                WasPressed = true;
            }
            else
            {
                WasReleased = true;
            }
            OneAxisInputControl.ClearAtFrameEnd(() => WasPressed = WasReleased = false);
        }
    }
}
