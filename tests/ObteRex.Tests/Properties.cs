// The tests share the module's native heap, its global state and the updater singleton's events.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
