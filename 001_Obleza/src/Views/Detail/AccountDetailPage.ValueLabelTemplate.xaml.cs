/*
 * Sets the transactions list's item template in code, so each item is a small styled label showing
 * its YValue through a currency converter; resources are looked up on the page before the
 * application.
 */
using Xamarin.Forms;

namespace Obleza.Views.Detail
{
	public partial class AccountDetailPage : global::Obleza.Helpers.InitializableContentPage
	{
		private void InitializeTransactionsTemplate()
		{
			transactionsCollectionView.ItemTemplate = new DataTemplate(() =>
			{
				var valueLabel = new Label();
				valueLabel.SetBinding(Label.TextProperty, new Binding("YValue", converter: (IValueConverter)FindStaticResource("CurrencyConverter")));
				valueLabel.FontSize = 10;
				valueLabel.Style = (Style)FindStaticResource("NormalLabelColorStyle");

				var layout = new StackLayout();
				layout.Children.Add(valueLabel);
				return layout;
			});
		}

		private object FindStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			// Null when neither dictionary has the key, so the casts in the template give null
			// instead of throwing.
			return null;
		}
	}
}
