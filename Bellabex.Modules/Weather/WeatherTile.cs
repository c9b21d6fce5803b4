/*
 * Weather tile that registers the weather resource manager when constructed and shows today's date
 * in its template's "Date" part. A one-second DispatcherTimer and LocaleChanged both rewrite that
 * date in the current culture. Loaded and Unloaded tie the event and timer to the tile's presence
 * in the tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Dymbrary.Localization;
using Bellabex.Resources;
using System.Globalization;

namespace Bellabex.Modules.Weather
{
    public class WeatherTile : Control
    {

        /// <summary>
        /// Set by OnApplyTemplate; until a template is applied the timer and locale handler are not
        /// running and never touch it.
        /// </summary>
        private TextBlock _date = null;

        private DispatcherTimer _dateTimer;

        static WeatherTile()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WeatherTile),
                new FrameworkPropertyMetadata(typeof(WeatherTile)));
        }

        public WeatherTile()
        {
            // Every tile instance registers under the same name, "WeatherResources", so creating
            // several tiles repeats the call.
            ResourceManagerService.RegisterManager("WeatherResources", WeatherResources.ResourceManager, true);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A template without a "Date" element leaves this null, and the following assignment
            // throws.
            _date = Template.FindName("Date", this) as TextBlock;

            // Not title-cased here, unlike the tick and locale handlers, so the casing changes on
            // the first tick.
            _date.Text = DateTime.Now.ToString("dddd dd MMMM", CultureInfo.CurrentCulture);
            // A template applied again replaces the timer of the previous one.
            _dateTimer?.Stop();
            var dispatcherTimer = _dateTimer = new DispatcherTimer();
            dispatcherTimer.Tick += (sender, args) =>
            {
                _date.Text = DateTime.Now.ToString("dddd dd MMMM", CultureInfo.CurrentCulture);
                _date.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_date.Text);
            };
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
            dispatcherTimer.Start();

            // The static event and the timer hold this tile only while it is loaded, so an unloaded
            // tile is not kept referenced by them.
            this.Loaded += (sender, args) => { ResourceManagerService.LocaleChanged += OnLocaleChanged; _dateTimer.Start(); };

            this.Unloaded += (sender, args) => { ResourceManagerService.LocaleChanged -= OnLocaleChanged; _dateTimer.Stop(); };
        }

        /// <summary>
        /// Rebuilds the text with the current culture, for example "Monday 05 March" under en-GB,
        /// then title-cases it.
        /// </summary>
        private void OnLocaleChanged(object sender, Dymbrary.Localization.LocaleChangedEventArgs e)
        {
            _date.Text = DateTime.Now.ToString("dddd dd MMMM", CultureInfo.CurrentCulture);
            _date.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_date.Text);

        }
    }
}
