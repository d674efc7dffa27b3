/*
 * Declares name-based lookups for entity types and their mappings, each reporting success as a
 * boolean, plus the full lists of entities and relationships.
 */
namespace ValteMex.Data.Entity {
	using System.Collections.Generic;
	using ValteMex.Data.Entity.SchemaModel;
	using ValteMex.Data.Entity.Mapping;

	internal interface IEntityManager {
		bool GetEntity(string entity, out EntityType type);

		bool GetEntityMapping(string entity, out EntityTypeMapping mapping);

		IList<EntityType> Entities { get; }
		IList<Relationship> Relationships { get; }
	}
}
