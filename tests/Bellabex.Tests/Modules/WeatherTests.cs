using System.Runtime.CompilerServices;
using Bellabex.Modules.Weather;
using Xunit;

namespace Bellabex.Tests.Modules
{
    /// <summary>
    /// Wind directions read as the nearest of sixteen compass points, 360° folding back to N.
    /// </summary>
    public class WeatherTests
    {
        [Theory]
        [InlineData(11.24, "N")]
        [InlineData(11.25, "NNE")]
        [InlineData(350, "N")]
        public void DegToCompass_RoundsToNearestPoint(double degrees, string point)
        {
            // Made without its constructor, which subscribes to the locale switch: the handler
            // needs WPF's Color, absent where these tests run, and would break the language tests.
            var viewModel = (WeatherViewModel)RuntimeHelpers.GetUninitializedObject(typeof(WeatherViewModel));

            Assert.Equal(point, viewModel.DegToCompass(degrees));
        }
    }
}
