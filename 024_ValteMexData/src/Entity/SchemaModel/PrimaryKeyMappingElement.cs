/*
 * Maps a primary key on one relationship end to a foreign key, both given by property name.
 * Resolve requires this element to sit under a RelationshipEnd inside a Relationship. It builds
 * and resolves a property reference for each key the first time and reuses them on later calls.
 * The nested Internal stores the interned names and an injected flag, and it parses the names from
 * XML, returning null when either name is missing.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class PrimaryKeyMappingElement : SchemaElement, IPrimaryKeyMappingElement
    {
        private PropertyReference _primaryKey;
        private PropertyReference _foreignKey;

        public PrimaryKeyMappingElement(SchemaElement parent, PrimaryKeyMappingElement.Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Name of the primary key.
        /// </summary>
        /// <value>
        /// The name of the primary key.
        /// </value>
        public string PrimaryKeyName
        {
            get { return InternalPrimaryKeyMappingElement.PrimaryKeyName; }
        }

        IPropertyReference IPrimaryKeyMappingElement.PrimaryKey
        {
            get { return PrimaryKey; }
        }

        public PropertyReference PrimaryKey
        {
            get { return _primaryKey; }
        }

        /// <summary>
        /// Name of the foreign key.
        /// </summary>
        /// <value>
        /// The name of the foreign key.
        /// </value>
        public string ForeignKeyName
        {
            get { return InternalPrimaryKeyMappingElement.ForeignKeyName; }
        }

        IPropertyReference IPrimaryKeyMappingElement.ForeignKey
        {
            get { return ForeignKey; }
        }

        bool IPrimaryKeyMappingElement.Injected => Injected;
        public bool Injected => InternalPrimaryKeyMappingElement.Injected;

        public PropertyReference ForeignKey
        {
            get { return _foreignKey; }
        }

        internal override void Resolve(ResolveContext context)
        {
            // A wrong parent chain throws instead of being recorded as a schema error.
            var relationshipEndElement = Parent as RelationshipEnd;
            if (relationshipEndElement == null)
            {
                throw new InvalidOperationException("Parent for PrimaryKeyMappingElement is not valid");
            }

            var relationShipElement = relationshipEndElement.Parent as Relationship;
            if (relationShipElement == null)
            {
                throw new InvalidOperationException("Parent for RelationshipEnd is not valid");
            }

            // Each reference is built only once, so calling Resolve again keeps the first result.
            if (_foreignKey == null)
            {
                string typeNameAlias;

                // When the target end has any key mappings, the foreign key is looked up under the
                // relationship's Identity. Otherwise a source end looks in the target's entity
                // type and any other end looks in its own entity type.
                if (relationShipElement.Target.PrimaryKeyMappings.Any())
                {
                    typeNameAlias = relationShipElement.Identity;
                }
                else
                {
                    typeNameAlias = relationshipEndElement.EndType == EndType.Source ? relationShipElement.Target.EntityTypeName : relationshipEndElement.EntityTypeName;
                }

                _foreignKey = new PropertyReference(this, new PropertyReference.Internal(typeNameAlias, ForeignKeyName));
                _foreignKey.Resolve(context);
            }

            if (_primaryKey == null)
            {
                // The primary key is always looked up in this end's own entity type.
                var typeNameAlias = relationshipEndElement.EntityTypeName;
                _primaryKey = new PropertyReference(this, new PropertyReference.Internal(typeNameAlias, PrimaryKeyName));
                _primaryKey.Resolve(context);
            }
        }

        internal Internal InternalPrimaryKeyMappingElement
        {
            get { return (Internal)InternalElement; }
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit((SchemaElement)this);
        }

        internal class Internal : SchemaElement.Internal<PrimaryKeyMappingElement>
        {
            private readonly string _primaryKeyName;
            private readonly string _foreignKeyName;

            internal Internal(string primaryKeyName, string foreignKeyName, bool injected = false)
            {
                // Both names must be non-empty, and they are interned through StringTable.Get.
                ArgumentCheck.NotNullOrEmpty(primaryKeyName, "primaryKeyName");
                ArgumentCheck.NotNullOrEmpty(foreignKeyName, "foreignKeyName");

                this._primaryKeyName = StringTable.Get(primaryKeyName);
                this._foreignKeyName = StringTable.Get(foreignKeyName);
                Injected = injected;
            }

            /// <summary>
            /// The identity is just the primary key name, so two mappings on the same primary key
            /// share an identity.
            /// </summary>
            internal override string Identity => PrimaryKeyName;
            public string PrimaryKeyName => _primaryKeyName;
            public bool Injected { get; }
            public string ForeignKeyName => _foreignKeyName;

            internal override PrimaryKeyMappingElement GetOuterSchemaElement(SchemaElement parent)
            {
                return new PrimaryKeyMappingElement(parent, this);
            }

            internal static PrimaryKeyMappingElement.Internal Read(ParserContext context, XElement element)
            {
                // Required for primary key mapping.
                var primaryKeyName = element.ExplicitAttribute("primaryKeyName", null);
                // Each missing name is reported on its own, so both can be reported before null is
                // returned. Read never sets the injected flag.
                if (primaryKeyName == null)
                    context.MissingAttribute(element, "primaryKeyName");
                // Required for primary key mapping.
                var foreignKeyName = element.ExplicitAttribute("foreignKeyName", null);
                if (foreignKeyName == null)
                    context.MissingAttribute(element, "foreignKeyName");
                return (primaryKeyName != null && foreignKeyName != null) ? new Internal(primaryKeyName, foreignKeyName) : null;
            }
        }
    }
}
