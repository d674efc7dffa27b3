/*
 * Represents one CPU load sample of the entity named in the Entity attribute: a description, a
 * time, a load value and the owning node's ID, each a nullable property that reports every change
 * to SetValue before storing it. GetNode finds the Nodes whose CPULoadHistory navigation points at
 * this sample and caches them for AssociatedNode. The remaining static and instance methods
 * forward create, read, update and delete calls to SwisEntity.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[Entity("Orion.CPULoad")]
	public partial class CPULoad: EntityBase, ISwisEntity
	{
		private string _CPUDescr;
		private global::System.Nullable<global::System.DateTime> _DateTime;
		private global::System.Nullable<int> _Load;
		private global::System.Nullable<int> _NodeID;
		/// <summary>
		/// Filled only by GetNode and null before the first call.
		/// </summary>
		private global::System.Collections.Generic.List<object> _Node;
		[Property("AssociatedNode", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedNode
		{ 
			get 
			{
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(_Node as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches Nodes through their CPULoadHistory navigation, the reverse of the Node property
		/// below. A null context or an empty Uri throws before any query runs.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(this.Uri))
				throw new global::System.ArgumentNullException("Uri");

			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => p.CPULoadHistory.Uri == this.Uri).ToList();
			// The cache is assigned after ToList has run the query, so a failing query leaves it
			// unchanged.
			this._Node = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("CPUDescr")]
		public string CPUDescr
		{
			get
			{
				return _CPUDescr;
			}
			set
			{
				base.SetValue("CPUDescr", value);
				_CPUDescr = value;
			}
		}

		/// <summary>
		/// Because the property is named DateTime, the simple name DateTime inside this class means
		/// the property, so the type is written as global::System.DateTime.
		/// </summary>
		[Property("DateTime")]
		public global::System.Nullable<global::System.DateTime> DateTime
		{
			get
			{
				return _DateTime;
			}
			set
			{
				base.SetValue("DateTime", value);
				_DateTime = value;
			}
		}

		/// <summary>
		/// Nullable int, with no range check on set.
		/// </summary>
		[Property("Load")]
		public global::System.Nullable<int> Load
		{
			get
			{
				return _Load;
			}
			set
			{
				base.SetValue("Load", value);
				_Load = value;
			}
		}

		/// <summary>
		/// NodeID is the plain integer link. The Node navigation below is a separate auto-property,
		/// and setting one does not update the other.
		/// </summary>
		[Property("NodeID")]
		public global::System.Nullable<int> NodeID
		{
			get
			{
				return _NodeID;
			}
			set
			{
				base.SetValue("NodeID", value);
				_NodeID = value;
			}
		}

		[Property("Node", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes Node { get; set; }

		public static CPULoad Create(SwisContext db, CPULoad entityToCreate)
		{
			return SwisEntity.Create<CPULoad>(db, "Orion.CPULoad", entityToCreate);
		}

		public CPULoad Create(SwisContext db)
		{
			return SwisEntity.Create<CPULoad>(db, "Orion.CPULoad", this);
		}

		public static CPULoad Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<CPULoad>(db, Uri);
		}

		public CPULoad Read(SwisContext db)
		{
			return SwisEntity.Read<CPULoad>(db, this.Uri);
		}

		public static void Update(SwisContext db, CPULoad entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, CPULoad entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// The whole array goes to SwisEntity in one call.
		/// </summary>
		public static void BulkDelete(SwisContext db, CPULoad[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	}
}
