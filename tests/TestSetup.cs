using Xunit;

// The engine stand-in is one static world, so tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
