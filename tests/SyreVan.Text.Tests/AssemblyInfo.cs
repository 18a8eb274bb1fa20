// The tests register services in the process-wide ServiceContainer, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
