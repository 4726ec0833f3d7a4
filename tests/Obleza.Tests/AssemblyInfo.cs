using Xunit;

// Xamarin.Forms keeps static state (Device, DependencyService, MessagingCenter, Routing), and the
// app runs on one main thread: the tests run one at a time on one thread.
[assembly: CollectionBehavior(DisableTestParallelization = true, MaxParallelThreads = 1)]
