/*
 * Maps a named relationship to storage through one or more relationship partitions, reusing the
 * entity type mapping base with the Relationship mapping type. Read accepts either
 * relationshipPartition child elements or a shorthand with mappingFragment elements directly under
 * the element, which it wraps into a single partition. Resolve looks up the relationship in the
 * schema and then resolves every partition.
 */
namespace ValteMex.Data.Entity.Mapping
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using ValteMex.Data.Entity.SchemaModel;
    using ValteMex.Data.Utility;

    internal class RelationshipMapping : EntityTypeMapping, IRelationshipMapping
    {
        public RelationshipMapping(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement, Mapping.MappingType.Relationship)
        {
        }

        public string RelationshipName
        {
            get { return this.InternalRelationshipMapping.Identity; }
        }

        IRelationship IRelationshipMapping.Relationship
        {
            get { return this.Relationship; }
        }

        public Relationship Relationship
        {
            get { return _relationship; }
        }

        Relationship _relationship;

        /// <summary>
        /// May run once per instance; a second call throws. Errors for an empty name or an unknown
        /// relationship carry no source position, and the partitions are resolved in both cases, so
        /// their own problems are still reported.
        /// </summary>
        internal override void Resolve(ResolveContext context)
        {
            if (_resolved)
            {
                throw new System.InvalidOperationException("Cannot call Resolve method multiple times.");
            }

            if (string.IsNullOrEmpty(this.Identity))
            {
                context.AddError(ErrorCode.InvalidName, SchemaErrorSeverity.Error, "No relationship specified for <relationshipMapping> element");
            }
            else if (!context.Schema.GetRelationship(this.Identity, out _relationship))
            {
                var message = string.Format("Relationship '{0}' not found", this.Identity);
                context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, message);
            }

            this.Partitions.ForEach(item => item.Resolve(context));
            _resolved = true;
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        internal Internal InternalRelationshipMapping
        {
            get { return (Internal)this.InternalElement; }
        }

        internal class Internal : InternalEntityTypeMapping
        {
            /// <summary>
            /// Casts each stored partition back to its relationship form; the constructors here
            /// accept only InternalRelationshipPartition values, which this cast relies on.
            /// </summary>
            internal IEnumerable<RelationshipPartition.InternalRelationshipPartition> RelationshipPartitions
            {
                get
                {
                    foreach (var partition in this.Partitions)
                    {
                        yield return (RelationshipPartition.InternalRelationshipPartition)partition;
                    }
                }
            }

            internal Internal(string relationshipName, IEnumerable<RelationshipPartition.InternalRelationshipPartition> partitions)
                : this(relationshipName, partitions, default(SourcePositionInfo))
            {
            }

            internal Internal(string relationshipName, IEnumerable<RelationshipPartition.InternalRelationshipPartition> partitions, SourcePositionInfo sourcePositionInfo)
                : base(relationshipName, partitions, sourcePositionInfo)
            {
            }

            internal override EntityTypeMapping GetOuterSchemaElement(SchemaElement parent)
            {
                return new RelationshipMapping(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                string name = element.ExplicitAttribute("relationship");

                if (name == null)
                {
                    context.MissingAttribute(element, "relationship");
                    return null;
                }

                // Only the first child decides the form: if it is a mappingFragment, all
                // mappingFragment children go into one partition and any relationshipPartition
                // children are not read.
                if (element.HasElements && element.Elements().First().Name.LocalName.Equals("mappingFragment"))
                {
                    //// shorthand form of relationship partition
                    var fragments = element.GetElements("mappingFragment")
                        .Select(f => RelationshipMappingFragment.InternalRelationshipMapping.Read(context, f));
                    var partition = new RelationshipPartition.InternalRelationshipPartition(fragments);
                    return new Internal(name, new[] { partition }, new SourcePositionInfo(element));
                }

                // Otherwise each relationshipPartition child becomes its own partition; with no
                // such children, the mapping has no partitions.
                var partitions = element.GetElements("relationshipPartition").Select(
                    f => RelationshipPartition.InternalRelationshipPartition.Read(context, f));

                return new Internal(name, partitions, new SourcePositionInfo(element));
            }
        }
    }
}
