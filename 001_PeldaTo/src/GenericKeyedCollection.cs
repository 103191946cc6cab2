/*
 * A KeyedCollection whose items carry their own key. TryItem returns default instead of throwing
 * for a missing key, and AddItem and AddRange skip items whose key is already present, so the
 * first item with a given key stays.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeldaTo
{
    public class GenericKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem> where TItem : IEntityKey<TKey>
    {
        protected override TKey GetKeyForItem(TItem item)
        {
            return item.Key;
        }

        public TItem TryItem(TKey key)
        {
            var result = default(TItem);

            if (this.Contains(key))
            {
                result = this[key];
            }

            return result;
        }

        public bool ContainsKey(TItem item)
        {
            return this.Contains(item.Key);
        }

        public void AddRange(IEnumerable<TItem> collection)
        {
            // A null collection is ignored.
            if (collection == null)
            {
                return;
            }

            foreach (var item in collection)
            {
                this.AddItem(item);
            }
        }

        public void AddItem(TItem item)
        {
            if (!this.Contains(item.Key))
            {
                this.Add(item);
            }
        }
    }
}
