/*
 * Generic async store contract that adds one item or fetches all items, optionally forcing a
 * refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obleza.Services
{
    public interface IDataStore<T>
    {
        Task<bool> AddItemAsync(T item);
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
