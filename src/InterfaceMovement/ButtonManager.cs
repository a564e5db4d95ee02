// Stand-in for InControl's "InterfaceMovement" sample ButtonManager (Gallant Games plug-in sample, absent here): moves the focus with the active device.
using InControl;
using UnityEngine;

namespace InterfaceMovement
{
    public class ButtonManager : MonoBehaviour
    {
        public Button focusedButton;

        int lastX, lastY;

        /// <summary>
        /// Moves the focus only on the frame a direction is first pressed, not while it is held,
        /// because a step counts only when it differs from last frame's. When both axes change at
        /// once, the vertical move wins.
        /// </summary>
        void Update()
        {
            InputDevice device = InputManager.ActiveDevice;
            int x = Step(device.LeftStickX.Value + device.DPadRight.Value - device.DPadLeft.Value);
            int y = Step(device.LeftStickY.Value + device.DPadUp.Value - device.DPadDown.Value);
            if (focusedButton != null)
            {
                if (y != 0 && y != lastY)
                {
                    Focus(y > 0 ? focusedButton.up : focusedButton.down);
                }
                else if (x != 0 && x != lastX)
                {
                    Focus(x > 0 ? focusedButton.right : focusedButton.left);
                }
            }
            lastX = x;
            lastY = y;
        }

        /// <summary>
        /// Rounds an axis sum to -1, 0 or 1 with a 0.5 threshold; a stick at 0.3 plus D-pad right
        /// at 1 gives 1.3, so 1, while a stick at 0.4 alone gives 0.
        /// </summary>
        static int Step(float value)
        {
            return value > 0.5f ? 1 : value < -0.5f ? -1 : 0;
        }

        void Focus(Button button)
        {
            // A missing neighbour leaves the focus where it is.
            if (button != null)
            {
                focusedButton = button;
            }
        }
    }
}
