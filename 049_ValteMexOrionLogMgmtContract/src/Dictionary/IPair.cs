/*
 * Read-only key/value pair, covariant in both the key and value types.
 */
namespace ValteMex.Orion.LogMgmt.Contract.Dictionary
{
    public interface IPair<out TKey, out TValue>
    {
        TKey Key { get; }
        TValue Value { get; }
    }
}
