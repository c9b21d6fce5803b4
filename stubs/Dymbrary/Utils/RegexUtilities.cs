// Rewrite of the maker's helper library (Dymbrary), written from its callers in this repository.
using System.Text.RegularExpressions;

namespace Dymbrary.Utils
{
    public static class RegexUtilities
    {
        private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

        /// <summary>
        /// A name, one "@" and a domain with a dot; null or blank is invalid.
        /// </summary>
        public static bool IsValidEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && EmailRegex.IsMatch(email.Trim());
        }
    }
}
