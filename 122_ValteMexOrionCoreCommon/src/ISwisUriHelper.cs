/*
 * Contract for resolving Swis URIs for net objects, one at a time by key or int id, or in a batch
 * returned as a lookup keyed by NetObjectKey.
 */
using System.Linq;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common
{
    public interface ISwisUriHelper
    {
       ILookup<NetObjectKey, string> GetSwisUriBatch(string netObject, params NetObjectKey[] entityIds);

       string GetSwisUri(string netObject, NetObjectKey entityId);

       string GetSwisUri(string netObject, int entityId);
    }
}
