/*
 * An in-memory IDataStore over a list that starts empty. AddItemAsync reports success without
 * storing anything, and GetItemsAsync returns that same list each time.
 */
using Obleza.Contracts.Interfaces;
using Obleza.Converters;
using Obleza.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Obleza.Services
{
    public class MockDataStore : IDataStore<IModelBase>
    {
        readonly List<IModelBase> items;
        public MockDataStore()
        {
            items = new List<IModelBase>();
            AccountImageIndexToImageSourceConverter oIconConverter = new AccountImageIndexToImageSourceConverter();
            Random rnd = new Random(); 
        }

        public async Task<bool> AddItemAsync(IModelBase item)
        {
            // Always true, and items stays unchanged, so later GetItemsAsync calls still return an
            // empty list.
            return await Task.FromResult(true);
        }

        public async Task<IEnumerable<IModelBase>> GetItemsAsync(bool forceRefresh = false)
        { 
            return await Task.FromResult(items);
        }
    }
}
