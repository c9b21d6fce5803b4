namespace Bellabex.Modules.Horoscope
{
    /// <summary>
    /// Holds no values; the horoscope always loads today's feed.
    /// </summary>
    public class HoroscopeUpdateParameters : IUpdateParameters
    {
    }
}
