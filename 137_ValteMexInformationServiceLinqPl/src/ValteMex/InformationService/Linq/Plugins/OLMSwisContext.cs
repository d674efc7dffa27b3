/*
 * Exposes a fixed set of typed query sets over one proxy, one property per entity type in the
 * OLM.System and OLM.Orion namespace trees. Construction passes the proxy straight to the
 * SwisContext base, and the class declares no fields, so all behaviour runs through the inherited
 * Entity<T>() method and the Queryables collection. Each getter asks Entity<T>() for the query set
 * of its type. Each setter registers a deferred source under that type's Type object, or a null
 * entry when given null. Nothing here imposes a call order, so any property can be read or written
 * at any point after construction.
 */
using System;
using System.Linq;

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins
{
    /// <summary>
    /// Every member below follows one template keyed on the entity type. To add an entity, copy a
    /// property and change three things together: the generic argument of IQuerySet, the argument
    /// of Entity&lt;T&gt;(), and the typeof operand in the setter. If the typeof operand differs
    /// from the generic argument, the setter files its source under a different type than the one
    /// the getter asks Entity&lt;T&gt;() for.
    /// </summary>
    public class OLMSwisContext : SwisContext
    {
        /// <summary>
        /// Both constructors only forward the proxy. This class initialises nothing itself, so
        /// anything the properties depend on, including Queryables, has to be set up by the
        /// matching SwisContext constructor.
        /// </summary>
        public OLMSwisContext (ILinqProxy proxy) : base(proxy) {}
        /// <summary>
        /// A caller whose argument is typed as LinqProxy binds to this overload at compile time,
        /// because an identity match beats any conversion. A literal null argument binds here only
        /// if LinqProxy converts to ILinqProxy, since that makes this overload the more specific
        /// one. Otherwise a call with null is ambiguous between the two constructors and does not
        /// compile.
        /// </summary>
        public OLMSwisContext (LinqProxy proxy) : base(proxy) {}

        /// <summary>
        /// The property name is the entity's path below OLM with dots replaced by underscores. For
        /// example, OLM.System.Entity becomes System_Entity and OLM.Orion.WorldMap.Point becomes
        /// Orion_WorldMap_Point. The name plays no part in lookup; the setter keys on the Type
        /// alone and the getter on the generic argument alone.
        /// </summary>
        public Core.IQuerySet<OLM.System.Entity> System_Entity
        {
            // Reading calls the inherited Entity<T>() every time. The getter does not hand back
            // the object last passed to the setter, so whether the two agree is decided by
            // Entity<T>() and whatever Queryables holds for this type.
            get { return Entity<OLM.System.Entity>(); }
            // Setting q calls Queryables.Add(typeof(OLM.System.Entity), () => q). The lambda
            // captures this call's value parameter, so the stored delegate returns that same q
            // each time it runs. A later set builds a new delegate and leaves this one unchanged.
            // Setting null stores a null entry, not a delegate that returns null. The == test
            // compares the interface reference. The lambda compiles only because IQuerySet<T>
            // converts to IQueryable. Because the key goes to Add rather than an indexer, setting
            // the same property twice passes the same type key to Add a second time.
            set { Queryables.Add(typeof(OLM.System.Entity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// OLM.System is reached by qualifying through OLM, so it never collides with the System
        /// namespace imported at the top. Func and IQueryable in the setter still come from the
        /// System and System.Linq directives.
        /// </summary>
        public Core.IQuerySet<OLM.System.ManagedEntity> System_ManagedEntity
        {
            get { return Entity<OLM.System.ManagedEntity>(); }
            set { Queryables.Add(typeof(OLM.System.ManagedEntity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.ComputerSystem> System_ComputerSystem
        {
            get { return Entity<OLM.System.ComputerSystem>(); }
            set { Queryables.Add(typeof(OLM.System.ComputerSystem), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.LoadedAssembly> System_LoadedAssembly
        {
            get { return Entity<OLM.System.LoadedAssembly>(); }
            set { Queryables.Add(typeof(OLM.System.LoadedAssembly), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.ExtensionEntity> System_ExtensionEntity
        {
            get { return Entity<OLM.System.ExtensionEntity>(); }
            set { Queryables.Add(typeof(OLM.System.ExtensionEntity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// StatisticsEntity here and EntityTypeStatistics below are different types and so
        /// different keys. Replacing the source for one leaves the other property's registration to
        /// its own setter.
        /// </summary>
        public Core.IQuerySet<OLM.System.StatisticsEntity> System_StatisticsEntity
        {
            get { return Entity<OLM.System.StatisticsEntity>(); }
            set { Queryables.Add(typeof(OLM.System.StatisticsEntity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.CustomPropertiesEntity> System_CustomPropertiesEntity
        {
            get { return Entity<OLM.System.CustomPropertiesEntity>(); }
            set { Queryables.Add(typeof(OLM.System.CustomPropertiesEntity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// OLM.System.NullEntity is handled like every other type. Passing null to this setter
        /// still stores a null entry under typeof(OLM.System.NullEntity), and the type's name
        /// changes nothing in that path.
        /// </summary>
        public Core.IQuerySet<OLM.System.NullEntity> System_NullEntity
        {
            get { return Entity<OLM.System.NullEntity>(); }
            set { Queryables.Add(typeof(OLM.System.NullEntity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.EntityTypeStatistics> System_EntityTypeStatistics
        {
            get { return Entity<OLM.System.EntityTypeStatistics>(); }
            set { Queryables.Add(typeof(OLM.System.EntityTypeStatistics), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.QueryPlanCache> System_QueryPlanCache
        {
            get { return Entity<OLM.System.QueryPlanCache>(); }
            set { Queryables.Add(typeof(OLM.System.QueryPlanCache), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.SystemIdentifier> System_SystemIdentifier
        {
            get { return Entity<OLM.System.SystemIdentifier>(); }
            set { Queryables.Add(typeof(OLM.System.SystemIdentifier), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// OLM.System.Feature, OLM.System.NativeFeature, OLM.Orion.SwisFeature and
        /// OLM.Orion.Features are four distinct types and therefore four distinct keys. A source
        /// set through one of these properties is filed under a key that none of the other three
        /// uses.
        /// </summary>
        public Core.IQuerySet<OLM.System.Feature> System_Feature
        {
            get { return Entity<OLM.System.Feature>(); }
            set { Queryables.Add(typeof(OLM.System.Feature), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.NativeFeature> System_NativeFeature
        {
            get { return Entity<OLM.System.NativeFeature>(); }
            set { Queryables.Add(typeof(OLM.System.NativeFeature), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.Diagnostic> System_Diagnostic
        {
            get { return Entity<OLM.System.Diagnostic>(); }
            set { Queryables.Add(typeof(OLM.System.Diagnostic), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.System.ActiveQuery> System_ActiveQuery
        {
            get { return Entity<OLM.System.ActiveQuery>(); }
            set { Queryables.Add(typeof(OLM.System.ActiveQuery), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// From here on the entity types come from the OLM.Orion tree and the property names start
        /// with Orion_. The getter and setter bodies are unchanged from the OLM.System group.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.LogEntity> Orion_LogEntity
        {
            get { return Entity<OLM.Orion.LogEntity>(); }
            set { Queryables.Add(typeof(OLM.Orion.LogEntity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Discovery> Orion_Discovery
        {
            get { return Entity<OLM.Orion.Discovery>(); }
            set { Queryables.Add(typeof(OLM.Orion.Discovery), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MixedObjectType> Orion_MixedObjectType
        {
            get { return Entity<OLM.Orion.MixedObjectType>(); }
            set { Queryables.Add(typeof(OLM.Orion.MixedObjectType), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Accounts> Orion_Accounts
        {
            get { return Entity<OLM.Orion.Accounts>(); }
            set { Queryables.Add(typeof(OLM.Orion.Accounts), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AuditingActionTypes> Orion_AuditingActionTypes
        {
            get { return Entity<OLM.Orion.AuditingActionTypes>(); }
            set { Queryables.Add(typeof(OLM.Orion.AuditingActionTypes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AuditingArguments> Orion_AuditingArguments
        {
            get { return Entity<OLM.Orion.AuditingArguments>(); }
            set { Queryables.Add(typeof(OLM.Orion.AuditingArguments), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AuditingEvents> Orion_AuditingEvents
        {
            get { return Entity<OLM.Orion.AuditingEvents>(); }
            set { Queryables.Add(typeof(OLM.Orion.AuditingEvents), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.CiscoBuffers> Orion_CiscoBuffers
        {
            get { return Entity<OLM.Orion.CiscoBuffers>(); }
            set { Queryables.Add(typeof(OLM.Orion.CiscoBuffers), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.CPULoad> Orion_CPULoad
        {
            get { return Entity<OLM.Orion.CPULoad>(); }
            set { Queryables.Add(typeof(OLM.Orion.CPULoad), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.CPUMultiLoad> Orion_CPUMultiLoad
        {
            get { return Entity<OLM.Orion.CPUMultiLoad>(); }
            set { Queryables.Add(typeof(OLM.Orion.CPUMultiLoad), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// CPUMultiLoad and CPUMultiLoadCurrent are separate types, and so are MemoryMultiLoad and
        /// MemoryMultiLoadCurrent below. Replacing the sources for such a pair takes one set on
        /// each of the two properties.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.CPUMultiLoadCurrent> Orion_CPUMultiLoadCurrent
        {
            get { return Entity<OLM.Orion.CPUMultiLoadCurrent>(); }
            set { Queryables.Add(typeof(OLM.Orion.CPUMultiLoadCurrent), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MemoryMultiLoad> Orion_MemoryMultiLoad
        {
            get { return Entity<OLM.Orion.MemoryMultiLoad>(); }
            set { Queryables.Add(typeof(OLM.Orion.MemoryMultiLoad), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MemoryMultiLoadCurrent> Orion_MemoryMultiLoadCurrent
        {
            get { return Entity<OLM.Orion.MemoryMultiLoadCurrent>(); }
            set { Queryables.Add(typeof(OLM.Orion.MemoryMultiLoadCurrent), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.LoadAverage> Orion_LoadAverage
        {
            get { return Entity<OLM.Orion.LoadAverage>(); }
            set { Queryables.Add(typeof(OLM.Orion.LoadAverage), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Dependencies> Orion_Dependencies
        {
            get { return Entity<OLM.Orion.Dependencies>(); }
            set { Queryables.Add(typeof(OLM.Orion.Dependencies), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.DeletedAutoDependencies> Orion_DeletedAutoDependencies
        {
            get { return Entity<OLM.Orion.DeletedAutoDependencies>(); }
            set { Queryables.Add(typeof(OLM.Orion.DeletedAutoDependencies), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.DependencyEntities> Orion_DependencyEntities
        {
            get { return Entity<OLM.Orion.DependencyEntities>(); }
            set { Queryables.Add(typeof(OLM.Orion.DependencyEntities), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Engines> Orion_Engines
        {
            get { return Entity<OLM.Orion.Engines>(); }
            set { Queryables.Add(typeof(OLM.Orion.Engines), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.EngineProperties> Orion_EngineProperties
        {
            get { return Entity<OLM.Orion.EngineProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.EngineProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.PollingUsage> Orion_PollingUsage
        {
            get { return Entity<OLM.Orion.PollingUsage>(); }
            set { Queryables.Add(typeof(OLM.Orion.PollingUsage), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Events> Orion_Events
        {
            get { return Entity<OLM.Orion.Events>(); }
            set { Queryables.Add(typeof(OLM.Orion.Events), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.EventTypes> Orion_EventTypes
        {
            get { return Entity<OLM.Orion.EventTypes>(); }
            set { Queryables.Add(typeof(OLM.Orion.EventTypes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Limitations> Orion_Limitations
        {
            get { return Entity<OLM.Orion.Limitations>(); }
            set { Queryables.Add(typeof(OLM.Orion.Limitations), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ExpandedLimitations> Orion_ExpandedLimitations
        {
            get { return Entity<OLM.Orion.ExpandedLimitations>(); }
            set { Queryables.Add(typeof(OLM.Orion.ExpandedLimitations), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.LimitationTypes> Orion_LimitationTypes
        {
            get { return Entity<OLM.Orion.LimitationTypes>(); }
            set { Queryables.Add(typeof(OLM.Orion.LimitationTypes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.LimitationSnapshots> Orion_LimitationSnapshots
        {
            get { return Entity<OLM.Orion.LimitationSnapshots>(); }
            set { Queryables.Add(typeof(OLM.Orion.LimitationSnapshots), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MapStudioFiles> Orion_MapStudioFiles
        {
            get { return Entity<OLM.Orion.MapStudioFiles>(); }
            set { Queryables.Add(typeof(OLM.Orion.MapStudioFiles), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NetworkAtlas> Orion_NetworkAtlas
        {
            get { return Entity<OLM.Orion.NetworkAtlas>(); }
            set { Queryables.Add(typeof(OLM.Orion.NetworkAtlas), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeNotes> Orion_NodeNotes
        {
            get { return Entity<OLM.Orion.NodeNotes>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeNotes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// OLM.Orion.Nodes is a different type from OLM.Orion.OLM.Nodes near the end of the class.
        /// The names Orion_Nodes and Orion_OLM_Nodes keep the extra OLM segment, so both the
        /// properties and their keys stay apart.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Nodes> Orion_Nodes
        {
            get { return Entity<OLM.Orion.Nodes>(); }
            set { Queryables.Add(typeof(OLM.Orion.Nodes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeCategories> Orion_NodeCategories
        {
            get { return Entity<OLM.Orion.NodeCategories>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeCategories), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// OLM.Orion.Reporting, OLM.Orion.Report and the ReportJob types further down are unrelated
        /// keys even though the names overlap. Check the full type when editing one of them.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Reporting> Orion_Reporting
        {
            get { return Entity<OLM.Orion.Reporting>(); }
            set { Queryables.Add(typeof(OLM.Orion.Reporting), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.SNMPv3Credentials> Orion_SNMPv3Credentials
        {
            get { return Entity<OLM.Orion.SNMPv3Credentials>(); }
            set { Queryables.Add(typeof(OLM.Orion.SNMPv3Credentials), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodesCustomProperties> Orion_NodesCustomProperties
        {
            get { return Entity<OLM.Orion.NodesCustomProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodesCustomProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// NodesWebCommunityStrings and the WebCommunityStrings type further down are separate
        /// keys. Assigning a source to one does not register anything for the other.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.NodesWebCommunityStrings> Orion_NodesWebCommunityStrings
        {
            get { return Entity<OLM.Orion.NodesWebCommunityStrings>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodesWebCommunityStrings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodesStats> Orion_NodesStats
        {
            get { return Entity<OLM.Orion.NodesStats>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodesStats), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeWebUri> Orion_NodeWebUri
        {
            get { return Entity<OLM.Orion.NodeWebUri>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeWebUri), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Pollers> Orion_Pollers
        {
            get { return Entity<OLM.Orion.Pollers>(); }
            set { Queryables.Add(typeof(OLM.Orion.Pollers), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ResponseTime> Orion_ResponseTime
        {
            get { return Entity<OLM.Orion.ResponseTime>(); }
            set { Queryables.Add(typeof(OLM.Orion.ResponseTime), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Settings> Orion_Settings
        {
            get { return Entity<OLM.Orion.Settings>(); }
            set { Queryables.Add(typeof(OLM.Orion.Settings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.StatusInfo> Orion_StatusInfo
        {
            get { return Entity<OLM.Orion.StatusInfo>(); }
            set { Queryables.Add(typeof(OLM.Orion.StatusInfo), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.SysLogFacilities> Orion_SysLogFacilities
        {
            get { return Entity<OLM.Orion.SysLogFacilities>(); }
            set { Queryables.Add(typeof(OLM.Orion.SysLogFacilities), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.SysLogSeverities> Orion_SysLogSeverities
        {
            get { return Entity<OLM.Orion.SysLogSeverities>(); }
            set { Queryables.Add(typeof(OLM.Orion.SysLogSeverities), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Vendors> Orion_Vendors
        {
            get { return Entity<OLM.Orion.Vendors>(); }
            set { Queryables.Add(typeof(OLM.Orion.Vendors), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MacPrefixes> Orion_MacPrefixes
        {
            get { return Entity<OLM.Orion.MacPrefixes>(); }
            set { Queryables.Add(typeof(OLM.Orion.MacPrefixes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ResourceProperties> Orion_ResourceProperties
        {
            get { return Entity<OLM.Orion.ResourceProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.ResourceProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// Resources here and Web.Resource later, like Views and Web.View, share a stem but are
        /// different types. Only the fully qualified type reaches typeof and Entity&lt;T&gt;().
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Resources> Orion_Resources
        {
            get { return Entity<OLM.Orion.Resources>(); }
            set { Queryables.Add(typeof(OLM.Orion.Resources), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Views> Orion_Views
        {
            get { return Entity<OLM.Orion.Views>(); }
            set { Queryables.Add(typeof(OLM.Orion.Views), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Volumes> Orion_Volumes
        {
            get { return Entity<OLM.Orion.Volumes>(); }
            set { Queryables.Add(typeof(OLM.Orion.Volumes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.VolumesStats> Orion_VolumesStats
        {
            get { return Entity<OLM.Orion.VolumesStats>(); }
            set { Queryables.Add(typeof(OLM.Orion.VolumesStats), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.VolumeUsageHistory> Orion_VolumeUsageHistory
        {
            get { return Entity<OLM.Orion.VolumeUsageHistory>(); }
            set { Queryables.Add(typeof(OLM.Orion.VolumeUsageHistory), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.VolumePerformanceHistory> Orion_VolumePerformanceHistory
        {
            get { return Entity<OLM.Orion.VolumePerformanceHistory>(); }
            set { Queryables.Add(typeof(OLM.Orion.VolumePerformanceHistory), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.VolumesCustomProperties> Orion_VolumesCustomProperties
        {
            get { return Entity<OLM.Orion.VolumesCustomProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.VolumesCustomProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.VolumeWebUri> Orion_VolumeWebUri
        {
            get { return Entity<OLM.Orion.VolumeWebUri>(); }
            set { Queryables.Add(typeof(OLM.Orion.VolumeWebUri), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.WebSettings> Orion_WebSettings
        {
            get { return Entity<OLM.Orion.WebSettings>(); }
            set { Queryables.Add(typeof(OLM.Orion.WebSettings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.WebUserSettings> Orion_WebUserSettings
        {
            get { return Entity<OLM.Orion.WebUserSettings>(); }
            set { Queryables.Add(typeof(OLM.Orion.WebUserSettings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.UserSettings> Orion_UserSettings
        {
            get { return Entity<OLM.Orion.UserSettings>(); }
            set { Queryables.Add(typeof(OLM.Orion.UserSettings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Websites> Orion_Websites
        {
            get { return Entity<OLM.Orion.Websites>(); }
            set { Queryables.Add(typeof(OLM.Orion.Websites), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// OLM.Orion.Environment is qualified through OLM.Orion, so it resolves to the entity type
        /// and never to the System.Environment class that the using System directive brings into
        /// scope.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Environment> Orion_Environment
        {
            get { return Entity<OLM.Orion.Environment>(); }
            set { Queryables.Add(typeof(OLM.Orion.Environment), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Services> Orion_Services
        {
            get { return Entity<OLM.Orion.Services>(); }
            set { Queryables.Add(typeof(OLM.Orion.Services), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.PerformanceCounters> Orion_PerformanceCounters
        {
            get { return Entity<OLM.Orion.PerformanceCounters>(); }
            set { Queryables.Add(typeof(OLM.Orion.PerformanceCounters), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Module> Orion_Module
        {
            get { return Entity<OLM.Orion.Module>(); }
            set { Queryables.Add(typeof(OLM.Orion.Module), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NetObjectTypes> Orion_NetObjectTypes
        {
            get { return Entity<OLM.Orion.NetObjectTypes>(); }
            set { Queryables.Add(typeof(OLM.Orion.NetObjectTypes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NetObjectTypesExt> Orion_NetObjectTypesExt
        {
            get { return Entity<OLM.Orion.NetObjectTypesExt>(); }
            set { Queryables.Add(typeof(OLM.Orion.NetObjectTypesExt), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Package> Orion_Package
        {
            get { return Entity<OLM.Orion.Package>(); }
            set { Queryables.Add(typeof(OLM.Orion.Package), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.InstalledModule> Orion_InstalledModule
        {
            get { return Entity<OLM.Orion.InstalledModule>(); }
            set { Queryables.Add(typeof(OLM.Orion.InstalledModule), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ModuleGlobal> Orion_ModuleGlobal
        {
            get { return Entity<OLM.Orion.ModuleGlobal>(); }
            set { Queryables.Add(typeof(OLM.Orion.ModuleGlobal), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeChildStatusParticipation> Orion_NodeChildStatusParticipation
        {
            get { return Entity<OLM.Orion.NodeChildStatusParticipation>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeChildStatusParticipation), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.EnabledFeatures> Orion_EnabledFeatures
        {
            get { return Entity<OLM.Orion.EnabledFeatures>(); }
            set { Queryables.Add(typeof(OLM.Orion.EnabledFeatures), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ElementInfo> Orion_ElementInfo
        {
            get { return Entity<OLM.Orion.ElementInfo>(); }
            set { Queryables.Add(typeof(OLM.Orion.ElementInfo), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.LicenseSaturation> Orion_LicenseSaturation
        {
            get { return Entity<OLM.Orion.LicenseSaturation>(); }
            set { Queryables.Add(typeof(OLM.Orion.LicenseSaturation), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeMACAddresses> Orion_NodeMACAddresses
        {
            get { return Entity<OLM.Orion.NodeMACAddresses>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeMACAddresses), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeSettings> Orion_NodeSettings
        {
            get { return Entity<OLM.Orion.NodeSettings>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeSettings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeIPAddresses> Orion_NodeIPAddresses
        {
            get { return Entity<OLM.Orion.NodeIPAddresses>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeIPAddresses), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// Credential here and SNMPv3Credentials above are unrelated keys. CredentialRelation below
        /// is a third separate type with its own entry.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Credential> Orion_Credential
        {
            get { return Entity<OLM.Orion.Credential>(); }
            set { Queryables.Add(typeof(OLM.Orion.Credential), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.CredentialRelation> Orion_CredentialRelation
        {
            get { return Entity<OLM.Orion.CredentialRelation>(); }
            set { Queryables.Add(typeof(OLM.Orion.CredentialRelation), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Map> Orion_Map
        {
            get { return Entity<OLM.Orion.Map>(); }
            set { Queryables.Add(typeof(OLM.Orion.Map), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MapPoint> Orion_MapPoint
        {
            get { return Entity<OLM.Orion.MapPoint>(); }
            set { Queryables.Add(typeof(OLM.Orion.MapPoint), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// WorldMap.Point and WorldMap.PointLabel sit one namespace deeper than Map and MapPoint
        /// above. The WorldMap segment in their property names keeps Orion_WorldMap_Point distinct
        /// from Orion_MapPoint.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.WorldMap.Point> Orion_WorldMap_Point
        {
            get { return Entity<OLM.Orion.WorldMap.Point>(); }
            set { Queryables.Add(typeof(OLM.Orion.WorldMap.Point), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.WorldMap.PointLabel> Orion_WorldMap_PointLabel
        {
            get { return Entity<OLM.Orion.WorldMap.PointLabel>(); }
            set { Queryables.Add(typeof(OLM.Orion.WorldMap.PointLabel), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReportJobUrls> Orion_ReportJobUrls
        {
            get { return Entity<OLM.Orion.ReportJobUrls>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReportJobUrls), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReportJobDefinitions> Orion_ReportJobDefinitions
        {
            get { return Entity<OLM.Orion.ReportJobDefinitions>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReportJobDefinitions), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReportJobs> Orion_ReportJobs
        {
            get { return Entity<OLM.Orion.ReportJobs>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReportJobs), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReportSchedules> Orion_ReportSchedules
        {
            get { return Entity<OLM.Orion.ReportSchedules>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReportSchedules), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.FavoriteProperties> Orion_FavoriteProperties
        {
            get { return Entity<OLM.Orion.FavoriteProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.FavoriteProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Frequencies> Orion_Frequencies
        {
            get { return Entity<OLM.Orion.Frequencies>(); }
            set { Queryables.Add(typeof(OLM.Orion.Frequencies), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.SMTPServers> Orion_SMTPServers
        {
            get { return Entity<OLM.Orion.SMTPServers>(); }
            set { Queryables.Add(typeof(OLM.Orion.SMTPServers), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReportJobData> Orion_ReportJobData
        {
            get { return Entity<OLM.Orion.ReportJobData>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReportJobData), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Technology> Orion_Technology
        {
            get { return Entity<OLM.Orion.Technology>(); }
            set { Queryables.Add(typeof(OLM.Orion.Technology), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.TechnologyPolling> Orion_TechnologyPolling
        {
            get { return Entity<OLM.Orion.TechnologyPolling>(); }
            set { Queryables.Add(typeof(OLM.Orion.TechnologyPolling), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.TechnologyPollingAssignments> Orion_TechnologyPollingAssignments
        {
            get { return Entity<OLM.Orion.TechnologyPollingAssignments>(); }
            set { Queryables.Add(typeof(OLM.Orion.TechnologyPollingAssignments), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NetObjectDowntime> Orion_NetObjectDowntime
        {
            get { return Entity<OLM.Orion.NetObjectDowntime>(); }
            set { Queryables.Add(typeof(OLM.Orion.NetObjectDowntime), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.FavoriteMacroVariables> Orion_FavoriteMacroVariables
        {
            get { return Entity<OLM.Orion.FavoriteMacroVariables>(); }
            set { Queryables.Add(typeof(OLM.Orion.FavoriteMacroVariables), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ForecastCapacity> Orion_ForecastCapacity
        {
            get { return Entity<OLM.Orion.ForecastCapacity>(); }
            set { Queryables.Add(typeof(OLM.Orion.ForecastCapacity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// NodesForecastCapacity and VolumesForecastCapacity are keyed apart from ForecastCapacity
        /// above. Each of the three holds its own registration, and setting one of them leaves the
        /// other two properties' setters uncalled.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.NodesForecastCapacity> Orion_NodesForecastCapacity
        {
            get { return Entity<OLM.Orion.NodesForecastCapacity>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodesForecastCapacity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.VolumesForecastCapacity> Orion_VolumesForecastCapacity
        {
            get { return Entity<OLM.Orion.VolumesForecastCapacity>(); }
            set { Queryables.Add(typeof(OLM.Orion.VolumesForecastCapacity), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ForecastMetrics> Orion_ForecastMetrics
        {
            get { return Entity<OLM.Orion.ForecastMetrics>(); }
            set { Queryables.Add(typeof(OLM.Orion.ForecastMetrics), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ForecastCapacitySettings> Orion_ForecastCapacitySettings
        {
            get { return Entity<OLM.Orion.ForecastCapacitySettings>(); }
            set { Queryables.Add(typeof(OLM.Orion.ForecastCapacitySettings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.UsageByDays> Orion_UsageByDays
        {
            get { return Entity<OLM.Orion.UsageByDays>(); }
            set { Queryables.Add(typeof(OLM.Orion.UsageByDays), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.CPULoadAverageByDays> Orion_CPULoadAverageByDays
        {
            get { return Entity<OLM.Orion.CPULoadAverageByDays>(); }
            set { Queryables.Add(typeof(OLM.Orion.CPULoadAverageByDays), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.CPUMemoryAverageUsageByDays> Orion_CPUMemoryAverageUsageByDays
        {
            get { return Entity<OLM.Orion.CPUMemoryAverageUsageByDays>(); }
            set { Queryables.Add(typeof(OLM.Orion.CPUMemoryAverageUsageByDays), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.VolumeAverageUsageByDays> Orion_VolumeAverageUsageByDays
        {
            get { return Entity<OLM.Orion.VolumeAverageUsageByDays>(); }
            set { Queryables.Add(typeof(OLM.Orion.VolumeAverageUsageByDays), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MaintenancePlan> Orion_MaintenancePlan
        {
            get { return Entity<OLM.Orion.MaintenancePlan>(); }
            set { Queryables.Add(typeof(OLM.Orion.MaintenancePlan), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.MaintenancePlanAssignment> Orion_MaintenancePlanAssignment
        {
            get { return Entity<OLM.Orion.MaintenancePlanAssignment>(); }
            set { Queryables.Add(typeof(OLM.Orion.MaintenancePlanAssignment), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// The OLM.Orion.Web group starts here. Its members behave like the rest, and their names
        /// carry the Web segment, as in Orion_Web_FavoriteResource.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Web.FavoriteResource> Orion_Web_FavoriteResource
        {
            get { return Entity<OLM.Orion.Web.FavoriteResource>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.FavoriteResource), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.ViewGroup> Orion_Web_ViewGroup
        {
            get { return Entity<OLM.Orion.Web.ViewGroup>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.ViewGroup), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.View> Orion_Web_View
        {
            get { return Entity<OLM.Orion.Web.View>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.View), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.Resource> Orion_Web_Resource
        {
            get { return Entity<OLM.Orion.Web.Resource>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.Resource), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.ResourceSetting> Orion_Web_ResourceSetting
        {
            get { return Entity<OLM.Orion.Web.ResourceSetting>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.ResourceSetting), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.ResourceUserSetting> Orion_Web_ResourceUserSetting
        {
            get { return Entity<OLM.Orion.Web.ResourceUserSetting>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.ResourceUserSetting), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.UserWebView> Orion_Web_UserWebView
        {
            get { return Entity<OLM.Orion.Web.UserWebView>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.UserWebView), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Sites> Orion_Sites
        {
            get { return Entity<OLM.Orion.Sites>(); }
            set { Queryables.Add(typeof(OLM.Orion.Sites), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.SwisFeature> Orion_SwisFeature
        {
            get { return Entity<OLM.Orion.SwisFeature>(); }
            set { Queryables.Add(typeof(OLM.Orion.SwisFeature), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.WebCommunityStrings> Orion_WebCommunityStrings
        {
            get { return Entity<OLM.Orion.WebCommunityStrings>(); }
            set { Queryables.Add(typeof(OLM.Orion.WebCommunityStrings), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OrionServers> Orion_OrionServers
        {
            get { return Entity<OLM.Orion.OrionServers>(); }
            set { Queryables.Add(typeof(OLM.Orion.OrionServers), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReachabilityInfo> Orion_ReachabilityInfo
        {
            get { return Entity<OLM.Orion.ReachabilityInfo>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReachabilityInfo), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Features> Orion_Features
        {
            get { return Entity<OLM.Orion.Features>(); }
            set { Queryables.Add(typeof(OLM.Orion.Features), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ActiveDiagnosticsDetail> Orion_ActiveDiagnosticsDetail
        {
            get { return Entity<OLM.Orion.ActiveDiagnosticsDetail>(); }
            set { Queryables.Add(typeof(OLM.Orion.ActiveDiagnosticsDetail), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NotificationItemGrouped> Orion_NotificationItemGrouped
        {
            get { return Entity<OLM.Orion.NotificationItemGrouped>(); }
            set { Queryables.Add(typeof(OLM.Orion.NotificationItemGrouped), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NotificationTypePermission> Orion_NotificationTypePermission
        {
            get { return Entity<OLM.Orion.NotificationTypePermission>(); }
            set { Queryables.Add(typeof(OLM.Orion.NotificationTypePermission), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.MenuItems> Orion_Web_MenuItems
        {
            get { return Entity<OLM.Orion.Web.MenuItems>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.MenuItems), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.MenuBars> Orion_Web_MenuBars
        {
            get { return Entity<OLM.Orion.Web.MenuBars>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.MenuBars), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// Three MenuBarChanges types appear in this class: OLM.Orion.Web.MenuBarChanges here,
        /// Web.LegacyModules.MenuBarChanges and Web.OLM.MenuBarChanges. They are three separate
        /// keys for Queryables and three separate generic arguments for Entity&lt;T&gt;().
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Web.MenuBarChanges> Orion_Web_MenuBarChanges
        {
            get { return Entity<OLM.Orion.Web.MenuBarChanges>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.MenuBarChanges), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.MenuItemChanges> Orion_Web_MenuItemChanges
        {
            get { return Entity<OLM.Orion.Web.MenuItemChanges>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.MenuItemChanges), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Web.Menu> Orion_Web_Menu
        {
            get { return Entity<OLM.Orion.Web.Menu>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.Menu), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// The LegacyModules segment stays in the property name, so
        /// Orion_Web_LegacyModules_MenuBarChanges cannot be mistaken for Orion_Web_MenuBarChanges,
        /// although the short type names match.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Web.LegacyModules.MenuBarChanges> Orion_Web_LegacyModules_MenuBarChanges
        {
            get { return Entity<OLM.Orion.Web.LegacyModules.MenuBarChanges>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.LegacyModules.MenuBarChanges), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// Like the MenuBarChanges pair, Web.MenuItemChanges and Web.LegacyModules.MenuItemChanges
        /// are distinct types with distinct registrations.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Web.LegacyModules.MenuItemChanges> Orion_Web_LegacyModules_MenuItemChanges
        {
            get { return Entity<OLM.Orion.Web.LegacyModules.MenuItemChanges>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.LegacyModules.MenuItemChanges), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.IdentityProviders> Orion_IdentityProviders
        {
            get { return Entity<OLM.Orion.IdentityProviders>(); }
            set { Queryables.Add(typeof(OLM.Orion.IdentityProviders), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeChildStatusContributors> Orion_NodeChildStatusContributors
        {
            get { return Entity<OLM.Orion.NodeChildStatusContributors>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeChildStatusContributors), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeChildStatusDetail> Orion_NodeChildStatusDetail
        {
            get { return Entity<OLM.Orion.NodeChildStatusDetail>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeChildStatusDetail), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.NodeChildStatusVolumes> Orion_NodeChildStatusVolumes
        {
            get { return Entity<OLM.Orion.NodeChildStatusVolumes>(); }
            set { Queryables.Add(typeof(OLM.Orion.NodeChildStatusVolumes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ViewsByDeviceType> Orion_ViewsByDeviceType
        {
            get { return Entity<OLM.Orion.ViewsByDeviceType>(); }
            set { Queryables.Add(typeof(OLM.Orion.ViewsByDeviceType), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertObjects> Orion_AlertObjects
        {
            get { return Entity<OLM.Orion.AlertObjects>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertObjects), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// AlertsActive and ActiveAlerts, which appears a few members later, differ only in word
        /// order. They are separate types and keys, so the property name has to be matched exactly
        /// to the intended type.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.AlertsActive> Orion_AlertsActive
        {
            get { return Entity<OLM.Orion.AlertsActive>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertsActive), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertActiveObjects> Orion_AlertActiveObjects
        {
            get { return Entity<OLM.Orion.AlertActiveObjects>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertActiveObjects), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertHistory> Orion_AlertHistory
        {
            get { return Entity<OLM.Orion.AlertHistory>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertHistory), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ActiveAlerts> Orion_ActiveAlerts
        {
            get { return Entity<OLM.Orion.ActiveAlerts>(); }
            set { Queryables.Add(typeof(OLM.Orion.ActiveAlerts), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Alerts> Orion_Alerts
        {
            get { return Entity<OLM.Orion.Alerts>(); }
            set { Queryables.Add(typeof(OLM.Orion.Alerts), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertStatus> Orion_AlertStatus
        {
            get { return Entity<OLM.Orion.AlertStatus>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertStatus), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertConfigurations> Orion_AlertConfigurations
        {
            get { return Entity<OLM.Orion.AlertConfigurations>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertConfigurations), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertConfigurationsCustomProperties> Orion_AlertConfigurationsCustomProperties
        {
            get { return Entity<OLM.Orion.AlertConfigurationsCustomProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertConfigurationsCustomProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertDefinitions> Orion_AlertDefinitions
        {
            get { return Entity<OLM.Orion.AlertDefinitions>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertDefinitions), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Actions> Orion_Actions
        {
            get { return Entity<OLM.Orion.Actions>(); }
            set { Queryables.Add(typeof(OLM.Orion.Actions), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ActionsProperties> Orion_ActionsProperties
        {
            get { return Entity<OLM.Orion.ActionsProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.ActionsProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// ActionAssignmentProperties uses the singular Action while ActionsAssignments below uses
        /// the plural Actions. Each property name copies its type name exactly, spelling included.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.ActionAssignmentProperties> Orion_ActionAssignmentProperties
        {
            get { return Entity<OLM.Orion.ActionAssignmentProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.ActionAssignmentProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ActionsAssignments> Orion_ActionsAssignments
        {
            get { return Entity<OLM.Orion.ActionsAssignments>(); }
            set { Queryables.Add(typeof(OLM.Orion.ActionsAssignments), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ActionSchedules> Orion_ActionSchedules
        {
            get { return Entity<OLM.Orion.ActionSchedules>(); }
            set { Queryables.Add(typeof(OLM.Orion.ActionSchedules), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertSchedules> Orion_AlertSchedules
        {
            get { return Entity<OLM.Orion.AlertSchedules>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertSchedules), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertMigrationLog> Orion_AlertMigrationLog
        {
            get { return Entity<OLM.Orion.AlertMigrationLog>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertMigrationLog), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AlertSuppression> Orion_AlertSuppression
        {
            get { return Entity<OLM.Orion.AlertSuppression>(); }
            set { Queryables.Add(typeof(OLM.Orion.AlertSuppression), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// The AgentManagement types form their own nested namespace, and their property names
        /// begin with Orion_AgentManagement_.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.AgentManagement.Agent> Orion_AgentManagement_Agent
        {
            get { return Entity<OLM.Orion.AgentManagement.Agent>(); }
            set { Queryables.Add(typeof(OLM.Orion.AgentManagement.Agent), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AgentManagement.AgentPlugin> Orion_AgentManagement_AgentPlugin
        {
            get { return Entity<OLM.Orion.AgentManagement.AgentPlugin>(); }
            set { Queryables.Add(typeof(OLM.Orion.AgentManagement.AgentPlugin), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// This Proxy is the entity type OLM.Orion.AgentManagement.Proxy, used only as a key and a
        /// generic argument. It is a different type from the ILinqProxy and LinqProxy parameters
        /// that the constructors take.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.AgentManagement.Proxy> Orion_AgentManagement_Proxy
        {
            get { return Entity<OLM.Orion.AgentManagement.Proxy>(); }
            set { Queryables.Add(typeof(OLM.Orion.AgentManagement.Proxy), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.AgentManagement.InstallPackage> Orion_AgentManagement_InstallPackage
        {
            get { return Entity<OLM.Orion.AgentManagement.InstallPackage>(); }
            set { Queryables.Add(typeof(OLM.Orion.AgentManagement.InstallPackage), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.Report> Orion_Report
        {
            get { return Entity<OLM.Orion.Report>(); }
            set { Queryables.Add(typeof(OLM.Orion.Report), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReportFavorites> Orion_ReportFavorites
        {
            get { return Entity<OLM.Orion.ReportFavorites>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReportFavorites), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.ReportsCustomProperties> Orion_ReportsCustomProperties
        {
            get { return Entity<OLM.Orion.ReportsCustomProperties>(); }
            set { Queryables.Add(typeof(OLM.Orion.ReportsCustomProperties), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// OLM.Orion.OLM is a namespace under OLM.Orion whose inner segment repeats OLM. Its types
        /// are keyed separately from any same-named types higher up, and their property names begin
        /// with Orion_OLM_.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.OLM.Tags> Orion_OLM_Tags
        {
            get { return Entity<OLM.Orion.OLM.Tags>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.Tags), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.MessageSources> Orion_OLM_MessageSources
        {
            get { return Entity<OLM.Orion.OLM.MessageSources>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.MessageSources), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.Nodes> Orion_OLM_Nodes
        {
            get { return Entity<OLM.Orion.OLM.Nodes>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.Nodes), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.LogEntry> Orion_OLM_LogEntry
        {
            get { return Entity<OLM.Orion.OLM.LogEntry>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogEntry), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.LogEntryTagAssignment> Orion_OLM_LogEntryTagAssignment
        {
            get { return Entity<OLM.Orion.OLM.LogEntryTagAssignment>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogEntryTagAssignment), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.LogEntryFieldValue> Orion_OLM_LogEntryFieldValue
        {
            get { return Entity<OLM.Orion.OLM.LogEntryFieldValue>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogEntryFieldValue), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.LogEntryType> Orion_OLM_LogEntryType
        {
            get { return Entity<OLM.Orion.OLM.LogEntryType>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogEntryType), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.LogEntryLevel> Orion_OLM_LogEntryLevel
        {
            get { return Entity<OLM.Orion.OLM.LogEntryLevel>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogEntryLevel), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.RuleProcessingDefinitions> Orion_OLM_RuleProcessingDefinitions
        {
            get { return Entity<OLM.Orion.OLM.RuleProcessingDefinitions>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.RuleProcessingDefinitions), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.ProcessingRule> Orion_OLM_ProcessingRule
        {
            get { return Entity<OLM.Orion.OLM.ProcessingRule>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.ProcessingRule), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.ProcessingRuleActions> Orion_OLM_ProcessingRuleActions
        {
            get { return Entity<OLM.Orion.OLM.ProcessingRuleActions>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.ProcessingRuleActions), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// LogEntrySecondarySources and LogEntrySecondarySourceAssignment below are separate types.
        /// Registering a source for one does not supply the other.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.OLM.LogEntrySecondarySources> Orion_OLM_LogEntrySecondarySources
        {
            get { return Entity<OLM.Orion.OLM.LogEntrySecondarySources>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogEntrySecondarySources), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.LogEntrySecondarySourceAssignment> Orion_OLM_LogEntrySecondarySourceAssignment
        {
            get { return Entity<OLM.Orion.OLM.LogEntrySecondarySourceAssignment>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogEntrySecondarySourceAssignment), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// LogProfile and LogProfileAgentAssignment below each take their own registration. The
        /// Assignment suffix marks a separate type, not a view of this one.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.OLM.LogProfile> Orion_OLM_LogProfile
        {
            get { return Entity<OLM.Orion.OLM.LogProfile>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogProfile), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        public Core.IQuerySet<OLM.Orion.OLM.LogProfileAgentAssignment> Orion_OLM_LogProfileAgentAssignment
        {
            get { return Entity<OLM.Orion.OLM.LogProfileAgentAssignment>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.LogProfileAgentAssignment), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// Web.OLM.MenuBarChanges lives in the OLM.Orion.Web.OLM namespace, not OLM.Orion.OLM, even
        /// though it sits among the OLM.Orion.OLM members. Its property name,
        /// Orion_Web_OLM_MenuBarChanges, follows its namespace rather than its neighbours.
        /// </summary>
        public Core.IQuerySet<OLM.Orion.Web.OLM.MenuBarChanges> Orion_Web_OLM_MenuBarChanges
        {
            get { return Entity<OLM.Orion.Web.OLM.MenuBarChanges>(); }
            set { Queryables.Add(typeof(OLM.Orion.Web.OLM.MenuBarChanges), (value == null)? null : new Func<IQueryable>(() => value)); }
        }

        /// <summary>
        /// Declaration order has no effect on any member, this last one included. A property's
        /// position in the class changes neither its key nor the type argument it passes to
        /// Entity&lt;T&gt;().
        /// </summary>
        public Core.IQuerySet<OLM.Orion.OLM.HealthIssues> Orion_OLM_HealthIssues
        {
            get { return Entity<OLM.Orion.OLM.HealthIssues>(); }
            set { Queryables.Add(typeof(OLM.Orion.OLM.HealthIssues), (value == null)? null : new Func<IQueryable>(() => value)); }
        }
    }
}
