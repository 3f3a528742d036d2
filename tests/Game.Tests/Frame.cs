using Xunit;

// The engine stand-in is one static world: the game tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
