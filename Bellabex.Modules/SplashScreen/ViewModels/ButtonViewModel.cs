/*
 * Bindable button model pairing a label with a command that runs a given action.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dymbrary.ViewModels;
using Prism.Commands;

namespace Bellabex.Modules.SplashScreen.ViewModels
{
    public class ButtonViewModel : BaseViewModel
    {
        private string _content;

        public string Content
        {
            get { return _content; }
            set
            {
                _content = value;
                OnPropertyChanged("Content");
            }
        }

        /// <summary>
        /// Each read builds a new button labelled X whose command shuts the application down.
        /// </summary>
        public static ButtonViewModel CloseButton
        {
            get { return new ButtonViewModel(() => Application.Current.Shutdown(), "X"); } 
        }
        

        public ICommand ExecuteActionCommand { get; set; }

        public ButtonViewModel(Action action, string label)
        {
            // No can-execute check is passed, so the command stays enabled.
            ExecuteActionCommand = new DelegateCommand(action);
            Content = label;
        }
    }
}
