namespace Obleza.Views.UserControls {
	[Xamarin.Forms.Xaml.XamlCompilationAttribute (Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class LoanSampleView : global::Xamarin.Forms.ContentView {
	}
}
