using System.ComponentModel;
using System.Windows;
using Launcher.Core.ViewModels.MainScreens;

namespace Launcher.Core.Views.MainScreens
{
    /// <summary>
    /// The settings screens, one tab a region; closing the window closes the regions and saves.
    /// </summary>
    public partial class SettingsWindow : Window
    {
        public SettingsViewModel ViewModel
        {
            get { return DataContext as SettingsViewModel; }
            set { DataContext = value; }
        }

        public SettingsWindow()
        {
            InitializeComponent();
            ViewModel = new SettingsViewModel();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            ViewModel.Close();
        }
    }
}
