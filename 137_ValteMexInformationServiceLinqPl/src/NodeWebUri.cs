using System;
using ValteMex.InformationService.Linq;
using System.Linq;
using System.Collections.Generic;
using ValteMex.InformationService.Linq.Plugins.OLM.System;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// SwisEntity of type Orion.NodeWebUri.
	/// </summary>
	[Entity("Orion.NodeWebUri")]
	public class NodeWebUri : Entity, ISwisEntity
	{
		#region Member Variables
		private int? _NodeID;
		private string _WebUri;
		private List<object> _Node;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="NodeWebUri"/> class.
		/// </summary>
        public NodeWebUri()
            : base()
		{
			// Maps property names to columns of the NodeWebUri table; the keys must match the
			// Property attribute names.
			propertyMapping = new Dictionary<string, string>
			{
				{"NodeID", "dbo.NodeWebUri.NodeID"},
				{"WebUri", "dbo.NodeWebUri.WebUri"},
			};

		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets NodeID.
		/// </summary>
		[Property("NodeID")]
		public int? NodeID
		{
			get { return _NodeID; }
			set
			{
				// The change is recorded through SetValue before the field is stored; if SetValue
				// throws, the field keeps its old value.
				SetValue("NodeID", value);
				_NodeID = value;
			}
		}

		/// <summary>
		/// Gets or sets WebUri.
		/// </summary>
		[Property("WebUri")]
		public string WebUri
		{
			get { return _WebUri; }
			set
			{
				// WebUri is a plain string; no format or null check is made here.
				SetValue("WebUri", value);
				_WebUri = value;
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
				// A null cache means GetNode has not run yet; otherwise a new list copy is
				// returned.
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
			
			// Without a Uri the entity cannot be matched against the Nodes navigation, so an
			// ArgumentNullException is thrown before any query runs.
			if(string.IsNullOrEmpty(Uri))
				throw new ArgumentNullException("Uri");
			
			// Matches nodes whose WebUri navigation points back to this entity's Uri; the query
			// runs immediately.
			var node = ctx.Entity<Nodes>().Where(p => p.WebUri.Uri == Uri).ToList();
			
			// Stores the result so AssociatedNode can return it later without another query.
			_Node = CastCollection<object>(node);
			
			return node;
		}
		#endregion

		#region Data Access Methods
		/// <summary>
		/// Insert a <see cref="NodeWebUri"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToCreate">The <see cref="NodeWebUri"/> object to create.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the <see cref="NodeWebUri">NodeWebUri</see> object that was created.</returns>
		public static NodeWebUri Create(SwisContext db, NodeWebUri entityToCreate)
		{
			return SwisEntity.Create<NodeWebUri>(db, "Orion.NodeWebUri", entityToCreate);
		}

		/// <summary>
		/// Inserts the current <see cref="NodeWebUri"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		/// <returns>Returns the current <see cref="NodeWebUri">NodeWebUri</see> object that was created.</returns>
		public NodeWebUri Create(SwisContext db)
		{
			// Passes this instance, so both Create forms send the same entity type name.
			return SwisEntity.Create<NodeWebUri>(db, "Orion.NodeWebUri", this);
		}

		/// <summary>
		/// Select a <see cref="NodeWebUri"/> object.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="Uri">Given Uri of <see cref="NodeWebUri"/> object.</param>
		/// <returns>The <see cref="NodeWebUri"/> that was selected if the object was found, otherwise null.</returns>
		public static NodeWebUri Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<NodeWebUri>(db, Uri);
		}

		/// <summary>
		/// Select the current <see cref="NodeWebUri"/> object. Identical to (T)<see cref="ValteMex.InformationService.Linq.SwisEntity.Read(ValteMex.InformationService.Linq.SwisContext, string)">Read</see>(db, this.Uri)
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <returns>The <see cref="NodeWebUri"/> that was selected if the object was found, otherwise null.</returns>
		public NodeWebUri Read(SwisContext db)
		{
			// Reads by this.Uri, so the result is null if no record has that Uri.
			return SwisEntity.Read<NodeWebUri>(db, this.Uri);
		}

		/// <summary>
		/// Updates a <see cref="NodeWebUri"/> object in the data store using all Properties that are not read-only 
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToUpdate">Instance of a <see cref="NodeWebUri"/> object.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the given entityToUpdate object, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Update(SwisContext db, NodeWebUri entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		/// <summary>
		/// Updates the current <see cref="NodeWebUri"/> object. Required SwisContext.IsTracking to be true.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="propertySet">An array of strings that specifies which property values to update for the current entity, otherwise null.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public void Update(SwisContext db, string[] propertySet = null)
		{
			// Only values recorded through SetValue can be sent, so tracking must be enabled.
			SwisEntity.Update(db, this, propertySet);
		}

		/// <summary>
		/// Deletes a <see cref="NodeWebUri"/> object in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entityToDelete">The <see cref="NodeWebUri"/> object to delete.</param>
		/// <seealso cref="NodeWebUri.Delete(SwisContext)"/>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void Delete(SwisContext db, NodeWebUri entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// Bulk-deletes an array of <see cref="NodeWebUri">NodeWebUri</see> object(s) in the data store.
		/// </summary>
		/// <param name="db">The <see cref="SwisContext">SwisContext</see> to use for the operation.</param>
		/// <param name="entitiesToDelete">The IEnumerable of <see cref="NodeWebUri"/> object(s) to delete.</param>
		/// <exception cref="System.ArgumentNullException">db</exception>
		public static void BulkDelete(SwisContext db, NodeWebUri[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		/// <summary>
		/// Deletes the current <see cref="NodeWebUri"/> object.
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
