using System;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System.Collections.Generic;
using System.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Orion.ActiveAlerts Entity.
    /// <para>
    /// To create the entity Orion.ActiveAlerts 
    ///     using static Create method<br/>
    /// <code>
    /// Orion.ActiveAlerts _entityToCreate = <br/>
    ///     Orion.ActiveAlerts.Create(new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM.InformationServiceProxy(CreateChannel())), _entityToCreate);
    /// </code>
    /// Using Create method<br/>
    /// <code>
    /// Orion.ActiveAlerts _entityToCreate = new ActiveAlerts();
    /// _entityToCreate.Create(new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM.InformationServiceProxy(CreateChannel()))); 
    /// </code>
    /// </para>
    /// </summary>
    [Entity("Orion.ActiveAlerts")]
    public class ActiveAlerts : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        /// <summary>
        /// Backing fields hold the last value set through each property. Setters write here only
        /// after SetValue has been given the same value, so the two always agree after a set
        /// completes.
        /// </summary>
        global::System.Nullable<Int32> _AlertID;
        global::System.String _AlertNotes;
        global::System.Nullable<DateTime> _AlertTime;
        global::System.String _CurrentValue;
        global::System.Nullable<Int32> _EngineID;
        global::System.String _EventMessage;
        global::System.Nullable<DateTime> _ExpireTime;
        global::System.String _Monitoredproperty;
        global::System.Nullable<Int32> _NodeID;
        global::System.String _NodeName;
        global::System.Nullable<Int32> _ObjectID;
        global::System.String _ObjectName;
        /// <summary>
        /// ObjectType is declared among the backing fields, but its field _ObjectType is declared
        /// further down. Field order does not matter to C#, so the two stay linked by name only.
        /// </summary>
        [Property("ObjectType")]
        public global::System.Nullable<Char> ObjectType { get { return _ObjectType; }
set 
                {
                    // The name passed to SetValue must match the Property attribute above. If the
                    // two drift apart, the change is recorded under a different name than the one
                    // the property maps to.
                    SetValue("ObjectType", value);
                    // The field is assigned after SetValue, so if SetValue throws, the getter
                    // still returns the old value.
                    _ObjectType = value;
                    } }
        global::System.Nullable<Int32> _PropertyID;
        global::System.String _ResetValue;
        global::System.String _TriggerValue;
        global::System.Nullable<Char> _ObjectType;



        /// <summary>
        /// Each new instance builds its own mapping dictionary, so entities share no mapping state.
        /// </summary>
        public ActiveAlerts() : base()
        {
            // Keys are entity property names and values are the qualified columns in
            // dbo.ActiveAlerts they stand for. The dictionary is rebuilt on every construction,
            // and an entry added here has no effect unless a matching property and attribute
            // exist.
            propertyMapping =
                new Dictionary<string, string>
            {
                { "AlertID", "dbo.ActiveAlerts.AlertID" },
                { "AlertNotes", "dbo.ActiveAlerts.AlertNotes" },
                { "AlertTime", "dbo.ActiveAlerts.AlertTime" },
                { "CurrentValue", "dbo.ActiveAlerts.CurrentValue" },
                { "EngineID", "dbo.ActiveAlerts.EngineID" },
                { "EventMessage", "dbo.ActiveAlerts.EventMessage" },
                { "ExpireTime", "dbo.ActiveAlerts.ExpireTime" },
                { "Monitoredproperty", "dbo.ActiveAlerts.Monitoredproperty" },
                { "NodeID", "dbo.ActiveAlerts.NodeID" },
                { "NodeName", "dbo.ActiveAlerts.NodeName" },
                { "ObjectID", "dbo.ActiveAlerts.ObjectID" },
                { "ObjectName", "dbo.ActiveAlerts.ObjectName" },
                { "ObjectType", "dbo.ActiveAlerts.ObjectType" },
                { "ResetValue", "dbo.ActiveAlerts.ResetValue" },
                { "TriggerValue", "dbo.ActiveAlerts.TriggerValue" },
                { "PropertyID", "dbo.ActiveAlerts.propertyID" }
            };
        }

        // Properties

        /// <summary>
        /// ActiveAlerts.AlertID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.AlertID == "#AlertIDSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("AlertID", Key=true)]
        public global::System.Nullable<Int32> AlertID { get { return _AlertID; }
// AlertID is one of three members marked Key=true, together with AlertTime and PropertyID. A
// single alert row is therefore identified by the combination, not by AlertID alone.
set 
                {
                    // SetValue is called with the key name "AlertID". Renaming the property
                    // without renaming this string separates the two.
                    SetValue("AlertID", value);
                    _AlertID = value;
                    } }

        /// <summary>
        /// ActiveAlerts.AlertNotes property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.AlertNotes == "#AlertNotesSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("AlertNotes")]
        public global::System.String AlertNotes { get { return _AlertNotes; }
set 
                {
                    SetValue("AlertNotes", value);
                    _AlertNotes = value;
                    } }

        /// <summary>
        /// ActiveAlerts.AlertTime property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.AlertTime == "#AlertTimeSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("AlertTime", Key=true)]
        public global::System.Nullable<DateTime> AlertTime { get { return _AlertTime; }
// AlertTime is part of the composite key. Changing it on a loaded entity changes which row the key
// values point to.
set 
                {
                    // AlertTime is nullable, so null can be passed to SetValue like any other
                    // value.
                    SetValue("AlertTime", value);
                    _AlertTime = value;
                    } }

        /// <summary>
        /// ActiveAlerts.CurrentValue property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.CurrentValue == "#CurrentValueSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("CurrentValue")]
        public global::System.String CurrentValue { get { return _CurrentValue; }
set 
                {
                    SetValue("CurrentValue", value);
                    _CurrentValue = value;
                    } }

        /// <summary>
        /// ActiveAlerts.EngineID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.EngineID == "#EngineIDSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("EngineID")]
        public global::System.Nullable<Int32> EngineID { get { return _EngineID; }
set 
                {
                    SetValue("EngineID", value);
                    _EngineID = value;
                    } }

        /// <summary>
        /// ActiveAlerts.EventMessage property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.EventMessage == "#EventMessageSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("EventMessage")]
        public global::System.String EventMessage { get { return _EventMessage; }
set 
                {
                    SetValue("EventMessage", value);
                    _EventMessage = value;
                    } }

        /// <summary>
        /// ActiveAlerts.ExpireTime property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.ExpireTime == "#ExpireTimeSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("ExpireTime")]
        public global::System.Nullable<DateTime> ExpireTime { get { return _ExpireTime; }
// ExpireTime is not part of the key, unlike AlertTime.
set 
                {
                    SetValue("ExpireTime", value);
                    _ExpireTime = value;
                    } }

        /// <summary>
        /// ActiveAlerts.Monitoredproperty property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.Monitoredproperty == "#MonitoredpropertySampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("Monitoredproperty")]
        public global::System.String Monitoredproperty { get { return _Monitoredproperty; }
set 
                {
                    SetValue("Monitoredproperty", value);
                    _Monitoredproperty = value;
                    } }

        /// <summary>
        /// ActiveAlerts.NodeID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.NodeID == "#NodeIDSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("NodeID")]
        public global::System.Nullable<Int32> NodeID { get { return _NodeID; }
set 
                {
                    SetValue("NodeID", value);
                    _NodeID = value;
                    } }

        /// <summary>
        /// ActiveAlerts.NodeName property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.NodeName == "#NodeNameSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("NodeName")]
        public global::System.String NodeName { get { return _NodeName; }
set 
                {
                    SetValue("NodeName", value);
                    _NodeName = value;
                    } }

        /// <summary>
        /// ActiveAlerts.ObjectID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.ObjectID == "#ObjectIDSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("ObjectID")]
        public global::System.Nullable<Int32> ObjectID { get { return _ObjectID; }
set 
                {
                    SetValue("ObjectID", value);
                    _ObjectID = value;
                    } }

        /// <summary>
        /// ActiveAlerts.ObjectName property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.ObjectName == "#ObjectNameSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("ObjectName")]
        public global::System.String ObjectName { get { return _ObjectName; }
set 
                {
                    SetValue("ObjectName", value);
                    _ObjectName = value;
                    } }

        

        /// <summary>
        /// ActiveAlerts.PropertyID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.PropertyID == "#PropertyIDSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("PropertyID", Key=true)]
        public global::System.Nullable<Int32> PropertyID { get { return _PropertyID; }
// PropertyID is the third key part. It is typed Int32? like AlertID, so an unset key stays null
// rather than 0.
set 
                {
                    // The string here uses a capital P, matching the Property attribute above.
                    SetValue("PropertyID", value);
                    _PropertyID = value;
                    } }

        /// <summary>
        /// ActiveAlerts.ResetValue property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.ResetValue == "#ResetValueSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("ResetValue")]
        public global::System.String ResetValue { get { return _ResetValue; }
set 
                {
                    SetValue("ResetValue", value);
                    _ResetValue = value;
                    } }

        /// <summary>
        /// ActiveAlerts.TriggerValue property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveAlerts>() where m.TriggerValue == "#TriggerValueSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("TriggerValue")]
        public global::System.String TriggerValue { get { return _TriggerValue; }
set 
                {
                    SetValue("TriggerValue", value);
                    _TriggerValue = value;
                    } }

        // Navigation Properties 

        /// <summary>
        /// Navigation property for Nodes <br />
        /// Using Linq:
        /// <code>
        /// var _entity= from n in ctx.Entity<ActiveAlerts>() where n.Node.<Nodes property> == "#Nodes PropertyValue #" select n;
        /// </code>
        /// </summary>
        [Property("Node", NavigationProperty = true)]
        public Nodes Node { get; set; }

        /// <summary>
        /// This collection never queries anything itself. It only reflects what the last GetNode
        /// call cached in _Node.
        /// </summary>
        [Property("AssociatedNode", NavigationPropertyCollection = true)]
        public List<Nodes> AssociatedNode
		{
			// Returns null until GetNode has run once, not an empty list.
			get
			{
				// Converts the cached object list back to Nodes.
				var _collection = CastCollection<Nodes>(_Node);
          		// ToList builds a fresh list on every get. Adding to or removing from the returned
          		// list does not change the cache.
          		return _collection == null ? null : _collection.ToList();
			}
		}
        /// <summary>
        /// List of related Nodes  
        /// To retrieve the linked list of each Nodes
        /// You must call it explicitly with base object
        /// List&lt;Nodes&gt; GetNode(SwisContext ctx)
        /// </summary>
        private List<object> _Node;
        /// <summary>
        /// Retrieves the Nodes linked to the current entity.
        /// </summary>
        /// <param name="ctx">SwisContext instance to retreive the list.</param>
		/// <exception cref="System.ArgumentNullException">if ctx is null</exception>
        /// <exception cref="System.ArgumentNullException">if base object URI is null</exception>
        /// <returns>Nodes LIST</returns>
        public List<Nodes> GetNode(SwisContext ctx)
        {
            // Checked first, so a null context fails before Uri is examined.
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            // An empty Uri throws the same ArgumentNullException as a null one. An entity that was
            // built in memory and never read or created has nothing to match on.
            if (string.IsNullOrEmpty(Uri))
                throw new ArgumentNullException("Uri");	
				// Selects the Nodes whose ActiveAlerts navigation points at this entity's Uri.
				// ToList runs the query now rather than deferring it.
				var _list = (from c in ctx.Entity<Nodes>() where c.ActiveAlerts.Uri == Uri select c).ToList();
            // Replaces the cache on each call, so AssociatedNode shows only the latest result. If
            // this line throws, the previous cache is kept.
            _Node = CastCollection<object>(_list);
            // Returns the typed list itself, not the cached copy. Later changes to the returned
            // list are not seen through AssociatedNode.
            return _list;
        }

        #region CRUD

		/// <summary>
		/// Create an ActiveAlerts
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var ActiveAlerts = new ActiveAlerts();
		/// ActiveAlerts.AlertID =  "#AlertIDSampleValue#";;
		/// ActiveAlerts.AlertNotes =  "#AlertNotesSampleValue#";;
		/// ActiveAlerts.AlertTime =  "#AlertTimeSampleValue#";;
		/// ActiveAlerts.CurrentValue =  "#CurrentValueSampleValue#";;
		/// ActiveAlerts.EngineID =  "#EngineIDSampleValue#";;
		/// ActiveAlerts.EventMessage =  "#EventMessageSampleValue#";;
		/// ActiveAlerts.ExpireTime =  "#ExpireTimeSampleValue#";;
		/// ActiveAlerts.Monitoredproperty =  "#MonitoredpropertySampleValue#";;
		/// ActiveAlerts.NodeID =  "#NodeIDSampleValue#";;
		/// ActiveAlerts.NodeName =  "#NodeNameSampleValue#";;
		/// ActiveAlerts.ObjectID =  "#ObjectIDSampleValue#";;
		/// ActiveAlerts.ObjectName =  "#ObjectNameSampleValue#";;
		/// ActiveAlerts.ObjectType =  "#ObjectTypeSampleValue#";;
		/// ActiveAlerts.PropertyID =  "#PropertyIDSampleValue#";;
		/// ActiveAlerts.ResetValue =  "#ResetValueSampleValue#";;
		/// ActiveAlerts.TriggerValue =  "#TriggerValueSampleValue#";;
		/// ActiveAlerts = ActiveAlerts.Create(db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToCreate">Entity to be created.</param>
		/// <returns>Created ActiveAlerts.</returns>
        public static ActiveAlerts Create(SwisContext db, ActiveAlerts entityToCreate)
        {
            // The entity type string must equal the Entity attribute on the class. A mismatch
            // sends the create to a different type name.
            return SwisEntity.Create<ActiveAlerts>(db, "Orion.ActiveAlerts", entityToCreate);
        }

		///<inheritdoc cref="Create(SwisContext, ActiveAlerts)"/>
        public ActiveAlerts Create(SwisContext db)
        {
            // Instance form of the static Create, passing this as the entity. The created entity
            // comes back as the return value.
            return SwisEntity.Create<ActiveAlerts>(db, "Orion.ActiveAlerts", this);
        }

		/// <summary>
		/// Retrieves an ActiveAlerts
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var uri = "./ActiveAlertsUri";
		/// var ActiveAlerts = ActiveAlerts.Read(db, uri);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="Uri">Entity uri.</param>
		/// <returns>Retrieved ActiveAlerts.</returns>
        public static ActiveAlerts Read(SwisContext db, string Uri)
        {
            // Reads by the Uri argument. The parameter shadows the inherited Uri property inside
            // this static method.
            return SwisEntity.Read<ActiveAlerts>(db, Uri);
        }


		///<inheritdoc cref="Read(SwisContext, string)"/>
        public ActiveAlerts Read(SwisContext db)
        {
            // Uses this instance's Uri, so it only works once the entity has one, for example
            // after Create or an earlier Read.
            return SwisEntity.Read<ActiveAlerts>(db, Uri);
        }


		/// <summary>
		/// Update an ActiveAlerts
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var ActiveAlerts = new ActiveAlerts();
		/// ActiveAlerts.AlertID = "#AlertIDSampleValue#";;
		/// ActiveAlerts.AlertNotes = "#AlertNotesSampleValue#";;
		/// ActiveAlerts.AlertTime = "#AlertTimeSampleValue#";;
		/// ActiveAlerts.CurrentValue = "#CurrentValueSampleValue#";;
		/// ActiveAlerts.EngineID = "#EngineIDSampleValue#";;
		/// ActiveAlerts.EventMessage = "#EventMessageSampleValue#";;
		/// ActiveAlerts.ExpireTime = "#ExpireTimeSampleValue#";;
		/// ActiveAlerts.Monitoredproperty = "#MonitoredpropertySampleValue#";;
		/// ActiveAlerts.NodeID = "#NodeIDSampleValue#";;
		/// ActiveAlerts.NodeName = "#NodeNameSampleValue#";;
		/// ActiveAlerts.ObjectID = "#ObjectIDSampleValue#";;
		/// ActiveAlerts.ObjectName = "#ObjectNameSampleValue#";;
		/// ActiveAlerts.ObjectType = "#ObjectTypeSampleValue#";;
		/// ActiveAlerts.PropertyID = "#PropertyIDSampleValue#";;
		/// ActiveAlerts.ResetValue = "#ResetValueSampleValue#";;
		/// ActiveAlerts.TriggerValue = "#TriggerValueSampleValue#";;
		/// ActiveAlerts.Update(db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToUpdate">Entity to be updated.</param>
		/// <param name="propertySet">List of the properties you want to enforce without testring null values</param>
        public static void Update(SwisContext db, ActiveAlerts entityToUpdate,  string[] propertySet = null)
        {  
            // propertySet names properties that are sent even when their value is null. The
            // default null passes no such names.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

		///<inheritdoc cref="Update(SwisContext, ActiveAlerts, string[])"/>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Same as the static Update, with this as the entity.
            SwisEntity.Update(db, this, propertySet);
        }


		/// <summary>
		/// Delete an ActiveAlerts
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var ActiveAlerts = new ActiveAlerts();
		/// ActiveAlerts.AlertID = "#AlertIDSampleValue#";;
		/// ActiveAlerts.AlertNotes = "#AlertNotesSampleValue#";;
		/// ActiveAlerts.AlertTime = "#AlertTimeSampleValue#";;
		/// ActiveAlerts.CurrentValue = "#CurrentValueSampleValue#";;
		/// ActiveAlerts.EngineID = "#EngineIDSampleValue#";;
		/// ActiveAlerts.EventMessage = "#EventMessageSampleValue#";;
		/// ActiveAlerts.ExpireTime = "#ExpireTimeSampleValue#";;
		/// ActiveAlerts.Monitoredproperty = "#MonitoredpropertySampleValue#";;
		/// ActiveAlerts.NodeID = "#NodeIDSampleValue#";;
		/// ActiveAlerts.NodeName = "#NodeNameSampleValue#";;
		/// ActiveAlerts.ObjectID = "#ObjectIDSampleValue#";;
		/// ActiveAlerts.ObjectName = "#ObjectNameSampleValue#";;
		/// ActiveAlerts.ObjectType = "#ObjectTypeSampleValue#";;
		/// ActiveAlerts.PropertyID = "#PropertyIDSampleValue#";;
		/// ActiveAlerts.ResetValue = "#ResetValueSampleValue#";;
		/// ActiveAlerts.TriggerValue = "#TriggerValueSampleValue#";;
		/// ActiveAlerts.Delete (db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToDelete">Entity to be deleted.</param>
        public static void Delete(SwisContext db, ActiveAlerts entityToDelete)
        {
            // Identifies the row from the entity passed in. The sample above fills every property,
            // but which ones are used is up to SwisEntity.Delete.
            SwisEntity.Delete(db, entityToDelete);
        }

		/// <summary>
		/// Bulks Delete an ActiveAlerts
		/// <example>
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// ActiveAlerts[] entitiesToDelete = ...;  
		/// ActiveAlerts.BulkDelete(db, entitiesToDelete);
		/// </code>
		/// </example>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entitiesToDelete">Entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, ActiveAlerts[] entitiesToDelete)
        {
            // Takes an array, so every element must be an ActiveAlerts. Behaviour on an empty or
            // null array is up to SwisEntity.BulkDelete.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

		///<inheritdoc cref="Delete(SwisContext, ActiveAlerts)"/>
        public void Delete(SwisContext db)
        {
            // Deletes this instance through the same path as the static Delete.
            SwisEntity.Delete(db, this);
        }

        #endregion
        }
}
