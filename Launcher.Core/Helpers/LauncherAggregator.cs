using Prism.Events;

namespace Launcher.Core.Helpers
{
    /// <summary>
    /// The program's one event aggregator.
    /// </summary>
    public static class LauncherAggregator
    {
        public static IEventAggregator Instance { get; } = new EventAggregator();
    }
}
