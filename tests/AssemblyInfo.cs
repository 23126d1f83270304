using Xunit;

// The game's managers are static singletons and SDL has one screen: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
