using System;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System.Collections.Generic;
using System.Linq;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    /// <summary>
    /// Orion.ActiveDiagnosticsDetail Entity.
    /// <para>
    /// To create the entity Orion.ActiveDiagnosticsDetail 
    ///     using static Create method<br/>
    /// <code>
    /// Orion.ActiveDiagnosticsDetail _entityToCreate = <br/>
    ///     Orion.ActiveDiagnosticsDetail.Create(new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM.InformationServiceProxy(CreateChannel())), _entityToCreate);
    /// </code>
    /// Using Create method<br/>
    /// <code>
    /// Orion.ActiveDiagnosticsDetail _entityToCreate = new ActiveDiagnosticsDetail();
    /// _entityToCreate.Create(new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM.InformationServiceProxy(CreateChannel()))); 
    /// </code>
    /// </para>
    /// </summary>
    [Entity("Orion.ActiveDiagnosticsDetail")]
    public class ActiveDiagnosticsDetail : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
    {
        /// <summary>
        /// Backing fields for the eight mapped properties. None of the properties in this class is
        /// marked Key=true.
        /// </summary>
        global::System.String _ClassName;
        /// <summary>
        /// Duration is Int64, unlike the Int32 EngineID and Status.
        /// </summary>
        global::System.Nullable<Int64> _Duration;
        global::System.Nullable<DateTime> _EndDate;
        global::System.Nullable<Int32> _EngineID;
        /// <summary>
        /// JobID is a nullable Guid, so an unset job stays null rather than Guid.Empty.
        /// </summary>
        global::System.Nullable<Guid> _JobID;
        /// <summary>
        /// Json is held as a plain string. Nothing here parses or validates it.
        /// </summary>
        global::System.String _Json;
        global::System.String _MethodName;
        global::System.Nullable<Int32> _Status;



        /// <summary>
        /// Each instance gets its own mapping dictionary.
        /// </summary>
        public ActiveDiagnosticsDetail() : base()
        {
            // All eight properties map one to one onto columns of dbo.ActiveDiagnosticsDetail with
            // the same names.
            propertyMapping =
                new Dictionary<string, string>
            {
                { "ClassName", "dbo.ActiveDiagnosticsDetail.ClassName" },
                { "Duration", "dbo.ActiveDiagnosticsDetail.Duration" },
                { "EndDate", "dbo.ActiveDiagnosticsDetail.EndDate" },
                { "EngineID", "dbo.ActiveDiagnosticsDetail.EngineID" },
                { "JobID", "dbo.ActiveDiagnosticsDetail.JobID" },
                { "Json", "dbo.ActiveDiagnosticsDetail.Json" },
                { "MethodName", "dbo.ActiveDiagnosticsDetail.MethodName" },
                { "Status", "dbo.ActiveDiagnosticsDetail.Status" }
            };
        }

        // Properties

        /// <summary>
        /// ActiveDiagnosticsDetail.ClassName property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.ClassName == "#ClassNameSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("ClassName")]
        public global::System.String ClassName { get { return _ClassName; }
set 
                {
                    // The SetValue name must match the Property attribute name. The field is
                    // written only after SetValue returns.
                    SetValue("ClassName", value);
                    _ClassName = value;
                    } }

        /// <summary>
        /// ActiveDiagnosticsDetail.Duration property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.Duration == "#DurationSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("Duration")]
        public global::System.Nullable<Int64> Duration { get { return _Duration; }
set 
                {
                    // The value passes to SetValue as a nullable Int64 without conversion.
                    SetValue("Duration", value);
                    _Duration = value;
                    } }

        /// <summary>
        /// ActiveDiagnosticsDetail.EndDate property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.EndDate == "#EndDateSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("EndDate")]
        public global::System.Nullable<DateTime> EndDate { get { return _EndDate; }
set 
                {
                    SetValue("EndDate", value);
                    _EndDate = value;
                    } }

        /// <summary>
        /// ActiveDiagnosticsDetail.EngineID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.EngineID == "#EngineIDSampleValue#" select m;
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
        /// ActiveDiagnosticsDetail.JobID property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.JobID == "#JobIDSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("JobID")]
        public global::System.Nullable<Guid> JobID { get { return _JobID; }
set 
                {
                    // Null is passed through to SetValue as is.
                    SetValue("JobID", value);
                    _JobID = value;
                    } }

        /// <summary>
        /// ActiveDiagnosticsDetail.Json property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.Json == "#JsonSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("Json")]
        public global::System.String Json { get { return _Json; }
set 
                {
                    SetValue("Json", value);
                    _Json = value;
                    } }

        /// <summary>
        /// ActiveDiagnosticsDetail.MethodName property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.MethodName == "#MethodNameSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("MethodName")]
        public global::System.String MethodName { get { return _MethodName; }
set 
                {
                    SetValue("MethodName", value);
                    _MethodName = value;
                    } }

        /// <summary>
        /// ActiveDiagnosticsDetail.Status property<br />
        /// Using Linq:
        /// <code>
        /// var _entity= from m in ctx.Entity<ActiveDiagnosticsDetail>() where m.Status == "#StatusSampleValue#" select m;
        /// </code>
        /// 
        /// </summary>
        [Property("Status")]
        public global::System.Nullable<Int32> Status { get { return _Status; }
set 
                {
                    // Status is stored as a raw Int32. This class gives its values no meaning.
                    SetValue("Status", value);
                    _Status = value;
                    } }



        #region CRUD

		/// <summary>
		/// Create an ActiveDiagnosticsDetail
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var ActiveDiagnosticsDetail = new ActiveDiagnosticsDetail();
		/// ActiveDiagnosticsDetail.ClassName =  "#ClassNameSampleValue#";;
		/// ActiveDiagnosticsDetail.Duration =  "#DurationSampleValue#";;
		/// ActiveDiagnosticsDetail.EndDate =  "#EndDateSampleValue#";;
		/// ActiveDiagnosticsDetail.EngineID =  "#EngineIDSampleValue#";;
		/// ActiveDiagnosticsDetail.JobID =  "#JobIDSampleValue#";;
		/// ActiveDiagnosticsDetail.Json =  "#JsonSampleValue#";;
		/// ActiveDiagnosticsDetail.MethodName =  "#MethodNameSampleValue#";;
		/// ActiveDiagnosticsDetail.Status =  "#StatusSampleValue#";;
		/// ActiveDiagnosticsDetail = ActiveDiagnosticsDetail.Create(db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToCreate">Entity to be created.</param>
		/// <returns>Created ActiveDiagnosticsDetail.</returns>
        public static ActiveDiagnosticsDetail Create(SwisContext db, ActiveDiagnosticsDetail entityToCreate)
        {
            // The type string must equal the Entity attribute, "Orion.ActiveDiagnosticsDetail".
            return SwisEntity.Create<ActiveDiagnosticsDetail>(db, "Orion.ActiveDiagnosticsDetail", entityToCreate);
        }

		///<inheritdoc cref="Create(SwisContext, ActiveDiagnosticsDetail)"/>
        public ActiveDiagnosticsDetail Create(SwisContext db)
        {
            // Instance form of Create, passing this.
            return SwisEntity.Create<ActiveDiagnosticsDetail>(db, "Orion.ActiveDiagnosticsDetail", this);
        }

		/// <summary>
		/// Retrieves an ActiveDiagnosticsDetail
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var uri = "./ActiveDiagnosticsDetailUri";
		/// var ActiveDiagnosticsDetail = ActiveDiagnosticsDetail.Read(db, uri);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="Uri">Entity uri.</param>
		/// <returns>Retrieved ActiveDiagnosticsDetail.</returns>
        public static ActiveDiagnosticsDetail Read(SwisContext db, string Uri)
        {
            // The parameter Uri shadows the inherited property inside this static method.
            return SwisEntity.Read<ActiveDiagnosticsDetail>(db, Uri);
        }


		///<inheritdoc cref="Read(SwisContext, string)"/>
        public ActiveDiagnosticsDetail Read(SwisContext db)
        {
            // Depends on this instance already carrying a Uri.
            return SwisEntity.Read<ActiveDiagnosticsDetail>(db, Uri);
        }


		/// <summary>
		/// Update an ActiveDiagnosticsDetail
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var ActiveDiagnosticsDetail = new ActiveDiagnosticsDetail();
		/// ActiveDiagnosticsDetail.ClassName = "#ClassNameSampleValue#";;
		/// ActiveDiagnosticsDetail.Duration = "#DurationSampleValue#";;
		/// ActiveDiagnosticsDetail.EndDate = "#EndDateSampleValue#";;
		/// ActiveDiagnosticsDetail.EngineID = "#EngineIDSampleValue#";;
		/// ActiveDiagnosticsDetail.JobID = "#JobIDSampleValue#";;
		/// ActiveDiagnosticsDetail.Json = "#JsonSampleValue#";;
		/// ActiveDiagnosticsDetail.MethodName = "#MethodNameSampleValue#";;
		/// ActiveDiagnosticsDetail.Status = "#StatusSampleValue#";;
		/// ActiveDiagnosticsDetail.Update(db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToUpdate">Entity to be updated.</param>
		/// <param name="propertySet">List of the properties you want to enforce without testring null values</param>
        public static void Update(SwisContext db, ActiveDiagnosticsDetail entityToUpdate,  string[] propertySet = null)
        {  
            // propertySet lists properties sent even when null. The default null adds none.
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

		///<inheritdoc cref="Update(SwisContext, ActiveDiagnosticsDetail, string[])"/>
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Same as the static Update, with this as the entity.
            SwisEntity.Update(db, this, propertySet);
        }


		/// <summary>
		/// Delete an ActiveDiagnosticsDetail
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// var ActiveDiagnosticsDetail = new ActiveDiagnosticsDetail();
		/// ActiveDiagnosticsDetail.ClassName = "#ClassNameSampleValue#";;
		/// ActiveDiagnosticsDetail.Duration = "#DurationSampleValue#";;
		/// ActiveDiagnosticsDetail.EndDate = "#EndDateSampleValue#";;
		/// ActiveDiagnosticsDetail.EngineID = "#EngineIDSampleValue#";;
		/// ActiveDiagnosticsDetail.JobID = "#JobIDSampleValue#";;
		/// ActiveDiagnosticsDetail.Json = "#JsonSampleValue#";;
		/// ActiveDiagnosticsDetail.MethodName = "#MethodNameSampleValue#";;
		/// ActiveDiagnosticsDetail.Status = "#StatusSampleValue#";;
		/// ActiveDiagnosticsDetail.Delete (db);
		/// </code>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entityToDelete">Entity to be deleted.</param>
        public static void Delete(SwisContext db, ActiveDiagnosticsDetail entityToDelete)
        {
            // Deletes the given entity through SwisEntity.
            SwisEntity.Delete(db, entityToDelete);
        }

		/// <summary>
		/// Bulks Delete an ActiveDiagnosticsDetail
		/// <example>
		/// <code>
		/// SwisContext db = new SwisContext(new ValteMex.InformationService.Linq.Plugins.OLM(CreateChannel()));
		/// ActiveDiagnosticsDetail[] entitiesToDelete = ...;  
		/// ActiveDiagnosticsDetail.BulkDelete(db, entitiesToDelete);
		/// </code>
		/// </example>
		/// </summary>
		/// <param name="db">db instance.</param>
		/// <param name="entitiesToDelete">Entities to be deleted.</param>
        public static void BulkDelete(SwisContext db, ActiveDiagnosticsDetail[] entitiesToDelete)
        {
            // Every element of the array is deleted through one BulkDelete call.
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

		///<inheritdoc cref="Delete(SwisContext, ActiveDiagnosticsDetail)"/>
        public void Delete(SwisContext db)
        {
            // Deletes this instance through the same path as the static Delete.
            SwisEntity.Delete(db, this);
        }

        #endregion
        }
}
