/*
 * Defines two types. SwisProperty holds metadata for one entity property and starts with a new
 * empty DataDeclaration. SwisPropertyProviderWithFilter wraps a SwisPropertyProvider and answers
 * entity lookups only for data sources of type Dynamic or Entities. It resolves names through the
 * links that start at the data source's master entity, so an entity that exists in the schema but
 * is not linked from that master is not found. For other data source types, lookups find nothing
 * and ancestor queries return an empty sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Orion.Core.Reporting
{
    public class SwisProperty
    {
        public SwisProperty()
        { 
            // Guarantees DataDeclaration is not null right after construction.
            DataDeclaration = new DataDeclaration();
        }
        public string DisplayName { get; set; }
        public string Name { get; set; }
        public string EntityName { get; set; }
        public string ReportingCategory { get; set; }
        public DataDeclaration DataDeclaration { get; set; }
        public bool IsKey { get; set; }
        public bool? IsReporting { get; set; }
    }
    internal class SwisPropertyProviderWithFilter: ISwisPropertyProvider
    {
        /// <summary>
        /// The unfiltered provider that does the actual schema lookups.
        /// </summary>
        private readonly SwisPropertyProvider provider;

        public SwisPropertyProviderWithFilter(ValteMex.Reporting.Models.Selection.DataSource dataSource, SwisPropertyProvider provider)
        {
            if(dataSource == null) throw new ArgumentNullException("dataSource");
            if(provider == null) throw new ArgumentNullException("provider");
            DataSource = dataSource;
            this.provider = provider;
        }

        public ValteMex.Reporting.Models.Selection.DataSource DataSource { get; private set; }

        private bool IsSwisDataSource { 
            get
            {
                // Only the Dynamic and Entities source types (those built on a master entity) are
                // served; any other type finds no entities.
                return DataSource.Type == ValteMex.Reporting.Models.Selection.DataSourceType.Dynamic || DataSource.Type == ValteMex.Reporting.Models.Selection.DataSourceType.Entities;
            }
        } 

        public SwisEntity GetEntity(string entityName)
        {
            SwisEntity swisEntity;
            // Turns a failed lookup into KeyNotFoundException, with the entity name as the
            // message.
            if (!TryGetEntity(entityName, out swisEntity))
                throw new KeyNotFoundException(entityName);

            return swisEntity;
        }

        public bool TryGetEntity(string entityName, out SwisEntity entity)
        {
            // An empty name is rejected with ArgumentNullException, just like null.
            if(string.IsNullOrEmpty(entityName)) throw new ArgumentNullException("entityName");

            entity = null;
            SwisEntityLink entityLink;
            
            // The name is looked up as a link from the master entity, so the result is the entity
            // reached through that link.
            if (!IsSwisDataSource || !provider.TryGetEntityLink(DataSource.MasterEntity, entityName, out entityLink))
                return false;

            entity = entityLink.Entity;
            return true;
        }
        
        public System.Collections.Generic.IEnumerable<SwisEntity> GetAncestors(string entityName)
        {
            if (string.IsNullOrEmpty(entityName)) throw new ArgumentNullException("entityName");

            // An unsupported source or an unknown entity gives an empty array rather than an
            // exception.
            if(!IsSwisDataSource || !provider.EntityExists(entityName))
                return new SwisEntity[0];

            // The parent links are mapped to their entities lazily, when the caller enumerates the
            // result.
            return provider.GetParentEntities(DataSource.MasterEntity, entityName).Select(n => n.Entity);
        }
    }
}
