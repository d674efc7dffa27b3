/*
 * Typed record for one row of the Orion.CPUMultiLoad entity, keyed by node and CPU index, with
 * load figures and a UTC timestamp. Each property setter first passes the new value to SetValue
 * under the property's name, then stores it in a private field that the getter returns. The
 * constructor builds propertyMapping, which ties those names to dbo.CPUMultiLoad columns. GetNode
 * queries Nodes through a SwisContext and caches the matches, and AssociatedNode hands that cache
 * back as a typed list. The CRUDL methods pass the entity, or its Uri, straight to the matching
 * SwisEntity helper.
 */
using System;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using ValteMex.InformationService.Linq.Plugins.OLM.Orion;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The entity name here is the same literal that both Create overloads pass to
	/// SwisEntity.Create, so a rename has to change all three.
	/// </summary>
	[EntityAttribute("Orion.CPUMultiLoad")]
	public class CPUMultiLoad : StatisticsEntity, ISwisEntity
	{
		public CPUMultiLoad()
		:base()
		{
			// ObservationTimestamp and TimeStampUTC both map to the same TimeStampUTC column.
			// Weight is mapped even though this class declares no Weight property.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>()
			{
				 { "AvgLoad", "dbo.CPUMultiLoad.AvgLoad" } 
				,{ "CPUIndex", "dbo.CPUMultiLoad.CPUIndex" } 
				,{ "MaxLoad", "dbo.CPUMultiLoad.MaxLoad" } 
				,{ "MinLoad", "dbo.CPUMultiLoad.MinLoad" } 
				,{ "NodeID", "dbo.CPUMultiLoad.NodeID" } 
				,{ "ObservationTimestamp", "dbo.CPUMultiLoad.TimeStampUTC" } 
				,{ "TimeStampUTC", "dbo.CPUMultiLoad.TimeStampUTC" } 
				,{ "Weight", "dbo.CPUMultiLoad.Weight" } 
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
				// The string passed to SetValue must match the PropertyAttribute name and the
				// propertyMapping key. The compiler cannot check a misspelling. SetValue runs
				// before the field is assigned, so it is called while the getter still returns the
				// old value.
				SetValue("AvgLoad", value);
				_AvgLoad = value;
			}
		}
		
		private global::System.Nullable<Int16> _CPUIndex;
		/// <summary>
		/// CPUIndex and NodeID are the two properties marked Key, so a row is identified by the
		/// pair and not by either value alone.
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

		#region Navigation properties
		/// <summary>
		/// This single Node reference has its own setter and is separate from the _Node list, which
		/// only GetNode fills.
		/// </summary>
		[PropertyAttribute("Node", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes Node { get; set; }

		/// <summary>
		/// Cache of the last GetNode result, stored as plain objects. It stays unset until GetNode
		/// is called on this instance.
		/// </summary>
		private global::System.Collections.Generic.List<global::System.Object> _Node;

		[PropertyAttribute("AssociatedNode", NavigationPropertyCollection = true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedNode
		{
			get
			{
				// The cache is cast back to Nodes on each read. If CastCollection gives null, the
				// getter returns null rather than an empty list. Otherwise ToList gives the caller
				// a new list, so adding or removing items does not change the cache.
				var ret = CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(_Node);
				if (ret != null)
					return ret.ToList();
				return null;
			}
		}

		/// <summary>
		/// Both checks run before any query. Each call replaces the cache with a fresh result, so
		/// AssociatedNode reflects only the latest call.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");
			// The instance needs its own Uri to build the filter. A null or empty Uri throws
			// ArgumentNullException named "Uri", though Uri is not a parameter.
			if (String.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");
			// A Nodes row matches when its CPUMultiLoadHistory navigation has this record's Uri.
			// ToList runs the query at once, so the cache holds results as of this call.
			var results = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>()
				.Where(p => p.CPUMultiLoadHistory.Uri == Uri).ToList();
			_Node = CastCollection<global::System.Object>(results);
			return results;
		}
		#endregion
		#region CRUDL methods

		/// <summary>
		/// The static form takes an entity to create. The instance form below passes this. Both
		/// return whatever SwisEntity.Create returns, typed as CPUMultiLoad.
		/// </summary>
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad Create(SwisContext db, CPUMultiLoad entityToCreate)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad>(db, "Orion.CPUMultiLoad", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad Create(SwisContext db)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad>(db, "Orion.CPUMultiLoad", this);
		}
		/// <summary>
		/// The static Read takes any Uri. The instance Read uses this.Uri, so that record must
		/// already carry its Uri.
		/// </summary>
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad Read(SwisContext db, String Uri)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad Read(SwisContext db)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CPUMultiLoad>(db, this.Uri);
		}
		/// <summary>
		/// propertySet defaults to null and is passed through unchanged. Which properties are
		/// written is left to SwisEntity.Update.
		/// </summary>
		public static void Update(SwisContext db, CPUMultiLoad entityToUpdate, String[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, String[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, CPUMultiLoad entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// The whole array goes to SwisEntity.BulkDelete in one call, not one Delete per element.
		/// </summary>
		public static void BulkDelete(SwisContext db, CPUMultiLoad[] entitiesToDelete)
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
