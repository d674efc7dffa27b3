/*
 * Defines the handler signature for events carrying key-value cache arguments.
 */
namespace ValteMex.Netflow.Utils
{
    /// <summary>
    /// Handlers receive the sender and args typed by the same TKey and TValue.
    /// </summary>
    public delegate void KeyValueCacheEventHandler<TKey, TValue>(object sender, KeyValueCacheEventArgs<TKey, TValue> e);
}
