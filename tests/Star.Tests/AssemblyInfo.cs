using Xunit;

// The engine stand-in keeps one frame loop for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
