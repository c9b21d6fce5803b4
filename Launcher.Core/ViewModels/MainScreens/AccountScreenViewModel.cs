/*
 * Drives the account screen's license panel: it checks, subscribes and unsubscribes the launcher
 * license through LicenseManager and mirrors the outcome in bound strings, two swappable commands
 * and the shared DataWrapper state. SetFullVersion and SetDemoVersion decide what the panel's two
 * buttons do. In demo mode the buttons subscribe or return to demo; in full mode they unsubscribe
 * or cancel. CheckLicense and SubscribeLicense store the latest rights result in
 * DataWrapper.LauncherRights, and UnSubscribeLicense does so when the server answers;
 * OnLocaleChanged reads that result to rebuild the texts in the new language. The stored key is
 * written, read and deleted through Utils.
 */
using System.Windows.Input;
using Launcher.Core.Models;
using Launcher.Core.Resources;
using Prism.Commands;
using Dymbrary.Localization;
using Bellabex.LicenseCheck;
using Bellabex.LicenseCheck.Models;
using Bellabex.LicenseCheck.Rights;
using Launcher.Core.DataManagers;

namespace Launcher.Core.ViewModels.MainScreens
{
    public class AccountScreenViewModel : AbstractRegion, ILicenseManagement
    {
        #region Attributs
        private string _licenseStatus;
        private string _licenseKey;

        private string _buttonContent;
        private string _validContent;
        private string _cancelContent;

        /// <summary>
        /// Shows the key entry panel; OnLicense sets it, and SetDemoVersion, SetFullVersion,
        /// LicOnCancel and LicOnDemo hide it.
        /// </summary>
        private bool _licenceVisible;

        private ICommand _licValCommand;
        private ICommand _licDemCommand;
        #endregion Attributs

        #region Properties
        public string LicenseStatus
        {
            get { return _licenseStatus; }
            set
            {
                _licenseStatus = value;
                OnPropertyChanged("LicenseStatus");
            }
        }
        public string LicenseKey
        {
            get { return _licenseKey; }
            set
            {
                _licenseKey = value;
                OnPropertyChanged("LicenseKey");
            }
        }

        public bool LicenseActive { get; set; }

        public string ButtonContent
        {
            get { return _buttonContent; }
            set
            {
                _buttonContent = value;
                OnPropertyChanged("ButtonContent");
            }
        }
        public string ValidContent
        {
            get { return _validContent; }
            set
            {
                _validContent = value;
                OnPropertyChanged("ValidContent");
            }
        }
        public string CancelContent
        {
            get { return _cancelContent; }
            set
            {
                _cancelContent = value;
                OnPropertyChanged("CancelContent");
            }
        }

        public bool LicenceVisible
        {
            get { return _licenceVisible; }
            set
            {
                _licenceVisible = value;
                OnPropertyChanged("LicenceVisible");
            }
        }

        public ICommand LicValCommand
        {
            get { return _licValCommand; }
            set
            {
                _licValCommand = value;
                OnPropertyChanged("LicValCommand");
            }
        }
        public ICommand LicDemCommand
        {
            get { return _licDemCommand; }
            set
            {
                _licDemCommand = value;
                OnPropertyChanged("LicDemCommand");
            }
        }

        public ICommand LicenceCommand { get; set; }
        #endregion Properties

        /// <summary>
        /// Only the screen name is set here. The license texts stay unset until CheckLicense or a
        /// locale change, and the two panel commands until SetDemoVersion or SetFullVersion runs.
        /// </summary>
        public AccountScreenViewModel()
        {
            Name = LocalizableStrings.Settings_Compte.ToUpper();
            LicenceCommand = new DelegateCommand(OnLicense);
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = LocalizableStrings.Settings_Compte.ToUpper();
            // Rebuilds the texts from the shared state rather than from this object's fields: full
            // texts only when rights exist, succeeded and the license is marked active, and demo
            // texts otherwise, for example after a failed check. The commands are left as they
            // are.
            if (DataWrapper.LauncherRights != null && DataWrapper.LauncherRights.Success && DataWrapper.LicenseActive)
            {
                LicenseStatus = LocalizableStrings.Licence_Actif;
                // ErrorNumber -1 or -2 on a successful result selects the offline variant of the
                // active status, as in SetFullVersion.
                if (DataWrapper.LauncherRights.ErrorNumber == -2 || DataWrapper.LauncherRights.ErrorNumber == -1)
                {
                    LicenseStatus = LocalizableStrings.Licence_ActifOffLine;
                }

                LicenseKey = Utils.DecryptAndGetLauncherV2Key();
                ButtonContent = LocalizableStrings.Bouton_Licence_Unsub;
                CancelContent = LocalizableStrings.Bouton_Licence_Can;
                ValidContent = LocalizableStrings.Bouton_Licence_Conf;
            }
            else
            {
                LicenseStatus = LocalizableStrings.Licence_Inactif;
                LicenseKey = LocalizableStrings.Licence_Demo;
                ButtonContent = LocalizableStrings.Bouton_Licence_Save;
                CancelContent = LocalizableStrings.Bouton_Licence_Dem;
                ValidContent = LocalizableStrings.Bouton_Licence_Val;
            }
        }

        public void CheckLicense()
        {
            // CheckRights returns its result directly, so this status is replaced within the same
            // call.
            LicenseStatus = LocalizableStrings.Licence_Check;

            var res = LicenseManager.CheckRights<LauncherV2Rights>();

            if (res.Success)
            {
                SetFullVersion(res);
            }
            else
            {
                // A failed check removes the locally stored key before falling back to demo mode.
                Utils.CheckAndDeleteLauncherV2Key();
                SetDemoVersion();
            }
            DataWrapper.LauncherRights = res;
        }

        public void UnSubscribeLicense()
        {
            var res = LicenseManager.UnSubscribeTo<LauncherV2Rights>();
            // A null result is treated as no server answer: only the status text changes, and
            // DataWrapper.LauncherRights keeps its previous value.
            if (res != null)
            {
                if (res.Success)
                {
                    // Demo mode is entered only if the stored key was deleted; otherwise the
                    // license stays shown as full while the status reports the deletion error.
                    if (Utils.CheckAndDeleteLauncherV2Key())
                    {
                        SetDemoVersion();
                    }
                    else
                    {
                        LicenseStatus = LocalizableStrings.Licence_ErrorSuppr;
                    }
                }
                else
                {
                    SetLicenseStatus(res);

                    // ErrorNumber 5 shows the already-in-use message and also deletes the stored
                    // key, while the panel's mode stays as it was.
                    if (res.ErrorNumber == 5)
                    {
                        Utils.CheckAndDeleteLauncherV2Key();
                    }
                }
                DataWrapper.LauncherRights = res;
            }
            else
            {
                LicenseStatus = LocalizableStrings.Licence_ServerIssue;
            }
        }

        public void SubscribeLicense(string licenseKey)
        {
            var res = LicenseManager.SubscribeTo<LauncherV2Rights>(licenseKey);
   
            if (res != null)
            {
                if (res.Success)
                {
                    // The key and the program and category limits from the result are saved before
                    // switching to full mode; if saving fails, the mode stays unchanged and only
                    // the status shows the write error.
                    if (Utils.SaveAndEncryptLauncherV2Key(licenseKey, res.RightDetail.ProgramLimit, res.RightDetail.CategoryLimit))
                    {
                        SetFullVersion(res);
                    }
                    else
                    {
                        LicenseStatus = LocalizableStrings.Licence_ErrorEcriture;
                    }
                }
                else
                {
                    SetLicenseStatus(res);
                }
            }
            else
            {
                LicenseStatus = LocalizableStrings.Licence_ServerIssue;
            }
            // Runs in every branch, storing the result even when it is null or the save failed.
            DataWrapper.LauncherRights = res;
        }

        private void SetLicenseStatus(LauncherV2Rights res)
        {
            // Maps ErrorNumber to a status text; 0, 4 and any value without a case leave the
            // current status as it is.
            switch (res.ErrorNumber)
            {
                case -2:
                    LicenseStatus = LocalizableStrings.Licence_ErrorLogToWebsite;
                    break;
                case -1:
                    LicenseStatus = LocalizableStrings.Licence_Demo;
                    break;
                case 0:
                case 4:
                    break;
                case 1:
                    LicenseStatus = LocalizableStrings.Licence_Error1;
                    break;
                case 2:
                    LicenseStatus = LocalizableStrings.Licence_ErrorInvalide;
                    break;
                case 3:
                    LicenseStatus = LocalizableStrings.Licence_ErrorApp;
                    break;
                case 5:
                    LicenseStatus = LocalizableStrings.Licence_ErrorAlreadyUse;
                    break;
            }
        }

        private void SetDemoVersion()
        {
            LicValCommand = new DelegateCommand(LicOnValidate);
            LicDemCommand = new DelegateCommand(LicOnDemo);
            LicenseStatus = LocalizableStrings.Licence_Inactif;
            LicenseKey = LocalizableStrings.Licence_Demo;
            ButtonContent = LocalizableStrings.Bouton_Licence_Save;
            CancelContent = LocalizableStrings.Bouton_Licence_Dem;
            ValidContent = LocalizableStrings.Bouton_Licence_Val;
            // Also marks the license inactive in DataWrapper, which OnLicense and OnLocaleChanged
            // read; the key box shows the demo text until OnLicense clears it.
            LicenceVisible = false;
            DataWrapper.LicenseActive = false;
        }

        private void SetFullVersion(LauncherV2Rights res)
        {
            LicValCommand = new DelegateCommand(LicOnUnSubscribe);
            LicDemCommand = new DelegateCommand(LicOnCancel);
            LicenseStatus = LocalizableStrings.Licence_Actif;

            if (res.ErrorNumber == -2 || res.ErrorNumber == -1)
            {
                LicenseStatus = LocalizableStrings.Licence_ActifOffLine;
            }

            // Reads back the stored key for display, so the panel shows the saved key rather than
            // the typed text.
            LicenseKey = Utils.DecryptAndGetLauncherV2Key();
            ButtonContent = LocalizableStrings.Bouton_Licence_Unsub;
            CancelContent = LocalizableStrings.Bouton_Licence_Can;
            ValidContent = LocalizableStrings.Bouton_Licence_Conf;
            LicenceVisible = false;
            DataWrapper.LicenseActive = true;
        }

        private void OnLicense()
        {
            if (!DataWrapper.LicenseActive)
            {
                // In demo mode the box holds the demo text, so it is emptied before the panel
                // opens; in full mode the stored key stays visible.
                LicenseKey = "";
            }

            LicenceVisible = true;
        }

        private void LicOnUnSubscribe()
        {
            UnSubscribeLicense();
        }

        private void LicOnCancel()
        {
            LicenceVisible = false;
            // Cancelling restores the stored key in case the box was edited while the panel was
            // open.
            LicenseKey = Utils.DecryptAndGetLauncherV2Key();
        }

        private void LicOnDemo()
        {
            SetDemoVersion();
            LicenceVisible = false;
        }

        private void LicOnValidate()
        {
            SubscribeLicense(LicenseKey);
        }

        public override void Close()
        {
        }
    }
}
