// The program's state (GridApp, the service container) is process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
