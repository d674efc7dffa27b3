/*
 * Abstract root of the instrumentation keys: each key reports its resource type and can copy
 * itself.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    public abstract class KeyBase
    {        
        public abstract WebResourceType ResourceType { get; }
        public abstract KeyBase Copy();
    }
}
