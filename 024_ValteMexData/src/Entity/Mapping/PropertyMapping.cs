/*
 * Maps one entity property to one column of the fragment's storage entity, with an optional
 * transform. Internal holds the parsed property name (its identity), the column and the internal
 * transform. The outer PropertyMapping wraps it under its MappingFragment and wraps the transform
 * on first use. Resolve checks the mapping against the entity type and storage entity reached
 * through its parents, then resolves the transform.
 */
namespace ValteMex.Data.Entity.Mapping
{
    using System.Xml.Linq;

    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Utility;

    internal class PropertyMapping : SchemaElement, IPropertyMapping
    {
        public string Property
        {
            get
            {                
                return this.InternalPropertyMapping.Property;
            }
        }

        public string Column
        {
            get { return this.InternalPropertyMapping.Column; }
        }

        ITransformElement IPropertyMapping.Transform
        {
            get { return this.Transform; }
        }

        /// <summary>
        /// Wrapped on first read with this mapping as parent and cached; when no transform was
        /// parsed it stays null and the check runs again on each read.
        /// </summary>
        public TransformElement Transform
        {
            get
            {
                if (_transform == null && this.InternalPropertyMapping.Transform != null)
                {
                    _transform = this.InternalPropertyMapping.Transform.GetOuterSchemaElement(this);
                }
                return _transform;
            }
        }

        TransformElement _transform;

        internal PropertyMapping(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Requires the parent to be a MappingFragment and throws otherwise; both checks below add
        /// warnings rather than errors.
        /// </summary>
        internal override void Resolve(ResolveContext context)
        {
            var mappingFragment = this.Parent as MappingFragment;
            if (mappingFragment == null)
            {
                throw new System.InvalidOperationException("PropertyMapping does not have a valid parent");
            }

            // Looks two levels above the fragment for the owning mapping; because
            // RelationshipMapping derives from EntityTypeMapping, a relationship mapping also
            // matches. When nothing matches, both checks below are skipped.
            var entityTypeMapping = mappingFragment.Parent.Parent as EntityTypeMapping;
            // Warns when the mapped property is computed from an expression, because such a
            // property is not also to be mapped to a column.
            if (entityTypeMapping != null && entityTypeMapping.EntityType != null
                && entityTypeMapping.EntityType.Properties.ContainsKey(this.Property)
                && entityTypeMapping.EntityType.Properties[this.Property].Expression != null)
            {
                string message = string.Format(
                    "Property '{0}' on entity '{1}' has an expression and should not also have a mapping.",
                    this.Property,
                    entityTypeMapping.EntityTypeName);
                context.AddError(
                    ErrorCode.InvalidMapping,
                    SchemaErrorSeverity.Warning,
                    this.SourceFile,
                    this.LineNumber,
                    this.LinePosition,
                    message);
            }

            // Runs only once the fragment has found its storage entity; a column that is not a
            // property of that entity, such as Nme on an entity that has Name, gives a warning.
            if (mappingFragment.StorageEntityType != null && !mappingFragment.StorageEntityType.Properties.ContainsKey(this.Column) && entityTypeMapping != null)
            {
                string message = string.Format(
                    "Column '{0}' does not exist for storage type '{1}' in mapping between '{2}' and '{1}'",
                    this.Column,
                    mappingFragment.StorageEntityName,
                    entityTypeMapping.EntityTypeName);
                context.AddError(
                    ErrorCode.InvalidMapping,
                    SchemaErrorSeverity.Warning,
                    this.SourceFile,
                    this.LineNumber,
                    this.LinePosition,
                    message);
            }

            // Uses the Transform property rather than the cached field, so a transform that was
            // never read before Resolve is still resolved here.
            if (this.Transform != null)
            {
                this.Transform.Resolve(context);
            }
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        internal Internal InternalPropertyMapping
        {
            get { return (Internal)this.InternalElement; }
        }

        internal class Internal : Internal<PropertyMapping>
        {
            private readonly string _column;
            private readonly TransformElement.Internal _transform;

            internal Internal(string property, string column)
                : this(property, column, default(SourcePositionInfo))
            {
            }

            /// <summary>
            /// Every mapping needs a column; ArgumentCheck.NotNullOrEmpty rejects a null or empty
            /// one.
            /// </summary>
            internal Internal(string property, string column, SourcePositionInfo sourcePositionInfo)
                : base(property, null, null, sourcePositionInfo)
            {
                ArgumentCheck.NotNullOrEmpty(column, "column");
                _column = column;
            }

            internal Internal(string property, string column, TransformElement.Internal transform)
                : this(property, column, transform, default(SourcePositionInfo))
            {
            }

            /// <summary>
            /// Chains to the constructor with a source position, so the column check runs before
            /// the transform is stored.
            /// </summary>
            internal Internal(string property, string column, TransformElement.Internal transform, SourcePositionInfo sourcePositionInfo)
                : this(property, column, sourcePositionInfo)
            {
                _transform = transform;
            }

            public string Property
            {
                get { return this.Identity; }
            }

            public string Column
            {
                get { return _column; }
            }

            public TransformElement.Internal Transform
            {
                get { return _transform; }
            }

            internal override PropertyMapping GetOuterSchemaElement(SchemaElement parent)
            {
                return new PropertyMapping(parent, this);
            }

            /// <summary>
            /// Reads a propertyMapping element: source becomes the property and destination the
            /// column. Both attributes are checked before returning, so an element missing both
            /// reports two errors; in either case Read returns null and builds no mapping.
            /// </summary>
            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                string source = element.ExplicitAttribute("source");

                if (source == null)
                {
                    context.MissingAttribute(element, "source");
                }

                string destination = element.ExplicitAttribute("destination");

                if (destination == null)
                {
                    context.MissingAttribute(element, "destination");
                }

                if (source == null || destination == null)
                {
                    return null;
                }

                // The transform child element is optional; without it the mapping has no
                // transform.
                TransformElement.Internal internalTransform = null;
                XElement xElementTransform = element.GetElement("transform");
                if (xElementTransform != null)
                {
                    internalTransform = TransformElement.Internal.Read(context, xElementTransform);
                }

                return new Internal(source, destination, internalTransform, new SourcePositionInfo(element));
            }
        }
    }
}
