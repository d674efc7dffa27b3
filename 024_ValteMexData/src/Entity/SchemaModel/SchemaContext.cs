/*
 * Holds the schema's named element tables: providers, entity types, relationships, metadata
 * descriptors, entity and relationship mappings, and storage elements. Each table is keyed
 * case-insensitively, so "Orders" and "orders" reach the same entry. A context starts empty or as
 * a copy of a ParserContext's tables; the copy gets new dictionaries, so entries added or replaced
 * here do not appear in the source's dictionaries. GetProperty resolves a property through the
 * base-type chain held in Entities, and AddProperties rebuilds an entity type with extra
 * properties and writes it back into Entities.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Data.Entity.SchemaModel
{
	internal class SchemaContext : ContextBase
	{
		private readonly Dictionary<string, ProviderElement.Internal> _providers;
		private readonly Dictionary<string, EntityType.Internal> _entities;
		private readonly Dictionary<string, ValteMex.Data.Entity.Mapping.EntityTypeMapping.InternalEntityTypeMapping> _mappings;
		private readonly Dictionary<string, ValteMex.Data.Entity.Mapping.RelationshipMapping.Internal> _relationshipMappings;
		private readonly Dictionary<string, StorageElement.Internal> _storageElements;
		private readonly Dictionary<string, Relationship.Internal> _relationships;
		private readonly Dictionary<string, MetadataInfo.Internal> _metadataTypes;

		public SchemaContext()
		{
			_providers = new Dictionary<string, ProviderElement.Internal>(StringComparer.OrdinalIgnoreCase);
			_entities = new Dictionary<string, EntityType.Internal>(StringComparer.OrdinalIgnoreCase);
			_mappings = new Dictionary<string, ValteMex.Data.Entity.Mapping.EntityTypeMapping.InternalEntityTypeMapping>(StringComparer.OrdinalIgnoreCase);
			_relationshipMappings = new Dictionary<string, ValteMex.Data.Entity.Mapping.RelationshipMapping.Internal>(StringComparer.OrdinalIgnoreCase);
			_storageElements = new Dictionary<string, StorageElement.Internal>(StringComparer.OrdinalIgnoreCase);
			_relationships = new Dictionary<string, Relationship.Internal>(StringComparer.OrdinalIgnoreCase);
			_metadataTypes = new Dictionary<string, MetadataInfo.Internal>(StringComparer.OrdinalIgnoreCase);
		}

		public SchemaContext(ParserContext other)
		{
			_providers = new Dictionary<string, ProviderElement.Internal>(other._providers, StringComparer.OrdinalIgnoreCase);
			_entities = new Dictionary<string, EntityType.Internal>(other._entities, StringComparer.OrdinalIgnoreCase);
			_mappings = new Dictionary<string, ValteMex.Data.Entity.Mapping.EntityTypeMapping.InternalEntityTypeMapping>(other._mappings, StringComparer.OrdinalIgnoreCase);
			_relationshipMappings = new Dictionary<string, ValteMex.Data.Entity.Mapping.RelationshipMapping.Internal>(other._relationshipMappings, StringComparer.OrdinalIgnoreCase);
			_storageElements = new Dictionary<string, StorageElement.Internal>(other._storageElements, StringComparer.OrdinalIgnoreCase);
			_relationships = new Dictionary<string, Relationship.Internal>(other._relationships, StringComparer.OrdinalIgnoreCase);
			_metadataTypes = new Dictionary<string, MetadataInfo.Internal>(other._metadataTypes, StringComparer.OrdinalIgnoreCase);
		}

		public Dictionary<string, ProviderElement.Internal> Providers => _providers;

		public Dictionary<string, EntityType.Internal> Entities => _entities;

		public Dictionary<string, Relationship.Internal> Relationships => _relationships;

		public Dictionary<string, MetadataInfo.Internal> MetadataInfo => _metadataTypes;

		public Dictionary<string, ValteMex.Data.Entity.Mapping.EntityTypeMapping.InternalEntityTypeMapping> Mappings => _mappings;

		public Dictionary<string, ValteMex.Data.Entity.Mapping.RelationshipMapping.Internal> RelationshipMappings => _relationshipMappings;

		public Dictionary<string, StorageElement.Internal> StorageEntities => _storageElements;

		/// <summary>
		/// Searches the named entity type first, then each base type in turn, and returns the first
		/// match. For example, if Child has base Parent and only Parent declares Name, the first
		/// pass gets null from Child, entity becomes Parent, and the second pass returns Parent's
		/// property. Returns null when no type in the chain has the property, or when a name in the
		/// chain is not in Entities.
		/// </summary>
		internal Property.Internal GetProperty(string entity, string name)
		{
			EntityType.Internal type;
			while (_entities.TryGetValue(entity, out type))
			{
				Property.Internal prop = type.GetProperty(name);
				if (prop != null)
				{
					return prop;
				}
				// A type without a base name ends the walk here; a base name missing from Entities
				// ends it at the while test instead.
				entity = type.BaseTypeName;
				if (entity == null)
					break;
			}
			return null;
		}

		/// <summary>
		/// Requires entityTypeName to be present in Entities; otherwise the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		internal EntityType.Internal AddProperties(string entityTypeName, IEnumerable<Property.Internal> properties)
		{
			return AddProperties(_entities[entityTypeName], properties);
		}

		/// <summary>
		/// Entity types are not changed in place: a new one is built with every field copied from
		/// entity and the given properties appended after the existing ones. This method does not
		/// check for property names already present.
		/// </summary>
		internal EntityType.Internal AddProperties(EntityType.Internal entity, IEnumerable<Property.Internal> properties)
		{
			entity = SchemaElementInternalFactory.EntityType(
				entity.Identity,
				entity.BaseTypeName,
				entity.ProviderName,
				entity.Attributes,
				entity.DisplayName,
				entity.Description,
				entity.ObsolescenceReason,
				entity.Properties.Concat(properties),
				entity.Verbs,
				entity.Arguments,
				entity.AccessControl,
				entity.DisplayNamePlural,
				entity.Aliases,
				entity.Metadata,
				entity.Events,
				entity.DefiningQuery,
				entity.Features);

			// Replaces the stored entry under the entity's identity, so later lookups, including
			// GetProperty, see the new properties; callers holding the old object still see the
			// old list, which is why the new object is returned.
			_entities[entity.Identity] = entity;

			return entity;
		}
	}
}
