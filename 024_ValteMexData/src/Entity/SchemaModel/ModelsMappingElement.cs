/*
 * Reads and writes the "modelsMapping" schema element, which holds entity type mappings and
 * relationship mappings as child elements. During parsing, HandleElement is offered each child
 * element: the base class gets the first chance, then "entityMapping" and "relationshipMapping"
 * children are each built with this element as parent, parsed, and stored in their own dictionary.
 * Serialization and Resolve both walk the entity mappings first and the relationship mappings
 * second. Resolve works only on what parsing has already added.
 */
using System.Xml;
using ValteMex.Data.Entity.Mapping;

namespace ValteMex.Data.Entity.SchemaModel
{
    public class ModelsMappingElement : SchemaElement
    {
        private SchemaElementDictionary<EntityTypeMapping> mappings = new SchemaElementDictionary<EntityTypeMapping>();
        private SchemaElementDictionary<RelationshipMapping> relationshipMappings = new SchemaElementDictionary<RelationshipMapping>();

        public ModelsMappingElement(SchemaElement parent) : base(parent)
        {
        }

        public override string XmlElementName 
        {
            get 
            { 
                return "modelsMapping"; 
            }
        }

        public SchemaElementDictionary<EntityTypeMapping> EntityMappings
        {
            get { return this.mappings; }
        }

        public SchemaElementDictionary<RelationshipMapping> RelationshipMappings
        {
            get { return this.relationshipMappings; }
        }

        /// <summary>
        /// Returns false for any child element that neither the base class nor the two mapping
        /// names claim, leaving the caller to decide what to do with it.
        /// </summary>
        protected override bool HandleElement(ParserContext parserContext)
        {
            if (base.HandleElement(parserContext))
            {
                return true;
            }

            if (CanHandleElement(parserContext.Reader, "entityMapping"))
            {
                HandleEntityMappingElement(parserContext);
                return true;
            }

            if (CanHandleElement(parserContext.Reader, "relationshipMapping"))
            {
                HandleRelationshipMappingElement(parserContext);
                return true;
            }

            return false;
        }

        protected override void SerializeContent(XmlWriter writer)
        {
            // All entity mappings are written before all relationship mappings, so input that
            // interleaves the two kinds comes back grouped by kind.
            mappings.ForEach(mapping => mapping.Serialize(writer));
            relationshipMappings.ForEach(mapping => mapping.Serialize(writer));
        }

        private void HandleEntityMappingElement(ParserContext parserContext)
        {
            EntityTypeMapping mapping = new EntityTypeMapping(this);
            // Parse runs before Add, so a mapping joins the dictionary only after its own parsing
            // returns; if Parse throws, nothing is added.
            mapping.Parse(parserContext);
            mappings.Add(mapping);
        }

        private void HandleRelationshipMappingElement(ParserContext parserContext)
        {
            RelationshipMapping mapping = new RelationshipMapping(this);
            mapping.Parse(parserContext);
            relationshipMappings.Add(mapping);
        }

        internal override void Resolve(ResolveContext context)
        {
            // Every entity mapping is resolved before any relationship mapping.
            mappings.ForEach(mapping => mapping.Resolve(context));
            relationshipMappings.ForEach(m => m.Resolve(context));
        }
    }
}
