// Stand-in for Xamarin.CommunityToolkit: Grouping, a keyed group of items for grouped lists.
using System.Collections.Generic;

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public class Grouping<TKey, TItem> : ObservableRangeCollection<TItem>
    {
        public Grouping(TKey key, IEnumerable<TItem> items)
            : base(items)
        {
            Key = key;
        }

        public TKey Key { get; }

        public new IList<TItem> Items => base.Items;
    }
}
