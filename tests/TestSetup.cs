using Xunit;

// The engine keeps its state in statics (FP, Library, the inputs), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
