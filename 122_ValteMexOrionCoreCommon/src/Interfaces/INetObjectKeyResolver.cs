/*
 * Resolves keys of a net object type to NetObjectKey singly or in batch; a batch ILookup may hold
 * several or no results per key.
 */
using System.Linq;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    public interface INetObjectKeyResolver
    {
        NetObjectKey GetNetObjectKey(string netObject, object key);

        ILookup<object, NetObjectKey> GetNetObjectKeyBatch(string netObject, object[] keys);
    }
}
