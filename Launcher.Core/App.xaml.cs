using System;
using System.Windows;
using Launcher.Core.DataManagers;
using Launcher.Core.ViewModels;
using Launcher.Core.Views;
using SplashScreenView = Bellabex.Modules.SplashScreen.Views.SplashScreen;

namespace Launcher.Core
{
    /// <summary>
    /// The launcher's start: loads the data, shows the splash screen and, when it asks for the
    /// launch, opens the main window in its place.
    /// </summary>
    public partial class App : Application
    {
        private void OnStartup(object sender, StartupEventArgs e)
        {
            DataWrapper.Load();
            GlobalSettings.Instance.SwitchLanguage(GlobalSettings.Instance.CurrentLanguage);

            var splash = new SplashScreenView { ViewModel = new SplashScreenViewModel() };
            // Raised on a worker thread.
            splash.ViewModel.LaunchRequested += (s, args) => Dispatcher.Invoke(() =>
            {
                var mainWindow = new MainWindow();
                MainWindow = mainWindow;
                mainWindow.Show();
                splash.Close();
                splash.ViewModel.OnLaunchCompleted();
            });
            splash.Show();
            splash.ViewModel.Initialize();
        }
    }
}
