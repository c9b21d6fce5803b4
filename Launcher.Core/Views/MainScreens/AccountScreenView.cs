/*
 * Lookless account screen that shows the version in its template's VersionRun element and asks its
 * view model to check the license once loading finishes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Launcher.Core.DataManagers;
using Launcher.Core.ViewModels.MainScreens;

// ReSharper disable once CheckNamespace
namespace Launcher.Core.Views.MainScreens
{
    public class AccountScreenView : Control
    {
        private Run _versionRun;

        public AccountScreenViewModel ViewModel
        {
            get { return (AccountScreenViewModel)DataContext; }
            set { DataContext = value; }
        }

        static AccountScreenView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AccountScreenView), new FrameworkPropertyMetadata(typeof(AccountScreenView)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _versionRun = Template.FindName("VersionRun", this) as Run;
            if (_versionRun != null)
            {
				_versionRun.Text = "V " + DataWrapper.Version;
            }


			// The license check is queued at Loaded priority, so it runs after the template is
			// applied and the control has loaded, with DataContext expected to hold the view
			// model.
			Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
			{
				ViewModel.CheckLicense();
			}));
        }
    }
}
