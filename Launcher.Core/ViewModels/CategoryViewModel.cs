/*
 * Holds one category's programs as ApplicationViewModels and tracks which one is current, moving
 * it with wrap-around navigation. Only the current tile carries a LineTouchUpCommand: selection
 * changes, Disable and Enable strip the commands from every tile and re-arm just the current one,
 * which forwards to ApplicationViewModel.OnTouchUp. Initialize starts the programs in parallel
 * once and selects the first, while Dispose releases the model and empties the list on the UI
 * thread. Localized names are read from XML child elements, one per language.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Launcher.Core.Models;
using Launcher.Core.Resources;
using Prism.Commands;
using Dymbrary.Models;
using Dymbrary.ViewModels;

namespace Launcher.Core.ViewModels
{
    public class CategoryViewModel : BaseViewModel
    {
        #region Delegates
        /// <summary>
        /// Raised with a direction by OnApplicationNavigationRequested; OnApplicationNavigation
        /// changes the current program itself without raising it.
        /// </summary>
        public event EventHandler<EDirection> NavigationRequested;
        #endregion Delegates

        #region Attributs
        private CategoryModel _model;
        private ESelectionState _selectionState;
        private ApplicationViewModel _currentApplication;
        private bool _isInitialized;

        /// <summary>
        /// When true, OnSelectionChanged returns at once; set by Disable and cleared by Enable.
        /// </summary>
        private bool _isDisabled;
        #endregion Attributs

        #region Properties
        public ObservableCollection<ApplicationViewModel> Applications { get; set; }
        public CategoryModel Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public ESelectionState SelectionState
        {
            get { return _selectionState; }
            set
            {
                _selectionState = value;
                OnPropertyChanged("SelectionState");
            }
        }

        public ApplicationViewModel CurrentApplication
        {
            get { return _currentApplication; }
            set
            {
                _currentApplication = value;
                OnPropertyChanged("CurrentApplication");
            }
        }

        public ICommand SelectionChangedCommand { get; set; }
        #endregion Properties

        public CategoryViewModel()
        {
            Applications = new ObservableCollection<ApplicationViewModel>();
            Model = new CategoryModel();
            SelectionChangedCommand = new DelegateCommand(OnSelectionChanged);
        }

        public void Initialize()
        {
            // Reset on every call, even when the rest of the initialization is skipped.
            SelectionState = ESelectionState.Normal;
            if (_isInitialized == false)
            {
                if (Applications != null && Applications.Count > 0)
                {
                    CurrentApplication = Applications[0];

                    // Each program initializes on a thread-pool thread, and the loop returns only
                    // after all have finished, so Model.Initialize below runs afterwards.
                    Parallel.For(0, Applications.Count, index =>
                    {
                        var app = Applications[index];
                        app.Initialize();
                    });
                }

                Model.Initialize();
                _isInitialized = true;
            }
        }

        public void Dispose()
        {
            Model.Dispose();
            CurrentApplication = null;
            // Queued on the WPF dispatcher without waiting, so the list is emptied later on the UI
            // thread rather than before this method returns.
            Application.Current.Dispatcher.InvokeAsync(() => Applications.Clear());

            Model = null;
            _isInitialized = false;
        }

        public void GetLocalizedName(XElement currentXElement)
        {
            // For each of FR, UK, US and DE, the first child element named after the language
            // supplies the text; a language with no such element is skipped.
            if (currentXElement.Elements(ELanguage.FR.ToString()).FirstOrDefault() != null)
                Model.LocalizedName.Add(ELanguage.FR, currentXElement.Elements(ELanguage.FR.ToString()).FirstOrDefault().Value);
            if (currentXElement.Elements(ELanguage.UK.ToString()).FirstOrDefault() != null)
                Model.LocalizedName.Add(ELanguage.UK, currentXElement.Elements(ELanguage.UK.ToString()).FirstOrDefault().Value);
            if (currentXElement.Elements(ELanguage.US.ToString()).FirstOrDefault() != null)
                Model.LocalizedName.Add(ELanguage.US, currentXElement.Elements(ELanguage.US.ToString()).FirstOrDefault().Value);
            if (currentXElement.Elements(ELanguage.DE.ToString()).FirstOrDefault() != null)
                Model.LocalizedName.Add(ELanguage.DE, currentXElement.Elements(ELanguage.DE.ToString()).FirstOrDefault().Value);
        }

        protected virtual void OnApplicationNavigationRequested(EDirection eDirection)
        {
            var handler = NavigationRequested;
            if (handler != null) handler(this, eDirection);
        }
        
        /// <summary>
        /// Wraps around at both ends: with 3 programs, LEFT from index 0 goes to 2 and RIGHT from 2
        /// goes to 0. A category with no program has nowhere to go.
        /// </summary>
        public void OnApplicationNavigation(EDirection eDirection)
        {
            if (Applications.Count == 0)
                return;
            // IndexOf gives -1 when the current program is not in the list: LEFT then yields -2
            // and wraps to the last item, while RIGHT yields 0.
            var indexOf = Applications.IndexOf(CurrentApplication);
            int newIndex;
            if (eDirection == EDirection.LEFT)
            {
                newIndex = indexOf - 1;
                if (newIndex < 0)
                    newIndex = Applications.Count - 1;
            }
            else
            {
                newIndex = indexOf + 1;
                if (newIndex > (Applications.Count - 1))
                    newIndex = 0;
            }

            CurrentApplication = Applications[newIndex];
        }

        private async void OnSelectionChanged()
        {
            if (_isDisabled)
                return;

            // Every tile loses its command first, so during the 100 ms wait no tile, including the
            // newly current one, responds to a line touch-up.
            foreach (var app in Applications)
            {
                app.LineTouchUpCommand = null;
            }

            await Task.Delay(100);

            // Uses the field, not the property; a category with no program has no tile to re-arm.
            if (_currentApplication != null)
                _currentApplication.LineTouchUpCommand = new DelegateCommand(OnTouchUp);
        }

        public void Disable()
        {
            foreach (var app in Applications)
            {
                app.LineTouchUpCommand = null;
                // Disabled tiles also ignore the grid touch-up, because
                // ApplicationViewModel.OnTouchUp checks IsEnabled.
                app.IsEnabled = false;
            }
            _isDisabled = true;
        }

        public void Enable()
        {
            foreach (var app in Applications)
            {
                app.LineTouchUpCommand = null;
                app.IsEnabled = true;
            }
            // Only the current tile, when the category has one, gets a command again.
            if (_currentApplication != null)
                _currentApplication.LineTouchUpCommand = new DelegateCommand(() => { _currentApplication.OnTouchUp(); });
            _isDisabled = false;
        }

        private void OnTouchUp()
        {
            // Assumes a current program; the forwarded call still applies that tile's own
            // IsEnabled and IsManipulated checks.
            CurrentApplication.OnTouchUp();
        }
    }
}
