/*
 * Update parameter type with no members, usable wherever IUpdateParameters is required.
 */
namespace Bellabex.Modules.SnowWeather
{
    public class SnowWeatherUpdateParameters : IUpdateParameters
    {
    }
}
