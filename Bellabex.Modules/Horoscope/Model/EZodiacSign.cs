namespace Bellabex.Modules.Horoscope.Model
{
    /// <summary>
    /// The twelve signs, in the order of the feed's items.
    /// </summary>
    public enum EZodiacSign
    {
        Aries,
        Taurus,
        Gemini,
        Cancer,
        Leo,
        Virgo,
        Libra,
        Scorpius,
        Sagittarius,
        Capricorn,
        Aquarius,
        Pisces
    }
}
