/*
 * Indexes a fixed set of CustomProperty objects three ways (by target entity, by table and by
 * source entity), all with keys that ignore case. The constructor copies the input into an array
 * and builds the entity and table maps at once through Load. The source-entity map is built lazily
 * on first use, through the CustomPropertiesBySourceEntity getter. A lookup for an absent key
 * returns a new empty list. A single-property lookup matches names ignoring case and returns the
 * first match, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Common.Models
{
    internal class CustomPropertyCollection
    {
        /// <summary>
        /// Snapshot of the input taken at construction, so later changes to the caller's sequence
        /// are not seen here.
        /// </summary>
        private readonly CustomProperty[] _properties;
        /// <summary>
        /// Stays null until the first read of CustomPropertiesBySourceEntity, which fills it once
        /// and reuses it afterwards.
        /// </summary>
        private Dictionary<string, List<CustomProperty>> _customPropertiesBySourceEntity;
        private readonly Dictionary<string, List<CustomProperty>> _customPropertiesByEntity = null;
        private readonly Dictionary<string, List<CustomProperty>> _customPropertiesByTable = null;

        private Dictionary<string, List<CustomProperty>> CustomPropertiesBySourceEntity
        {
            get
            {
                if (_customPropertiesBySourceEntity == null)
                {
                    PopulateCustomPropertiesBySourceEntity();
                }

                return _customPropertiesBySourceEntity;
            }
        }

        /// <summary>
        /// Groups properties by SourceEntity, keeping input order within each list. A property
        /// whose CanGetSourceEntity returns false is left out entirely, so a lookup of its source
        /// entity finds nothing.
        /// </summary>
        private void PopulateCustomPropertiesBySourceEntity()
        {
            _customPropertiesBySourceEntity = new Dictionary<string, List<CustomProperty>>(StringComparer.OrdinalIgnoreCase);

            foreach (var property in _properties.Where(cp => cp.CanGetSourceEntity()))
            {
                List<CustomProperty> c;
                if (!_customPropertiesBySourceEntity.TryGetValue(property.SourceEntity, out c))
                {
                    c = new List<CustomProperty>();
                    _customPropertiesBySourceEntity.Add(property.SourceEntity, c);
                }
                c.Add(property);
            }
        }

        public CustomPropertyCollection(IEnumerable<CustomProperty> properties)
        {
            _properties = properties.ToArray();
            // Must come after _properties is set, because Load reads the array. The readonly maps
            // are filled through out parameters because only the constructor may assign them.
            Load(out _customPropertiesByEntity, out _customPropertiesByTable);
        }

        public CustomProperty GetCustomPropertyByEntity(string entity, string propertyName)
        {
            // If an entity holds both "Owner" and "owner", the one earlier in input order is
            // returned.
            return GetCustomPropertiesForEntity(entity).Where(cp => cp.PropertyName.Equals(propertyName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        public CustomProperty GetCustomProperty(string table, string propertyName)
        {
            return GetCustomPropertiesForTable(table).Where(cp => cp.PropertyName.Equals(propertyName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        public IEnumerable<CustomProperty> GetCustomPropertiesForEntity(string entity)
        {
            List<CustomProperty> list;
            if (_customPropertiesByEntity.TryGetValue(entity, out list))
            {
                return list;
            }
            return new List<CustomProperty>();
        }

        public IEnumerable<CustomProperty> GetCustomPropertiesForSourceEntity(string entity)
        {
            List<CustomProperty> list;
            if (!CustomPropertiesBySourceEntity.TryGetValue(entity, out list))
            {
                return new List<CustomProperty>();
            }
            return list;
        }

        public IEnumerable<CustomProperty> GetCustomPropertiesForTable(string table)
        {
            List<CustomProperty> list;
            // A table name of "Nodes", in any case, is redirected to the "NodesCustomProperties"
            // key, and every other name is looked up as given. So "nodes" never returns properties
            // stored under a table literally named "Nodes".
            if (_customPropertiesByTable.TryGetValue(
                table.Equals("Nodes", StringComparison.OrdinalIgnoreCase) ? "NodesCustomProperties" : table,
                out list))
            {
                return list;
            }
            return new List<CustomProperty>();
        }

        public IEnumerable<CustomProperty> GetCustomProperties()
        {
            // Each property sits in exactly one target-entity list, so each appears once in this
            // flattened sequence.
            return _customPropertiesByEntity.SelectMany(x => x.Value);
        }

        /// <summary>
        /// Each property goes into both maps. Keys that differ only in case share one list, because
        /// of the comparer.
        /// </summary>
        private void Load(out Dictionary<string, List<CustomProperty>> byEntity, out Dictionary<string, List<CustomProperty>> byTable)
        {
            byEntity = new Dictionary<string, List<CustomProperty>>(StringComparer.OrdinalIgnoreCase);
            byTable = new Dictionary<string, List<CustomProperty>>(StringComparer.OrdinalIgnoreCase);

            foreach (var property in _properties)
            {
                List<CustomProperty> tmEntity;
                if (!byEntity.TryGetValue(property.TargetEntity, out tmEntity))
                {
                    tmEntity = new List<CustomProperty>();
                    byEntity.Add(property.TargetEntity, tmEntity);
                }
                tmEntity.Add(property);

                List<CustomProperty> tbl;
                if (!byTable.TryGetValue(property.Table, out tbl))
                {
                    tbl = new List<CustomProperty>();
                    byTable.Add(property.Table, tbl);
                }
                tbl.Add(property);
            }
        }
    }
}
