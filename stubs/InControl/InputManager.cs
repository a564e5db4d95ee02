// Stand-in for InControl's InputManager and InputDevice (Gallant Games plug-in, absent here): devices attached and driven by the host.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace InControl
{
    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;

        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { return readOnlyDevices; }
        }

        // The last attached device is the active one; with none attached, an idle device named "None".
        public static InputDevice ActiveDevice
        {
            // InControl makes the device with the most recent input the active one; in this stub,
            // using a device never changes which one is active, so only attaching or detaching
            // does.
            get { return devices.Count > 0 ? devices[devices.Count - 1] : InputDevice.Null; }
        }

        public static void AttachDevice(InputDevice inputDevice)
        {
            if (inputDevice == null || devices.Contains(inputDevice))
            {
                return;
            }
            devices.Add(inputDevice);
            OnDeviceAttached?.Invoke(inputDevice);
        }

        public static void DetachDevice(InputDevice inputDevice)
        {
            if (devices.Remove(inputDevice))
            {
                OnDeviceDetached?.Invoke(inputDevice);
            }
        }
    }

    public class InputDevice
    {
        static readonly string[] handles =
        {
            "Left Stick X", "Left Stick Y", "Right Stick X", "Right Stick Y",
            "DPad Up", "DPad Down", "DPad Left", "DPad Right",
            "A", "B", "X", "Y", "Left Bumper", "Right Bumper", "Left Trigger", "Right Trigger", "Start", "Back"
        };
        static readonly InputControlType[] types =
        {
            InputControlType.LeftStickX, InputControlType.LeftStickY, InputControlType.RightStickX, InputControlType.RightStickY,
            InputControlType.DPadUp, InputControlType.DPadDown, InputControlType.DPadLeft, InputControlType.DPadRight,
            InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4,
            InputControlType.LeftBumper, InputControlType.RightBumper, InputControlType.LeftTrigger, InputControlType.RightTrigger,
            InputControlType.Start, InputControlType.Back
        };

        internal static readonly InputDevice Null = new InputDevice("None");
        readonly InputControl idle = new InputControl(null, InputControlType.None, "None");

        public InputDevice(string name)
        {
            Name = name;
            Controls = types.Select((t, i) => new InputControl(this, t, handles[i])).ToArray();
            AnyButton = new InputControl(null, InputControlType.None, "Any Button");
        }

        public string Name { get; protected set; }
        public InputControl[] Controls { get; protected set; }
        public InputControl AnyButton { get; private set; }

        public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
        public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
        public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }
        public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }
        public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }
        public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
        public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
        public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
        public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
        public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
        public InputControl Action3 { get { return GetControl(InputControlType.Action3); } }
        public InputControl Action4 { get { return GetControl(InputControlType.Action4); } }

        public InputControl GetControl(InputControlType inputControlType)
        {
            return Controls.FirstOrDefault(c => c.Target == inputControlType) ?? idle;
        }

        internal void RefreshAnyButton()
        {
            AnyButton.SetValue(Controls.Any(c => c.IsButton && c.IsPressed) ? 1f : 0f);
        }
    }
}
