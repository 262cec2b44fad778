namespace MIVEFEN.ExtendedInput
{
    /// <summary>
    /// Keyboard and GamePad are the slots of each key's KeyCode array, so their values are indexes.
    /// Controller and AnyController are other names for the pad. Any and None have no slot.
    /// </summary>
    public enum InputDeviceCode
    {
        Keyboard = 0,
        GamePad = 1,
        Controller = GamePad,
        AnyController = GamePad,
        Any = 2,
        None = 3,
    }
}
