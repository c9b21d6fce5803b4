#region Using Directives

using Dymbrary.Localization;
using Dymbrary.Models;

#endregion

namespace Launcher.Core.DataManagers
{
    /// <summary>
    /// How the main window moves through the categories.
    /// </summary>
    public enum EDisplayMode
    {
        Line,
        Grid,
        Hotely
    }

    /// <summary>
    /// The launcher's settings, saved with its data by DataWrapper.
    /// </summary>
    public class GlobalSettings
    {
        public static GlobalSettings Instance { get; } = new GlobalSettings();

        public ELanguage CurrentLanguage { get; set; } = ELanguage.FR;

        public EDisplayMode DisplayMode { get; set; } = EDisplayMode.Line;

        /// <summary>
        /// Makes language current, then switches the culture, so the LocaleChanged handlers read
        /// names in the new language.
        /// </summary>
        public void SwitchLanguage(ELanguage language)
        {
            CurrentLanguage = language;
            ResourceManagerService.ChangeLocale(CultureName(language));
        }

        private static string CultureName(ELanguage language)
        {
            switch (language)
            {
                case ELanguage.UK:
                    return "en-GB";
                case ELanguage.US:
                    return "en-US";
                case ELanguage.DE:
                    return "de-DE";
                default:
                    return "fr-FR";
            }
        }
    }
}
