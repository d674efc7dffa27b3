/*
 * Pairs a net object string with an optional instance site id and gives the pair value equality
 * that ignores the string's case.
 */
using System;
namespace ValteMex.Orion.Platform.Models
{
    public class NetObjectInstanceSiteId
    {
        public string NetObject { get; private set; }
        public int? InstanceSiteId { get; private set; }

        public NetObjectInstanceSiteId(string netObject, int? instanceSiteId = null)
        {
            NetObject = netObject;
            InstanceSiteId = instanceSiteId;
        }

        public override bool Equals(object obj)
        {
            var objCompared = obj as NetObjectInstanceSiteId;
            if (objCompared != null)
            {
                return string.Equals(NetObject, objCompared.NetObject, StringComparison.InvariantCultureIgnoreCase)
                        && InstanceSiteId == objCompared.InstanceSiteId;
            }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Upper-casing before hashing gives "N:1" and "n:1" with the same site id one hash
            // code, matching Equals, which treats them as equal.
            return $"{NetObject?.ToUpperInvariant()}_{InstanceSiteId}".GetHashCode();
        }
    }
}
