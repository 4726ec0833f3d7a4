/*
 * A FlexLayout set to row direction with wrapping that forwards ItemsSource and ItemTemplate to
 * BindableLayout, which builds and adds one child per item. Spacing is applied to each child as it
 * is added, as a margin of half the spacing on every side, so neighbours end up a full Spacing
 * apart.
 */
using System.Collections;
using Xamarin.Forms;

namespace Obleza.CustomControls
{
    /// <summary>
    /// Lays out one view per item of ItemsSource, built from ItemTemplate, in rows that wrap.
    /// </summary>
    public class WrapLayoutView : FlexLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(WrapLayoutView),
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemsSource(bindable, (IEnumerable)newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(WrapLayoutView),
            propertyChanged: (bindable, oldValue, newValue) => BindableLayout.SetItemTemplate(bindable, (DataTemplate)newValue));

        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(WrapLayoutView), 0d);

        public WrapLayoutView()
        {
            Direction = FlexDirection.Row;
            Wrap = FlexWrap.Wrap;
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public double Spacing
        {
            get => (double)GetValue(SpacingProperty);
            set => SetValue(SpacingProperty, value);
        }

        protected override void OnAdded(View view)
        {
            base.OnAdded(view);
            // Read only when a child is added, so a later Spacing change leaves existing children
            // as they are; for example, Spacing 8 gives a margin of 4 on all sides.
            view.Margin = Spacing / 2;
        }
    }
}
