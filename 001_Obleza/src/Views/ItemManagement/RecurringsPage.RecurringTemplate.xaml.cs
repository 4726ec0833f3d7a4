/*
 * Builds the row template for the recurring-items list in code. Each row is a SwipeView whose
 * right-hand swipe items edit or delete the row's item, wrapped around a framed grid holding a
 * RecurringItemView and a pair of tap buttons that do the same. Each command is found by walking
 * up to an ancestor binding context of a view-model type, and each passes the row's own item as
 * its parameter. Colours, styles and icons are looked up through GetResource each time a row is
 * created. The inline buttons show only while the view model's IsWindows is true.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.Base;
using Obleza.ViewModels.ItemManagement;
using Obleza.Views.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AndroidSpecific = Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace Obleza.Views.ItemManagement
{
	public partial class RecurringsPage : InitializableContentPage
	{
		/// <summary>
		/// Each get returns a new DataTemplate. Its factory lambda runs once for every row the list
		/// creates, so every row gets its own controls and bindings.
		/// </summary>
		internal static DataTemplate LoadDataTemplate
		{
			get
			{
				return new DataTemplate(() =>
				{
					var swipeView = new SwipeView();
					// This is an Android platform setting. Drag mode moves the swipe items in
					// together with the content.
					swipeView.SetValue(AndroidSpecific.SwipeView.SwipeTransitionModeProperty, AndroidSpecific.SwipeTransitionMode.Drag);
					swipeView.SetAppThemeColor(VisualElement.BackgroundColorProperty,
						(Color)GetResource("PageBackground_Light"),
						(Color)GetResource("PageBackground_Dark"));

					var editItem = new SwipeItem()
					{
						Text = "",
						BackgroundColor = (Color)GetResource("EditColor"),
						IconImageSource = "edit_light.png"
					};
					// The row's own binding context is its item. The command is therefore taken
					// from the first ancestor whose binding context is a RecurringsViewModel, and
					// "." passes the item itself as the parameter.
					editItem.SetBinding(MenuItem.CommandProperty, new Binding("EditCommand",
						source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(RecurringsViewModel))));
					editItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

					var deleteItem = new SwipeItem()
					{
						Text = "",
						BackgroundColor = (Color)GetResource("DeleteColor"),
						IsDestructive = true,
						IconImageSource = "delete_light.png"
					};
					deleteItem.SetBinding(MenuItem.CommandProperty, new Binding("DeleteCommand",
						source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(RecurringsViewModel))));
					deleteItem.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));

					// The order in this collection is the order the items appear in, edit first
					// and delete second.
					swipeView.RightItems = new SwipeItems()
					{
						editItem,
						deleteItem
					};

					var itemView = new RecurringItemView();
					Grid.SetColumn(itemView, 0);

					var editImage = new SvgCachedImage()
					{
						Style = (Style)GetResource("RoundButtonImageStyle")
					};
					// The markup extension is called directly with no service provider, giving a
					// light and a dark source. SetOnAppTheme switches between them when the theme
					// changes.
					editImage.SetOnAppTheme(CachedImage.SourceProperty,
						((IMarkupExtension)new ImageExtension() { Source = "Buttons.edit_light" }).ProvideValue(null),
						((IMarkupExtension)new ImageExtension() { Source = "Buttons.edit_dark" }).ProvideValue(null));

					var editTap = new TapGestureRecognizer();
					// Unlike the swipe items, the tap commands look for an ancestor context of
					// type ItemsViewModelBase rather than RecurringsViewModel.
					editTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditCommand",
						source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ItemsViewModelBase))));
					editTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

					var editFrame = new Frame()
					{
						Style = (Style)GetResource("ListFrameButtonStyle"),
						Content = editImage,
						GestureRecognizers =
						{
							editTap
						}
					};

					var deleteImage = new SvgCachedImage()
					{
						Style = (Style)GetResource("RoundButtonImageStyle")
					};
					deleteImage.SetOnAppTheme(CachedImage.SourceProperty,
						((IMarkupExtension)new ImageExtension() { Source = "Buttons.delete_light" }).ProvideValue(null),
						((IMarkupExtension)new ImageExtension() { Source = "Buttons.delete_dark" }).ProvideValue(null));

					var deleteTap = new TapGestureRecognizer();
					deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DeleteCommand",
						source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ItemsViewModelBase))));
					deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

					var deleteFrame = new Frame()
					{
						Style = (Style)GetResource("ListFrameButtonStyle"),
						Content = deleteImage,
						GestureRecognizers =
						{
							deleteTap
						}
					};

					var buttonsLayout = new StackLayout()
					{
						HorizontalOptions = LayoutOptions.EndAndExpand,
						Orientation = StackOrientation.Horizontal,
						Children =
						{
							editFrame,
							deleteFrame
						}
					};
					Grid.SetColumn(buttonsLayout, 1);
					// Only the inline buttons depend on IsWindows. The swipe items are attached
					// whatever its value.
					buttonsLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWindows",
						source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(RecurringsViewModel))));

					var mainFrame = new Frame()
					{
						Style = (Style)GetResource("ListFrameStyle"),
						Content = new Grid()
						{
							ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("*,Auto"),
							Children =
							{
								itemView,
								buttonsLayout
							}
						}
					};

					var mainGrid = new Grid()
					{
						Margin = new Thickness(2),
						Children =
						{
							mainFrame
						}
					};

					swipeView.Content = mainGrid;
					return swipeView;
				});
			}
		}

		/// <summary>
		/// The indexer of the application's resources does not look into dictionaries merged by
		/// Source (the colours and styles), so the lookup goes through TryGetValue first.
		/// </summary>
		private static object GetResource(string key)
		{
			// If TryGetValue finds nothing, the indexer is still called. A key that is missing
			// everywhere therefore throws while the row is being created.
			return Application.Current.Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
		}
	}
}
