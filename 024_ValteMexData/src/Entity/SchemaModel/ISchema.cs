/*
 * Gives a read-only view of a loaded schema. It looks up entity types, relationships, mappings,
 * storage entities, properties and metadata info by name and exposes the keyed collections behind
 * them. It can also merge in another schema or documentation and serialize the schema to a stream.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

using ValteMex.Data.Entity.Mapping;

namespace ValteMex.Data.Entity.SchemaModel
{
    public interface ISchema
    {
        /// <summary>
        /// Each Get method returns a bool and hands back the element it finds through its out
        /// parameter.
        /// </summary>
        bool GetEntity(string entity, out IEntityType type);
        bool GetRelationship(string relationshipName, out IRelationship relationship);
        bool GetEntityMapping(string entity, out IEntityTypeMapping mapping);
        bool GetRelationshipMapping(string entity, out IRelationshipMapping mapping);
        bool GetStorageEntity(string entity, out IStorageElement storageElement);
        /// <summary>
        /// The property is found by the name of its entity type together with the property name.
        /// </summary>
        bool GetProperty(string entity, string propertyName, out IProperty property);
        bool GetMetadataInfo(MetadataTargetType target, string propertyName, out IMetadataInfo metadataInfo);
        ISchemaElementLookup<IEntityType> Entities { get; }
        ISchemaElementLookup<IStorageElement> StorageEntities { get; }
        ISchemaElementLookup<IProviderElement> Providers { get; }
        ISchemaElementLookup<IEntityTypeMapping> Mappings { get; }
        ISchemaElementLookup<IRelationship> Relationships { get; }
        ISchemaElementLookup<IRelationshipMapping> RelationshipMappings { get; }
        ISchemaElementLookup<IMetadataInfo> MetadataInfo { get; }
        DateTime LoadTime { get; }

        SchemaDocumentation Documentation { get; }

        ISchema MergeSchema(ISchema schema);

        ISchema MergeDocumentation(IEnumerable<SchemaDocumentation> documentation);

        void Serialize(Stream stream);
    }
}
