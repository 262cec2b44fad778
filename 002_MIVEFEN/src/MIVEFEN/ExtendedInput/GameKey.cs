namespace MIVEFEN.ExtendedInput
{
    /// <summary>
    /// Abstract game actions; GameInputDefaults binds each one to a keyboard and a pad key.
    /// </summary>
    public enum GameKey
    {
        None = 0,
        Back,
        Accept,
        Pause,
        Throttle,
        Brake,
        Nitro,
        ChangeCam,
        MenuLeft,
        MenuRight,
    }
}
