/*
 * Page key with a string ID. MakeNew wraps the given string as is, and the resource type is always
 * Page, which the base uses for equality and hashing.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "PID", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class PageId : StringKeyBase
    {
        public override WebResourceType ResourceType
        {
            get { return WebResourceType.Page; }
        }

        public static PageId MakeNew(string id)
        {
            return new PageId {Id = id};
        }
    }
}
