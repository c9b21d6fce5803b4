namespace Bellabex.Modules.SnowWeather
{
    /// <summary>
    /// The panel the snow widget shows.
    /// </summary>
    public enum EWidgetState
    {
        WeatherPanel,
        WeatherDetailsPanel,
        SnowPanel
    }
}
