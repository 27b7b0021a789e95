using Xunit;

// The game keeps static state (events, singletons, the tutorial level), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
