/*
 * Represents one buffer-miss sample of the entity named in the Entity attribute: six nullable
 * double counters, a sample time and the owning node's ID, each setter reporting to SetValue
 * before storing. GetNode queries the Nodes whose CiscoBuffersHistory navigation points at this
 * sample and caches them for AssociatedNode. The static and instance CRUD helpers forward to
 * SwisEntity, using either the literal entity name or this object's Uri.
 */
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	[Entity("Orion.CiscoBuffers")]
	public partial class CiscoBuffers: EntityBase, ISwisEntity
	{
		/// <summary>
		/// The six buffer counters are nullable doubles, so both fractional values and null are
		/// representable. The setters apply no range check, and none of the counters is computed
		/// from another here.
		/// </summary>
		private global::System.Nullable<double> _BufferBgMiss;
		private global::System.Nullable<double> _BufferHgMiss;
		private global::System.Nullable<double> _BufferLgMiss;
		private global::System.Nullable<double> _BufferMdMiss;
		private global::System.Nullable<double> _BufferNoMem;
		private global::System.Nullable<double> _BufferSmMiss;
		private global::System.Nullable<global::System.DateTime> _DateTime;
		private global::System.Nullable<int> _NodeID;
		/// <summary>
		/// Cache written only by GetNode and read by AssociatedNode; null before the first
		/// successful call.
		/// </summary>
		private global::System.Collections.Generic.List<object> _Node;
		[Property("AssociatedNode", NavigationPropertyCollection=true)]
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> AssociatedNode
		{ 
			get 
			{
				// The as IList cast passes null through when the cache is empty.
				var tmp = base.CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>(_Node as global::System.Collections.IList);
				if (tmp != null)
					return tmp.ToList();
				else
					return null;
			} 
		}

		/// <summary>
		/// Matches Nodes through their CiscoBuffersHistory navigation. ctx is validated before Uri,
		/// and both checks run before any query.
		/// </summary>
		public global::System.Collections.Generic.List<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");

			if (string.IsNullOrEmpty(this.Uri))
				throw new global::System.ArgumentNullException("Uri");

			// ToList runs the query at once instead of returning a deferred sequence.
			var linkedCollection = ctx.Entity<global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes>().Where(p => p.CiscoBuffersHistory.Uri == this.Uri).ToList();
			// Written only after the query has succeeded, so an exception keeps the previous
			// cache.
			this._Node = base.CastCollection<object>(linkedCollection);
			return linkedCollection;
		}

		[Property("BufferBgMiss")]
		public global::System.Nullable<double> BufferBgMiss
		{
			get
			{
				return _BufferBgMiss;
			}
			set
			{
				base.SetValue("BufferBgMiss", value);
				_BufferBgMiss = value;
			}
		}

		[Property("BufferHgMiss")]
		public global::System.Nullable<double> BufferHgMiss
		{
			get
			{
				return _BufferHgMiss;
			}
			set
			{
				base.SetValue("BufferHgMiss", value);
				_BufferHgMiss = value;
			}
		}

		[Property("BufferLgMiss")]
		public global::System.Nullable<double> BufferLgMiss
		{
			get
			{
				return _BufferLgMiss;
			}
			set
			{
				base.SetValue("BufferLgMiss", value);
				_BufferLgMiss = value;
			}
		}

		[Property("BufferMdMiss")]
		public global::System.Nullable<double> BufferMdMiss
		{
			get
			{
				return _BufferMdMiss;
			}
			set
			{
				base.SetValue("BufferMdMiss", value);
				_BufferMdMiss = value;
			}
		}

		[Property("BufferNoMem")]
		public global::System.Nullable<double> BufferNoMem
		{
			get
			{
				return _BufferNoMem;
			}
			set
			{
				base.SetValue("BufferNoMem", value);
				_BufferNoMem = value;
			}
		}

		[Property("BufferSmMiss")]
		public global::System.Nullable<double> BufferSmMiss
		{
			get
			{
				return _BufferSmMiss;
			}
			set
			{
				base.SetValue("BufferSmMiss", value);
				_BufferSmMiss = value;
			}
		}

		/// <summary>
		/// The DateTime property name hides the framework type in this class, hence the global::
		/// qualified type.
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
		/// A plain integer kept separately from the Node navigation, with no synchronisation
		/// between the two.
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

		/// <summary>
		/// Auto-property with no SetValue call, so assigning it only changes this object's
		/// reference.
		/// </summary>
		[Property("Node", NavigationProperty=true)]
		public global::ValteMex.InformationService.Linq.Plugins.OLM.Orion.Nodes Node { get; set; }

		public static CiscoBuffers Create(SwisContext db, CiscoBuffers entityToCreate)
		{
			return SwisEntity.Create<CiscoBuffers>(db, "Orion.CiscoBuffers", entityToCreate);
		}

		public CiscoBuffers Create(SwisContext db)
		{
			return SwisEntity.Create<CiscoBuffers>(db, "Orion.CiscoBuffers", this);
		}

		/// <summary>
		/// The Uri string is forwarded without any null or empty check.
		/// </summary>
		public static CiscoBuffers Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<CiscoBuffers>(db, Uri);
		}

		public CiscoBuffers Read(SwisContext db)
		{
			return SwisEntity.Read<CiscoBuffers>(db, this.Uri);
		}

		public static void Update(SwisContext db, CiscoBuffers entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, CiscoBuffers entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// One SwisEntity call for the whole array.
		/// </summary>
		public static void BulkDelete(SwisContext db, CiscoBuffers[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}

	}
}
