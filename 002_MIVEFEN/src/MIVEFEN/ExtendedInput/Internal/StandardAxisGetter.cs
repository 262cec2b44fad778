/*
 * Maps each game axis to the Input Manager axis of the same name, raw or smoothed.
 */
using UnityEngine;

namespace MIVEFEN.ExtendedInput.Internal
{
    public class StandardAxisGetter : AxisGetter
    {
        public override float GetAxis(GameAxis axis, bool raw)
        {
            switch (axis)
            {
                case GameAxis.Horizontal:
                    // The name comes from the enum's ToString, so renaming an enum member means
                    // renaming its Input Manager axis as well, or Unity's axis lookup fails.
                    return raw ? Input.GetAxisRaw(GameAxis.Horizontal.ToString()) : Input.GetAxis(GameAxis.Horizontal.ToString());
                case GameAxis.Vertical:
                    return raw ? Input.GetAxisRaw(GameAxis.Vertical.ToString()) : Input.GetAxis(GameAxis.Vertical.ToString());
                case GameAxis.Horizontal2:
                    
                    return raw ? Input.GetAxisRaw(GameAxis.Horizontal2.ToString()) : Input.GetAxis(GameAxis.Horizontal2.ToString());
                case GameAxis.Vertical2:
                    return raw ? Input.GetAxisRaw(GameAxis.Vertical2.ToString()) : Input.GetAxis(GameAxis.Vertical2.ToString());
                // Any other enum value reads as 0.
                default:
                    return 0;
            }
        }
    }
}
