/*
 * Reads a relationship mapping fragment from XML and turns it into a schema element that is later
 * resolved against the schema. InternalRelationshipMapping.Read parses the storage attribute, the
 * property mappings and the related storage entries into an internal form. GetOuterSchemaElement
 * wraps that form in a RelationshipMappingFragment whose parent must be a RelationshipPartition.
 * The outer element builds its RelatedStorages lookup lazily from the internal entries, and
 * Resolve checks each entry against the schema's storage entities.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ValteMex.Data.Entity.SchemaModel;
using ValteMex.Data.EntityClient;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.Mapping
{
    internal class RelationshipMappingFragment: MappingFragment, IRelationshipMappingFragment
    {
        internal class InternalRelationshipMapping: Internal
        {
            readonly SchemaElementListInternal<RelatedStorageElement.Internal> _relatedStorageElements;

            /// <summary>
            /// Relationship fragments take no argument mappings or entity type conditions, always
            /// use an inner join, and pass false for both remaining flags.
            /// </summary>
            internal InternalRelationshipMapping(string entityName,
                                                 IEnumerable<PropertyMapping.Internal> propertyMappings,
                                                 IEnumerable<RelatedStorageElement.Internal> relatedStorageElements)
                : base(entityName, propertyMappings, Enumerable.Empty<ArgumentMapping.Internal>(), Enumerable.Empty<EntityTypeConditionElement.Internal>(), JoinType.Inner, false, false)
            {
                this._relatedStorageElements = new SchemaElementListInternal<RelatedStorageElement.Internal>(relatedStorageElements);
            }

            public SchemaElementListInternal<RelatedStorageElement.Internal> RelatedStorageElements => this._relatedStorageElements;

            internal override MappingFragment GetOuterSchemaElement(SchemaElement parent)
            {
                return new RelationshipMappingFragment((RelationshipPartition) parent, this);
            }

            internal static InternalRelationshipMapping Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                string entityName = element.ExplicitAttribute("storage");

                if (entityName == null)
                {
                    // A missing storage attribute is reported through the context as a missing
                    // attribute error.
                    context.MissingAttribute(element, "storage");
                }

                IEnumerable<PropertyMapping.Internal> propertyMappings = element.GetElements("propertyMapping").Select(p => PropertyMapping.Internal.Read(context, p));

                // Entries whose Read returns null are dropped by the Where filter, so one
                // unreadable relatedStorage element does not remove the others.
                IEnumerable<RelatedStorageElement.Internal> relatedStorageElements =
                    element.GetElements("relatedStorage")
                           .Select(r => RelatedStorageElement.Internal.Read(context, r))
                           .Where(r => r != null);

                return new InternalRelationshipMapping(entityName, propertyMappings, relatedStorageElements);
            }
        }

        ISchemaElementLookup<RelatedStorageElement> relatedStorages;

        public RelationshipMappingFragment(RelationshipPartition parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Built on first access and cached in relatedStorages; each internal entry is wrapped with
        /// this fragment as its parent.
        /// </summary>
        public ISchemaElementLookup<RelatedStorageElement> RelatedStorages => this.relatedStorages ??
                                                                              (this.relatedStorages = new SchemaElementDictionary<RelatedStorageElement>(
                                                                                  this.InternalRelationshipMappingElement.RelatedStorageElements.Select(
                                                                                      r => r.GetOuterSchemaElement(this))));

        /// <summary>
        /// Runs the base resolution first, then adds an UnknownType error for every related storage
        /// identity that has no storage entity in the schema, and keeps checking after each error.
        /// </summary>
        internal override void Resolve(ResolveContext context)
        {
            base.Resolve(context);

            //check that storage entities are correct
            foreach (RelatedStorageElement relatedStorage in RelatedStorages)
            {
                StorageElement relatedEntity;

                if (!context.Schema.GetStorageEntity(relatedStorage.Identity, out relatedEntity))
                {
                    string message = string.Format("Storage entity '{0}' not found", relatedStorage.Identity);
                    context.AddError(ErrorCode.UnknownType, SchemaErrorSeverity.Error, message);
                }
            }
        }

        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Holds only when the fragment was built from an InternalRelationshipMapping, as
        /// GetOuterSchemaElement does; any other internal type makes this cast throw.
        /// </summary>
        internal InternalRelationshipMapping InternalRelationshipMappingElement => (InternalRelationshipMapping) this.InternalElement;
    }
}
