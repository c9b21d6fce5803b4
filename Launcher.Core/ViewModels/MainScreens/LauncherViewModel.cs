/*
 * Shares DataWrapper's category collection rather than copying it, so Load and the delete methods
 * show up here directly. On each ApplicationEvent it starts the program through the shell, with
 * the executable's folder as the working directory, and turns any failure into a PopupEvent.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using Dymbrary.ViewModels;
using Launcher.Core.DataManagers;
using Launcher.Core.Events;
using Launcher.Core.Helpers;
using Launcher.Core.Resources;

namespace Launcher.Core.ViewModels.MainScreens
{
    /// <summary>
    /// The main window's data: the saved categories and the one shown. It starts the program of
    /// every published ApplicationEvent.
    /// </summary>
    public class LauncherViewModel : BaseViewModel
    {
        private CategoryViewModel _currentCategory;

        public ObservableCollection<CategoryViewModel> Categories { get; private set; }

        public CategoryViewModel CurrentCategory
        {
            get { return _currentCategory; }
            set
            {
                _currentCategory = value;
                OnPropertyChanged("CurrentCategory");
            }
        }

        public LauncherViewModel()
        {
            Categories = DataWrapper.CategoryViewModels;
            // Null when Load found no categories; MainWindow later picks the first category if
            // this one is not in the list.
            CurrentCategory = Categories.Count > 0 ? Categories[0] : null;
            LauncherAggregator.Instance.GetEvent<ApplicationEvent>().Subscribe(OnApplicationRequested);
        }

        /// <summary>
        /// A program that cannot be started shows a popup instead.
        /// </summary>
        private void OnApplicationRequested(ApplicationEventArgs args)
        {
            try
            {
                // With UseShellExecute the path opens as the shell would open it, and relative
                // files the program reads resolve against its own folder.
                Process.Start(new ProcessStartInfo(args.App.AppPath)
                {
                    UseShellExecute = true,
                    WorkingDirectory = Path.GetDirectoryName(args.App.AppPath)
                });
            }
            catch (Exception)
            {
                // Every exception type is caught, so a missing file and a refused start give the
                // same message.
                LauncherAggregator.Instance.GetEvent<PopupEvent>().Publish(new PopupEventArgs { Message = LocalizableStrings.Licence_ErrorApp });
            }
        }
    }
}
