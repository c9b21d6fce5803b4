using Bellabex.Modules.Weather;
using Xunit;

namespace Bellabex.Tests.Modules
{
    /// <summary>
    /// M1: wind directions read as the nearest of sixteen compass points, 360° folding back to N.
    /// </summary>
    public class WeatherTests
    {
        [Theory]
        [InlineData(11.24, "N")]
        [InlineData(11.25, "NNE")]
        [InlineData(350, "N")]
        public void DegToCompass_RoundsToNearestPoint(double degrees, string point)
        {
            Assert.Equal(point, new WeatherViewModel().DegToCompass(degrees));
        }
    }
}
