/*
 * Builds the header template for a grouped list on the movements page, where each header is a
 * two-row grid with the group key shown as a short date above a thin gray line.
 */
namespace Obleza.Views.Tabs
{
	using global::Xamarin.Forms;

	public partial class MovementsPage : global::Obleza.Helpers.InitializableContentPage
	{
		private DataTemplate CreateDateHeaderTemplate()
		{
			// The factory runs again for each header the list creates, so each header gets its own
			// grid, label and separator.
			return new DataTemplate(() =>
			{
				var headerGrid = new Grid
				{
					RowDefinitions = (RowDefinitionCollection)new RowDefinitionCollectionTypeConverter().ConvertFromInvariantString("Auto,Auto"),
					Padding = new Thickness(2),
					Margin = new Thickness(2)
				};

				var dateLabel = new Label
				{
					HeightRequest = 30,
					VerticalOptions = LayoutOptions.End,
					VerticalTextAlignment = TextAlignment.End
				};
				// The standard "d" format gives a short date only when the group Key is a date
				// value.
				dateLabel.SetBinding(Label.TextProperty, new Binding("Key", stringFormat: "{0:d}"));
				// Looks up the style on the page first, then app-wide; if neither has it, the
				// label keeps its default look.
				if (Resources.TryGetValue("NormalLabelStyle", out var labelStyle)
					|| Application.Current?.Resources.TryGetValue("NormalLabelStyle", out labelStyle) == true)
				{
					dateLabel.Style = (Style)labelStyle;
				}
				Grid.SetRow(dateLabel, 0);
				headerGrid.Children.Add(dateLabel);

				var separator = new BoxView
				{
					HeightRequest = 2,
					BackgroundColor = Color.Gray
				};
				Grid.SetRow(separator, 1);
				headerGrid.Children.Add(separator);

				return headerGrid;
			});
		}
	}
}
