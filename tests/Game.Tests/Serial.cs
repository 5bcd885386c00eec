// The engine stand-in is one process-wide world: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
