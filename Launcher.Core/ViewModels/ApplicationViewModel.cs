/*
 * Wraps one launchable program for the view. It holds an ApplicationModel and gates its touch-up:
 * a tap publishes an ApplicationEvent through LauncherAggregator only when the tile is enabled and
 * not being manipulated. It also exposes a line command that CategoryViewModel sets and clears.
 * Initialize and Dispose bracket the model's lifetime, and Dispose first raises DeleteRequested,
 * then releases and drops the model.
 */
using System;
using System.Windows.Input;
using Launcher.Core.Events;
using Launcher.Core.Models;
using Prism.Commands;
using Dymbrary.ViewModels;
using Launcher.Core.Helpers;

namespace Launcher.Core.ViewModels
{
    public class ApplicationViewModel : BaseViewModel
    {
        #region Delegates
        public event EventHandler DeleteRequested;
        #endregion Delegates


        #region Attributs
        /// <summary>
        /// Set from outside; OnTouchUp resets it on every call, so one manipulation suppresses only
        /// the next touch-up.
        /// </summary>
        public bool IsManipulated;

        private ApplicationModel _model;
        private bool _isInitialized;
        private ICommand _touchUpCommand;

        private bool _isEnabled;
        #endregion Attributs

        #region Properties

        public ApplicationModel Model
        {
            get { return _model; }
            set { _model = value;}
        }

        public ICommand LineTouchUpCommand
        {
            get { return _touchUpCommand;}
            set
            {
                _touchUpCommand = value;
                OnPropertyChanged("LineTouchUpCommand");
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled;}
            set
            {
                _isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public ICommand GridTouchUpCommand { get; set; }

        #endregion Properties

        public ApplicationViewModel()
        {
            Model = new ApplicationModel();
            GridTouchUpCommand = new DelegateCommand(OnTouchUp);
        }

        public void OnTouchUp()
        {
            if (!IsManipulated && IsEnabled)
            {
                Console.WriteLine(Model.NameFolder + " : Je fais semblant de lancer une application. Lalala...");
                LauncherAggregator.Instance.GetEvent<ApplicationEvent>().Publish(new ApplicationEventArgs { Sender = this, App = Model });
            }
            IsManipulated = false;
        }

        protected virtual void OnDeleteRequested()
        {
            var handler = DeleteRequested;
            // Raised from Dispose before the model is released, so handlers still see a non-null
            // Model on the sender.
            if (handler != null) handler(this, new EventArgs());
        }

        public void Dispose()
        {
            OnDeleteRequested();
            if (Model != null)
                Model.Dispose();
            Model = null;
            _isInitialized = false;
        }

        public void Initialize()
        {
            // Guarded so that repeated calls, such as from a category initializing all its
            // programs, initialize the model only once until Dispose clears the flag.
            if (_isInitialized == false)
            {
                Model.Initialize();
                _isInitialized = true;
            }
        }
    }
}
