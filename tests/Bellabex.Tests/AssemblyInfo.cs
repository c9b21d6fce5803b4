using Xunit;

// The launcher keeps its data, settings, culture and event aggregator in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
