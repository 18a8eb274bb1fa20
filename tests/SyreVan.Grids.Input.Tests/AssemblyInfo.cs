// The tests register services in the process-wide ServiceContainer and share the static power-saving timers.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
