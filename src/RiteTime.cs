namespace Kladovaya
{
    /// <summary>
    /// The time of day of a rite, in the day's order.
    /// </summary>
    public enum RiteTime
    {
        Dawn,
        Morning,
        Day,
        Sunset,
        Dusk,
        Night,
        Midnight
    }
}
