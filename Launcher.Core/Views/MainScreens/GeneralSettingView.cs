/*
 * Lookless general settings control whose appearance comes entirely from its default style.
 */
using System.Windows;
using System.Windows.Controls;
using Launcher.Core.DataManagers;
using Launcher.Core.ViewModels.MainScreens;

// ReSharper disable once CheckNamespace
namespace Launcher.Core.Views.MainScreens
{
    public class GeneralSettingView : Control
    {
		static GeneralSettingView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GeneralSettingView), new FrameworkPropertyMetadata(typeof(GeneralSettingView)));
        }
    }
}
