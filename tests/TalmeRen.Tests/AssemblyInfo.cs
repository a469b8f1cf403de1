using Xunit;

// Many tests share process-wide state (singletons, the registry settings, loopback ports, dispatcher
// timers that count real seconds), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
