// The tests register the eye gaze service in the process-wide ServiceContainer, and the drivers and their
// stand-in trackers are process-wide (one tracker of each brand on this machine).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
