// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Globalization;

namespace Dymbrary.Models
{
    /// <summary>
    /// Languages. FR, UK, US and DE name the launcher's languages; EN and ES, with the French,
    /// English and Spanish aliases, name the languages content is translated into.
    /// </summary>
    public enum ELanguage
    {
        FR,
        UK,
        US,
        DE,
        EN,
        ES,
        French = FR,
        English = EN,
        Spanish = ES
    }

    public static class ELanguageExtensions
    {
        /// <summary>
        /// Reads the language part of a locale name: "fr-FR" gives FR, "en-US" EN, "es-ES" ES and
        /// "de-DE" DE. Any other name gives false.
        /// </summary>
        public static bool TryParse(string localeName, out ELanguage language)
        {
            language = ELanguage.FR;
            if (string.IsNullOrEmpty(localeName))
                return false;
            switch (localeName.Split('-')[0].ToLower(CultureInfo.InvariantCulture))
            {
                case "fr":
                    language = ELanguage.FR;
                    return true;
                case "en":
                    language = ELanguage.EN;
                    return true;
                case "es":
                    language = ELanguage.ES;
                    return true;
                case "de":
                    language = ELanguage.DE;
                    return true;
                default:
                    return false;
            }
        }
    }
}
