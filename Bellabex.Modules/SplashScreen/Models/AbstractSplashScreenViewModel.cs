/*
 * Abstract base for splash screen view models. It holds bindable state for license status and key,
 * connection, download progress, loading, a countdown timer, icon and background paths, welcome
 * text and a button collection. Each property setter stores the value and raises a change
 * notification with its name, even when the value is unchanged. License handling, Initialize and
 * OnLaunchCompleted are left to derived classes, which signal that the application should start by
 * calling OnLaunchRequested.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Dymbrary.ViewModels;
using Bellabex.LicenseCheck.Models;
using Bellabex.Modules.SplashScreen.ViewModels;

namespace Bellabex.Modules.SplashScreen.Models
{
    public abstract class AbstractSplashScreenViewModel : BaseViewModel, ISplashScreenViewModel, ILicenseManagement
    {
        #region fields

        private string _licenseStatus;
        private string _licenseKey;
        private bool _licenseActive;
        private bool _downloadPossible;
        private bool _connected;
        private bool _keyNeeded;
        private bool _isLoading;
        private bool _timerVisible;
        private int _timerValue;
        private int _downloadProgress;
        /// <summary>
        /// Protected, so derived classes can set the text directly; that raises no change
        /// notification, while the WelcomeText setter does.
        /// </summary>
        protected string _welcomeText;

        private ObservableCollection<ButtonViewModel> _buttonCollection;

        private string _iconSource;
        private string _backgroundSource;

        #endregion

        #region events

        /// <summary>
        /// Raised only through OnLaunchRequested, with empty event arguments.
        /// </summary>
        public event EventHandler LaunchRequested;

        protected virtual void OnLaunchRequested()
        {
            // The handler list is copied first, so an unsubscribe between the null check and the
            // call cannot leave a null to invoke.
            var launchRequested = LaunchRequested;
            if (launchRequested != null)
                launchRequested(this, new EventArgs());
        }

        #endregion

        #region properties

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

        public bool LicenseActive
        {
            get { return _licenseActive; }
            set
            {
                _licenseActive = value;
                OnPropertyChanged("LicenseActive");
            }
        }

        public bool DownloadPossible
        {
            get { return _downloadPossible; }
            set
            {
                _downloadPossible = value;
                OnPropertyChanged("DownloadPossible");
            }
        }

        public bool Connected
        {
            get { return _connected; }
            set
            {
                _connected = value;
                OnPropertyChanged("Connected");
            }
        }

        public bool KeyNeeded
        {
            get { return _keyNeeded; }
            set
            {
                _keyNeeded = value;
                OnPropertyChanged("KeyNeeded");
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public bool TimerVisible
        {
            get { return _timerVisible; }
            set
            {
                _timerVisible = value;
                OnPropertyChanged("TimerVisible");
            }
        }

        public int TimerValue
        {
            get { return _timerValue; }
            set
            {
                _timerValue = value;
                OnPropertyChanged("TimerValue");
            }
        }

        public int DownloadProgress
        {
            get { return _downloadProgress; }
            set
            {
                _downloadProgress = value;
                OnPropertyChanged("DownloadProgress");
            }
        }

        public string WelcomeText
        {
            get { return _welcomeText; }
            set { _welcomeText = value; OnPropertyChanged("WelcomeText"); }
        }

        public string IconSource
        {
            get { return _iconSource; }
            set
            {
                _iconSource = value;
                OnPropertyChanged("IconSource");
            }
        }

        public string BackgroundSource
        {
            get { return _backgroundSource; }
            set
            {
                _backgroundSource = value;
                OnPropertyChanged("BackgroundSource");
            }
        }

        /// <summary>
        /// Null until a derived class or caller assigns a collection.
        /// </summary>
        public ObservableCollection<ButtonViewModel> ButtonCollection
        {
            get { return _buttonCollection; }
            set
            {
                _buttonCollection = value;
                OnPropertyChanged("ButtonCollection");
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Derived classes supply how a key is subscribed, unsubscribed and checked, and which
        /// license properties change as a result.
        /// </summary>
        public abstract void SubscribeLicense(string licenseKey);
        public abstract void UnSubscribeLicense();
        public abstract void CheckLicense();

        /// <summary>
        /// Initialization entry point that each derived class must provide.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Implemented by derived classes; nothing in this base calls it.
        /// </summary>
        public abstract void OnLaunchCompleted();
        #endregion
    }
}
