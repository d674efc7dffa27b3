/*
 * Value identity for a pool: it wraps an integer Id and exposes it publicly only through the
 * interface. Equality and hashing depend on that Id alone, and the hash code is the Id itself.
 */
using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    [PublicAPI]
    public class OrionPoolIdentity :
        IOrionPoolIdentity
    {
        /// <summary>
        /// Protected, so derived identities can read it; other callers see it through
        /// IOrionPoolIdentity.Id.
        /// </summary>
        protected int Id { get; }

        public OrionPoolIdentity(int id)
        {
            Id = id;
        }

        int IOrionPoolIdentity.Id
        {
            get
            {
                return Id;
            }
        }

        public override string ToString()
        {
            return $"[POOL Id: {Id}]";
        }

        /// <summary>
        /// This overload and Equals(object) both return false for null and for anything that is not
        /// a pool identity, then fall back to the Id comparison. An OrionServerIdentity with the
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

            var typed = other as IOrionPoolIdentity;
            return typed != null && Equals(typed);
        }

        public bool Equals(IOrionPoolIdentity other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Compared through the interface, so any IOrionPoolIdentity with the same Id matches,
            // an OrionPool included.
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

            var typed = obj as IOrionPoolIdentity;
            return typed != null && Equals(typed);
        }

        public override int GetHashCode()
        {
            return Id;
        }
    }
}
