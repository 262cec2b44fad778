/*
 * Strategy that turns a GameAxis into a float, either raw or smoothed.
 */
namespace MIVEFEN.ExtendedInput.Internal
{
    public abstract class AxisGetter
    {
        public abstract float GetAxis(GameAxis axis, bool raw);
    }
}
