using System;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System.Collections.Generic;
using System.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Orion.AlertActiveObjects Entity.
    /// <para>
    /// To create the entity Orion.AlertActiveObjects 
    ///     using static Create method<br/>
    /// <code>
    /// Orion.AlertActiveObjects _entityToCreate = <br/>
    ///     Orion.AlertActiveObjects.Create(new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM.InformationServiceProxy(CreateChannel())), _entityToCreate);
    /// </code>
    /// Using Create method<br/>
    /// <code>
    /// Orion.AlertActiveObjects _entityToCreate = new AlertActiveObjects();
    /// _entityToCreate.Create(new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM.InformationServiceProxy(CreateChannel()))); 
    /// </code>
    /// </para>
    /// </summary>
    [Entity("Orion.AlertActiveObjects")]
    public class AlertActiveObjects : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        /// <summary>
        /// AlertActiveID is the only key in this class and is Int64, wider than the Int32 AlertID
        /// used by ActiveAlerts.
        /// </summary>
        global::System.Nullable<Int64> _AlertActiveID;
        global::System.String _EntityCaption;
        global::System.String _EntityDetailsUrl;
        global::System.String _EntityType;
        /// <summary>
        /// EntityUri and RealEntityUri are separate fields. This class never derives one from the
        /// other.
        /// </summary>
        global::System.String _EntityUri;
        global::System.String _RealEntityType;
        global::System.String _RealEntityUri;
        global::System.String _RelatedNodeCaption;
        global::System.String _RelatedNodeDetailsUrl;
        global::System.String _RelatedNodeUri;
        

        /// <summary>
        /// Each instance gets its own mapping dictionary.
        /// </summary>
        public AlertActiveObjects() : base()
        {
            // Unlike the other two entities, columns here are qualified with
            // Orion.AlertActiveObjects rather than a dbo table. Each key matches its property name
            // exactly.
            propertyMapping =
                new Dictionary<string, string>
            {
                { "AlertActiveID", "Orion.AlertActiveObjects.AlertActiveID" },
                { "EntityCaption", "Orion.AlertActiveObjects.EntityCaption" },
                { "EntityDetailsUrl", "Orion.AlertActiveObjects.EntityDetailsUrl" },
                { "EntityType", "Orion.AlertActiveObjects.EntityType" },
                { "EntityUri", "Orion.AlertActiveObjects.EntityUri" },
                { "RealEntityType", "Orion.AlertActiveObjects.RealEntityType" },
                { "RealEntityUri", "Orion.AlertActiveObjects.RealEntityUri" },
                { "RelatedNodeCaption", "Orion.AlertActiveObjects.RelatedNodeCaption" },
                { "RelatedNodeDetailsUrl", "Orion.AlertActiveObjects.RelatedNodeDetailsUrl" },
                { "RelatedNodeUri", "Orion.AlertActiveObjects.RelatedNodeUri" }
            };
        }

        // Properties

        /// <summary>
        /// AlertActiveObjects.AlertActiveID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.AlertActiveID == "#AlertActiveIDSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("AlertActiveID", Key=true)]
        public global::System.Nullable<Int64> AlertActiveID { get { return _AlertActiveID; }
set 
                {
                    // The key name passed here must match the Property attribute, or the key value
                    // is recorded under a different name.
                    SetValue("AlertActiveID", value);
                    // Assigned after SetValue, so a throwing SetValue leaves the old key in place.
                    _AlertActiveID = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.EntityCaption property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.EntityCaption == "#EntityCaptionSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("EntityCaption")]
        public global::System.String EntityCaption { get { return _EntityCaption; }
set 
                {
                    SetValue("EntityCaption", value);
                    _EntityCaption = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.EntityDetailsUrl property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.EntityDetailsUrl == "#EntityDetailsUrlSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("EntityDetailsUrl")]
        public global::System.String EntityDetailsUrl { get { return _EntityDetailsUrl; }
set 
                {
                    SetValue("EntityDetailsUrl", value);
                    _EntityDetailsUrl = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.EntityType property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.EntityType == "#EntityTypeSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("EntityType")]
        public global::System.String EntityType { get { return _EntityType; }
set 
                {
                    SetValue("EntityType", value);
                    _EntityType = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.EntityUri property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.EntityUri == "#EntityUriSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("EntityUri")]
        public global::System.String EntityUri { get { return _EntityUri; }
set 
                {
                    // Stored as a plain string. Nothing here checks that it is a well-formed URI.
                    SetValue("EntityUri", value);
                    _EntityUri = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.RealEntityType property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.RealEntityType == "#RealEntityTypeSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("RealEntityType")]
        public global::System.String RealEntityType { get { return _RealEntityType; }
set 
                {
                    SetValue("RealEntityType", value);
                    _RealEntityType = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.RealEntityUri property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.RealEntityUri == "#RealEntityUriSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("RealEntityUri")]
        public global::System.String RealEntityUri { get { return _RealEntityUri; }
set 
                {
                    SetValue("RealEntityUri", value);
                    _RealEntityUri = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.RelatedNodeCaption property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.RelatedNodeCaption == "#RelatedNodeCaptionSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("RelatedNodeCaption")]
        public global::System.String RelatedNodeCaption { get { return _RelatedNodeCaption; }
set 
                {
                    SetValue("RelatedNodeCaption", value);
                    _RelatedNodeCaption = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.RelatedNodeDetailsUrl property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.RelatedNodeDetailsUrl == "#RelatedNodeDetailsUrlSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("RelatedNodeDetailsUrl")]
        public global::System.String RelatedNodeDetailsUrl { get { return _RelatedNodeDetailsUrl; }
set 
                {
                    SetValue("RelatedNodeDetailsUrl", value);
                    _RelatedNodeDetailsUrl = value;
                    } }

        /// <summary>
        /// AlertActiveObjects.RelatedNodeUri property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<AlertActiveObjects>() where m.RelatedNodeUri == "#RelatedNodeUriSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("RelatedNodeUri")]
        public global::System.String RelatedNodeUri { get { return _RelatedNodeUri; }
set 
                {
                    // RelatedNodeUri is never cross-checked against RelatedNodeCaption or
                    // RelatedNodeDetailsUrl.
                    SetValue("RelatedNodeUri", value);
                    _RelatedNodeUri = value;
                    } }

        // Navigation Properties 

        /// <summary>
        /// Navigation property for AlertsActive <br />
        /// Using Linq:
        /// <code>
        /// var _entity= from n in ctx.Entity<AlertActiveObjects>() where n.AlertActive.<AlertsActive property> == "#AlertsActive PropertyValue #" select n;
        /// </code>
        /// </summary>
        [Property("AlertActive", NavigationProperty = true)]
        public AlertsActive AlertActive { get; set; }

        /// <summary>
        /// Reflects only the AlertsActive cached by the last GetAlertActive call. It never queries
        /// on its own.
        /// </summary>
        [Property("AssociatedAlertActive", NavigationPropertyCollection = true)]
        public List<AlertsActive> AssociatedAlertActive
		{
			// Returns null until GetAlertActive has run, as opposed to an empty list after a run
			// that found nothing.
			get
			{
				// Casts the cached objects back to AlertsActive.
				var _collection = CastCollection<AlertsActive>(_AlertActive);
          		// A new list on every get, so callers cannot change the cache through it.
          		return _collection == null ? null : _collection.ToList();
			}
		}
        /// <summary>
        /// List of related AlertsActive  
        /// To retrieve the linked list of each AlertsActive
        /// You must call it explicitly with base object
        /// List&lt;AlertsActive&gt; GetAlertActive(SwisContext ctx)
        /// </summary>
        private List<object> _AlertActive;
        /// <summary>
        /// Retrieves the AlertsActive linked to the current entity.
        /// </summary>
        /// <param name="ctx">SwisContext instance to retreive the list.</param>
		/// <exception cref="System.ArgumentNullException">if ctx is null</exception>
        /// <exception cref="System.ArgumentNullException">if base object URI is null</exception>
        /// <returns>AlertsActive LIST</returns>
        public List<AlertsActive> GetAlertActive(SwisContext ctx)
        {
            // The context is validated before Uri, so a null ctx is reported first.
            if (ctx == null)
                throw new ArgumentNullException("ctx");
            // Null and empty Uri both throw ArgumentNullException. The entity must have been read
            // or created before related records can be found.
            if (string.IsNullOrEmpty(Uri))
                throw new ArgumentNullException("Uri");	
				// Matches AlertsActive records whose AlertActiveObjects navigation has this
				// entity's Uri. ToList runs the query immediately.
				var _list = (from c in ctx.Entity<AlertsActive>() where c.AlertActiveObjects.Uri == Uri select c).ToList();
            // Each call overwrites the cache. If the query throws, the earlier cache is left
            // unchanged.
            _AlertActive = CastCollection<object>(_list);
            // Returns the typed list rather than the cached object list.
            return _list;
        }

        #region CRUD

		/// <summary>
		/// Create an AlertActiveObjects
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var AlertActiveObjects = new AlertActiveObjects();
		/// AlertActiveObjects.AlertActiveID =  "#AlertActiveIDSampleValue#";;
		/// AlertActiveObjects.EntityCaption =  "#EntityCaptionSampleValue#";;
		/// AlertActiveObjects.EntityDetailsUrl =  "#EntityDetailsUrlSampleValue#";;
		/// AlertActiveObjects.EntityType =  "#EntityTypeSampleValue#";;
		/// AlertActiveObjects.EntityUri =  "#EntityUriSampleValue#";;
		/// AlertActiveObjects.RealEntityType =  "#RealEntityTypeSampleValue#";;
		/// AlertActiveObjects.RealEntityUri =  "#RealEntityUriSampleValue#";;
		/// AlertActiveObjects.RelatedNodeCaption =  "#RelatedNodeCaptionSampleValue#";;
		/// AlertActiveObjects.RelatedNodeDetailsUrl =  "#RelatedNodeDetailsUrlSampleValue#";;
		/// AlertActiveObjects.RelatedNodeUri =  "#RelatedNodeUriSampleValue#";;
		/// AlertActiveObjects = AlertActiveObjects.Create(db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToCreate">Entity to be created.</param>
		/// <returns>Created AlertActiveObjects.</returns>
        public static AlertActiveObjects Create(SwisContext db, AlertActiveObjects entityToCreate)
        {
            // The type string must equal the Entity attribute, "Orion.AlertActiveObjects".
            return SwisEntity.Create<AlertActiveObjects>(db, "Orion.AlertActiveObjects", entityToCreate);
        }

		///<inheritdoc cref="Create(SwisContext, AlertActiveObjects)"/>
        public AlertActiveObjects Create(SwisContext db)
        {
            // Instance form of Create, passing this.
            return SwisEntity.Create<AlertActiveObjects>(db, "Orion.AlertActiveObjects", this);
        }

		/// <summary>
		/// Retrieves an AlertActiveObjects
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var uri = "./AlertActiveObjectsUri";
		/// var AlertActiveObjects = AlertActiveObjects.Read(db, uri);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="Uri">Entity uri.</param>
		/// <returns>Retrieved AlertActiveObjects.</returns>
        public static AlertActiveObjects Read(SwisContext db, string Uri)
        {
            // Reads by the Uri argument, which shadows the inherited property here.
            return SwisEntity.Read<AlertActiveObjects>(db, Uri);
        }


		///<inheritdoc cref="Read(SwisContext, string)"/>
        public AlertActiveObjects Read(SwisContext db)
        {
            // Requires this instance's Uri to be set already.
            return SwisEntity.Read<AlertActiveObjects>(db, Uri);
        }


		/// <summary>
		/// Update an AlertActiveObjects
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var AlertActiveObjects = new AlertActiveObjects();
		/// AlertActiveObjects.AlertActiveID = "#AlertActiveIDSampleValue#";;
		/// AlertActiveObjects.EntityCaption = "#EntityCaptionSampleValue#";;
		/// AlertActiveObjects.EntityDetailsUrl = "#EntityDetailsUrlSampleValue#";;
		/// AlertActiveObjects.EntityType = "#EntityTypeSampleValue#";;
		/// AlertActiveObjects.EntityUri = "#EntityUriSampleValue#";;
		/// AlertActiveObjects.RealEntityType = "#RealEntityTypeSampleValue#";;
		/// AlertActiveObjects.RealEntityUri = "#RealEntityUriSampleValue#";;
		/// AlertActiveObjects.RelatedNodeCaption = "#RelatedNodeCaptionSampleValue#";;
		/// AlertActiveObjects.RelatedNodeDetailsUrl = "#RelatedNodeDetailsUrlSampleValue#";;
		/// AlertActiveObjects.RelatedNodeUri = "#RelatedNodeUriSampleValue#";;
		/// AlertActiveObjects.Update(db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToUpdate">Entity to be updated.</param>
		/// <param name="propertySet">List of the properties you want to enforce without testring null values</param>
        public static void Update(SwisContext db, AlertActiveObjects entityToUpdate,  string[] propertySet = null)
        {  
            // propertySet lists properties sent even when null. The default null adds none.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

		///<inheritdoc cref="Update(SwisContext, AlertActiveObjects, string[])"/>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Same as the static Update, with this as the entity.
            SwisEntity.Update(db, this, propertySet);
        }


		/// <summary>
		/// Delete an AlertActiveObjects
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var AlertActiveObjects = new AlertActiveObjects();
		/// AlertActiveObjects.AlertActiveID = "#AlertActiveIDSampleValue#";;
		/// AlertActiveObjects.EntityCaption = "#EntityCaptionSampleValue#";;
		/// AlertActiveObjects.EntityDetailsUrl = "#EntityDetailsUrlSampleValue#";;
		/// AlertActiveObjects.EntityType = "#EntityTypeSampleValue#";;
		/// AlertActiveObjects.EntityUri = "#EntityUriSampleValue#";;
		/// AlertActiveObjects.RealEntityType = "#RealEntityTypeSampleValue#";;
		/// AlertActiveObjects.RealEntityUri = "#RealEntityUriSampleValue#";;
		/// AlertActiveObjects.RelatedNodeCaption = "#RelatedNodeCaptionSampleValue#";;
		/// AlertActiveObjects.RelatedNodeDetailsUrl = "#RelatedNodeDetailsUrlSampleValue#";;
		/// AlertActiveObjects.RelatedNodeUri = "#RelatedNodeUriSampleValue#";;
		/// AlertActiveObjects.Delete (db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToDelete">Entity to be deleted.</param>
        public static void Delete(SwisContext db, AlertActiveObjects entityToDelete)
        {
            // Deletes the given entity through SwisEntity.
            SwisEntity.Delete(db, entityToDelete);
        }

		/// <summary>
		/// Bulks Delete an AlertActiveObjects
		/// <example>
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// AlertActiveObjects[] entitiesToDelete = ...;  
		/// AlertActiveObjects.BulkDelete(db, entitiesToDelete);
		/// </code>
		/// </example>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entitiesToDelete">Entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, AlertActiveObjects[] entitiesToDelete)
        {
            // All elements of the array go through one BulkDelete call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

		///<inheritdoc cref="Delete(SwisContext, AlertActiveObjects)"/>
        public void Delete(SwisContext db)
        {
            // Deletes this instance through the same path as the static Delete.
            SwisEntity.Delete(db, this);
        }

        #endregion
        }
}
