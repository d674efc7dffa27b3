/*
 * Represents a property that a host entity exposes from another property, built on the original's
 * internal element and reusing the original's metadata. Features are taken from the parent when it
 * supports features and are null otherwise. Equality and hashing depend only on the original
 * property, so inherited copies of the same original compare equal whatever their host.
 */
using System.Collections.Generic;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class InheritedProperty : Property, IInheritedProperty
    {
        private readonly Property _originalProperty;

        IProperty IInheritedProperty.OriginalProperty
        {
            get { return OriginalProperty; }
        }

        public Property OriginalProperty
        {
            get { return _originalProperty; }
        }

        internal InheritedProperty(EntityType hostEntity, Property originalProperty)
            : base(hostEntity, originalProperty.InternalPropertyElement)
        {
            // The base call already dereferences originalProperty, so a null original fails before
            // this check runs.
            ArgumentCheck.NotNull(hostEntity, "hostEntity");
            _originalProperty = originalProperty;
        }

        protected override IMap<string, IMetadata> GetMetadata()
        {
            // Returns the original property's metadata rather than building a collection for this
            // property.
            return OriginalProperty.Metadata;
        }

        public override IEnumerable<string> Features
        {
            get { return (Parent as IEntityWithFeatures)?.Features; }
        }

        public override bool Equals(object obj)
        {
            var entityType = obj as InheritedProperty;
            if (entityType != null)
            {
                return Equals(entityType);
            }
            return base.Equals(obj);
        }

        public bool Equals(InheritedProperty other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Two inherited properties are equal when they wrap equal originals, even when their
            // host entities differ.
            return object.Equals(other.OriginalProperty, OriginalProperty);
        }

        public override int GetHashCode()
        {
            // This matches Equals, so equal inherited properties land in the same hash bucket.
            return OriginalProperty == null ? 0 : OriginalProperty.GetHashCode();
        }
    }
}
