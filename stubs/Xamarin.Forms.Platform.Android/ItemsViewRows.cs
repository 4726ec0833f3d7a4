// Stand-in for the Android renderers of the items views (CollectionView, CarouselView): as they do,
// it builds the rows of an items view on a page the app shows, and builds them again on the main
// thread each time its items change: for each item its template (a selector picks one), the item
// as the row's BindingContext and the row as the view's logical child; for a grouped view also the
// group header and footer with the group as their context. Nothing is laid out or drawn. A row
// that throws while it is built throws on the main thread, as on the device.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.Platform.Android
{
    static class ItemsViewRows
    {
        static readonly ConditionalWeakTable<Page, object> pages = new ConditionalWeakTable<Page, object>();
        static readonly ConditionalWeakTable<ItemsView, Rows> views = new ConditionalWeakTable<ItemsView, Rows>();

        /// <summary>
        /// Builds the rows of the items views on the page, and of those that come onto it later.
        /// </summary>
        internal static void Show(Page page)
        {
            if (pages.TryGetValue(page, out _))
            {
                return;
            }
            pages.Add(page, null);
            page.DescendantAdded += (sender, e) => Watch(e.Element);
            page.DescendantRemoved += (sender, e) =>
            {
                if (e.Element is ItemsView view && views.TryGetValue(view, out var rows))
                {
                    views.Remove(view);
                    rows.Stop();
                }
            };
            WatchTree(page);
        }

        static void WatchTree(Element element)
        {
            Watch(element);
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                WatchTree(child);
            }
        }

        static void Watch(Element element)
        {
            if (element is ItemsView view && !views.TryGetValue(view, out _))
            {
                views.Add(view, new Rows(view));
            }
        }

        sealed class Rows
        {
            readonly ItemsView view;
            readonly List<Element> rows = new List<Element>();
            readonly List<INotifyCollectionChanged> sources = new List<INotifyCollectionChanged>();
            bool pending;
            bool stopped;

            public Rows(ItemsView view)
            {
                this.view = view;
                view.PropertyChanged += OnPropertyChanged;
                Rebuild();
            }

            public void Stop()
            {
                stopped = true;
                view.PropertyChanged -= OnPropertyChanged;
                Clear();
            }

            void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (e.PropertyName == ItemsView.ItemsSourceProperty.PropertyName
                    || e.PropertyName == ItemsView.ItemTemplateProperty.PropertyName
                    || e.PropertyName == GroupableItemsView.IsGroupedProperty.PropertyName
                    || e.PropertyName == GroupableItemsView.GroupHeaderTemplateProperty.PropertyName
                    || e.PropertyName == GroupableItemsView.GroupFooterTemplateProperty.PropertyName)
                {
                    Rebuild();
                }
            }

            void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
            {
                Rebuild();
            }

            void Rebuild()
            {
                if (!pending)
                {
                    pending = true;
                    Device.BeginInvokeOnMainThread(Build);
                }
            }

            void Build()
            {
                pending = false;
                if (stopped)
                {
                    return;
                }
                Clear();
                Listen(view.ItemsSource);
                if (view.ItemsSource == null)
                {
                    return;
                }
                var grouped = view as GroupableItemsView;
                foreach (var item in view.ItemsSource)
                {
                    if (grouped != null && grouped.IsGrouped && item is IEnumerable group)
                    {
                        Add(grouped.GroupHeaderTemplate, group);
                        Listen(group);
                        foreach (var child in group)
                        {
                            Add(view.ItemTemplate, child);
                        }
                        Add(grouped.GroupFooterTemplate, group);
                    }
                    else
                    {
                        Add(view.ItemTemplate, item);
                    }
                }
            }

            void Add(DataTemplate template, object item)
            {
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, view);
                }
                if (template == null)
                {
                    return;
                }
                var row = (Element)template.CreateContent();
                row.BindingContext = item;
                rows.Add(row);
                view.AddLogicalChild(row);
            }

            void Listen(IEnumerable items)
            {
                if (items is INotifyCollectionChanged source)
                {
                    source.CollectionChanged += OnCollectionChanged;
                    sources.Add(source);
                }
            }

            void Clear()
            {
                foreach (var source in sources)
                {
                    source.CollectionChanged -= OnCollectionChanged;
                }
                sources.Clear();
                foreach (var row in rows)
                {
                    view.RemoveLogicalChild(row);
                }
                rows.Clear();
            }
        }
    }
}
