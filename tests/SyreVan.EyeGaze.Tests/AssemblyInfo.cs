// The tests register services in the process-wide ServiceContainer and share the devices' connection check.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
