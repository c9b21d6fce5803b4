/*
 * The panel test drives the widget's commands in one sequence, each step starting from the state
 * the previous one left. The feed test points the static FeedUrl at a sample file in the test
 * output folder, then at a file that does not exist. Afterwards it puts the old address back.
 */
using System;
using System.IO;
using System.Linq;
using Bellabex.Modules.SnowWeather;
using Xunit;

namespace Bellabex.Tests.Modules
{
    /// <summary>
    /// The widget's buttons move between its panels; the feed fills the widget and a failed
    /// read shows the loader.
    /// </summary>
    public class SnowWeatherTests
    {
        [Fact]
        public void Commands_MoveBetweenPanels()
        {
            var viewModel = new SnowWeatherViewModel();

            // From the starting state, the snow button shows the weather panel.
            viewModel.SnowCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherPanel, viewModel.WidgetState);

            // Opening the details also highlights the weather button.
            viewModel.InformationsCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherDetailsPanel, viewModel.WidgetState);
            Assert.Equal(EButtonState.MouseOver, viewModel.WeatherButtonState);

            // From the details, the snow button goes to the snow panel and moves the highlight to
            // itself.
            viewModel.SnowCommand.Execute(null);
            Assert.Equal(EWidgetState.SnowPanel, viewModel.WidgetState);
            Assert.Equal(EButtonState.MouseOver, viewModel.SnowButtonState);
            Assert.Equal(EButtonState.Normal, viewModel.WeatherButtonState);

            // Details opens from the snow panel as well.
            viewModel.DetailsCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherDetailsPanel, viewModel.WidgetState);

            viewModel.CloseCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherPanel, viewModel.WidgetState);

            // Informations toggles: the first call opens the details, the second returns to the
            // weather panel.
            viewModel.InformationsCommand.Execute(null);
            viewModel.InformationsCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherPanel, viewModel.WidgetState);
        }

        [Fact]
        public void Feed_FillsWidget_AndFailedReadShowsLoader()
        {
            var feedUrl = SnowWeatherViewModel.FeedUrl;
            try
            {
                // Built before FeedUrl changes, since the address is read when the module updates,
                // not when it is made.
                var viewModel = new SnowWeatherViewModel();
                SnowWeatherViewModel.FeedUrl = Path.Combine(AppContext.BaseDirectory, "Feeds", "snow.xml");

                viewModel.UpdateModule(new SnowWeatherUpdateParameters());

                Assert.True(viewModel.IsLoaded);
                // The feed's values come out formatted with their units, and the icons come from
                // folders named by size.
                Assert.Equal(-4, viewModel.Temperature);
                Assert.Equal("-11°", viewModel.ApparentTemperatureHigh);
                Assert.Equal("25km/h", viewModel.WindSpeed);
                Assert.Equal("120cm", viewModel.SnowDepthHigh);
                Assert.Equal("Bonnes conditions de ski", viewModel.CommGene);
                Assert.EndsWith("64x64/partly-cloud-day.png", viewModel.ImageSource64);
                Assert.EndsWith("32x32/snow.png", viewModel.MiniForecast.Single().Icon);

                // A random name in the temp folder, so the read fails.
                SnowWeatherViewModel.FeedUrl = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
                viewModel.UpdateModule();

                // The failed read clears IsLoaded, which shows the loader.
                Assert.False(viewModel.IsLoaded);
            }
            finally
            {
                // FeedUrl is static, so the old address is put back for other tests.
                SnowWeatherViewModel.FeedUrl = feedUrl;
            }
        }
    }
}
