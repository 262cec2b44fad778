/*
 * Reads game axes like StandardAxisGetter, but lets four pad buttons force a full-scale value on
 * the frame they go down.
 */
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Internal
{
    public class AppleAxisGetter : AxisGetter
    {
        public override float GetAxis(GameAxis axis, bool raw)
        {
            switch (axis)
            {
                case GameAxis.Horizontal:
                    // GetKeyDown is true for one frame only, so the override lasts a single frame.
                    // Button 7 is tested first, so if buttons 7 and 5 go down together the result
                    // is -1.
                    if (Input.GetKeyDown(KeyCode.JoystickButton7))
                    {
                        return -1;
                    }
                    if (Input.GetKeyDown(KeyCode.JoystickButton5))
                    {
                        return 1;
                    }
                    // Otherwise falls back to the Input Manager axis named after the enum value,
                    // raw or smoothed.
                    return raw ? Input.GetAxisRaw(GameAxis.Horizontal.ToString()) : Input.GetAxis(GameAxis.Horizontal.ToString());
                case GameAxis.Vertical:
                    if (Input.GetKeyDown(KeyCode.JoystickButton6))
                    {
                        return -1;
                    }
                    if (Input.GetKeyDown(KeyCode.JoystickButton4))
                    {
                        return 1;
                    }
                    return raw ? Input.GetAxisRaw(GameAxis.Vertical.ToString()) : Input.GetAxis(GameAxis.Vertical.ToString());
                case GameAxis.Horizontal2:
                    return raw ? Input.GetAxisRaw(GameAxis.Horizontal2.ToString()) : Input.GetAxis(GameAxis.Horizontal2.ToString());
                case GameAxis.Vertical2:
                    return raw ? Input.GetAxisRaw(GameAxis.Vertical2.ToString()) : Input.GetAxis(GameAxis.Vertical2.ToString());
                default:
                    return 0;
            }
        }
    }
}
