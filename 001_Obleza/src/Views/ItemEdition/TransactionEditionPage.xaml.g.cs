using System;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Obleza.Helpers;
using Obleza.ViewModels.DataDisplay;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace Obleza.Views.ItemEdition
{
	public partial class TransactionEditionPage : InitializableContentPage
	{
		private sealed partial class LoanItemTemplate
		{
			internal object[] parentValues;

			internal object LoadDataTemplate()
			{
				var listFrame = new Frame();
				var nameScope = new NameScope();
				NameScope.SetNameScope(listFrame, nameScope);

				listFrame.Style = (Style)ProvideMarkupValue(new StaticResourceExtension { Key = "ListFrameStyle" }, VisualElement.StyleProperty, nameScope, 360, 40, listFrame);

				var windowsTrigger = new DataTrigger(typeof(Frame))
				{
					Binding = new Binding("IsWindows", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransactionEditionViewModel))),
					Value = "True"
				};
				windowsTrigger.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 180d });
				listFrame.Triggers.Add(windowsTrigger);

				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SetSelectedLoanCommand", source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(TransactionEditionViewModel))));
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new TypedBinding<RecurringItemViewModel, RecurringItemViewModel>(item => (item, true), null, null));
				listFrame.GestureRecognizers.Add(tapGestureRecognizer);

				var stackLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Margin = new Thickness(4d)
				};

				var categoryImage = new SvgCachedImage();
				categoryImage.SetValue(CachedImage.SourceProperty, ProvideMarkupValue(new ImageExtension { Source = "Items.loan" }, CachedImage.SourceProperty, nameScope, 373, 63, categoryImage, stackLayout, listFrame));
				categoryImage.Margin = new Thickness(1d);
				categoryImage.Style = (Style)ProvideMarkupValue(new StaticResourceExtension { Key = "CategoryImageStyle" }, VisualElement.StyleProperty, nameScope, 373, 113, categoryImage, stackLayout, listFrame);
				stackLayout.Children.Add(categoryImage);

				var loanNameLabel = new Label();
				loanNameLabel.SetBinding(Label.TextProperty, new TypedBinding<RecurringItemViewModel, string>(
					item => item != null ? (item.LoanName, true) : default((string, bool)),
					(item, value) =>
					{
						if (item != null)
						{
							item.LoanName = value;
						}
					},
					new[] { new Tuple<Func<RecurringItemViewModel, object>, string>(item => item, "LoanName") }));
				loanNameLabel.VerticalOptions = LayoutOptions.Center;
				stackLayout.Children.Add(loanNameLabel);

				listFrame.Content = stackLayout;
				return listFrame;
			}

			private object ProvideMarkupValue(IMarkupExtension extension, BindableProperty property, INameScope nameScope, int line, int position, params object[] targets)
			{
				var objectAndParents = new object[targets.Length + parentValues.Length];
				Array.Copy(targets, 0, objectAndParents, 0, targets.Length);
				Array.Copy(parentValues, 0, objectAndParents, targets.Length, parentValues.Length);

				var valueTargetProvider = new SimpleValueTargetProvider(objectAndParents, property, nameScope);
				var serviceProvider = new XamlServiceProvider();
				serviceProvider.Add(typeof(IProvideValueTarget), valueTargetProvider);
				serviceProvider.Add(typeof(IReferenceProvider), valueTargetProvider);

				var namespaceResolver = new XmlNamespaceResolver();
				namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
				namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
				namespaceResolver.Add("h", "clr-namespace:Obleza.Helpers");
				namespaceResolver.Add("viewmodels", "clr-namespace:Obleza.ViewModels.ItemEdition");
				namespaceResolver.Add("ffSvg", "clr-namespace:FFImageLoading.Svg.Forms;assembly=FFImageLoading.Svg.Forms");
				namespaceResolver.Add("beh", "clr-namespace:Obleza.Behaviors");
				namespaceResolver.Add("cc", "clr-namespace:Obleza.CustomControls");
				namespaceResolver.Add("enum", "clr-namespace:Obleza.Contracts.Enums");
				namespaceResolver.Add("datadisplay", "clr-namespace:Obleza.ViewModels.DataDisplay");
				serviceProvider.Add(typeof(IXamlTypeResolver), new XamlTypeResolver(namespaceResolver, typeof(LoanItemTemplate).Assembly));
				serviceProvider.Add(typeof(IXmlLineInfoProvider), new XmlLineInfoProvider(new XmlLineInfo(line, position)));

				return extension.ProvideValue(serviceProvider);
			}
		}
	}
}
