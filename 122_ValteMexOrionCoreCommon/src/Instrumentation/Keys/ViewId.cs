/*
 * View key with an integer ID. MakeNew keeps the given number, and the type is always View, so it
 * differs from a resource key with the same ID.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "VID", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ViewId : IntKeyBase
    {
        public override WebResourceType ResourceType
        {
            get { return WebResourceType.View; }
        }

        public static ViewId MakeNew(int id)
        {
            return new ViewId { Id = id };
        }
    }
}
