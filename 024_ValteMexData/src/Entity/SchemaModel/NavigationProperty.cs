/*
 * Represents a property that leads from one entity to another through a relationship named in the
 * schema. Resolve looks the relationship up by name and stores it, and TargetEntityType works only
 * after that has succeeded. TargetEntityType returns the end of the relationship that is not the
 * owning entity. The nested InternalNavProperty carries the relationship name and builds the
 * property attributes from the group-by, filter and internal flags, always adding Injected.
 */
using System;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class NavigationProperty : Property, INavigationProperty
    {
        private Relationship _relationship;

        public NavigationProperty(EntityType parent, InternalNavProperty internalElement)
            : base(parent, internalElement)
        {
        }

        IEntityType INavigationProperty.TargetEntityType
        {
            get { return TargetEntityType; }
        }

        public EntityType TargetEntityType
        {
            get
            {
                // This throws before Resolve has run, or when Resolve could not find the
                // relationship.
                if (_relationship == null)
                    throw new InvalidOperationException(string.Format("Unable to resolve type for navigation property {0}", Name));
                // For a relationship from Order to Customer, the property on Order yields Customer
                // and the one on Customer yields Order. When both ends are the parent, the source
                // check wins and the target end's type is returned.
                if (_relationship.Source.EntityType == Parent)
                {
                    return _relationship.Target.EntityType;
                }
                if (_relationship.Target.EntityType == Parent)
                {
                    return _relationship.Source.EntityType;
                }
                // This is reached when the owning entity sits on neither end of the named
                // relationship.
                throw new InvalidOperationException(string.Format("Navigation property {0} not found as source or target of relationship {1}", Name, _relationship.Name));
            }
        }

        IRelationship INavigationProperty.Relationship
        {
            get { return Relationship; }
        }

        public Relationship Relationship
        {
            get { return _relationship; }
        }

        public string RelationshipType
        {
            get
            {
                return InternalNavigationProperty.RelationTypeName;
            }
        }

        internal override void Resolve(ResolveContext context)
        {
            // For an unknown relationship name, an error is recorded, _relationship stays null and
            // the base Resolve is skipped.
            if (!context.Schema.Relationships.ContainsKey(RelationshipType))
            {
                context.AddError(ErrorCode.UnknownRelation, SchemaErrorSeverity.Error, Errors.UnknownRelationShip(RelationshipType));
                return;
            }

            _relationship = context.Schema.Relationships[RelationshipType];

            // The base resolve runs only once the relationship is set.
            base.Resolve(context);
        }

        internal InternalNavProperty InternalNavigationProperty
        {
            get { return (InternalNavProperty)InternalElement; }
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            // The generic visitor receives this object typed as a Property.
            return visitor.Visit((Property)this);
        }

        internal class InternalNavProperty : Internal
        {
            private readonly string _relationTypeName;

            /// <summary>
            /// This short form uses no display name, all flags false, no metadata and no features.
            /// </summary>
            internal InternalNavProperty(string relationTypeName, string propertyName, string targetEntityType)
                : this(relationTypeName, propertyName, targetEntityType, string.Empty, false, false, null, false, null)
            {
            }

            /// <summary>
            /// Most base arguments are fixed empty strings or nulls. Access control comes from
            /// SchemaElementInternalFactory.AccessControl().
            /// </summary>
            internal InternalNavProperty(
                string relationTypeName,
                string propertyName,
                string targetEntityType,
                string displayName,
                bool groupBy,
                bool filterBy,
                MetadataCollection metaData,
                bool isInternal,
                System.Collections.Generic.IEnumerable<string> features)
                : base(
                    propertyName,
                    targetEntityType,
                    GetAttributes(groupBy, filterBy, isInternal),
                    SchemaElementInternalFactory.AccessControl(),
                    displayName,
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    String.Empty,
                    null,
                    metaData,
                    default(SourcePositionInfo),
                    null,
                    String.Empty,
                    null,
                    false,
                    features)
            {
                _relationTypeName = relationTypeName;
            }

            private static PropertyAttributes GetAttributes(bool groupBy, bool filterBy, bool isInternal)
            {
                // Injected is always set. For example, groupBy and isInternal both true gives
                // Injected | GroupBy | Internal.
                var attributes = PropertyAttributes.Injected;
                if (groupBy)
                {
                    attributes |= PropertyAttributes.GroupBy;
                }
                if (filterBy)
                {
                    attributes |= PropertyAttributes.Filter;
                }
                if (isInternal)
                {
                    attributes |= PropertyAttributes.Internal;
                }
                return attributes;
            }

            public string RelationTypeName
            {
                get { return _relationTypeName; }
            }

            internal override Property GetOuterSchemaElement(SchemaElement parent)
            {
                return new NavigationProperty((EntityType)parent, this);
            }

        }
    }
}
