using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.InformationService
{
    /// <summary>
    /// The information service's schema as loaded at one time: entities by full name and, per
    /// entity, the relations that leave it (case-insensitive names). TimeStamp tells loads apart.
    /// </summary>
    public class SwisSchema
    {
        private readonly Dictionary<string, SwisEntity> entities;
        private readonly Dictionary<string, List<SwisRelation>> relations;

        public SwisSchema(Dictionary<string, SwisEntity> entities, Dictionary<string, List<SwisRelation>> relations)
        {
            this.entities = new Dictionary<string, SwisEntity>(entities ?? throw new ArgumentNullException(nameof(entities)), StringComparer.OrdinalIgnoreCase);
            this.relations = new Dictionary<string, List<SwisRelation>>(relations ?? throw new ArgumentNullException(nameof(relations)), StringComparer.OrdinalIgnoreCase);
            TimeStamp = DateTime.UtcNow.Ticks;
        }

        public long TimeStamp { get; }

        public IEnumerable<SwisEntity> EnumerateEntities()
        {
            return entities.Values.ToList();
        }

        public bool TryGetEntity(string entityFullName, out SwisEntity entity)
        {
            return entities.TryGetValue(entityFullName, out entity);
        }

        public bool TryGetRelations(string entityFullName, out List<SwisRelation> entityRelations)
        {
            return relations.TryGetValue(entityFullName, out entityRelations);
        }
    }

    /// <summary>
    /// One direction of a schema relationship, as seen from its source entity.
    /// </summary>
    public class SwisRelation
    {
        public SwisRelationType BaseType { get; set; }
        public string Name { get; set; }
        public string SourceType { get; set; }
        public string TargetType { get; set; }
        public string PropertyName { get; set; }
        public string DisplayName { get; set; }
        public bool IsDownToChild { get; set; }
        public SwisCardinality SourceCardinality { get; set; }
        public SwisCardinality TargetCardinality { get; set; }
        public string[] SourceKeyNames { get; set; }
        public string[] TargetKeyNames { get; set; }
        public Dictionary<string, string> Metadata { get; set; }

        /// <summary>
        /// A copy of the relationship's metadata, so that a link's changes stay its own.
        /// </summary>
        public Dictionary<string, string> GetMetadata()
        {
            return new Dictionary<string, string>(Metadata ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
        }
    }
}
