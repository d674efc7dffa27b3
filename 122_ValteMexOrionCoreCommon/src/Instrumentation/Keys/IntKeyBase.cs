/*
 * Base for instrumentation keys identified by an integer, which compares and hashes keys by
 * resource type plus ID.
 */
using System;

namespace ValteMex.Orion.Core.Common.Instrumentation.Keys
{
    [Serializable]
    public abstract class IntKeyBase : KeyBase
    {
        [System.Runtime.Serialization.DataMember(Name = "ID")]
        public int Id { get; set; }

        public override KeyBase Copy()
        {
            // This creates an instance of the runtime type, so each derived key needs a public
            // parameterless constructor.
            var cp = (IntKeyBase)Activator.CreateInstance(GetType());
            cp.Id = Id;
            return cp;
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}", ResourceType, Id);
        }

        public override int GetHashCode()
        {
            // Multiplication binds tighter than XOR: type 2 with ID 3 gives 2 ^ 39 = 37.
            return ((int)this.ResourceType) ^ 13 * this.Id;
        }

        public override bool Equals(object obj)
        {
            var oth = obj as IntKeyBase;
            return oth == null
                   ? false
                   : (oth.ResourceType == this.ResourceType) && (oth.Id == this.Id);
        }
    }
}
