using System;
using Launcher.Core.Models;
using Prism.Events;

namespace Launcher.Core.Events
{
    /// <summary>
    /// Asks the launcher to start a program.
    /// </summary>
    public class ApplicationEvent : PubSubEvent<ApplicationEventArgs>
    {
    }

    public class ApplicationEventArgs : EventArgs
    {
        public object Sender { get; set; }
        public ApplicationModel App { get; set; }
    }
}
