/*
 * Typed record for the Orion.CPUMultiLoadCurrent entity. Its properties, keys and accessor pattern
 * are the same as CPUMultiLoad, but its propertyMapping points at the dbo.CPUMultiLoad_Current
 * table. Each setter calls SetValue with the property name before storing the value in its field.
 * It has no navigation properties, so its only link to the service is the CRUDL methods, which
 * forward the entity or its Uri to SwisEntity.
 */
using System;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The entity name must stay equal to the literal used by both Create overloads below.
	/// </summary>
	[EntityAttribute("Orion.CPUMultiLoadCurrent")]
	public class CPUMultiLoadCurrent : StatisticsEntity, ISwisEntity
	{
		public CPUMultiLoadCurrent()
		:base()
		{
			// Every column here comes from CPUMultiLoad_Current, not CPUMultiLoad, so edits to one
			// class's mapping must be made separately in the other. ObservationTimestamp again
			// aliases TimeStampUTC.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>()
			{
				 { "AvgLoad", "dbo.CPUMultiLoad_Current.AvgLoad" } 
				,{ "CPUIndex", "dbo.CPUMultiLoad_Current.CPUIndex" } 
				,{ "MaxLoad", "dbo.CPUMultiLoad_Current.MaxLoad" } 
				,{ "MinLoad", "dbo.CPUMultiLoad_Current.MinLoad" } 
				,{ "NodeID", "dbo.CPUMultiLoad_Current.NodeID" } 
				,{ "ObservationTimestamp", "dbo.CPUMultiLoad_Current.TimeStampUTC" } 
				,{ "TimeStampUTC", "dbo.CPUMultiLoad_Current.TimeStampUTC" } 
				,{ "Weight", "dbo.CPUMultiLoad_Current.Weight" } 
			};
		}
		#region Properties
		private global::System.Nullable<Int16> _AvgLoad;
		[PropertyAttribute("AvgLoad")]
		public global::System.Nullable<Int16> AvgLoad
		{
			get {
				return _AvgLoad;
			}
			set {
				// SetValue gets the name and new value before the field changes. Each name must
				// match its PropertyAttribute and mapping key exactly.
				SetValue("AvgLoad", value);
				_AvgLoad = value;
			}
		}
		
		private global::System.Nullable<Int16> _CPUIndex;
		/// <summary>
		/// As in CPUMultiLoad, CPUIndex and NodeID are the two Key properties and together identify
		/// a row.
		/// </summary>
		[PropertyAttribute("CPUIndex", Key = true)]
		public global::System.Nullable<Int16> CPUIndex
		{
			get {
				return _CPUIndex;
			}
			set {
				SetValue("CPUIndex", value);
				_CPUIndex = value;
			}
		}
		
		private global::System.Nullable<Int16> _MaxLoad;
		[PropertyAttribute("MaxLoad")]
		public global::System.Nullable<Int16> MaxLoad
		{
			get {
				return _MaxLoad;
			}
			set {
				SetValue("MaxLoad", value);
				_MaxLoad = value;
			}
		}
		
		private global::System.Nullable<Int16> _MinLoad;
		[PropertyAttribute("MinLoad")]
		public global::System.Nullable<Int16> MinLoad
		{
			get {
				return _MinLoad;
			}
			set {
				SetValue("MinLoad", value);
				_MinLoad = value;
			}
		}
		
		private global::System.Nullable<Int32> _NodeID;
		[PropertyAttribute("NodeID", Key = true)]
		public global::System.Nullable<Int32> NodeID
		{
			get {
				return _NodeID;
			}
			set {
				SetValue("NodeID", value);
				_NodeID = value;
			}
		}
		
		private global::System.Nullable<DateTime> _TimeStampUTC;
		[PropertyAttribute("TimeStampUTC")]
		public global::System.Nullable<DateTime> TimeStampUTC
		{
			get {
				return _TimeStampUTC;
			}
			set {
				SetValue("TimeStampUTC", value);
				_TimeStampUTC = value;
			}
		}
		#endregion

		#region CRUDL methods

		/// <summary>
		/// Creation passes the "Orion.CPUMultiLoadCurrent" type name together with the entity. The
		/// instance overload passes this.
		/// </summary>
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent Create(SwisContext db, CPUMultiLoadCurrent entityToCreate)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent>(db, "Orion.CPUMultiLoadCurrent", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent Create(SwisContext db)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent>(db, "Orion.CPUMultiLoadCurrent", this);
		}
		/// <summary>
		/// Read by an explicit Uri. The instance overload below instead reads using this.Uri.
		/// </summary>
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent Read(SwisContext db, String Uri)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent Read(SwisContext db)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoadCurrent>(db, this.Uri);
		}
		/// <summary>
		/// Both Update forms forward propertySet unchanged, null by default.
		/// </summary>
		public static void Update(SwisContext db, CPUMultiLoadCurrent entityToUpdate, String[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, String[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, CPUMultiLoadCurrent entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// The array is handed over as a whole to SwisEntity.BulkDelete.
		/// </summary>
		public static void BulkDelete(SwisContext db, CPUMultiLoadCurrent[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
		#endregion
	}
}
