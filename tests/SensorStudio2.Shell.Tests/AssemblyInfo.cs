using Xunit;

// The tests set the application's service locator.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
