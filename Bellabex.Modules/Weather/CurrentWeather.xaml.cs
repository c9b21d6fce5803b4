/*
 * Lookless control that shows today's date in its template's "Date" text block. A one-second
 * DispatcherTimer and the localization service's LocaleChanged event both rewrite the text in the
 * current culture. Loaded and Unloaded attach and detach the event and start and stop the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Threading;

namespace Bellabex.Modules.Weather
{
    public class CurrentWeather : Control
    {
        public TextBlock Date;

        private DispatcherTimer _dateTimer;
        
        static CurrentWeather()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CurrentWeather),
                new FrameworkPropertyMetadata(typeof(CurrentWeather)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no element named "Date", FindName gives null and the next line
            // throws NullReferenceException.
            Date = Template.FindName("Date", this) as TextBlock;

            // This first text is not title-cased; the tick one second later is. Under fr-FR,
            // "lundi 05 mars" becomes "Lundi 05 Mars".
            Date.Text = DateTime.Now.ToString("dddd dd MMMM", CultureInfo.CurrentCulture);
            // A template applied again replaces the timer of the previous one.
            _dateTimer?.Stop();
            var dispatcherTimer = _dateTimer = new DispatcherTimer();
            dispatcherTimer.Tick += (sender, args) =>
            {
                Date.Text = DateTime.Now.ToString("dddd dd MMMM", CultureInfo.CurrentCulture);
                Date.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Date.Text);
            };
            // Ticking every second means a change of day appears within a second of midnight.
            dispatcherTimer.Interval = new TimeSpan(0, 0, 0, 1);
            dispatcherTimer.Start();

            // The static LocaleChanged event and the timer hold this control only while it is loaded.
            this.Loaded += (sender, args) => { Dymbrary.Localization.ResourceManagerService.LocaleChanged += OnLocaleChanged; _dateTimer.Start(); };

            this.Unloaded += (sender, args) => { Dymbrary.Localization.ResourceManagerService.LocaleChanged -= OnLocaleChanged; _dateTimer.Stop(); };
        }

        /// <summary>
        /// Redraws at once, so a culture switch does not wait for the next tick. It runs with
        /// whatever CultureInfo.CurrentCulture is on this thread.
        /// </summary>
        private void OnLocaleChanged(object sender, Dymbrary.Localization.LocaleChangedEventArgs e)
        {
            Date.Text = DateTime.Now.ToString("dddd dd MMMM", CultureInfo.CurrentCulture);
            Date.Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Date.Text);
        }
    }
}
