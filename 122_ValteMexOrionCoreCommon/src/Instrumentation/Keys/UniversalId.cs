/*
 * Universal key with a string ID. MakeNew keeps the given string, null included, and the type is
 * always Universal, which keeps it apart from page and request keys in comparisons.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "UID", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class UniversalId : StringKeyBase
    {
        public override WebResourceType ResourceType
        {
            get { return WebResourceType.Universal; }
        }

        public static UniversalId MakeNew(string id)
        {
            return new UniversalId {Id = id};
        }
    }
}
