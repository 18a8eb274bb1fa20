// The tests register services in the process-wide ServiceContainer, share the static power-saving timers and the keyboard hook.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
