/*
 * Seeds a SchemaContext from a parsed Schema.Internal whose parts have not yet been wrapped in
 * outer elements. Each provider, entity, storage element, relationship, mapping, relationship
 * mapping and metadata info is registered in the context's matching collection under its Identity.
 * ProcessedMappings starts empty and is kept apart from Mappings.
 */
using ValteMex.Data.Entity.Mapping;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class ResolveDefinitionContext : SchemaContext
    {
        public ResolveDefinitionContext(Schema.Internal schema)
        {
            schema.Providers.ForEach(p => Providers.Add(p.Identity, p));
            schema.Entities.ForEach(p => Entities.Add(p.Identity, p));
            schema.StorageElements.ForEach(p => StorageEntities.Add(p.Identity, p));
            schema.Relationships.ForEach(p => Relationships.Add(p.Identity, p));
            schema.Mappings.ForEach(p => Mappings.Add(p.Identity, p));
            schema.RelationshipMappings.ForEach(p => RelationshipMappings.Add(p.Identity, p));
            schema.MetadataInfo.ForEach(p => MetadataInfo.Add(p.Identity, p));
            processedMappings = new SchemaElementInternalDictionary<EntityTypeMapping.InternalEntityTypeMapping>();
        }

        private readonly SchemaElementInternalDictionary<EntityTypeMapping.InternalEntityTypeMapping> processedMappings;
        public SchemaElementInternalDictionary<EntityTypeMapping.InternalEntityTypeMapping> ProcessedMappings { get { return processedMappings; } }
    }
}
