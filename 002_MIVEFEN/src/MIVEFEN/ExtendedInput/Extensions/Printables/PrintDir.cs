namespace MIVEFEN.ExtendedInput.Extensions.Printables
{
    /// <summary>
    /// Layout of ToPrintableString: all items on one line or one item per line.
    /// </summary>
    public enum PrintDir
    {
        Horizontal,
        Vertical,
    }
}
