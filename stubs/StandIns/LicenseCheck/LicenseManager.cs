// Stand-in for the Bellabex.LicenseCheck client of the maker's licence server, which cannot be
// had: every request is refused. Nothing makes it accept.
using Bellabex.LicenseCheck.Rights;

namespace Bellabex.LicenseCheck
{
    public static class LicenseManager
    {
        /// <summary>
        /// The demo limits every refusal carries.
        /// </summary>
        private const int DemoCategoryLimit = 3;
        private const int DemoProgramLimit = 6;

        /// <summary>
        /// Refused: demo mode (error -1).
        /// </summary>
        public static T CheckRights<T>() where T : LauncherV2Rights, new()
        {
            return Refuse<T>(-1);
        }

        /// <summary>
        /// Refused: invalid key (error 2).
        /// </summary>
        public static T SubscribeTo<T>(string licenseKey) where T : LauncherV2Rights, new()
        {
            return Refuse<T>(2);
        }

        /// <summary>
        /// Refused: no valid key to release (error 2).
        /// </summary>
        public static T UnSubscribeTo<T>() where T : LauncherV2Rights, new()
        {
            return Refuse<T>(2);
        }

        private static T Refuse<T>(int errorNumber) where T : LauncherV2Rights, new()
        {
            return new T
            {
                Success = false,
                ErrorNumber = errorNumber,
                RightDetail = new RightDetail { CategoryLimit = DemoCategoryLimit, ProgramLimit = DemoProgramLimit }
            };
        }
    }
}
