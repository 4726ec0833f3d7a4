/*
 * Builds in code the visual tree for one exclusion row of a list: a three-column grid holding a
 * bound text label plus edit and delete buttons. Both buttons send the row's own data item to
 * commands on the nearest ancestor RecurringEditionViewModel binding context, and the row hides
 * itself when its item is flagged as deleted. Styles are resolved by key through FindResource,
 * which must find every key or throw.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition {
	public partial class RecurringEditionPage {
		private sealed partial class ExclusionItemTemplate {
		internal object LoadDataTemplate () {
			var grid = new Grid ();
			// The label takes all width left over after the two buttons take their natural size;
			// it has no column set, so it stays in column 0.
			grid.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter ().ConvertFromInvariantString ("*,Auto,Auto");
			// Hides the whole row while IsDeleted matches, so a deleted exclusion can stay in the
			// bound collection without being shown.
			var deletedTrigger = new DataTrigger (typeof(Grid)) {
				Binding = new Binding ("IsDeleted"), Value = "True"
			};
			deletedTrigger.Setters.Add (new Setter {
				Property = VisualElement.IsVisibleProperty, Value = false
			});
			grid.Triggers.Add (deletedTrigger);

			var label = new Label ();
			label.SetBinding (Label.TextProperty, new Binding ("DisplayText"));
			label.Style = (Style)FindResource ("NormalLabelStyle");
			label.Margin = new Thickness (8, 4);
			grid.Children.Add (label);

			var editFrame = new Frame ();
			editFrame.SetValue (Grid.ColumnProperty, 1);
			editFrame.Style = (Style)FindResource ("ListFrameButtonStyle");
			var editTap = new TapGestureRecognizer ();
			// The row's binding context is the exclusion item itself, so the command has to be
			// found on the ancestor view model instead.
			editTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("EditExclusionCommand",
				source: new RelativeBindingSource (RelativeBindingSourceMode.FindAncestorBindingContext, typeof(RecurringEditionViewModel))));
			// The "." path passes the row's whole item, so the command knows which exclusion was
			// tapped.
			editTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			editFrame.GestureRecognizers.Add (editTap);
			var editDark = ((IMarkupExtension)new ImageExtension { Source = "Buttons.edit_dark" }).ProvideValue (null);
			var editLight = ((IMarkupExtension)new ImageExtension { Source = "Buttons.edit_light" }).ProvideValue (null);
			var editImage = new SvgCachedImage ();
			// The light-theme image comes first and the dark-theme image second.
			editImage.SetOnAppTheme<object> (CachedImage.SourceProperty, editLight, editDark);
			editImage.Style = (Style)FindResource ("RoundButtonImageStyle");
			editFrame.Content = editImage;
			grid.Children.Add (editFrame);

			var deleteFrame = new Frame ();
			deleteFrame.SetValue (Grid.ColumnProperty, 2);
			deleteFrame.Style = (Style)FindResource ("ListFrameButtonStyle");
			var deleteTap = new TapGestureRecognizer ();
			deleteTap.SetBinding (TapGestureRecognizer.CommandProperty, new Binding ("DeleteExclusionCommand",
				source: new RelativeBindingSource (RelativeBindingSourceMode.FindAncestorBindingContext, typeof(RecurringEditionViewModel))));
			deleteTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, new Binding ("."));
			deleteFrame.GestureRecognizers.Add (deleteTap);
			var deleteDark = ((IMarkupExtension)new ImageExtension { Source = "Buttons.delete_dark" }).ProvideValue (null);
			var deleteLight = ((IMarkupExtension)new ImageExtension { Source = "Buttons.delete_light" }).ProvideValue (null);
			var deleteImage = new SvgCachedImage ();
			deleteImage.SetOnAppTheme<object> (CachedImage.SourceProperty, deleteLight, deleteDark);
			deleteImage.Style = (Style)FindResource ("RoundButtonImageStyle");
			deleteFrame.Content = deleteImage;
			grid.Children.Add (deleteFrame);
			return grid;
		}

		/// <summary>
		/// Walks parentValues in order and returns the first match. For each entry, a visual
		/// element's own Resources are checked before a plain ResourceDictionary. Application
		/// resources are the last fallback.
		/// </summary>
		private object FindResource (string key) {
			if (parentValues != null) {
				foreach (var parent in parentValues) {
					if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue (key, out var elementValue))
						return elementValue;
					if (parent is ResourceDictionary dictionary && dictionary.TryGetValue (key, out var dictionaryValue))
						return dictionaryValue;
				}
			}
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out var applicationValue))
				return applicationValue;
			// A missing key throws instead of returning null, so a mistyped style key fails as
			// soon as the template is built.
			throw new KeyNotFoundException ($"StaticResource not found for key {key}");
		}
		}
	}
}
