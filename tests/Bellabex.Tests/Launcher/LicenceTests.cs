/*
 * The splash and account screens check the stored key and fall back to demo rights when the key is
 * refused. A refused key is erased from storage, while the program and category limits saved with
 * it stay. The splash tests run only on Windows, through WindowsFact.
 */
using System.Threading;
using Bellabex.LicenseCheck;
using Dymbrary.Utils;
using Launcher.Core.DataManagers;
using Launcher.Core.Resources;
using Launcher.Core.ViewModels;
using Launcher.Core.ViewModels.MainScreens;
using Xunit;

namespace Bellabex.Tests.Launcher
{
    /// <summary>
    /// The licence server's refusal leaves the launcher in demo mode.
    /// </summary>
    public class LicenceTests : LauncherTest
    {
        [WindowsFact]
        public void SplashOffline_LaunchesAtOnce()
        {
            // A loopback address where nothing answers, so the connectivity check fails without
            // touching the network.
            Common.ConnectivityCheckUrl = "http://127.0.0.1:9/";
            var splash = new SplashScreenViewModel();
            // The event may be raised off the test thread, so the test waits on it for up to ten
            // seconds.
            var launched = new ManualResetEventSlim();
            splash.LaunchRequested += (s, e) => launched.Set();

            splash.Initialize();

            Assert.True(launched.Wait(10000));
            // The launch goes ahead even though the check failed.
            Assert.False(splash.Connected);
        }

        [WindowsFact]
        public void SplashCheckLicense_RefusedLeavesDemoAndRemovesKey()
        {
            // The two numbers are the program and category limits, 6 and 3, as the account test
            // reads them back.
            Utils.SaveAndEncryptLauncherV2Key("ABCD-1234", 6, 3);
            var splash = new SplashScreenViewModel();

            splash.CheckLicense();

            Assert.False(splash.LicenseActive);
            // The splash marks this refusal with error number -1.
            Assert.Equal(-1, DataWrapper.LauncherRights.ErrorNumber);
            Assert.Equal(string.Empty, Utils.DecryptAndGetLauncherV2Key());
        }

        [Fact]
        public void AccountCheck_ShowsDemoAndKeepsRights()
        {
            Utils.SaveAndEncryptLauncherV2Key("ABCD-1234", 6, 3);
            var account = new AccountScreenViewModel();

            account.CheckLicense();

            // The screen shows the demo label in place of the key and offers the save button.
            Assert.Equal(LocalizableStrings.Licence_Inactif, account.LicenseStatus);
            Assert.Equal(LocalizableStrings.Licence_Demo, account.LicenseKey);
            Assert.Equal(LocalizableStrings.Bouton_Licence_Save, account.ButtonContent);
            Assert.False(DataWrapper.LicenseActive);
            Assert.False(DataWrapper.LauncherRights.Success);
            // The limits stored with the refused key are kept, even though the rights report no
            // success.
            Assert.Equal(3, DataWrapper.LauncherRights.RightDetail.CategoryLimit);
            Assert.Equal(6, DataWrapper.LauncherRights.RightDetail.ProgramLimit);
            Assert.Equal(string.Empty, Utils.DecryptAndGetLauncherV2Key());
        }

        [Fact]
        public void AccountTypedKey_IsRefusedAsInvalid()
        {
            var account = new AccountScreenViewModel();
            // Brings the screen into the demo state before a key is typed.
            account.CheckLicense();

            account.LicenceCommand.Execute(null);
            // Opening the entry panel clears the key field.
            Assert.True(account.LicenceVisible);
            Assert.Equal("", account.LicenseKey);
            account.LicenseKey = "ABCD-1234";
            // Validating the typed key fails, and nothing is stored.
            account.LicValCommand.Execute(null);

            Assert.Equal(LocalizableStrings.Licence_ErrorInvalide, account.LicenseStatus);
            Assert.False(DataWrapper.LauncherRights.Success);
            Assert.Equal(string.Empty, Utils.DecryptAndGetLauncherV2Key());

            // Going back to demo hides the entry panel and shows the inactive status.
            account.LicDemCommand.Execute(null);
            Assert.False(account.LicenceVisible);
            Assert.Equal(LocalizableStrings.Licence_Inactif, account.LicenseStatus);
        }

        [Fact]
        public void AccountUnsubscribeWithoutKey_IsRefused()
        {
            var account = new AccountScreenViewModel();

            account.UnSubscribeLicense();

            Assert.Equal(LocalizableStrings.Licence_ErrorInvalide, account.LicenseStatus);
            // Without a stored key the refusal carries error number 2, where the splash refusal
            // gave -1.
            Assert.Equal(2, DataWrapper.LauncherRights.ErrorNumber);
        }
    }
}
