using Xunit;

// The game keeps its connection, services and settings in statics and reads the save folder from
// the environment, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
