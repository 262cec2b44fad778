namespace MIVEFEN.ExtendedInput
{
    /// <summary>
    /// Names must match the Input Manager axes, which the axis getters read by ToString().
    /// </summary>
    public enum GameAxis
    {
        Horizontal,
        Vertical,
        Horizontal2,
        Vertical2,
    }
}
