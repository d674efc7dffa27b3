/*
 * Resource key with an integer ID. MakeNew stores the number unchanged, and the type is always
 * Resource, so it never equals a view key that has the same number.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "REID", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ResourceId : IntKeyBase 
    {
        public override WebResourceType ResourceType
        {
            get { return WebResourceType.Resource; }
        }

        public static ResourceId MakeNew(int id)
        {
            return new ResourceId {Id = id};
        }
    }
}
