/*
 * Request key with a string ID. MakeNew stores the string unchanged, and the type is always
 * Request, so a request and a page with the same ID never compare equal.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    [System.Runtime.Serialization.DataContract(Name = "RID", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class RequestId : StringKeyBase
    {
        public override WebResourceType ResourceType
        {
            get { return WebResourceType.Request; }
        }

        public static RequestId MakeNew(string id)
        {
            return new RequestId {Id = id};
        }
    }
}
