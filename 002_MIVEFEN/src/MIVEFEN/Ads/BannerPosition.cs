namespace MIVEFEN.Ads
{
    /// <summary>
    /// Where a banner sits on screen; BannerAdWrapper casts it to AdPosition, so the values follow
    /// AdPosition's order (Top, Bottom).
    /// </summary>
    public enum BannerPosition
    {
        Top = 0,
        Bottom = 1,
    }
}
