/*
 * Prism publish/subscribe event whose payload carries a media item and the object that sent it.
 */
using Prism.Events;
using System;

namespace Bellabex.Modules.Dysplay.Events {
    public class DisplayImageEvent : PubSubEvent<DisplayImageEventArgs> {

    }

    public class DisplayImageEventArgs : EventArgs {
        public object Sender { get; set; }
        public MediaModel Media { get; set; }
    }
}
