/*
 * Value identity for a server: it wraps an integer Id and exposes it publicly only through the
 * interface. Equality and hashing depend on that Id alone, and the hash code is the Id itself.
 */
using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    [PublicAPI]
    public class OrionServerIdentity :
        IOrionServerIdentity
    {
        /// <summary>
        /// Protected, so derived identities can read it; other callers see it through
        /// IOrionServerIdentity.Id.
        /// </summary>
        protected int Id { get; }

        public OrionServerIdentity(int id)
        {
            Id = id;
        }

        int IOrionServerIdentity.Id
        {
            get
            {
                return Id;
            }
        }

        public override string ToString()
        {
            return $"[SERVER Id: {Id}]";
        }

        /// <summary>
        /// This overload and Equals(object) both return false for null and for anything that is not
        /// a server identity, then fall back to the Id comparison. An OrionPoolIdentity with the
        /// same Id is therefore never equal to this one.
        /// </summary>
        public bool Equals(ILicenseConsumerIdentity other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            var typed = other as IOrionServerIdentity;
            return typed != null && Equals(typed);
        }

        public bool Equals(IOrionServerIdentity other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Compared through the interface, so any IOrionServerIdentity with the same Id
            // matches, an OrionServer included.
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var typed = obj as IOrionServerIdentity;
            return typed != null && Equals(typed);
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
