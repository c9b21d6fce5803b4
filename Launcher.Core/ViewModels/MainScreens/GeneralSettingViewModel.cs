/*
 * The tab's Name comes from a localized string in upper case, set at construction and again on
 * each locale change. LanguageCommand goes through GlobalSettings.SwitchLanguage, which changes
 * the locale and so renames this tab too.
 */
using System.Windows.Input;
using Dymbrary.Localization;
using Dymbrary.Models;
using Launcher.Core.DataManagers;
using Launcher.Core.Models;
using Launcher.Core.Resources;
using Prism.Commands;

namespace Launcher.Core.ViewModels.MainScreens
{
    /// <summary>
    /// General settings: the launcher's language.
    /// </summary>
    public class GeneralSettingViewModel : AbstractRegion
    {
        /// <summary>
        /// Takes the ELanguage to switch to.
        /// </summary>
        public ICommand LanguageCommand { get; set; }

        public GeneralSettingViewModel()
        {
            Name = LocalizableStrings.Settings_General.ToUpper();
            LanguageCommand = new DelegateCommand<ELanguage>(language => GlobalSettings.Instance.SwitchLanguage(language));
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = LocalizableStrings.Settings_General.ToUpper();
        }

        /// <summary>
        /// Until Close runs, the locale subscription keeps this instance reachable;
        /// SettingsViewModel.Close calls it.
        /// </summary>
        public override void Close()
        {
            ResourceManagerService.LocaleChanged -= OnLocaleChanged;
        }
    }
}
