/*
 * The main window drives its touch navigation through this contract. It calls Initialize with its
 * view model and categories control, then ScrollToIndex. It forwards manipulation events only if
 * IsInitialized was true after Initialize.
 */
#region Using Directives

using Launcher.Core.ViewModels.MainScreens;

using System;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace Launcher.Core.Strategies
{
    /// <summary>
    /// How the main window's touch gestures move through the categories and their programs.
    /// </summary>
    public interface IManipulationStrategy
    {
        /// <summary>
        /// Raised when the arrows may need to change; the window then recomputes their visibility.
        /// </summary>
        event EventHandler CheckArrowRequested;

        LauncherViewModel Data { get; set; }

        ItemsControl ItemsControl { get; set; }

        bool IsInitialized { get; set; }

        void Initialize(LauncherViewModel data, ItemsControl categoriesControl);

        void Dispose();

        void ManipulationDelta(ManipulationDeltaEventArgs e);

        void ManipulationStarting(ManipulationStartingEventArgs e);

        void ManipulationInertia(ManipulationInertiaStartingEventArgs e);

        void ManipulationCompleted(ManipulationCompletedEventArgs e);

        void ScrollToIndex(int i);
    }
}
