namespace Obleza.Views.ItemManagement
{
    using Obleza.Helpers;
    using Obleza.ViewModels.Base;
    using Obleza.ViewModels.ItemManagement;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class CategoriesPage : InitializableContentPage
    {
        public CategoriesPage()
        {
            InitializeComponent();

            transactionTypesView.ItemTemplate = CreateTransactionTypeTemplate();
            categoriesView.GroupHeaderTemplate = new DataTemplate(LoadDataTemplate);
            categoriesView.ItemTemplate = new DataTemplate(LoadCategoryItemTemplate);
        }

        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(CategoriesPage));
            this.FilterEntry = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Entry>(this, "FilterEntry");
        }

        private DataTemplate CreateTransactionTypeTemplate()
        {
            return new DataTemplate(() =>
            {
                var frame = new Frame
                {
                    Style = (Style)FindStaticResource("ListFrameStyle")
                };
                frame.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding(".", converter: (IValueConverter)FindStaticResource("TransactionTypeToColorConverter")));

                var windowsTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsWindows",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModelBase))),
                    Value = "True"
                };
                windowsTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.WidthRequestProperty,
                    Value = 180d
                });
                frame.Triggers.Add(windowsTrigger);

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty,
                    new Binding("SetSelectedTransactionTypeCommand",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(ViewModelBase))));
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                frame.GestureRecognizers.Add(tapGesture);

                var label = new Label();
                label.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)FindStaticResource("EnumConverter")));
                label.SetBinding(Label.TextColorProperty,
                    new Binding(".", converter: (IValueConverter)FindStaticResource("TransactionTypeToTextColorConverter")));
                label.VerticalOptions = LayoutOptions.Center;
                label.Margin = new Thickness(16d, 4d);
                label.HorizontalOptions = LayoutOptions.Center;

                frame.Content = label;
                return frame;
            });
        }
    }
}
