/*
 * Lists and checks SWIS entities that can serve as the master entity of a report query. Each list
 * method enumerates the provider's entities, keeps those that IsMasterEntity accepts for the
 * requested data source type, and projects them to MajorEntity with the display names and the full
 * name. IsMasterEntity applies flags in priority order: a false IsReporting always excludes,
 * source-type-specific flags decide next, then IsReportingSource, then the base-type rule.
 */
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Reporting;
using ValteMex.Reporting.Models.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Orion.Core.Reporting
{
    sealed class DataSourceMasterEntityProvider : IDataSourceMasterEntityProvider
    {
        private readonly SwisPropertyProvider provider;

        public DataSourceMasterEntityProvider(IInformationServiceProxyCreator proxyCreator, IApplicationTypeRepository applicationTypeRepo)
            : this(new SwisPropertyProvider(proxyCreator, applicationTypeRepo))
        { }

        public DataSourceMasterEntityProvider(SwisPropertyProvider provider)
        {
            if (provider == null)
                throw new ArgumentNullException(nameof(provider));
            this.provider = provider;
        }

        public IEnumerable<MajorEntity> GetEntitySourceItems()
        {
            // This is deferred LINQ: GetEntities is called only when the result is enumerated, and
            // again on each enumeration.
            return provider.GetEntities()
                .Where(n => IsMasterEntity(n, DataSourceType.Entities))
                .Select(n => Create(n));
        }

        public IEnumerable<MajorEntity> GetDynamicSourceItems()
        {
            return provider.GetEntities()
                .Where(n => IsMasterEntity(n, DataSourceType.EntitiesDynamic))
                .Select(n => Create(n));
        }

        public IEnumerable<MajorEntity> GetItems()
        {
            return provider.GetEntities()
                .Where(n => IsMasterEntity(n))
                .Select(n => Create(n));
        }

        public MajorEntity GetItem(string name)
        {
            // A null result from GetEntity reaches IsMasterEntity and throws
            // ArgumentNullException; an entity that is not a master entity throws
            // KeyNotFoundException.
            var item = provider.GetEntity(name);
            if (!IsMasterEntity(item))
                throw new KeyNotFoundException("Unknown entity " + name);
            return Create(item);
        }

        MajorEntity Create(SwisEntity entity)
        {
            return new MajorEntity
            {
                DisplayName = entity.DisplayName,
                DisplayNamePlural = entity.DisplayNamePlural,
                Name = entity.FullName
            };
        }

        public static bool IsMasterEntity(SwisEntity entity)
        {
            return IsMasterEntity(entity, DataSourceType.Unknown);
        }

        public static bool IsMasterEntity(SwisEntity entity, DataSourceType dataSourceType)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));

            if (entity.IsReporting != null)
            {
                if (!entity.IsReporting.Value)
                {
                    return false;
                }
            }
            // Example: an entity with no explicit flags whose base types include StatisticsEntity
            // and ManagedEntity is rejected for Entities, but for EntitiesDynamic or Unknown it is
            // accepted if it is not abstract.
            if (DataSourceType.Entities == dataSourceType)
            {
                if (entity.IsReportingSourceEntity != null)
                    return entity.IsReportingSourceEntity.Value;
                else if (entity.BaseTypes.Contains(SwisEntityBaseType.StatisticsEntity))
                    return false;
            }
            if (DataSourceType.EntitiesDynamic == dataSourceType)
            {
                if (entity.IsReportingSourceDynamic != null)
                    return entity.IsReportingSourceDynamic.Value;
            }
            if (entity.IsReportingSource != null)
                return entity.IsReportingSource.Value;
            // This is the fallback when no flag decides: only non-abstract entities derived from
            // ManagedEntity qualify.
            if (entity.BaseTypes.Contains(SwisEntityBaseType.ManagedEntity) && !entity.IsAbstract)
                return true;
            return false;
        }
    }
}
