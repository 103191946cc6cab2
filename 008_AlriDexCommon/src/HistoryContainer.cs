/*
 * Pairs a key and value with a clone of the given or ambient transaction, and compares containers
 * by exact type, key reference and value equality.
 */
using System.Transactions;

namespace AlriDex.Common;

public class HistoryContainer(object key, object value, Transaction transaction = null)
{
    public virtual bool CanAddBuffer { get; set; } = true;
    
    public object Key { get; set; } = key;

    public object Value { get; set; } = value;

    /// <summary>
    /// Clones the passed transaction, or else Transaction.Current; stays null when neither exists.
    /// </summary>
    public Transaction Transaction { get; set; } = (transaction ?? Transaction.Current)?.Clone();

    public override int GetHashCode()
    {
        // Key is left out of the hash, which stays consistent because equal containers always
        // share type and Value.
        return GetType().GetHashCode() ^ (Value?.GetHashCode() ?? 0);
    }

    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType()) return false;
        var p = (HistoryContainer)obj;
        // Key uses reference equality, so two separately boxed 5s are different keys.
        return (Key == p.Key && (Value != null ? Value.Equals(p.Value) : p.Value == null));
    }

    public static bool operator ==(HistoryContainer c1, HistoryContainer c2)
    {
        // Casting to object keeps these null checks from recursively calling this operator.
        if ((object)c1 == null) return (object)c2 == null;
        if ((object)c2 == null) return false;
        return c1.Equals(c2);
    }

    public static bool operator !=(HistoryContainer c1, HistoryContainer c2)
    {
        return !(c1 == c2);
    }
}
