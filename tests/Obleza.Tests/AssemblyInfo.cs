using Xunit;

// Xamarin.Forms keeps static state (Device, DependencyService, MessagingCenter, Routing): the tests
// run one at a time, on the app's main thread.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestFramework("Obleza.Tests.MainThreadTestFramework", "Obleza.Tests")]
