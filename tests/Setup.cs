using Xunit;

// The engine stand-in keeps static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
