// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
// Plain stand-in: the online translation service behind it cannot be had, so the text comes back
// untranslated.
using Dymbrary.Models;

namespace Dymbrary.Utils
{
    public static class Translator
    {
        public static string TranslateText(string text, ELanguage from, ELanguage to)
        {
            return text;
        }
    }
}
