using Xunit;

// Much of the app is static (IoC, HttpClient root, Application.Current): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
