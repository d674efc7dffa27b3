/*
 * Combines two schemas into one. Entity, storage, relationship, relationship-mapping and metadata
 * lists are simply concatenated. Providers and entity type mappings are merged by key, and
 * documentation is merged by entity type name, keeping the first entry seen. The Schema-level
 * Merge delegates to the Schema.Internal merge and to the documentation merge, and each level
 * returns its first argument unchanged when both arguments are the same instance.
 */
using System.Collections.Generic;
using System.Linq;
using log4net;
using ValteMex.Data.Entity;
using ValteMex.Data.Entity.Mapping;
using ValteMex.Logging;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal static class SchemaMerger
    {
        /// <summary>
        /// Used only to warn about skipped duplicate documentation entries.
        /// </summary>
        private static readonly Log _log = new Log();

        internal static Schema Merge(Schema schema1, Schema schema2)
        {
            // Reference equality: merging a schema with itself returns it as is rather than
            // doubling its lists.
            if (schema1 == schema2)
                return schema1;

            return new Schema(Merge(schema1.InternalSchemaElement, schema2.InternalSchemaElement),
                               Merge(schema1.Documentation, schema2.Documentation));
        }

        internal static Schema.Internal Merge(Schema.Internal schema1, Schema.Internal schema2)
        {
            if (schema1 == schema2)
                return schema1;

            // These lists are concatenated without any duplicate check, so identities present in
            // both schemas appear twice in the input handed to the factory.
            var entities = schema1.Entities.Concat(schema2.Entities);
            var storage = schema1.StorageElements.Concat(schema2.StorageElements);
            var relationships = schema1.Relationships.Concat(schema2.Relationships);
            // Mappings and providers cannot be concatenated, because entries sharing a key must be
            // combined into one; see the keyed Merge overloads below.
            var mappings = Merge(schema1.Mappings, schema2.Mappings);
            var relationshipMappings = schema1.RelationshipMappings.Concat(schema2.RelationshipMappings);
            var providers = Merge(schema1.Providers, schema2.Providers);
            var metadatas = schema1.MetadataInfo.Concat(schema2.MetadataInfo);

            return SchemaElementInternalFactory.Schema(providers, entities, relationships, storage, mappings, relationshipMappings, metadatas);
        }

        /// <summary>
        /// Indexes the first list by Identity, so ToDictionary throws if two providers there share
        /// an Identity.
        /// </summary>
        internal static IEnumerable<ProviderElement.Internal> Merge(SchemaElementListInternal<ProviderElement.Internal> providers1, SchemaElementListInternal<ProviderElement.Internal> providers2)
        {
            return MergeProviders(providers1.ToDictionary(p => p.Identity), providers2);
        }

        /// <summary>
        /// Providers from the second list are matched by Name against the first list's keys.
        /// Unmatched ones are copied, matched ones are combined, and first-list providers with no
        /// matching key are added at the end. For example, first "sql" with TypeName X and settings
        /// [A], second "sql" with an empty TypeName and settings [B], gives "sql" with TypeName X
        /// and settings [A, B].
        /// </summary>
        static IEnumerable<ProviderElement.Internal> MergeProviders(Dictionary<string, ProviderElement.Internal> providers1, IEnumerable<ProviderElement.Internal> providers2)
        {
            var result = new Dictionary<string, ProviderElement.Internal>();
            foreach (var provider in providers2)
            {
                ProviderElement.Internal found;
                // A second provider with the same Name in the second list makes result.Add throw
                // ArgumentException.
                if (!providers1.TryGetValue(provider.Name, out found))
                {
                    result.Add(provider.Name, provider);
                    continue;
                }

                // At most one side may carry a type name; two non-empty type names are treated as
                // a conflict, even when they are equal.
                if (!string.IsNullOrEmpty(provider.TypeName) && !string.IsNullOrEmpty(found.TypeName))
                    throw new EntitySchemaException(string.Format("Two provider elements with the typenames defined {0} {1}", provider.TypeName, found.TypeName));

                var typeName = string.IsNullOrEmpty(provider.TypeName) ? found.TypeName : provider.TypeName;

                // The first list's settings and functions come before the second's in the combined
                // provider.
                var combinedResult = SchemaElementInternalFactory.ProviderElement(found.Name,
                                                                                   typeName,
                                                                                   found.Settings.Concat(provider.Settings.Select(s => s)),
                                                                                   found.Functions.Concat(provider.Functions.Select(f => f)));
                result.Add(combinedResult.Name, combinedResult);
            }

            // Adds the first-list providers that no second-list provider matched. A key already
            // present in result means that provider was combined above.
            foreach (var p in providers1)
            {
                if (result.ContainsKey(p.Key))
                    continue;
                result.Add(p.Key, p.Value);
            }

            return result.Values;
        }

        /// <summary>
        /// Starts from the first list keyed by Identity and folds in the second list by Name. A
        /// matching mapping is replaced by one whose partitions are the first mapping's followed by
        /// the second's, and unmatched mappings are added.
        /// </summary>
        internal static IEnumerable<EntityTypeMapping.InternalEntityTypeMapping> Merge(SchemaElementListInternal<EntityTypeMapping.InternalEntityTypeMapping> mappings1, SchemaElementListInternal<EntityTypeMapping.InternalEntityTypeMapping> mappings2)
        {
            Dictionary<string, EntityTypeMapping.InternalEntityTypeMapping> result = mappings1.ToDictionary(p => p.Identity);
            foreach (var mapping in mappings2)
            {
                EntityTypeMapping.InternalEntityTypeMapping found;
                if (!result.TryGetValue(mapping.Name, out found))
                {
                    result.Add(mapping.Name, mapping);
                    continue;
                }

                var combinedMapping = SchemaElementInternalFactory.EntityTypeMapping(found.EntityTypeName,
                    found.Partitions.Concat(mapping.Partitions));
                // The indexer overwrites the existing entry. Add would throw here, because the key
                // is already present.
                result[combinedMapping.Name] = combinedMapping;
            }
            return result.Values;
        }

        /// <summary>
        /// Keeps the schema's internal element and replaces its documentation with the merge of the
        /// given documents.
        /// </summary>
        public static ISchema Merge(Schema schema, IEnumerable<SchemaDocumentation> documentation)
        {
            return new Schema(schema.InternalSchemaElement, Merge(documentation.ToArray()));
        }

        /// <summary>
        /// When two documents document the same entity type, the earliest one in docs wins and each
        /// later duplicate is only logged. No documents gives an empty SchemaDocumentation.
        /// </summary>
        public static SchemaDocumentation Merge(params SchemaDocumentation[] docs)
        {
            var merged = new SchemaDocumentation();

            foreach (var doc in docs)
            {
                foreach (var kvp in doc.EntityTypeDocumentation)
                {
                    if (merged.EntityTypeDocumentation.ContainsKey(kvp.Key))
                        _log.WarnFormat("Skipping duplicate documentation for entity type {0}", kvp.Key);
                    else
                        merged.EntityTypeDocumentation.Add(kvp.Key, kvp.Value);
                }
            }

            return merged;
        }
    }
}
