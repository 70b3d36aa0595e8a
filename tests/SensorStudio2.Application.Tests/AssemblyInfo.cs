using Xunit;

// The tests hand the application's service locator to their own composition container.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
