/*
 * Base for touch strategies that pan the category strip of the launcher. It holds the launcher
 * view model and the ItemsControl, and declares the gesture hooks and ScrollToIndex for subclasses
 * to implement. Initialize stores those two references only while IsInitialized is false. A
 * subclass must set IsInitialized once its own setup succeeds. Subclasses raise
 * CheckArrowRequested so that listeners can react to a new position.
 */
#region Using Directives

using Launcher.Core.ViewModels.MainScreens;

using System;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace Launcher.Core.Strategies
{
    public abstract class AbstractManipulationStrategy : IManipulationStrategy
    {
        #region Events

        public event EventHandler CheckArrowRequested;

        protected virtual void OnCheckArrowRequested()
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot leave a null to invoke.
            EventHandler handler = CheckArrowRequested;
            if(handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Properties

        public LauncherViewModel Data { get; set; }

        public ItemsControl ItemsControl { get; set; }

        public bool IsInitialized { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Never sets IsInitialized itself, so until a derived class sets it, each call stores the
        /// arguments again.
        /// </summary>
        public virtual void Initialize(LauncherViewModel data, ItemsControl categoriesControl)
        {
            if(!IsInitialized)
            {
                Data = data;
                ItemsControl = categoriesControl;
            }
        }

        /// <summary>
        /// Only clears the flag; Data and ItemsControl stay set unless a derived Dispose clears
        /// them.
        /// </summary>
        public virtual void Dispose()
        {
            IsInitialized = false;
        }

        public abstract void ManipulationDelta(ManipulationDeltaEventArgs e);

        public abstract void ManipulationStarting(ManipulationStartingEventArgs e);

        public abstract void ManipulationInertia(ManipulationInertiaStartingEventArgs e);

        public abstract void ManipulationCompleted(ManipulationCompletedEventArgs e);

        public abstract void ScrollToIndex(int i);

        #endregion
    }
}
