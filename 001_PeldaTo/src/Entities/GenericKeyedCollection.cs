/*
 * A KeyedCollection that takes each item's key from its Key property. It adds a lookup that
 * returns default instead of throwing, and an add path that skips items whose key is already
 * present.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PeldaTo.Entities;

/// <summary>
/// 任意のアイテムをキーを利用して保持するコレクション
/// </summary>
/// <typeparam name="TKey">キー</typeparam>
/// <typeparam name="TItem">値</typeparam>
public class GenericKeyedCollection<TKey, TItem> : KeyedCollection<TKey, TItem>
    where TItem :IEntityKey<TKey>

{
    protected override TKey GetKeyForItem(TItem item)
    {
        return item.Key;
    }

    /// <summary>
    /// 存在すれば指定したキーのアイテムを、なければNULLを返す
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public TItem TryItem(TKey key)
    {
        // For reference-type items default is null, so a missing key gives null here, whereas the
        // indexer would throw.
        TItem item = default(TItem);     

        if (this.Contains(key))
        {
            item = this[key];
        }

        return item;
    }

    public bool ContainsKey(TItem item)
    {
        return this.Contains(item.Key);
    }

    /// <summary>
    /// 追加
    /// </summary>
    /// <param name="collection">追加コレクション</param>
    public void AddRange(IEnumerable<TItem> collection)
    {
        if (collection != null)
        {
            foreach (TItem item in collection)
            {
                AddItem(item);
            }
        }
    }

    /// <summary>
    /// Unlike the inherited Add, which throws ArgumentException on a repeated key, a second item
    /// with an existing key is dropped silently and the first one is kept.
    /// </summary>
    public void AddItem(TItem item)
    {
        if (!Contains(item.Key))
        {
            base.Add(item);
        }
    }
}
