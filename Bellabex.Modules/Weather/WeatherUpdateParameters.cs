/*
 * Update arguments for the weather module: a location string and a weather mode.
 */
using System;

namespace Bellabex.Modules.Weather
{
    public class WeatherUpdateParameters : IUpdateParameters
    {
        public String Location { get; set; }
        public EWeatherMode Mode { get; set; }

        public WeatherUpdateParameters(String location, EWeatherMode mode)
        {
            Location = location;
            Mode = mode;
        }
    }
}
