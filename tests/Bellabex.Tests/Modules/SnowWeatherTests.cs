using System.Net;
using System.Net.Http;
using Bellabex.Modules.SnowWeather;
using Xunit;

namespace Bellabex.Tests.Modules
{
    /// <summary>
    /// M2: the widget's buttons move between its panels; a failed feed read shows the loader.
    /// </summary>
    public class SnowWeatherTests
    {
        [Fact]
        public void Commands_MoveBetweenPanels()
        {
            var viewModel = new SnowWeatherViewModel();

            viewModel.SnowCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherPanel, viewModel.WidgetState);

            viewModel.InformationsCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherDetailsPanel, viewModel.WidgetState);
            Assert.Equal(EButtonState.MouseOver, viewModel.WeatherButtonState);

            viewModel.SnowCommand.Execute(null);
            Assert.Equal(EWidgetState.SnowPanel, viewModel.WidgetState);
            Assert.Equal(EButtonState.MouseOver, viewModel.SnowButtonState);
            Assert.Equal(EButtonState.Normal, viewModel.WeatherButtonState);

            viewModel.DetailsCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherDetailsPanel, viewModel.WidgetState);

            viewModel.CloseCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherPanel, viewModel.WidgetState);

            viewModel.InformationsCommand.Execute(null);
            viewModel.InformationsCommand.Execute(null);
            Assert.Equal(EWidgetState.WeatherPanel, viewModel.WidgetState);
        }

        [Fact]
        public void FailedRead_ShowsLoader()
        {
            // The feed's request goes to a closed port of this machine, so the read fails here.
            var proxy = HttpClient.DefaultProxy;
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:9");
            try
            {
                var viewModel = new SnowWeatherViewModel();
                Assert.True(viewModel.IsLoaded);

                viewModel.UpdateModule(new SnowWeatherUpdateParameters());

                Assert.False(viewModel.IsLoaded);
            }
            finally
            {
                HttpClient.DefaultProxy = proxy;
            }
        }
    }
}
