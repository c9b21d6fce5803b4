namespace Bellabex.Modules.Weather
{
    /// <summary>
    /// Widget uses the small icons, Hotely the large ones.
    /// </summary>
    public enum EWeatherMode
    {
        Widget,
        Hotely
    }
}
