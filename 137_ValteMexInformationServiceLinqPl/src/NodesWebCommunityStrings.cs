using System;
using ValteMex.InformationService.Linq;
using System.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// SwisEntity of type Orion.NodesWebCommunityStrings.
	/// </summary>
	[Entity("Orion.NodesWebCommunityStrings")]
	public class NodesWebCommunityStrings : ExtensionEntity, ISwisEntity
	{
		#region Member Variables
		/// <summary>
		/// Backing fields hold the last value assigned through the property setters; SetValue is
		/// called first so a change is recorded before the field is updated.
		/// </summary>
		private Guid? _GUID;
		private int? _NodeID;
		/// <summary>
		/// Cache filled only by GetNode; it stays null until that method runs, so AssociatedNode
		/// returns null rather than an empty list before the first query.
		/// </summary>
		private List<object> _Node;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="NodesWebCommunityStrings"/> class.
		/// </summary>
        public NodesWebCommunityStrings()
            : base()
		{
			// Maps each property name to its underlying column; a property missing here has no
			// column to map to, so keep the keys equal to the Property attribute names.
			propertyMapping = new Dictionary<string, string>
			{
				{"GUID", "dbo.NodeWebCommunityStrings.GUID"},
				{"NodeID", "dbo.NodeWebCommunityStrings.NodeID"},
			};

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets GUID.
		/// </summary>
		[Property("GUID")]
		public Guid? GUID
		{
			get { return _GUID; }
			set
			{
				// SetValue runs before the field assignment, so if it throws, the field keeps its
				// old value.
				SetValue("GUID", value);
				_GUID = value;
			}
		}

		/// <summary>
		/// Gets or sets NodeID (key).
		/// </summary>
		[Property("NodeID", Key=true)]
		public int? NodeID
		{
			get { return _NodeID; }
			set
			{
				// NodeID is marked as the key, so changing it alters which record this instance
				// refers to.
				SetValue("NodeID", value);
				_NodeID = value;
			}
		}

		/// <summary>
		/// Gets an instance of Node.
		/// </summary>
		[Property("Node", NavigationProperty=true)]
		public Nodes Node { get; set; }

		/// <summary>
		/// Gets an instance of Node.
		/// </summary>
		[Property("AssociatedNode", NavigationPropertyCollection=true)]
		public List<Nodes> AssociatedNode
		{
			get
			{
				// Returns a fresh List copy each time, so callers who modify the result do not
				// change the cached collection.
				var list = CastCollection<Nodes>(_Node);
				return list == null ? null : list.ToList();
			}
		}
		#endregion

		#region Navigation Methods
		/// <summary>
		/// Gets a IEnumerable&lt;Nodes&gt; object that references a Nodes.
		/// </summary>
		/// <param name="ctx">The <see cref="SwisContext">SwisContext</see> to use for the query.</param>
		/// <exception cref="System.ArgumentNullException">ctx</exception>
		public List<Nodes> GetNode(SwisContext ctx)
		{
			if (ctx == null)
				throw new ArgumentNullException("ctx");
			
			// Uri identifies this entity in the query below; an instance that was never read or
			// created has no Uri and is rejected here instead of running a query that matches
			// nothing.
			if(string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// The query runs at once through ToList, so the result is a snapshot taken at call
			// time, and an empty list means no node links to this Uri.
			var node = ctx.Entity<Nodes>().Where(p => p.WebCommunityString.Uri == Uri).ToList();
			
			// Replaces the cache even when the result is empty, so AssociatedNode afterwards
			// returns an empty list, not null.
			_Node = CastCollection<object>(node);
			
			return node;
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Insert a <see cref="NodesWebCommunityStrings"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToCreate">The <see cref="NodesWebCommunityStrings"/> object to create.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the <see cref="NodesWebCommunityStrings">NodesWebCommunityStrings</see> object that was created.</returns>
		public static NodesWebCommunityStrings Create(SwisContext db, NodesWebCommunityStrings entityToCreate)
		{
			return SwisEntity.Create<NodesWebCommunityStrings>(db, "Orion.NodesWebCommunityStrings", entityToCreate);
		}

		/// <summary>
		/// Inserts the current <see cref="NodesWebCommunityStrings"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the current <see cref="NodesWebCommunityStrings">NodesWebCommunityStrings</see> object that was created.</returns>
		public NodesWebCommunityStrings Create(SwisContext db)
		{
			// Passes this instance itself, so the instance form and the static form with this as
			// the argument behave the same.
			return SwisEntity.Create<NodesWebCommunityStrings>(db, "Orion.NodesWebCommunityStrings", this);
		}

		/// <summary>
		/// Select a <see cref="NodesWebCommunityStrings"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="Uri">Given Uri of <see cref="NodesWebCommunityStrings"/> object.</param>
		/// <returns>The <see cref="NodesWebCommunityStrings"/> that was selected if the object was found, otherwise null.</returns>
		public static NodesWebCommunityStrings Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<NodesWebCommunityStrings>(db, Uri);
		}

		/// <summary>
		/// Select the current <see cref="NodesWebCommunityStrings"/> object. Identical to (T)<see cref="ValteMex.InformationService.Linq.SwisEntity.Read(ValteMex.InformationService.Linq.SwisContext, string)">Read</see>(db, this.Uri)
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <returns>The <see cref="NodesWebCommunityStrings"/> that was selected if the object was found, otherwise null.</returns>
		public NodesWebCommunityStrings Read(SwisContext db)
		{
			// Uses this.Uri, so an instance with no Uri cannot be read back.
			return SwisEntity.Read<NodesWebCommunityStrings>(db, this.Uri);
		}

		/// <summary>
		/// Updates a <see cref="NodesWebCommunityStrings"/> object in the data store using all Properties that are not read-only 
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToUpdate">Instance of a <see cref="NodesWebCommunityStrings"/> object.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the given entityToUpdate object, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Update(SwisContext db, NodesWebCommunityStrings entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Updates the current <see cref="NodesWebCommunityStrings"/> object. Required SwisContext.IsTracking to be true.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the current entity, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// The instance form depends on values recorded through SetValue, which is why tracking
			// must be on.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes a <see cref="NodesWebCommunityStrings"/> object in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToDelete">The <see cref="NodesWebCommunityStrings"/> object to delete.</param>
		/// <seealso cref="NodesWebCommunityStrings.Delete(SwisContext)"/>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Delete(SwisContext db, NodesWebCommunityStrings entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Bulk-deletes an array of <see cref="NodesWebCommunityStrings">NodesWebCommunityStrings</see> object(s) in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entitiesToDelete">The IEnumerable of <see cref="NodesWebCommunityStrings"/> object(s) to delete.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void BulkDelete(SwisContext db, NodesWebCommunityStrings[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes the current <see cref="NodesWebCommunityStrings"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
		#endregion
	}
}
