using Xunit;

// Xamarin.Forms keeps static state (Device, DependencyService, MessagingCenter, Routing).
[assembly: CollectionBehavior(DisableTestParallelization = true)]
