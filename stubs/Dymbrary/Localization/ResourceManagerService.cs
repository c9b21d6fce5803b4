// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace Dymbrary.Localization
{
    /// <summary>
    /// A culture, by its name such as "fr-FR".
    /// </summary>
    public class Locale
    {
        public string Name { get; private set; }

        public Locale(string name)
        {
            Name = name;
        }
    }

    public class LocaleChangedEventArgs : EventArgs
    {
        public Locale NewLocale { get; private set; }

        public LocaleChangedEventArgs(Locale newLocale)
        {
            NewLocale = newLocale;
        }
    }

    /// <summary>
    /// Holds the application's resource managers and its current locale, and tells every listener
    /// when the locale changes.
    /// </summary>
    public static class ResourceManagerService
    {
        private static readonly Dictionary<string, ResourceManager> Managers = new Dictionary<string, ResourceManager>();

        public static event EventHandler<LocaleChangedEventArgs> LocaleChanged;

        public static Locale CurrentLocale { get; private set; } = new Locale(CultureInfo.CurrentUICulture.Name);

        /// <summary>
        /// Registering a name again replaces its manager only when replace is true; it never throws.
        /// </summary>
        public static void RegisterManager(string name, ResourceManager manager, bool replace)
        {
            lock (Managers)
            {
                if (replace || !Managers.ContainsKey(name))
                    Managers[name] = manager;
            }
        }

        /// <summary>
        /// Switches the current and default thread cultures to cultureName, then raises LocaleChanged.
        /// </summary>
        public static void ChangeLocale(string cultureName)
        {
            var culture = CultureInfo.GetCultureInfo(cultureName);
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CurrentLocale = new Locale(culture.Name);
            LocaleChanged?.Invoke(null, new LocaleChangedEventArgs(CurrentLocale));
        }
    }
}
