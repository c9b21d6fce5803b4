namespace Bellabex.Modules.Horoscope
{
    /// <summary>
    /// Where today's horoscope came from; Unavailable means it has not been loaded yet.
    /// </summary>
    public enum EHoroscopeStatus
    {
        Unavailable,
        Cached,
        Downloaded
    }
}
