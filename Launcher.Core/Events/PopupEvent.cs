using System;
using System.Windows.Media;
using Prism.Events;

namespace Launcher.Core.Events
{
    /// <summary>
    /// Asks the main window to show a message.
    /// </summary>
    public class PopupEvent : PubSubEvent<PopupEventArgs>
    {
    }

    public class PopupEventArgs : EventArgs
    {
        public string Message { get; set; }

        /// <summary>
        /// Null keeps the popup's own background.
        /// </summary>
        public Brush Background { get; set; }

        /// <summary>
        /// Seconds the message stays on screen.
        /// </summary>
        public int ActiveTime { get; set; } = 3;
    }
}
