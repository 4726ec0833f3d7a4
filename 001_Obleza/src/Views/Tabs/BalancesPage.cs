/*
 * Builds, in code, a reusable row template for account items on the balances tab. Each row is a
 * grid with an icon spanning all four rows and the name plus three status markers on top. The
 * current, forecast and available balances fill the rows below. Every cell binds to a property of
 * the item the row is bound to. The balance labels share one helper that formats the value as
 * currency and, through a one-way converter, turns it red when negative.
 */
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.ViewModels.DataDisplay;

using System;
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Obleza.Views.Tabs
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BalancesPage : InitializableContentPage
	{
		private static DataTemplate CreateAccountItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					Padding = new Thickness(8),
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto }
					},
					RowDefinitions =
					{
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					}
				};

				var tap = new TapGestureRecognizer();
				// The "." path makes the whole bound item the command parameter, so a tapped row
				// passes its AccountItemViewModel; no Command is set in this template.
				tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				grid.GestureRecognizers.Add(tap);

				var image = new Image { WidthRequest = 32, HeightRequest = 32, VerticalOptions = LayoutOptions.Center };
				image.SetBinding(Image.SourceProperty, nameof(AccountItemViewModel.Image));
				grid.Children.Add(image, 0, 0);
				// Spanning all four rows keeps the icon in column 0 beside both the name row and
				// the three balance rows.
				Grid.SetRowSpan(image, 4);

				var name = new Label { FontAttributes = FontAttributes.Bold };
				name.SetBinding(Label.TextProperty, nameof(AccountItemViewModel.Name));
				grid.Children.Add(name, 1, 0);

				var markers = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 4 };
				var notSynced = new Label { Text = "\u27F3", TextColor = Color.Gray };
				notSynced.SetBinding(VisualElement.IsVisibleProperty, nameof(AccountItemViewModel.IsBalanceNotSynced));
				markers.Children.Add(notSynced);
				var notEnough = new Label { Text = "\u26A0", TextColor = Color.Orange };
				notEnough.SetBinding(VisualElement.IsVisibleProperty, nameof(AccountItemViewModel.IsAnyNotEnough));
				markers.Children.Add(notEnough);
				var overdue = new Label { Text = "\u25CF", TextColor = Color.Red };
				overdue.SetBinding(VisualElement.IsVisibleProperty, nameof(AccountItemViewModel.IsAnyOverdue));
				markers.Children.Add(overdue);
				grid.Children.Add(markers, 2, 0);

				grid.Children.Add(CreateBalanceLabel(nameof(AccountItemViewModel.CurrentBalance)), 1, 1);
				grid.Children.Add(CreateBalanceLabel(nameof(AccountItemViewModel.ForecastBalance)), 1, 2);
				grid.Children.Add(CreateBalanceLabel(nameof(AccountItemViewModel.AvailableBalance)), 1, 3);

				return grid;
			});
		}

		private static Label CreateBalanceLabel(string path)
		{
			var label = new Label();
			// "{0:C2}" formats as currency with two decimals in the current culture, so 12.5 shows
			// as that culture's form of 12.50.
			label.SetBinding(Label.TextProperty, path, stringFormat: "{0:C2}");
			label.SetBinding(Label.TextColorProperty, path, converter: new BalanceColorConverter());
			return label;
		}

		private sealed class BalanceColorConverter : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Only a boxed double below zero gives red. For example, -0.01 is red, while 0,
				// null or a decimal value fall through to Color.Default.
				return value is double balance && balance < 0 ? Color.Red : Color.Default;
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Returning Binding.DoNothing leaves the source untouched, so the color binding
				// only ever flows from balance to view.
				return Binding.DoNothing;
			}
		}
	}
}
