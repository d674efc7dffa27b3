/*
 * Reads a relationship mapping partition, a group of relationship mapping fragments, from XML and
 * collects the related storage names of its fragments during resolution.
 * InternalRelationshipPartition.Read turns each mappingFragment child into an
 * InternalRelationshipMapping, and GetOuterSchemaElement wraps the result in a
 * RelationshipPartition. RelatedStorageNames stays empty until Resolve has run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.Mapping
{
    internal class RelationshipPartition: EntityMappingPartition, IRelationshipPartition
    {
        internal class InternalRelationshipPartition: Internal
        {
            internal InternalRelationshipPartition(IEnumerable<RelationshipMappingFragment.InternalRelationshipMapping> fragments)
                : base(fragments)
            {
            }

            /// <summary>
            /// The constructor accepts only InternalRelationshipMapping fragments, so this cast
            /// holds for every stored fragment.
            /// </summary>
            public IEnumerable<RelationshipMappingFragment.InternalRelationshipMapping> RelationshipFragments
            {
                get { return Fragments.Cast<RelationshipMappingFragment.InternalRelationshipMapping>(); }
            }

            internal override EntityMappingPartition GetOuterSchemaElement(SchemaElement parent)
            {
                return new RelationshipPartition(parent, this);
            }

            internal static InternalRelationshipPartition Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                IEnumerable<RelationshipMappingFragment.InternalRelationshipMapping> fragments =
                    from f in element.GetElements("mappingFragment")
                    select RelationshipMappingFragment.InternalRelationshipMapping.Read(context, f);

                return new InternalRelationshipPartition(fragments);
            }
        }


        readonly List<string> storageNames = new List<string>();

        public RelationshipPartition(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        public IEnumerable<string> RelatedStorageNames => this.storageNames;

        internal override void Resolve(ResolveContext context)
        {
            base.Resolve(context);

            // Each fragment is resolved and its related storage identities are then appended in
            // fragment order. The cast needs every fragment to be a RelationshipMappingFragment.
            // Calling Resolve a second time appends the names again.
            MappingFragments.ForEach(m =>
                                     {
                                         m.Resolve(context);
                                         this.storageNames.AddRange(((RelationshipMappingFragment) m).RelatedStorages.Select(r => r.Identity));
                                     });
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal InternalRelationshipPartition InternalRelationshipPartitionElement => (InternalRelationshipPartition) this.InternalElement;
    }
}
