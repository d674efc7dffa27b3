/*
 * Represents one multi-CPU load sample of the entity named in the Entity attribute, with the same
 * four nullable properties as the single-load entity, each passing changes to SetValue before
 * storing them. GetNode walks back to the owning Nodes through their CPUMultiLoadHistory
 * navigation and caches them for AssociatedNode. The CRUD methods at the end hand the entity or
 * its Uri to SwisEntity.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[Entity("Orion.CPUMultiLoad")]
	public partial class CPUMultiLoad: EntityBase, ISwisEntity
	{
		private string _CPUDescr;
		private global::System.Nullable<global::System.DateTime> _DateTime;
		private global::System.Nullable<int> _Load;
		private global::System.Nullable<int> _NodeID;
		/// <summary>
		/// Cache of the last GetNode result: null until then, and replaced on every call.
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
		/// Matches through CPUMultiLoadHistory rather than CPULoadHistory. Otherwise it follows the
		/// same ctx-then-Uri checks and the same caching.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(this.Uri))
				throw new global::System.ArgumentNullException("Uri");

			// ToList forces the query immediately, using the Uri this sample has at that moment.
			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => p.CPUMultiLoadHistory.Uri == this.Uri).ToList();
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
		/// The property's own name hides System.DateTime inside this class, so the type must stay
		/// fully qualified.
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
		/// Setting NodeID does not touch the Node navigation, and the reverse is also true.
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

		public static CPUMultiLoad Create(SwisContext db, CPUMultiLoad entityToCreate)
		{
			return SwisEntity.Create<CPUMultiLoad>(db, "Orion.CPUMultiLoad", entityToCreate);
		}

		public CPUMultiLoad Create(SwisContext db)
		{
			return SwisEntity.Create<CPUMultiLoad>(db, "Orion.CPUMultiLoad", this);
		}

		/// <summary>
		/// Reads by the supplied Uri with no check for null or empty.
		/// </summary>
		public static CPUMultiLoad Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<CPUMultiLoad>(db, Uri);
		}

		/// <summary>
		/// Passes only this.Uri, so the current object is not refreshed; the caller gets a separate
		/// result.
		/// </summary>
		public CPUMultiLoad Read(SwisContext db)
		{
			return SwisEntity.Read<CPUMultiLoad>(db, this.Uri);
		}

		public static void Update(SwisContext db, CPUMultiLoad entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, CPUMultiLoad entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, CPUMultiLoad[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	}
}
