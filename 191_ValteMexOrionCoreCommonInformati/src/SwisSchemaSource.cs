/*
 * Builds a SwisSchema from metadata queries: GetSwisSchema loads entities, follows each entity's
 * BaseType chain, then loads entity metadata, properties and property metadata, and finally loads
 * relations, adding a forward and a reverse entry for each relationship row. Every query opens its
 * own proxy from the injected creator and runs inside an impersonation context when the identity
 * has a username, so one schema build issues six queries. The row loops rely on the ORDER BY
 * clauses to keep the rows of one entity, property or relationship next to each other. The static
 * factories wrap a new source in CachingSwisSchemaSource; the web and pub-sub caches are static
 * and shared within the AppDomain, while the instance cache is created fresh on each call.
 */
namespace ValteMex.Orion.Core.Common.InformationService
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using ValteMex.InformationService.Contract2.Impersonation;
    using ValteMex.Logging;
    using ValteMex.Orion.Core.Common.InformationService;

    using LogManager = ValteMex.Logging.Log;
    using System.Web.Hosting;
    using System.Reflection;

    /// <summary>
    /// Queries the service anew on every GetSwisSchema call; the factories below put a cache in
    /// front of it.
    /// </summary>
    public class SwisSchemaSource : ISwisSchemaSource
    {
        private const bool LoadObjectWithoutDisplayname = false;

        /// <summary>
        /// Shared by all instances; it only reports metadata rows whose entity or property is not
        /// in the loaded schema.
        /// </summary>
        private static readonly Log log = new LogManager();

        /// <summary>
        /// Each Load method calls Create once and disposes the proxy as soon as its query returns,
        /// so no proxy lives beyond a single query.
        /// </summary>
        private readonly IInformationServiceProxyCreator proxyCreator;

        /// <summary>
        /// Supplies the username for impersonation and is read again for every query, so the
        /// identity in effect at each query decides whether impersonation applies.
        /// </summary>
        private readonly ISwisUserIdentity swisIdentity;

        /// <summary>
        /// Null unless the three-argument constructor is used; a null or empty value leaves every
        /// query unchanged.
        /// </summary>
        private readonly string queryOptions;

        /// <summary>
        /// This schema provider is considered as 'static' so in the 'UI' site, where the builded-in schema (objects added programatically to 'this' schema) are not used ('EntityBridge' allows access to those objects).
        /// This static schema provider is used in asp.net sites to improve performance so it fetch data from Db once and then use cached data.
        /// </summary>
        private static class StaticWebContextCache
        {
            /// <summary>
            /// The static constructor runs on first access to WebContextCache, so the cache is
            /// built once per AppDomain and shared by every source that WithWebCache returns.
            /// </summary>
            static StaticWebContextCache()
            {
                WebContextCache = new WebContextSchemaCache(new SystemWebSchemaCache());
            }

            internal static readonly WebContextSchemaCache WebContextCache;
        }

        /// <summary>
        /// Holds one pub-sub cache for the AppDomain, built on the first request.
        /// </summary>
        private static class StaticScopedPubSubCache
        {
            /// <summary>
            /// Marked volatile so that the unlocked first read in GetOrCreate sees an instance
            /// another thread has fully published.
            /// </summary>
            private static volatile ScopedSchemaCache scopedPubSubCache;
            private static readonly object syncRoot = new object();

            /// <summary>
            /// Double-checked locking: the fast path returns an existing cache without taking the
            /// lock; otherwise the field is read again under the lock so only one thread builds it.
            /// The cache keeps the proxyCreator of the first caller, and creators passed later are
            /// ignored here.
            /// </summary>
            internal static ScopedSchemaCache GetOrCreate(IInformationServiceProxyCreator proxyCreator)
            {
                var value = scopedPubSubCache;
                if (value != null)
                {
                    return value;
                }

                lock (syncRoot)
                {
                    value = scopedPubSubCache;
                    if (value != null)
                    {
                        return value;
                    }

                    value = new ScopedSchemaCache(new PubSubSchemaCache(new NotificationSubscribtionProvider(proxyCreator)));
                    scopedPubSubCache = value;
                }

                return value;
            }

        }

        /// <summary>
        /// Detects from the loaded assemblies whether the process is a test run or the
        /// configuration wizard; Default uses this to choose a per-instance cache.
        /// </summary>
        private static class ExecutionContext
        {
            /// <summary>
            /// Lazy keeps its first answer, so an assembly loaded after the first check does not
            /// change the result.
            /// </summary>
            private static readonly Lazy<bool> isInNUnit;
            private static readonly Lazy<bool> isInConfigWizard;

            static ExecutionContext()
            {
                // Matches on a case-insensitive prefix of the assembly's full name, not on an
                // exact name.
                Func<Assembly, bool> isNUnitAssembly = a => a.FullName.StartsWith("nunit.framework", StringComparison.OrdinalIgnoreCase);
                isInNUnit = new Lazy<bool>(() => AppDomain.CurrentDomain.GetAssemblies().Any(isNUnitAssembly));

                Func<Assembly, bool> isConfigWizardAssembly = a => a.FullName.StartsWith("ConfigurationWizard", StringComparison.OrdinalIgnoreCase);
                isInConfigWizard = new Lazy<bool>(() => AppDomain.CurrentDomain.GetAssemblies().Any(isConfigWizardAssembly));
            }

            public static bool IsInTest
            {
                get { return isInNUnit.Value; }
            }

            public static bool IsInConfigWizard
            {
                get { return isInConfigWizard.Value; }
            }
        }

        /// <summary>
        /// Every returned source shares the one static web cache, whatever proxyCreator it was
        /// given; the creator reaches only the new inner source.
        /// </summary>
        public static ISwisSchemaSource WithWebCache(IInformationServiceProxyCreator proxyCreator)
        {
            if (proxyCreator == null) throw new ArgumentNullException("proxyCreator");

            var source = new SwisSchemaSource(proxyCreator);
            var cache = SwisSchemaSource.StaticWebContextCache.WebContextCache;
            return new CachingSwisSchemaSource(source, cache);
        }

        /// <summary>
        /// All callers share one scoped pub-sub cache, and the proxyCreator bound into it is the
        /// one from the first caller.
        /// </summary>
        public static ISwisSchemaSource WithScopedPubSubCache(IInformationServiceProxyCreator proxyCreator)
        {
            if (proxyCreator == null) throw new ArgumentNullException("proxyCreator");

            var source = new SwisSchemaSource(proxyCreator);
            var cache = StaticScopedPubSubCache.GetOrCreate(proxyCreator);
            return new CachingSwisSchemaSource(source, cache);
        }

        /// <summary>
        /// Builds a fresh cache on each call, so nothing is shared between the returned sources.
        /// </summary>
        public static ISwisSchemaSource WithInstanceCache(IInformationServiceProxyCreator proxyCreator)
        {
            if (proxyCreator == null) throw new ArgumentNullException("proxyCreator");

            var source = new SwisSchemaSource(proxyCreator);
            var cache = new ScopedSchemaCache(new SingleValueCache<SwisSchema>());
            return new CachingSwisSchemaSource(source, cache);
        }

        /// <summary>
        /// The order of checks matters: a process that has loaded the wizard or NUnit assemblies
        /// gets an instance cache even when ASP.NET hosts it; otherwise a hosted process gets the
        /// web cache and any other process gets the pub-sub cache.
        /// </summary>
        public static ISwisSchemaSource Default(IInformationServiceProxyCreator proxyCreator)
        {
            if (proxyCreator == null) throw new ArgumentNullException("proxyCreator");

            if (ExecutionContext.IsInConfigWizard || ExecutionContext.IsInTest)
            {
                return WithInstanceCache(proxyCreator);
            }

            if (HostingEnvironment.IsHosted)
            {
                return WithWebCache(proxyCreator);
            }

            return WithScopedPubSubCache(proxyCreator);
        }

        /// <summary>
        /// Takes the username from SwisUserIdentityHttpContext and leaves queryOptions null.
        /// </summary>
        public SwisSchemaSource(IInformationServiceProxyCreator proxyCreator)
            :
                this(proxyCreator, new SwisUserIdentityHttpContext())
        {
        }

        /// <summary>
        /// Both arguments are required; queryOptions stays null, so queries run exactly as written.
        /// </summary>
        public SwisSchemaSource(IInformationServiceProxyCreator proxyCreator, ISwisUserIdentity swisIdentity)
        {
            if (proxyCreator == null) throw new ArgumentNullException("proxyCreator");
            if (swisIdentity == null) throw new ArgumentNullException("swisIdentity");
            this.proxyCreator = proxyCreator;
            this.swisIdentity = swisIdentity;
        }

        /// <summary>
        /// queryOptions (e.g. "WITH AllFeatures") is appended to every schema query.
        /// </summary>
        public SwisSchemaSource(IInformationServiceProxyCreator proxyCreator, ISwisUserIdentity swisIdentity, string queryOptions)
            : this(proxyCreator, swisIdentity)
        {
            this.queryOptions = queryOptions;
        }

        /// <summary>
        /// Appends the options after the whole query text, including any ORDER BY, with one space
        /// between; for example, query Q with options O becomes "Q O".
        /// </summary>
        private string WithQueryOptions(string query)
        {
            return string.IsNullOrEmpty(queryOptions) ? query : query + " " + queryOptions;
        }

        /// <summary>
        /// Returns null when there is no username; a using statement accepts null and then disposes
        /// nothing, so the query runs without impersonation.
        /// </summary>
        private ImpersonationContext GetImpersonationContextForSchemaSource()
        {           
            var username = swisIdentity.Username;          
            return string.IsNullOrEmpty(username) ? null : new ImpersonationContext(username);
        }


        /// <summary>
        /// LoadRelations never reads the entities, so the two loads do not depend on each other;
        /// the result pairs entities keyed by full name with relation lists keyed by entity type.
        /// </summary>
        public SwisSchema GetSwisSchema()
        {
            var entities = LoadEntities();
            var relations = LoadRelations();

            return new SwisSchema(entities, relations);
        }

        /// <summary>
        /// Hook for subclasses, called once per entity after BaseTypesAll and BaseTypes are set,
        /// but before entity metadata and properties have been loaded.
        /// </summary>
        protected virtual void DecorateEntity(SwisEntity entity)
        {
        }

        /// <summary>
        /// Hook for subclasses, called on each finished property after all its fields are set and
        /// before property metadata has been loaded.
        /// </summary>
        protected virtual void DecorateProperty(SwisEntity entity, SwisProperty property)
        {
        }

        /// <summary>
        /// Runs in a fixed order: entity rows, inheritance chains with DecorateEntity, entity
        /// metadata, then properties. LoadProperties reads entity.BaseTypes, so the chain pass must
        /// come first.
        /// </summary>
        private Dictionary<string, SwisEntity> LoadEntities()
        {
            DataTable entitiesTable;
            // The proxy is created before the impersonation context and disposed after it, so
            // impersonation ends before the proxy is released.
            using (var proxy = proxyCreator.Create())
            using(GetImpersonationContextForSchemaSource())
            {
                entitiesTable =
                    proxy.Query(WithQueryOptions(
                        @"--nUnit:Entities
SELECT Entity.DisplayName, Entity.DisplayNamePlural, Entity.FullName, Entity.Name, Entity.BaseType, Entity.Events, Entity.IsAbstract as IsAbstract, NetObjectTypes.Name as NetObjectType, MIN(NetObjectTypes.CanConvert) as NetObjectCanConvert
FROM Metadata.Entity
LEFT JOIN Orion.NetObjectTypesExt as NetObjectTypes ON NetObjectTypes.EntityType = Entity.FullName AND NetObjectTypes.KeyPropertyIndex = 0
GROUP BY Entity.FullName, Entity.DisplayName, Entity.DisplayNamePlural, Entity.FullName, Entity.Name, Entity.BaseType, Entity.Events, Entity.IsAbstract, NetObjectTypes.Name
ORDER BY FullName"));
            }
            // Ordinals are looked up once so that the row loop can index by position; a missing
            // column fails here, before any row is read.
            int ordinalDisplayName = entitiesTable.Columns["DisplayName"].Ordinal;
            int ordinalDisplayNamePlural = entitiesTable.Columns["DisplayNamePlural"].Ordinal;
            int ordinalFullName = entitiesTable.Columns["FullName"].Ordinal;
            int ordinalName = entitiesTable.Columns["Name"].Ordinal;
            int ordinalBaseType = entitiesTable.Columns["BaseType"].Ordinal;
            int ordinalIsAbstract = entitiesTable.Columns["IsAbstract"].Ordinal;
            int ordinalNetObjectType = entitiesTable.Columns["NetObjectType"].Ordinal;
            int ordinalEvents = entitiesTable.Columns["Events"].Ordinal;

            var entities = new Dictionary<string, SwisEntity>(StringComparer.OrdinalIgnoreCase);

            // The GROUP BY includes the net object type name, so one entity can produce several
            // adjacent rows; only the first row of each FullName run creates the entity, and later
            // rows in that run are skipped.
            SwisEntity current = null;
            foreach (DataRow row in entitiesTable.Rows.Cast<DataRow>())
            {
                var fullName = row[ordinalFullName].ToString();

                // Relies on ORDER BY FullName: if the rows of one entity were not adjacent, a
                // second run would reach entities.Add with an existing key, and Add throws in that
                // case.
                if (current == null || current.FullName != fullName)
                {
                    current = new SwisEntity
                    {
                        DisplayName = row[ordinalDisplayName].ToString(),
                        DisplayNamePlural = row[ordinalDisplayNamePlural].ToString(),
                        FullName = fullName,
                        Name = row[ordinalName].ToString(),
                        BaseType = row[ordinalBaseType].ToString(),
                        IsAbstract = (bool)row[ordinalIsAbstract],
                        IsPublished = true,
                        NetObjectType = row[ordinalNetObjectType].ToString(),
                        Events = row[ordinalEvents].ToString(),
                    };

                    if (string.IsNullOrEmpty(current.DisplayName)) { // If displayName is not specified, set it to the name of the entity with IsPublished = false
                        current.DisplayName = current.Name;
                        current.IsPublished = false;
                    }

                    entities.Add(current.FullName, current);
                }
            }

            foreach (var entity in entities.Values)
            {
                // Collects the entity itself followed by its ancestors, nearest first.
                var baseTypes = new List<SwisEntity>();
                var current2 = entity;

                // The loop stops at an empty BaseType, at a base type missing from the dictionary,
                // or at a type already seen. Example: A with base B, B with base C and C with base
                // A gives [A, B, C]; A with base X, where X is not loaded, gives [A].
                do
                {
                    // Deal with cycles in inheritance
                    baseTypes.Add(current2);
                } while (!string.IsNullOrEmpty(current2.BaseType)
                    && entities.TryGetValue(current2.BaseType, out current2)
                    && !baseTypes.Contains(current2));

                // BaseTypesAll keeps every name in the chain, with the entity's own name first.
                entity.BaseTypesAll = baseTypes.Select(e => e.FullName).ToList();
                // BaseTypes keeps the parsed kinds of the same chain, dropping any parsed as
                // Custom; LoadProperties uses it to set IsStatistic, IsManaged and
                // UtcTimeIsInLocalTime.
                entity.BaseTypes = baseTypes
                    .Select(e => SwisEntityTypeBaseUtil.Parse(e.FullName))
                    .Where(bt => bt != SwisEntityTypeBase.Custom)
                    .ToList();

                DecorateEntity(entity);
            }

            LoadEntityMetadata(entities);
            LoadProperties(entities);

            return entities;
        }

        /// <summary>
        /// Adds name/value pairs to each entity's Metadata; because rows arrive ordered by
        /// EntityName, the dictionary lookup runs only when the name changes.
        /// </summary>
        private void LoadEntityMetadata(Dictionary<string, SwisEntity> entities)
        {
            DataTable metadataTable;

            using (var proxy = proxyCreator.Create())
            using (GetImpersonationContextForSchemaSource())
            {
                metadataTable =
                    proxy.Query(WithQueryOptions("SELECT EntityName, Name as MetadataName, Value as MetadataValue FROM Metadata.EntityMetadata ORDER BY EntityName"));
            }

            int ordinalEntityName = metadataTable.Columns["EntityName"].Ordinal;
            int ordinalName = metadataTable.Columns["MetadataName"].Ordinal;
            int ordinalValue = metadataTable.Columns["MetadataValue"].Ordinal;

            SwisEntity entity = null;
            foreach (DataRow row in metadataTable.Rows.Cast<DataRow>())
            {
                var entityName = row[ordinalEntityName].ToString();
                if (entity == null || entity.FullName != entityName)
                {
                    // A failed TryGetValue leaves entity null, so each later row with the same
                    // unknown name repeats the lookup and logs again.
                    if (!entities.TryGetValue(entityName, out entity))
                    {
                        log.ErrorFormat("Entity {0} wasn't found", entityName);
                        continue;
                    }
                }

                var name = row[ordinalName].ToString();
                var value = row[ordinalValue].ToString();

                entity.Metadata.Add(name, value);
            }
        }

        /// <summary>
        /// Builds one SwisProperty for each run of rows with the same entity and property name,
        /// calls DecorateProperty on each finished property as the loop moves on, and then loads
        /// property metadata, which needs the properties in place.
        /// </summary>
        private void LoadProperties(Dictionary<string, SwisEntity> entities)
        {
            DataTable propertiesTable;

            using (var proxy = proxyCreator.Create())
            using (GetImpersonationContextForSchemaSource())
            {
                propertiesTable =
                    proxy.Query(WithQueryOptions(@"
--nUnit:Properties
SELECT
    p.EntityName as EntityName,
    p.Name as Name,
    p.DisplayName as DisplayName,
    p.Type as Type,
    p.FilterBy as FilterBy,
    p.GroupBy as GroupBy,
    p.Values as Values,
    p.IsKey as IsKey,
    p.IsInherited as IsInherited,
    p.MinValue as MinValue,
    p.MaxValue as MaxValue,
    p.Events as Events,
    p.IsNavigable as IsNavigable,
p.Description,
p.Units,
false as IsFavorite
FROM Metadata.Property as p
ORDER BY p.EntityName, p.Name"));
            }
            int ordinalEntityName = propertiesTable.Columns["EntityName"].Ordinal;
            int ordinalName = propertiesTable.Columns["Name"].Ordinal;
            int ordinalDisplayName = propertiesTable.Columns["DisplayName"].Ordinal;
            int ordinalType = propertiesTable.Columns["Type"].Ordinal;
            int ordinalFilterBy = propertiesTable.Columns["FilterBy"].Ordinal;
            int ordinalGroupBy = propertiesTable.Columns["GroupBy"].Ordinal;
            int ordinalValues = propertiesTable.Columns["Values"].Ordinal;
            int ordinalIsKey = propertiesTable.Columns["IsKey"].Ordinal;
            int ordinalIsInherited = propertiesTable.Columns["IsInherited"].Ordinal;
            int ordinalMinValue = propertiesTable.Columns["MinValue"].Ordinal;
            int ordinalMaxValue = propertiesTable.Columns["MaxValue"].Ordinal;
            int ordinalEvents = propertiesTable.Columns["Events"].Ordinal;
            int ordinalIsNavigable = propertiesTable.Columns["IsNavigable"].Ordinal;
            int ordinalDescription = propertiesTable.Columns["Description"].Ordinal;
            int ordinalUnits = propertiesTable.Columns["Units"].Ordinal;
            int ordinalIsFavorite = propertiesTable.Columns["IsFavorite"].Ordinal;

            SwisEntity entity = null;
            SwisProperty property = null;
            foreach (DataRow row in propertiesTable.Rows.Cast<DataRow>())
            {
                var entityName = row[ordinalEntityName].ToString();
                var name = row[ordinalName].ToString();

                // Rows are ordered by EntityName and then Name. When the entity changes, the
                // previous property is decorated first, because property is reset below and would
                // otherwise never reach DecorateProperty.
                if (entity == null || entity.FullName != entityName)
                {
                    if(entity != null && property != null) {
                        DecorateProperty(entity, property);
                    }

                    // An unknown entity only produces a warning; entity stays null and property
                    // keeps its already decorated value, so the next known entity resets property
                    // without decorating it twice.
                    if (!entities.TryGetValue(entityName, out entity))
                    {
                        log.WarnFormat("Entity {0} wasn't found (dont have to be an error in case of \"custom property update\"", entityName);
                        continue;
                    }

                    property = null;
                }

                // A new property name closes the previous property with DecorateProperty; a
                // repeated row for the same property is skipped.
                if (property == null || property.Name != name)
                {
                    if (property != null)
                    {
                        DecorateProperty(entity, property);
                    }

                    property = new SwisProperty
                    {
                        Name = row[ordinalName].ToString(),
                        EntityName = entityName,
                        DisplayName = row[ordinalDisplayName].ToString(),
                        IsKey = (bool)row[ordinalIsKey],
                        IsPublished = true,
                    };

                    if (string.IsNullOrEmpty(property.DisplayName))
                    { // If displayName is not specified, set it to the name of the property with IsPublished = false
                        property.DisplayName = property.Name;
                        property.IsPublished = false;
                    }

                    // A null IsNavigable column counts as false, and the other nullable flags
                    // below follow the same rule.
                    var isNavigable = !(row[ordinalIsNavigable] is DBNull) && (bool)row[ordinalIsNavigable];

                    property.DataType = row[ordinalType].ToString();
                    // These three flags come from the owning entity's BaseTypes chain, not from
                    // the row. For example, a non-navigable property of an entity whose chain
                    // parses to ManagedEntity gets IsManaged true, while a navigable one gets
                    // false.
                    property.IsStatistic = entity.BaseTypes.Contains(SwisEntityTypeBase.StatisticsEntity);
                    property.IsManaged = !isNavigable && entity.BaseTypes.Contains(SwisEntityTypeBase.ManagedEntity);
                    property.IsFilterBy = !(row[ordinalFilterBy] is DBNull) && (bool)row[ordinalFilterBy];
                    property.IsGroupBy = !(row[ordinalGroupBy] is DBNull) && (bool)row[ordinalGroupBy];
                    property.IsInherited = !(row[ordinalIsInherited] is DBNull) && (bool)row[ordinalIsInherited];
                    property.UtcTimeIsInLocalTime = entity.BaseTypes.Contains(SwisEntityTypeBase.CustomPropertiesEntity);
                    // A null Values column becomes an empty array, so this field is not left null.
                    property.Values = row[ordinalValues] is DBNull ? new string[0] : (string[])row[ordinalValues];
                    property.MinValue = row[ordinalMinValue].ToString();
                    property.MaxValue = row[ordinalMaxValue].ToString();
                    property.Events = row[ordinalEvents].ToString();
                    property.IsNavigable = isNavigable;
                    property.Description = row[ordinalDescription].ToString();
                    property.Units = row[ordinalUnits].ToString();
                    // The query selects a constant false for this column.
                    property.IsFavorite = !(row[ordinalIsFavorite] is DBNull) && (bool)row[ordinalIsFavorite];

                    entity.Properties[property.Name] = property;
                }
            }

            // Decorates the last property, which no later row closes. Entity is null here if the
            // final rows named an unknown entity, and in that case the property was already
            // decorated when the entity changed.
            if (entity != null && property != null)
            {
                DecorateProperty(entity, property);
            }

            LoadPropertyMetadata(entities);
        }

        /// <summary>
        /// Rows are ordered by entity and then property name, so both lookups run only when a name
        /// changes.
        /// </summary>
        private void LoadPropertyMetadata(Dictionary<string, SwisEntity> entities)
        {
            DataTable metadataTable;

            using (var proxy = proxyCreator.Create())
            using (GetImpersonationContextForSchemaSource())
            {
                metadataTable =
                    proxy.Query(WithQueryOptions(
                        "SELECT EntityName, PropertyName, Name as MetadataName, Value as MetadataValue FROM Metadata.PropertyMetadata ORDER BY EntityName, PropertyName"));
            }
            int ordinalEntityName = metadataTable.Columns["EntityName"].Ordinal;
            int ordinalPropertyName = metadataTable.Columns["PropertyName"].Ordinal;
            int ordinalName = metadataTable.Columns["MetadataName"].Ordinal;
            int ordinalValue = metadataTable.Columns["MetadataValue"].Ordinal;

            SwisEntity entity = null;
            SwisProperty property = null;
            foreach (DataRow row in metadataTable.Rows.Cast<DataRow>())
            {
                var entityName = row[ordinalEntityName].ToString();
                var propertyName = row[ordinalPropertyName].ToString();
                if (entity == null || entity.FullName != entityName)
                {
                    if (!entities.TryGetValue(entityName, out entity))
                    {
                        log.ErrorFormat("Entity {0} wasn't found", entityName);
                        continue;
                    }

                    property = null;
                }

                if (property == null || property.Name != propertyName)
                {
                    // On failure property becomes null, so every later row for the same missing
                    // property repeats the lookup and logs again.
                    if (!entity.Properties.TryGetValue(propertyName, out property))
                    {
                        log.ErrorFormat("Property {0} on {1} wasn't found", propertyName, entityName);
                        continue;
                    }
                }


                var name = row[ordinalName].ToString();
                var value = row[ordinalValue].ToString();

                // Assigned through the indexer, whereas entity metadata uses Add.
                property.Metadata[name] = value;
            }
        }

        /// <summary>
        /// Each relationship row yields two relations: a forward one keyed by SourceType with
        /// IsDownToChild true, and a reverse one keyed by TargetType with source and target
        /// swapped. Both share the row's metadata dictionary.
        /// </summary>
        private Dictionary<string, List<SwisRelation>> LoadRelations()
        {
            var relationshipsMetadata = LoadRelationShipMetadata();

            DataTable relationsTable;

            using (var proxy = proxyCreator.Create())
            using (GetImpersonationContextForSchemaSource())
            {
                // Injected relationships are excluded, and each side's display name falls back to
                // the relationship's DisplayName when the side-specific value is null.
                relationsTable =
                    proxy.Query(WithQueryOptions("--nUnit:Relations\r\n" +
                        @"                        SELECT
                            BaseType, SourceType, TargetType, SourcePropertyName, TargetPropertyName,
                            isnull( SourcePropertyDisplayName, DisplayName) as SourcePropertyDisplayName,
                            isnull( TargetPropertyDisplayName, DisplayName) as TargetPropertyDisplayName,
                            SourceCardinalityMin as SourceCardinalityMin,
                            SourceCardinalityMax as SourceCardinalityMax,
                            TargetCardinalityMin as TargetCardinalityMin,
                            TargetCardinalityMax as TargetCardinalityMax,
                            Name as Name,
                            SourcePrimaryKeyNames, SourceForeignKeyNames,
                            TargetPrimaryKeyNames, TargetForeignKeyNames
                        FROM Metadata.Relationship
                        WHERE IsInjected='False'"));
            }

            int ordinalBaseType = relationsTable.Columns["BaseType"].Ordinal;
            int ordinalSourceType = relationsTable.Columns["SourceType"].Ordinal;
            int ordinalTargetType = relationsTable.Columns["TargetType"].Ordinal;
            int ordinalSourcePropertyName = relationsTable.Columns["SourcePropertyName"].Ordinal;
            int ordinalTargetPropertyName = relationsTable.Columns["TargetPropertyName"].Ordinal;
            int ordinalSourcePropertyDisplayName = relationsTable.Columns["SourcePropertyDisplayName"].Ordinal;
            int ordinalTargetPropertyDisplayName = relationsTable.Columns["TargetPropertyDisplayName"].Ordinal;
            int ordinalSourceCardinalityMin = relationsTable.Columns["SourceCardinalityMin"].Ordinal;
            int ordinalSourceCardinalityMax = relationsTable.Columns["SourceCardinalityMax"].Ordinal;
            int ordinalTargetCardinalityMin = relationsTable.Columns["TargetCardinalityMin"].Ordinal;
            int ordinalTargetCardinalityMax = relationsTable.Columns["TargetCardinalityMax"].Ordinal;
            int ordinalSourcePrimaryKeyNames = relationsTable.Columns["SourcePrimaryKeyNames"].Ordinal;
            int ordinalSourceForeignKeyNames = relationsTable.Columns["SourceForeignKeyNames"].Ordinal;
            int ordinalTargetPrimaryKeyNames = relationsTable.Columns["TargetPrimaryKeyNames"].Ordinal;
            int ordinalTargetForeignKeyNames = relationsTable.Columns["TargetForeignKeyNames"].Ordinal;
            int ordinalName = relationsTable.Columns["Name"].Ordinal;
            var relations = new Dictionary<string, List<SwisRelation>>(StringComparer.OrdinalIgnoreCase);
            var reverseRelations = new Dictionary<string, List<SwisRelation>>(StringComparer.OrdinalIgnoreCase);

            foreach (DataRow row in relationsTable.Rows.Cast<DataRow>())
            {
                var sourcePrimaryKeyNames = (string[])row[ordinalSourcePrimaryKeyNames];
                var sourceForeignKeyNames = (string[])row[ordinalSourceForeignKeyNames];
                var targetPrimaryKeyNames = (string[])row[ordinalTargetPrimaryKeyNames];
                var targetForeignKeyNames = (string[])row[ordinalTargetForeignKeyNames];
                var name = row[ordinalName].ToString();

                Dictionary<string, string> relMetadata;
                // The lookup is case-sensitive because LoadRelationShipMetadata builds the outer
                // dictionary with the default comparer; a relationship without metadata gets its
                // own empty dictionary.
                if (!relationshipsMetadata.TryGetValue(name, out relMetadata))
                {
                    relMetadata = new Dictionary<string, string>();
                }

                // The forward relation takes its key names as the row lists them: source primary
                // keys as SourceKeyNames and source foreign keys as TargetKeyNames.
                var relation = new SwisRelation
                {
                    BaseType = GetRelationType(row[ordinalBaseType].ToString()),
                    Name = name,
                    SourceType = row[ordinalSourceType].ToString(),
                    TargetType = row[ordinalTargetType].ToString(),
                    PropertyName = row[ordinalSourcePropertyName].ToString(),
                    DisplayName = row[ordinalSourcePropertyDisplayName].ToString(),
                    IsDownToChild = true,
                    SourceCardinality = new SwisCardinality(row[ordinalSourceCardinalityMin].ToString(), row[ordinalSourceCardinalityMax].ToString()),
                    TargetCardinality = new SwisCardinality(row[ordinalTargetCardinalityMin].ToString(), row[ordinalTargetCardinalityMax].ToString()),
                    SourceKeyNames = sourcePrimaryKeyNames,
                    TargetKeyNames = sourceForeignKeyNames,
                    Metadata = relMetadata
                };
                // The reverse relation falls back when the row lists no target keys. For example,
                // source primary [ID], source foreign [NodeID] and empty target lists give
                // SourceKeyNames [NodeID] and TargetKeyNames [ID], the forward pair swapped.
                var reverseRelation = new SwisRelation
                {
                    BaseType = GetRelationType(row[ordinalBaseType].ToString()),
                    Name = name,
                    SourceType = row[ordinalTargetType].ToString(),
                    TargetType = row[ordinalSourceType].ToString(),
                    PropertyName = row[ordinalTargetPropertyName].ToString(),
                    DisplayName = row[ordinalTargetPropertyDisplayName].ToString(),
                    IsDownToChild = false,
                    SourceCardinality = new SwisCardinality(row[ordinalTargetCardinalityMin].ToString(), row[ordinalTargetCardinalityMax].ToString()),
                    TargetCardinality = new SwisCardinality(row[ordinalSourceCardinalityMin].ToString(), row[ordinalSourceCardinalityMax].ToString()),
                    SourceKeyNames = targetPrimaryKeyNames.Any() ? targetPrimaryKeyNames : sourceForeignKeyNames,
                    TargetKeyNames = targetForeignKeyNames.Any() ? targetForeignKeyNames : sourcePrimaryKeyNames,
                    Metadata = relMetadata
                };

                List<SwisRelation> relationList;
                // A list is created for each source type the first time it appears, and keys
                // compare without regard to case.
                if (!relations.TryGetValue(relation.SourceType, out relationList))
                {
                    relations[relation.SourceType] = relationList = new List<SwisRelation>();
                }

                relationList.Add(relation);

                List<SwisRelation> reverseRelationList;
                if (!reverseRelations.TryGetValue(reverseRelation.SourceType, out reverseRelationList))
                {
                    reverseRelations[reverseRelation.SourceType] = reverseRelationList = new List<SwisRelation>();
                }

                reverseRelationList.Add(reverseRelation);
            }

            // Merges both maps. GroupBy joins keys that differ only in case and keeps input order,
            // so each type's forward relations come before its reverse ones; for example, type X
            // that is the source of R1 and the target of R2 gets [R1 forward, R2 reverse].
            var allRelations = relations.Concat(reverseRelations);
            var combinedGroups = allRelations.GroupBy(x => x.Key, StringComparer.OrdinalIgnoreCase);

            // The returned dictionary uses the default case-sensitive comparer, unlike the two
            // maps built above.
            return combinedGroups.ToDictionary(
                g => g.Key,
                g => g.SelectMany(kv=> kv.Value).ToList());
        }

        /// <summary>
        /// Maps each relationship name to a case-insensitive name/value dictionary. It relies on
        /// ORDER BY RelationshipName to keep each relationship's rows adjacent, because starting a
        /// new run replaces any dictionary stored earlier under that name.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> LoadRelationShipMetadata()
        {
            DataTable relationsMetadataTable;

            using (var proxy = proxyCreator.Create())
            using (GetImpersonationContextForSchemaSource())
            {
                relationsMetadataTable =
                    proxy.Query(WithQueryOptions(
                        "--nUnit:RelationsMetadata\r\n" +
                        "SELECT RelationshipName, Name, Value\r\n" +
                        "FROM Metadata.RelationshipMetadata\r\n" +
                        "ORDER BY RelationshipName"));
            }

            var relationshipNameOrdinal = relationsMetadataTable.Columns["RelationshipName"].Ordinal;
            var metadataNameOrdinal = relationsMetadataTable.Columns["Name"].Ordinal;
            var metadataValueOrdinal = relationsMetadataTable.Columns["Value"].Ordinal;

            var relationsMetadata = new Dictionary<string, Dictionary<string, string>>();

            var activeRelationshipName = string.Empty;
            var activeDictionary = new Dictionary<string, string>();

            foreach (DataRow row in relationsMetadataTable.Rows.Cast<DataRow>())
            {
                var relationshipName = row[relationshipNameOrdinal].ToString();
                var metadataName = row[metadataNameOrdinal].ToString();
                var metadataValue = row[metadataValueOrdinal].ToString();

                // Case-sensitive comparison, matching the outer dictionary's default comparer.
                if (relationshipName != activeRelationshipName)
                {
                    relationsMetadata[relationshipName] = activeDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    activeRelationshipName = relationshipName;
                }

                // Indexer assignment, so a repeated metadata name within one relationship keeps
                // the last value.
                activeDictionary[metadataName] = metadataValue;
            }

            return relationsMetadata;
        }

        /// <summary>
        /// Maps the base type name to one of the four known kinds without regard to case; any other
        /// name gives Unknown.
        /// </summary>
        private static SwisRelationType GetRelationType(string relation)
        {
            if (relation.Equals("System.Reliance", StringComparison.OrdinalIgnoreCase))
            {
                return SwisRelationType.Reliance;
            }

            if (relation.Equals("System.Reference", StringComparison.OrdinalIgnoreCase))
            {
                return SwisRelationType.Reference;
            }
            if (relation.Equals("System.Hosting", StringComparison.OrdinalIgnoreCase))
            {
                return SwisRelationType.Hosting;
            }
            if (relation.Equals("System.Inheritance", StringComparison.OrdinalIgnoreCase))
            {
                return SwisRelationType.InheritanceRelation;
            }

            return SwisRelationType.Unknown;
        }
    }
}
