// The tests register services in the process-wide ServiceContainer.GlobalInstance.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
