/*
 * Declares the agent entity for the AgentManagement area as a subclass of the plugin's Entity
 * base, with a map from property names to qualified table columns built in the constructor. Scalar
 * properties store into private fields after calling SetValue, while the ReadOnly properties are
 * plain auto-properties with no map entry. Four navigation targets each pair a query property with
 * a cache list, a Get method that fills the cache from a SwisContext query, and an Associated
 * property that reads it back. The invoke region wraps server verbs by name in generic and void
 * pairs, and the CRUD region forwards to SwisEntity.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion.AgentManagement
{
    using ValteMex.InformationService.Linq.Plugins.OLM.System;
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Reflection;
    
    
    /// <summary>
    /// The name string in this attribute is repeated verbatim in every Invoke and Create call
    /// below, so changing it means changing every copy.
    /// </summary>
    [EntityAttribute(@"Orion.AgentManagement.Agent")]
    public class Agent : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        #region "Private Members"
        /// <summary>
        /// Backing fields for the mapped scalar properties. AgentId is a nullable int here and is
        /// the key property. The ReadOnly properties further down have no field in this list.
        /// </summary>
        private global::System.Nullable<global::System.Guid> _AgentGuid;
        private global::System.Nullable<int> _AgentId;
        private global::System.Nullable<int> _AgentStatus;
        private string _AgentStatusMessage;
        private global::System.Nullable<global::System.DateTime> _AgentStatusTimestamp;
        private string _AgentVersion;
        private global::System.Nullable<bool> _AutoUpdateEnabled;
        private string _CPUArch;
        private global::System.Nullable<int> _ConnectionStatus;
        private string _ConnectionStatusMessage;
        private global::System.Nullable<global::System.DateTime> _ConnectionStatusTimestamp;
        private string _DNSName;
        private string _Hostname;
        private string _IP;
        private global::System.Nullable<int> _Mode;
        private string _Name;
        private string _NetFrameworkRelease;
        private global::System.Nullable<int> _NodeId;
        private string _OSArch;
        private string _OSDistro;
        private string _OSType;
        private string _OSVersion;
        private string _OrionIdColumn;
        private string _PassiveAgentHostname;
        private string _PassiveAgentPort;
        private global::System.Nullable<int> _PollingEngineId;
        private global::System.Nullable<int> _ProxyId;
        private global::System.Nullable<global::System.DateTime> _RegisteredOn;
        private global::System.Nullable<int> _ResponseTime;
        private string _RuntimeOSDistro;
        private string _RuntimeOSVersion;
        private string _SID;
        private global::System.Nullable<int> _Type;
        #endregion
        #region "Constructor"
        /// <summary>
        /// Each new Agent builds its own dictionary and assigns it to the inherited
        /// propertyMapping, so the map belongs to that instance and can change without affecting
        /// other agents.
        /// </summary>
        public Agent()
        {
            // Keys are property names, and values are schema-qualified columns of a single table.
            // Several keys can share one column: Description, DisplayName and Name all map to the
            // Name column. Each key may appear only once, or the collection initializer throws
            // ArgumentException when the object is constructed. AgentStatusTimestamp and
            // ConnectionStatusTimestamp map to columns whose names end in TimeStampUtc.
            // Is64Windows, IsActiveAgent, OSLabel and RuntimeOSLabel have no entry.
            this.propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>()
            {
{
"AgentGuid"
, @"dbo.AgentManagement_Agents.AgentGuid"
}, 
{
"AgentId"
, @"dbo.AgentManagement_Agents.AgentId"
}, 
{
"AgentStatus"
, @"dbo.AgentManagement_Agents.AgentStatus"
}, 
{
"AgentStatusMessage"
, @"dbo.AgentManagement_Agents.AgentStatusMessage"
}, 
{
"AgentStatusTimestamp"
, @"dbo.AgentManagement_Agents.AgentStatusTimeStampUtc"
}, 
{
"AgentVersion"
, @"dbo.AgentManagement_Agents.AgentVersion"
}, 
{
"AutoUpdateEnabled"
, @"dbo.AgentManagement_Agents.AutoUpdateEnabled"
}, 
{
"CPUArch"
, @"dbo.AgentManagement_Agents.CPUArch"
}, 
{
"ConnectionStatus"
, @"dbo.AgentManagement_Agents.ConnectionStatus"
}, 
{
"ConnectionStatusMessage"
, @"dbo.AgentManagement_Agents.ConnectionStatusMessage"
}, 
{
"ConnectionStatusTimestamp"
, @"dbo.AgentManagement_Agents.ConnectionStatusTimeStampUtc"
}, 
{
"DNSName"
, @"dbo.AgentManagement_Agents.DNSName"
}, 
{
"Description"
, @"dbo.AgentManagement_Agents.Name"
}, 
{
"DisplayName"
, @"dbo.AgentManagement_Agents.Name"
}, 
{
"Hostname"
, @"dbo.AgentManagement_Agents.Hostname"
}, 
{
"IP"
, @"dbo.AgentManagement_Agents.IP"
}, 
{
"Mode"
, @"dbo.AgentManagement_Agents.Mode"
}, 
{
"Name"
, @"dbo.AgentManagement_Agents.Name"
}, 
{
"NetFrameworkRelease"
, @"dbo.AgentManagement_Agents.NetFrameworkRelease"
}, 
{
"NodeId"
, @"dbo.AgentManagement_Agents.NodeId"
}, 
{
"OSArch"
, @"dbo.AgentManagement_Agents.OSArch"
}, 
{
"OSDistro"
, @"dbo.AgentManagement_Agents.OSDistro"
}, 
{
"OSType"
, @"dbo.AgentManagement_Agents.OSType"
}, 
{
"OSVersion"
, @"dbo.AgentManagement_Agents.OSVersion"
}, 
{
"PassiveAgentHostname"
, @"dbo.AgentManagement_Agents.PassiveAgentHostname"
}, 
{
"PassiveAgentPort"
, @"dbo.AgentManagement_Agents.PassiveAgentPort"
}, 
{
"PollingEngineId"
, @"dbo.AgentManagement_Agents.PollingEngineId"
}, 
{
"ProxyId"
, @"dbo.AgentManagement_Agents.ProxyId"
}, 
{
"RegisteredOn"
, @"dbo.AgentManagement_Agents.RegisteredOn"
}, 
{
"ResponseTime"
, @"dbo.AgentManagement_Agents.ResponseTime"
}, 
{
"RuntimeOSDistro"
, @"dbo.AgentManagement_Agents.RuntimeOSDistro"
}, 
{
"RuntimeOSVersion"
, @"dbo.AgentManagement_Agents.RuntimeOSVersion"
}, 
{
"SID"
, @"dbo.AgentManagement_Agents.SID"
}, 
{
"Type"
, @"dbo.AgentManagement_Agents.Type"
}, };
        }
        #endregion
        #region "Properties"
        /// <summary>
        /// A nullable Guid kept apart from the integer AgentId key; the setter does not relate the
        /// two.
        /// </summary>
        [PropertyAttribute("AgentGuid")]
        public global::System.Nullable<global::System.Guid> AgentGuid 
        {
            get
            {
                return this._AgentGuid;
            }
            set
            {
                this.SetValue("AgentGuid", value);
                this._AgentGuid = value;
            }
        }
        
        /// <summary>
        /// Key=true marks AgentId as the entity's key. It is nullable, so an agent object that has
        /// not been read or created yet can carry null here.
        /// </summary>
        [PropertyAttribute("AgentId", Key=true)]
        public global::System.Nullable<int> AgentId 
        {
            get
            {
                return this._AgentId;
            }
            set
            {
                this.SetValue("AgentId", value);
                this._AgentId = value;
            }
        }
        
        /// <summary>
        /// Nullable int stored as given. Its meaning is not interpreted anywhere in this class.
        /// </summary>
        [PropertyAttribute("AgentStatus")]
        public global::System.Nullable<int> AgentStatus 
        {
            get
            {
                return this._AgentStatus;
            }
            set
            {
                this.SetValue("AgentStatus", value);
                this._AgentStatus = value;
            }
        }
        
        [PropertyAttribute("AgentStatusMessage")]
        public string AgentStatusMessage 
        {
            get
            {
                return this._AgentStatusMessage;
            }
            set
            {
                this.SetValue("AgentStatusMessage", value);
                this._AgentStatusMessage = value;
            }
        }
        
        /// <summary>
        /// Mapped to the AgentStatusTimeStampUtc column. The setter stores the value without
        /// checking or converting DateTime.Kind.
        /// </summary>
        [PropertyAttribute("AgentStatusTimestamp")]
        public global::System.Nullable<global::System.DateTime> AgentStatusTimestamp 
        {
            get
            {
                return this._AgentStatusTimestamp;
            }
            set
            {
                this.SetValue("AgentStatusTimestamp", value);
                this._AgentStatusTimestamp = value;
            }
        }
        
        [PropertyAttribute("AgentVersion")]
        public string AgentVersion 
        {
            get
            {
                return this._AgentVersion;
            }
            set
            {
                this.SetValue("AgentVersion", value);
                this._AgentVersion = value;
            }
        }
        
        /// <summary>
        /// Nullable bool, so true, false and null are three distinct states.
        /// </summary>
        [PropertyAttribute("AutoUpdateEnabled")]
        public global::System.Nullable<bool> AutoUpdateEnabled 
        {
            get
            {
                return this._AutoUpdateEnabled;
            }
            set
            {
                this.SetValue("AutoUpdateEnabled", value);
                this._AutoUpdateEnabled = value;
            }
        }
        
        [PropertyAttribute("CPUArch")]
        public string CPUArch 
        {
            get
            {
                return this._CPUArch;
            }
            set
            {
                this.SetValue("CPUArch", value);
                this._CPUArch = value;
            }
        }
        
        [PropertyAttribute("ConnectionStatus")]
        public global::System.Nullable<int> ConnectionStatus 
        {
            get
            {
                return this._ConnectionStatus;
            }
            set
            {
                this.SetValue("ConnectionStatus", value);
                this._ConnectionStatus = value;
            }
        }
        
        [PropertyAttribute("ConnectionStatusMessage")]
        public string ConnectionStatusMessage 
        {
            get
            {
                return this._ConnectionStatusMessage;
            }
            set
            {
                this.SetValue("ConnectionStatusMessage", value);
                this._ConnectionStatusMessage = value;
            }
        }
        
        /// <summary>
        /// Mapped to ConnectionStatusTimeStampUtc, in the same way as AgentStatusTimestamp, and
        /// stored without any Kind conversion.
        /// </summary>
        [PropertyAttribute("ConnectionStatusTimestamp")]
        public global::System.Nullable<global::System.DateTime> ConnectionStatusTimestamp 
        {
            get
            {
                return this._ConnectionStatusTimestamp;
            }
            set
            {
                this.SetValue("ConnectionStatusTimestamp", value);
                this._ConnectionStatusTimestamp = value;
            }
        }
        
        [PropertyAttribute("DNSName")]
        public string DNSName 
        {
            get
            {
                return this._DNSName;
            }
            set
            {
                this.SetValue("DNSName", value);
                this._DNSName = value;
            }
        }
        
        /// <summary>
        /// Hostname, DNSName and IP are three independent string properties with separate columns;
        /// setting one does not fill the others.
        /// </summary>
        [PropertyAttribute("Hostname")]
        public string Hostname 
        {
            get
            {
                return this._Hostname;
            }
            set
            {
                this.SetValue("Hostname", value);
                this._Hostname = value;
            }
        }
        
        /// <summary>
        /// IP is a plain string, and no format check happens on set.
        /// </summary>
        [PropertyAttribute("IP")]
        public string IP 
        {
            get
            {
                return this._IP;
            }
            set
            {
                this.SetValue("IP", value);
                this._IP = value;
            }
        }
        
        /// <summary>
        /// ReadOnly auto-property with no SetValue call and no propertyMapping entry, so assigning
        /// it only changes this object.
        /// </summary>
        [PropertyAttribute("Is64Windows", ReadOnly=true)]
        public global::System.Nullable<bool> Is64Windows { get; set; }

        /// <summary>
        /// Also ReadOnly and unmapped, so its setter only changes the local object.
        /// </summary>
        [PropertyAttribute("IsActiveAgent", ReadOnly=true)]
        public global::System.Nullable<bool> IsActiveAgent { get; set; }

        [PropertyAttribute("Mode")]
        public global::System.Nullable<int> Mode 
        {
            get
            {
                return this._Mode;
            }
            set
            {
                this.SetValue("Mode", value);
                this._Mode = value;
            }
        }
        
        /// <summary>
        /// Name is the column that Description and DisplayName also map to in propertyMapping. Only
        /// this property has a field in this class.
        /// </summary>
        [PropertyAttribute("Name")]
        public string Name 
        {
            get
            {
                return this._Name;
            }
            set
            {
                this.SetValue("Name", value);
                this._Name = value;
            }
        }
        
        [PropertyAttribute("NetFrameworkRelease")]
        public string NetFrameworkRelease 
        {
            get
            {
                return this._NetFrameworkRelease;
            }
            set
            {
                this.SetValue("NetFrameworkRelease", value);
                this._NetFrameworkRelease = value;
            }
        }
        
        /// <summary>
        /// NodeId is a plain integer column, separate from the Node navigation property below.
        /// Setting one does not update the other.
        /// </summary>
        [PropertyAttribute("NodeId")]
        public global::System.Nullable<int> NodeId 
        {
            get
            {
                return this._NodeId;
            }
            set
            {
                this.SetValue("NodeId", value);
                this._NodeId = value;
            }
        }
        
        [PropertyAttribute("OSArch")]
        public string OSArch 
        {
            get
            {
                return this._OSArch;
            }
            set
            {
                this.SetValue("OSArch", value);
                this._OSArch = value;
            }
        }
        
        [PropertyAttribute("OSDistro")]
        public string OSDistro 
        {
            get
            {
                return this._OSDistro;
            }
            set
            {
                this.SetValue("OSDistro", value);
                this._OSDistro = value;
            }
        }

        /// <summary>
        /// ReadOnly and unmapped like Is64Windows. It is not derived here from OSType, OSDistro or
        /// OSVersion.
        /// </summary>
        [PropertyAttribute("OSLabel", ReadOnly=true)]
        public string OSLabel { get; set; }

        [PropertyAttribute("OSType")]
        public string OSType 
        {
            get
            {
                return this._OSType;
            }
            set
            {
                this.SetValue("OSType", value);
                this._OSType = value;
            }
        }
        
        [PropertyAttribute("OSVersion")]
        public string OSVersion 
        {
            get
            {
                return this._OSVersion;
            }
            set
            {
                this.SetValue("OSVersion", value);
                this._OSVersion = value;
            }
        }
        
        [PropertyAttribute("OrionIdColumn")]
        public string OrionIdColumn 
        {
            get
            {
                return this._OrionIdColumn;
            }
            set
            {
                this.SetValue("OrionIdColumn", value);
                this._OrionIdColumn = value;
            }
        }
        
        [PropertyAttribute("PassiveAgentHostname")]
        public string PassiveAgentHostname 
        {
            get
            {
                return this._PassiveAgentHostname;
            }
            set
            {
                this.SetValue("PassiveAgentHostname", value);
                this._PassiveAgentHostname = value;
            }
        }
        
        /// <summary>
        /// The port is a string, so no numeric range is checked on set.
        /// </summary>
        [PropertyAttribute("PassiveAgentPort")]
        public string PassiveAgentPort 
        {
            get
            {
                return this._PassiveAgentPort;
            }
            set
            {
                this.SetValue("PassiveAgentPort", value);
                this._PassiveAgentPort = value;
            }
        }
        
        [PropertyAttribute("PollingEngineId")]
        public global::System.Nullable<int> PollingEngineId 
        {
            get
            {
                return this._PollingEngineId;
            }
            set
            {
                this.SetValue("PollingEngineId", value);
                this._PollingEngineId = value;
            }
        }
        
        [PropertyAttribute("ProxyId")]
        public global::System.Nullable<int> ProxyId 
        {
            get
            {
                return this._ProxyId;
            }
            set
            {
                this.SetValue("ProxyId", value);
                this._ProxyId = value;
            }
        }
        
        /// <summary>
        /// Nullable DateTime stored without any Kind handling.
        /// </summary>
        [PropertyAttribute("RegisteredOn")]
        public global::System.Nullable<global::System.DateTime> RegisteredOn 
        {
            get
            {
                return this._RegisteredOn;
            }
            set
            {
                this.SetValue("RegisteredOn", value);
                this._RegisteredOn = value;
            }
        }
        
        [PropertyAttribute("ResponseTime")]
        public global::System.Nullable<int> ResponseTime 
        {
            get
            {
                return this._ResponseTime;
            }
            set
            {
                this.SetValue("ResponseTime", value);
                this._ResponseTime = value;
            }
        }
        
        [PropertyAttribute("RuntimeOSDistro")]
        public string RuntimeOSDistro 
        {
            get
            {
                return this._RuntimeOSDistro;
            }
            set
            {
                this.SetValue("RuntimeOSDistro", value);
                this._RuntimeOSDistro = value;
            }
        }

        /// <summary>
        /// ReadOnly and unmapped. It is not computed here from RuntimeOSDistro or RuntimeOSVersion.
        /// </summary>
        [PropertyAttribute("RuntimeOSLabel", ReadOnly=true)]
        public string RuntimeOSLabel { get; set; }

        [PropertyAttribute("RuntimeOSVersion")]
        public string RuntimeOSVersion 
        {
            get
            {
                return this._RuntimeOSVersion;
            }
            set
            {
                this.SetValue("RuntimeOSVersion", value);
                this._RuntimeOSVersion = value;
            }
        }
        
        [PropertyAttribute("SID")]
        public string SID 
        {
            get
            {
                return this._SID;
            }
            set
            {
                this.SetValue("SID", value);
                this._SID = value;
            }
        }
        
        /// <summary>
        /// Inside this class, the simple name Type refers to this property rather than System.Type,
        /// so any use of the framework type here needs a qualified name.
        /// </summary>
        [PropertyAttribute("Type")]
        public global::System.Nullable<int> Type 
        {
            get
            {
                return this._Type;
            }
            set
            {
                this.SetValue("Type", value);
                this._Type = value;
            }
        }
        #endregion
        #region "Navigation Properties"

        /// <summary>
        /// Single-valued navigation used in query expressions. It is an auto-property unrelated to
        /// the _Engine cache below.
        /// </summary>
        [PropertyAttribute("Engine", NavigationProperty=true)]
        public Engines Engine { get; set; }
        /// <summary>
        /// Null until GetEngine succeeds. It holds objects that AssociatedEngine converts back to
        /// Engines.
        /// </summary>
        private global::System.Collections.Generic.List<object> _Engine;

        /// <summary>
        /// Reads the cache only and queries nothing. It builds a new list on each read, so changes
        /// the caller makes to the list do not reach _Engine.
        /// </summary>
        [PropertyAttribute("AssociatedEngine", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<Engines> AssociatedEngine 
        {
            get
            {
                global::System.Collections.Generic.List<Engines> tmpProp = base.CastCollection<Engines>(this._Engine);
                if ((tmpProp != null))
                {
                    return tmpProp.ToList<Engines>();
                }
                return null;
            }
        }

        /// <summary>
        /// Queries Engines whose Agents navigation matches this agent's Uri, caches the result in
        /// _Engine and returns it. ctx is checked before Uri, and both checks run before any query.
        /// </summary>
        public global::System.Collections.Generic.List<Engines> GetEngine(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            // ToList runs the query immediately, and the lambda reads this.Uri at that moment.
            global::System.Collections.Generic.List<Engines> tmpProp = ctx.Entity<Engines>().Where(p => p.Agents.Uri == this.Uri).ToList<Engines>();
            // The cache is replaced only after the query returns, so a failed query keeps the
            // earlier cache.
            _Engine = this.CastCollection<global::System.Object>(tmpProp);
            return tmpProp;
        }

        /// <summary>
        /// Single navigation despite the plural name; the list form is AssociatedLogProfiles,
        /// filled by GetLogProfiles.
        /// </summary>
        [PropertyAttribute("LogProfiles", NavigationProperty=true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile LogProfiles { get; set; }
        private global::System.Collections.Generic.List<object> _LogProfiles;

        [PropertyAttribute("AssociatedLogProfiles", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile> AssociatedLogProfiles 
        {
            get
            {
                global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile> tmpProp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile>(this._LogProfiles);
                if ((tmpProp != null))
                {
                    return tmpProp.ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile>();
                }
                return null;
            }
        }

        /// <summary>
        /// Same pattern as GetEngine for LogProfile entities, matched through their Agents
        /// navigation and cached in _LogProfiles.
        /// </summary>
        public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile> GetLogProfiles(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile> tmpProp = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile>().Where(p => p.Agents.Uri == this.Uri).ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.OLM.LogProfile>();
            _LogProfiles = this.CastCollection<global::System.Object>(tmpProp);
            return tmpProp;
        }

        /// <summary>
        /// Single navigation for queries. The list counterpart is filled through the Agent
        /// navigation on Nodes, not through an Agents navigation.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty=true)]
        public Nodes Node { get; set; }
        private global::System.Collections.Generic.List<object> _Node;

        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<Nodes> AssociatedNode 
        {
            get
            {
                global::System.Collections.Generic.List<Nodes> tmpProp = base.CastCollection<Nodes>(this._Node);
                if ((tmpProp != null))
                {
                    return tmpProp.ToList<Nodes>();
                }
                return null;
            }
        }

        /// <summary>
        /// Loads the Nodes whose Agent navigation Uri equals this Uri and caches them in _Node.
        /// Each call runs the query again.
        /// </summary>
        public global::System.Collections.Generic.List<Nodes> GetNode(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            global::System.Collections.Generic.List<Nodes> tmpProp = ctx.Entity<Nodes>().Where(p => p.Agent.Uri == this.Uri).ToList<Nodes>();
            _Node = this.CastCollection<global::System.Object>(tmpProp);
            return tmpProp;
        }

        /// <summary>
        /// Single navigation to one AgentPlugin. It is unrelated to the _Plugins cache, which only
        /// GetPlugins writes.
        /// </summary>
        [PropertyAttribute("Plugins", NavigationProperty=true)]
        public AgentPlugin Plugins { get; set; }
        private global::System.Collections.Generic.List<object> _Plugins;

        [PropertyAttribute("AssociatedPlugins", NavigationPropertyCollection=true)]
        public global::System.Collections.Generic.List<AgentPlugin> AssociatedPlugins 
        {
            get
            {
                global::System.Collections.Generic.List<AgentPlugin> tmpProp = base.CastCollection<AgentPlugin>(this._Plugins);
                if ((tmpProp != null))
                {
                    return tmpProp.ToList<AgentPlugin>();
                }
                return null;
            }
        }

        /// <summary>
        /// Loads AgentPlugin entities through their Agent navigation and caches them in _Plugins
        /// for AssociatedPlugins.
        /// </summary>
        public global::System.Collections.Generic.List<AgentPlugin> GetPlugins(SwisContext ctx)
        {
            if ((ctx == null))
            {
                throw new global::System.ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri))
            {
                throw new global::System.ArgumentNullException("Uri");
            }
            global::System.Collections.Generic.List<AgentPlugin> tmpProp = ctx.Entity<AgentPlugin>().Where(p => p.Agent.Uri == this.Uri).ToList<AgentPlugin>();
            _Plugins = this.CastCollection<global::System.Object>(tmpProp);
            return tmpProp;
        }
        #endregion
        #region "Invoke methods"
        /// <summary>
        /// Every invoke method passes the verb name as a string literal, so a misspelled verb shows
        /// up only when the call reaches SwisEntity.Invoke, not at compile time. The generic form
        /// returns the verb's result typed as T, with the parameters forwarded in the order given.
        /// </summary>
        public static T AddAgent<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"AddAgent", parameters);
        }

        /// <summary>
        /// Void form: calls Invoke&lt;object&gt; and drops the result.
        /// </summary>
        public static void AddAgent(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"AddAgent", parameters);
        }

        public static T AddPassiveAgent<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"AddPassiveAgent", parameters);
        }

        public static void AddPassiveAgent(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"AddPassiveAgent", parameters);
        }

        /// <summary>
        /// None of these wrappers checks its parameters. A null array or a wrong count is left to
        /// SwisEntity.Invoke.
        /// </summary>
        public static T ApproveReboot<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"ApproveReboot", parameters);
        }

        public static void ApproveReboot(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"ApproveReboot", parameters);
        }

        public static T ApproveUpdate<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"ApproveUpdate", parameters);
        }

        public static void ApproveUpdate(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"ApproveUpdate", parameters);
        }

        /// <summary>
        /// T cannot be inferred from the arguments, so callers of the generic forms must name it
        /// explicitly.
        /// </summary>
        public static T AssignToEngine<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"AssignToEngine", parameters);
        }

        public static void AssignToEngine(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"AssignToEngine", parameters);
        }

        /// <summary>
        /// This generic verb shares the name Delete with the CRUD methods. Because T cannot be
        /// inferred, it is chosen only when T is given explicitly.
        /// </summary>
        public static T Delete<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"Delete", parameters);
        }

        /// <summary>
        /// Under C# overload resolution, a call with one Agent argument binds to the CRUD
        /// Delete(SwisContext, Agent) below. An Agent[] argument binds here in normal form, so its
        /// elements become the verb's parameters.
        /// </summary>
        public static void Delete(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"Delete", parameters);
        }

        /// <summary>
        /// Deploy, DeployPlugin and DeployToNode are three separate verbs; nothing here enforces
        /// any order between them.
        /// </summary>
        public static T Deploy<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"Deploy", parameters);
        }

        public static void Deploy(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"Deploy", parameters);
        }

        public static T DeployPlugin<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"DeployPlugin", parameters);
        }

        public static void DeployPlugin(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"DeployPlugin", parameters);
        }

        public static T DeployToNode<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"DeployToNode", parameters);
        }

        public static void DeployToNode(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"DeployToNode", parameters);
        }

        /// <summary>
        /// The void form runs the query verb and discards whatever it returns, so only the generic
        /// form gives access to the result.
        /// </summary>
        public static T GetLicensedAgentPluginsInAMSRepository<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"GetLicensedAgentPluginsInAMSRepository", parameters);
        }

        public static void GetLicensedAgentPluginsInAMSRepository(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"GetLicensedAgentPluginsInAMSRepository", parameters);
        }

        public static T PromoteAgentToRemoteCollector<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"PromoteAgentToRemoteCollector", parameters);
        }

        public static void PromoteAgentToRemoteCollector(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"PromoteAgentToRemoteCollector", parameters);
        }

        /// <summary>
        /// RedeployPlugin and UninstallPlugin are independent wrappers, and the plugin is
        /// identified only through the parameters passed.
        /// </summary>
        public static T RedeployPlugin<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"RedeployPlugin", parameters);
        }

        public static void RedeployPlugin(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"RedeployPlugin", parameters);
        }

        public static T RestartAgent<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"RestartAgent", parameters);
        }

        public static void RestartAgent(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"RestartAgent", parameters);
        }

        public static T TestPassiveAgentConnection<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"TestPassiveAgentConnection", parameters);
        }

        public static void TestPassiveAgentConnection(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"TestPassiveAgentConnection", parameters);
        }

        public static T TestWithEngine<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"TestWithEngine", parameters);
        }

        public static void TestWithEngine(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"TestWithEngine", parameters);
        }

        /// <summary>
        /// Uninstall and the Delete verb are separate server verbs; this class does not call one
        /// from the other.
        /// </summary>
        public static T Uninstall<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"Uninstall", parameters);
        }

        public static void Uninstall(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"Uninstall", parameters);
        }

        public static T UninstallPlugin<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"UninstallPlugin", parameters);
        }

        public static void UninstallPlugin(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"UninstallPlugin", parameters);
        }

        public static T UpdateAgent<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"UpdateAgent", parameters);
        }

        public static void UpdateAgent(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"UpdateAgent", parameters);
        }

        public static T ValidateDeploymentCredentials<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, @"Orion.AgentManagement.Agent", @"ValidateDeploymentCredentials", parameters);
        }

        public static void ValidateDeploymentCredentials(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<global::System.Object>(db, @"Orion.AgentManagement.Agent", @"ValidateDeploymentCredentials", parameters);
        }
        #endregion
        #region "CRUD operations"
        /// <summary>
        /// Creates under the literal entity name repeated from the attribute and returns
        /// SwisEntity's result. The passed object itself is not replaced.
        /// </summary>
        public static Agent Create(SwisContext db, Agent entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.AgentManagement.Agent", entityToCreate);
        }

        public Agent Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.AgentManagement.Agent", this);
        }

        /// <summary>
        /// No check on Uri here: a null or empty value goes straight to SwisEntity.Read.
        /// </summary>
        public static Agent Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Agent>(db, Uri);
        }

        /// <summary>
        /// Only the Uri string is passed, so this object is not refreshed in place; use the
        /// returned Agent.
        /// </summary>
        public Agent Read(SwisContext db)
        {
            return SwisEntity.Read<Agent>(db, this.Uri);
        }

        /// <summary>
        /// propertySet is forwarded as is and is null by default.
        /// </summary>
        public static void Update(SwisContext db, Agent entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        /// <summary>
        /// Because it takes an Agent, this overload wins over the params Delete verb wrapper
        /// whenever exactly one Agent is passed.
        /// </summary>
        public static void Delete(SwisContext db, Agent entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Deletes several agents in a single SwisEntity call.
        /// </summary>
        public static void BulkDelete(SwisContext db, Agent[] entitiesToDelete)
        {
            // Agent[] converts to object[] by array covariance, so the same array is passed
            // without copying.
            SwisEntity.BulkDelete(db, ((global::System.Object[])(entitiesToDelete)));
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
        #endregion
    }
}
