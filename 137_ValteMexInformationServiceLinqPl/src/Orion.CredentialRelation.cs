/*
 * Typed record for the Orion.CredentialRelation entity, which holds a credential ID alongside a
 * target entity's ID, type and Uri, a use and a connection profile. Setters pass each value to
 * SetValue before storing it in a field, and the constructor's propertyMapping ties each name to a
 * dbo.CredentialRelation column. GetCredential queries Credential rows whose CredentialRelation
 * navigation carries this relation's Uri, stores the result, and AssociatedCredential returns it
 * as a typed list. The CRUDL methods forward to SwisEntity.
 */
using System;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using ValteMex.InformationService.Linq.Plugins.OLM.Orion;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The entity name must stay equal to the literal used by both Create overloads.
	/// </summary>
	[EntityAttribute("Orion.CredentialRelation")]
	public class CredentialRelation : Entity, ISwisEntity
	{
		public CredentialRelation()
		:base()
		{
			// Each key matches a property below and the name passed to its SetValue call.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>()
			{
				 { "ConnectionProfile", "dbo.CredentialRelation.ConnectionProfile" } 
				,{ "CredentialID", "dbo.CredentialRelation.CredentialID" } 
				,{ "CredentialRelationID", "dbo.CredentialRelation.CredentialRelationID" } 
				,{ "EntityID", "dbo.CredentialRelation.EntityID" } 
				,{ "EntityType", "dbo.CredentialRelation.EntityType" } 
				,{ "EntityUri", "dbo.CredentialRelation.EntityUri" } 
				,{ "Use", "dbo.CredentialRelation.Use" } 
			};
		}
		#region Properties
		private String _ConnectionProfile;
		[PropertyAttribute("ConnectionProfile")]
		public String ConnectionProfile
		{
			get {
				return _ConnectionProfile;
			}
			set {
				SetValue("ConnectionProfile", value);
				_ConnectionProfile = value;
			}
		}
		
		/// <summary>
		/// CredentialID is an Int32, the same type as Credential.ID, while this class's own key and
		/// EntityID are Int64.
		/// </summary>
		private global::System.Nullable<Int32> _CredentialID;
		[PropertyAttribute("CredentialID")]
		public global::System.Nullable<Int32> CredentialID
		{
			get {
				return _CredentialID;
			}
			set {
				SetValue("CredentialID", value);
				_CredentialID = value;
			}
		}
		
		private global::System.Nullable<Int64> _CredentialRelationID;
		/// <summary>
		/// CredentialRelationID is the only Key property here.
		/// </summary>
		[PropertyAttribute("CredentialRelationID", Key = true)]
		public global::System.Nullable<Int64> CredentialRelationID
		{
			get {
				return _CredentialRelationID;
			}
			set {
				SetValue("CredentialRelationID", value);
				_CredentialRelationID = value;
			}
		}
		
		/// <summary>
		/// EntityID is Int64 and EntityUri is a string. This class holds them as independent
		/// values, and nothing in it keeps them consistent with each other.
		/// </summary>
		private global::System.Nullable<Int64> _EntityID;
		[PropertyAttribute("EntityID")]
		public global::System.Nullable<Int64> EntityID
		{
			get {
				return _EntityID;
			}
			set {
				SetValue("EntityID", value);
				_EntityID = value;
			}
		}
		
		private String _EntityType;
		[PropertyAttribute("EntityType")]
		public String EntityType
		{
			get {
				return _EntityType;
			}
			set {
				SetValue("EntityType", value);
				_EntityType = value;
			}
		}
		
		/// <summary>
		/// Stored as a plain string. It is not followed as a navigation by anything in this class.
		/// </summary>
		private String _EntityUri;
		[PropertyAttribute("EntityUri")]
		public String EntityUri
		{
			get {
				return _EntityUri;
			}
			set {
				SetValue("EntityUri", value);
				_EntityUri = value;
			}
		}
		
		private String _Use;
		[PropertyAttribute("Use")]
		public String Use
		{
			get {
				return _Use;
			}
			set {
				SetValue("Use", value);
				_Use = value;
			}
		}
		#endregion

		#region Navigation properties
		/// <summary>
		/// This single settable Credential is separate from the _Credential cache filled by
		/// GetCredential.
		/// </summary>
		[PropertyAttribute("Credential", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential Credential { get; set; }

		private global::System.Collections.Generic.List<global::System.Object> _Credential;

		[PropertyAttribute("AssociatedCredential", NavigationPropertyCollection = true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential> AssociatedCredential
		{
			get
			{
				// Before GetCredential runs, or whenever CastCollection gives null, this returns
				// null. Otherwise it returns a new list copied from the cache.
				var ret = CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential>(_Credential);
				if (ret != null)
					return ret.ToList();
				return null;
			}
		}

		/// <summary>
		/// Throws before querying if ctx is null or this instance has no Uri. Each call overwrites
		/// the cache.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential> GetCredential(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");
			if (String.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");
			// The lookup goes from Credential back through its CredentialRelation navigation and
			// compares Uris. ToList runs the query immediately.
			var results = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential>()
				.Where(p => p.CredentialRelation.Uri == Uri).ToList();
			_Credential = CastCollection<global::System.Object>(results);
			return results;
		}
		#endregion
		#region CRUDL methods

		/// <summary>
		/// Both Create forms send "Orion.CredentialRelation" as the type name. The instance form
		/// sends this.
		/// </summary>
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation Create(SwisContext db, CredentialRelation entityToCreate)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation>(db, "Orion.CredentialRelation", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation Create(SwisContext db)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation>(db, "Orion.CredentialRelation", this);
		}
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation Read(SwisContext db, String Uri)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation Read(SwisContext db)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation>(db, this.Uri);
		}
		/// <summary>
		/// propertySet is forwarded unchanged and is null when omitted.
		/// </summary>
		public static void Update(SwisContext db, CredentialRelation entityToUpdate, String[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, String[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, CredentialRelation entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// The array is passed whole to SwisEntity.BulkDelete.
		/// </summary>
		public static void BulkDelete(SwisContext db, CredentialRelation[] entitiesToDelete)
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
