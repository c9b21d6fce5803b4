using System;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Dymbrary.Extensions;
using Dymbrary.Localization;
using Dymbrary.ViewModels;
using System.Windows.Controls;
using Xilium.CefGlue;

namespace Bellabex.Modules.Webbrowser
{
    /// <summary>
    /// Command that is a generic wrapper for <see cref="ICommand"/> and that supports passing a command argument of a specified type.
    /// </summary>
    /// <typeparam name="T">Type of the command argument that the commands accepts.</typeparam>
    public class RelayCommand<T> : ICommand
    {
        #region Fields

        private readonly Action<T> _execute;
        private readonly Predicate<T> _canExecute;

        #endregion //Fields

        #region Constructors

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// execute is required. A null canExecute means the command can always run.
        /// </summary>
        public RelayCommand(Action<T> execute, Predicate<T> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException("execute");

            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion //Constructors

        #region ICommand Members

        /// <summary>
        /// CanExecuteChanged event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its
            // own input and focus changes.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            // The cast throws if parameter is not a T. A null parameter also throws when T is a
            // non-nullable value type.
            return _canExecute == null || _canExecute((T)parameter);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        #endregion //ICommand Members
    }

    /// <summary>
    /// Returns the same render-process handler instance on every call.
    /// </summary>
    public sealed class SampleCefApp : CefApp
    {
        private readonly RenderProcessHandler _renderProcessHandler;

        public SampleCefApp()
        {
            _renderProcessHandler = new RenderProcessHandler();
        }

        protected override CefRenderProcessHandler GetRenderProcessHandler()
        {
            return _renderProcessHandler;
        }
    }

    public class RenderProcessHandler : CefRenderProcessHandler
    {
        /// <summary>
        /// Runs in the render process and tells the browser process whether the focused node
        /// accepts text input. A null node, meaning nothing is focused, counts as not editable. The
        /// message names must match what the browser-side receiver checks.
        /// </summary>
        protected override void OnFocusedNodeChanged(CefBrowser browser, CefFrame frame, CefDomNode node)
        {
            if (node != null && node.IsEditable)
            {
                browser.SendProcessMessage(CefProcessId.Browser, CefProcessMessage.Create("OnFocusedNodeChanged.IsEditable"));
            }
            else
            {
                browser.SendProcessMessage(CefProcessId.Browser, CefProcessMessage.Create("OnFocusedNodeChanged.IsNotEditable"));
            }
        }
    }
}
