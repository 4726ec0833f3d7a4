/*
 * Builds, in code, the visual tree for one category row of a selection list. Each row is a framed
 * horizontal strip holding a colored bar, an SVG icon and the category name, all bound to the row
 * item's properties. Tapping the frame runs the page view model's selection command with the item
 * as parameter. Triggers indent and narrow the bar for non-parent categories. Styles and the color
 * converter are looked up through FindResource.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

using Obleza.ViewModels.Selection;

using Xamarin.Forms;

namespace Obleza.Views.Selection;

public partial class CategorySelectionPage : Obleza.Helpers.InitializableContentPage
{
	private sealed partial class CategoryItemTemplate
	{
		/// <summary>
		/// Elements searched in order by FindResource; when null, lookup goes straight to
		/// application resources.
		/// </summary>
		internal object[] parentValues;

		/// <summary>
		/// Sets no binding context, so every binding resolves against the item the hosting list
		/// assigns to the returned Grid.
		/// </summary>
		internal object LoadDataTemplate()
		{
			Grid result = new Grid
			{
				Margin = new Thickness(2.0)
			};

			Frame frame = new Frame
			{
				Style = (Style)FindResource("ListFrameStyle"),
				Margin = new Thickness(8.0, 2.0)
			};

			TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
			// The row's own context is the category item, so the command is found by walking up to
			// the nearest ancestor whose context is a CategorySelectionViewModel.
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectedCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CategorySelectionViewModel))));
			// "." passes the whole bound item as the command parameter.
			tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			frame.GestureRecognizers.Add(tapGestureRecognizer);

			StackLayout stackLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(2.0)
			};

			BoxView boxView = new BoxView
			{
				CornerRadius = new CornerRadius(2.0),
				WidthRequest = 10.0,
				Margin = new Thickness(8.0, 0.0, 0.0, 0.0)
			};
			boxView.SetBinding(VisualElement.BackgroundColorProperty, new Binding("TransactionType", converter: (IValueConverter)FindResource("TransactionTypeToColorConverter")));

			// For non-parent rows these two triggers move the bar's left margin from 8 to 32 and
			// its width from 10 to 6, so children look nested.
			MultiTrigger multiTrigger = new MultiTrigger(typeof(BoxView));
			multiTrigger.Conditions.Add(new BindingCondition
			{
				Binding = new Binding("IsParentCategory"),
				Value = "False"
			});
			multiTrigger.Setters.Add(new Setter
			{
				Property = View.MarginProperty,
				Value = new Thickness(32.0, 0.0, 0.0, 0.0)
			});
			boxView.Triggers.Add(multiTrigger);

			DataTrigger dataTrigger = new DataTrigger(typeof(BoxView))
			{
				Binding = new Binding("IsParentCategory"),
				Value = "False"
			};
			dataTrigger.Setters.Add(new Setter
			{
				Property = VisualElement.WidthRequestProperty,
				Value = 6.0
			});
			boxView.Triggers.Add(dataTrigger);

			stackLayout.Children.Add(boxView);

			SvgCachedImage svgCachedImage = new SvgCachedImage
			{
				Margin = new Thickness(8.0),
				WidthRequest = 30.0,
				HeightRequest = 30.0
			};
			svgCachedImage.SetBinding(CachedImage.SourceProperty, new Binding("Image"));
			stackLayout.Children.Add(svgCachedImage);

			Label label = new Label
			{
				VerticalOptions = LayoutOptions.Center,
				Style = (Style)FindResource("NormalLabelStyle")
			};
			label.SetBinding(Label.TextProperty, new Binding("Name"));
			stackLayout.Children.Add(label);

			frame.Content = stackLayout;
			result.Children.Add(frame);
			return result;
		}

		/// <summary>
		/// Checks each element's own resources in parentValues order before falling back to
		/// application resources and their merged dictionaries; a key found nowhere throws.
		/// </summary>
		private object FindResource(string key)
		{
			if (parentValues != null)
			{
				foreach (object parent in parentValues)
				{
					if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
					{
						return value;
					}
				}
			}
			// A key absent from both parentValues and application resources throws here, so the
			// whole template fails to build.
			return Application.Current.Resources.TryGetValue(key, out var appValue) ? appValue : throw new System.Collections.Generic.KeyNotFoundException(key);
		}
	}
}
