/*
 * Parses and checks one key column pair that links the owning entity's primary mapping fragment to
 * another fragment's storage entity. Read builds the parse-time Internal from an element's source
 * and destination attributes, GetOuterSchemaElement wraps it in a KeyMapping, and Resolve then
 * checks both column names against the storage entities. Resolve reports missing columns as
 * warnings, not errors, so resolution continues.
 */
namespace ValteMex.Data.Entity.Mapping
{
    using System;
    using System.Linq;
    using System.Xml.Linq;

    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Utility;

    internal class KeyMapping : SchemaElement, IKeyMapping
    {
        internal KeyMapping(SchemaElement parent, SchemaElement.InternalBase internalElement)
            : base(parent, internalElement)
        {
        }

        public string Source
        {
            get { return InternalMappingFragment.Source; }
        }

        public string Destination
        {
            get { return InternalMappingFragment.Destination; }
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit((SchemaElement)this);
        }

        internal Internal InternalMappingFragment
        {
            get { return (Internal)InternalElement; }
        }

        internal override void Resolve(ResolveContext context)
        {
            // A KeyMapping is only meaningful inside a fragment, because the destination column is
            // looked up on that fragment's storage entity.
            MappingFragment mappingFragmentParent = Parent as MappingFragment;

            if (mappingFragmentParent == null)
            {
                throw new InvalidOperationException("PropertyMapping does not have a valid parent");
            }

            // The path is fragment to partition to entity type mapping, so the fragment's
            // grandparent must be an EntityTypeMapping or the cast throws. The first fragment of
            // the first partition is the primary table that the source column must belong to.
            MappingFragment principalTable = ((EntityTypeMapping)mappingFragmentParent.Parent.Parent).Partitions.FirstOrDefault()?.MappingFragments.FirstOrDefault();

            // A missing partition or fragment leaves principalTable null; that case also falls
            // into this warning, and the storage name is then absent from the message.
            if (principalTable == null || !principalTable.StorageEntityType.Properties.ContainsKey(Source))
            {
                string message = "Column '" + Source + "' does not exist on primary mapping fragment " + principalTable?.StorageEntityName;
                context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Warning, SourceFile, LineNumber, LinePosition, message);
            }

            if (!mappingFragmentParent.StorageEntityType.Properties.ContainsKey(Destination))
            {
                string message = "Column '" + Destination + "' does not exist on storage " + mappingFragmentParent.StorageEntityName;
                context.AddError(ErrorCode.InvalidMapping, SchemaErrorSeverity.Warning, SourceFile, LineNumber, LinePosition, message);
            }
        }

        internal class Internal : Internal<KeyMapping>
        {
            private readonly string source;
            private readonly string destination;

            /// <summary>
            /// The source column is passed to the base as the identity, so key mappings are
            /// identified by their source column. Both columns must be non-null and non-empty.
            /// </summary>
            public Internal(string source, string destination, SourcePositionInfo sourcePositionInfo)
                : base(source, null, null, sourcePositionInfo)
            {
                ArgumentCheck.NotNullOrEmpty(source, "source");
                ArgumentCheck.NotNullOrEmpty(destination, "destination");
                this.source = source;
                this.destination = destination;
            }

            public string Source
            {
                get { return source; }
            }

            public string Destination
            {
                get { return destination; }
            }

            internal override KeyMapping GetOuterSchemaElement(SchemaElement parent)
            {
                return new KeyMapping(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                string sourceColumn = element.ExplicitAttribute("source");
                if (sourceColumn == null)
                {
                    context.MissingAttribute(element, "source");
                }

                string destinatationColumn = element.ExplicitAttribute("destination");
                if (destinatationColumn == null)
                {
                    context.MissingAttribute(element, "destination");
                }

                // Both attributes are checked before returning, so a single read reports each
                // missing attribute rather than stopping at the first.
                if (sourceColumn == null || destinatationColumn == null)
                {
                    // Already reported error, return null
                    return null;
                }

                return new Internal(sourceColumn, destinatationColumn, new SourcePositionInfo(element));
            }
        }
    }
}
