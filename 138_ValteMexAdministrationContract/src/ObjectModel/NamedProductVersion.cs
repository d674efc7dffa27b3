/*
 * A product identifier, name and version with value equality over all three strings.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Administration.Contract.ObjectModel
{
    [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible", Justification = "This is DTO class.")]
    public class NamedProductVersion
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }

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
            // Requires an exact type match, so a subclass instance never equals a base instance
            // with the same values.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((NamedProductVersion)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts hash as 0, and each step multiplies by 397 inside unchecked, so
                // overflow wraps instead of throwing. The properties are settable, so changing one
                // after adding the object to a hash set means it can no longer be found there.
                var hashCode = (Id != null ? Id.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Version != null ? Version.GetHashCode() : 0);
                return hashCode;
            }
        }

        protected bool Equals(NamedProductVersion other)
        {
            return string.Equals(Id, other.Id) && string.Equals(Name, other.Name) && string.Equals(Version, other.Version);
        }
    }
}
