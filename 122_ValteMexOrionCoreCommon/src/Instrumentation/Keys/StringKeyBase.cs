/*
 * Base for instrumentation keys identified by a string, which compares and hashes keys by resource
 * type plus ID.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    public abstract class StringKeyBase : KeyBase
    {
        [System.Runtime.Serialization.DataMember(Name = "ID")]
        public string Id { get; set; }

        public override KeyBase Copy()
        {
            // As with the integer keys, every derived type needs a public parameterless
            // constructor for this copy to work.
            var cp = (StringKeyBase)Activator.CreateInstance(GetType());
            cp.Id = Id;
            return cp;
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", ResourceType, Id);
        }

        public override int GetHashCode()
        {
            // A null ID hashes like an empty one. Equality uses ordinal string comparison, so keys
            // that compare equal always hash equally.
            return ((int)this.ResourceType) ^ 13 * (Id ?? string.Empty).GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var oth = obj as StringKeyBase;
            return oth == null
                   ? false
                   : (oth.ResourceType == this.ResourceType) && (oth.Id == this.Id);
        }
    }
}
