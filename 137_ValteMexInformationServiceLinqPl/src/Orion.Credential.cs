/*
 * Typed record for the Orion.Credential entity, with a name, description, type, owner and an
 * integer ID key. Each setter records the value through SetValue before storing it in a field.
 * Besides the CRUDL methods, it exposes service verbs as static methods. Each verb has a generic
 * form that returns the call's result as T and a void form that discards it, and both forward the
 * verb name and the caller's arguments to SwisEntity.Invoke. GetCredentialRelation queries
 * CredentialRelation rows tied to this credential's Uri and caches them for
 * AssociatedCredentialRelation.
 */
using System;
using System.Linq;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using ValteMex.InformationService.Linq.Plugins.OLM.Orion;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	/// <summary>
	/// The same literal is used as the entity name for every Invoke call and both Create overloads.
	/// All of them must change together.
	/// </summary>
	[EntityAttribute("Orion.Credential")]
	public class Credential : Entity, ISwisEntity
	{
		public Credential()
		:base()
		{
			// Every property declared below has one entry here. The keys must match the names
			// passed to SetValue and PropertyAttribute.
			this.propertyMapping = new global::System.Collections.Generic.Dictionary<string, string>()
			{
				 { "CredentialOwner", "dbo.Credential.CredentialOwner" } 
				,{ "CredentialType", "dbo.Credential.CredentialType" } 
				,{ "Description", "dbo.Credential.Description" } 
				,{ "ID", "dbo.Credential.ID" } 
				,{ "Name", "dbo.Credential.Name" } 
			};
		}
		#region Properties
		private String _CredentialOwner;
		[PropertyAttribute("CredentialOwner")]
		public String CredentialOwner
		{
			get {
				return _CredentialOwner;
			}
			set {
				// The name string is not checked by the compiler, so it must be kept equal to the
				// property name and mapping key.
				SetValue("CredentialOwner", value);
				_CredentialOwner = value;
			}
		}
		
		private String _CredentialType;
		[PropertyAttribute("CredentialType")]
		public String CredentialType
		{
			get {
				return _CredentialType;
			}
			set {
				SetValue("CredentialType", value);
				_CredentialType = value;
			}
		}
		
		private String _Description;
		[PropertyAttribute("Description")]
		public String Description
		{
			get {
				return _Description;
			}
			set {
				SetValue("Description", value);
				_Description = value;
			}
		}
		
		private global::System.Nullable<Int32> _ID;
		/// <summary>
		/// ID is the only Key property, so a credential is identified by this single value.
		/// </summary>
		[PropertyAttribute("ID", Key = true)]
		public global::System.Nullable<Int32> ID
		{
			get {
				return _ID;
			}
			set {
				SetValue("ID", value);
				_ID = value;
			}
		}
		
		private String _Name;
		[PropertyAttribute("Name")]
		public String Name
		{
			get {
				return _Name;
			}
			set {
				SetValue("Name", value);
				_Name = value;
			}
		}
		#endregion

		#region Navigation properties
		/// <summary>
		/// A single settable reference that is independent of the cache that GetCredentialRelation
		/// fills.
		/// </summary>
		[PropertyAttribute("CredentialRelation", NavigationProperty = true)]
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation CredentialRelation { get; set; }

		/// <summary>
		/// Filled only by GetCredentialRelation, and replaced on each call.
		/// </summary>
		private global::System.Collections.Generic.List<global::System.Object> _CredentialRelation;

		[PropertyAttribute("AssociatedCredentialRelation", NavigationPropertyCollection = true)]
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation> AssociatedCredentialRelation
		{
			get
			{
				// If CastCollection yields null, for example before any fetch, the getter returns
				// null. Otherwise it returns a new list on every read.
				var ret = CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation>(_CredentialRelation);
				if (ret != null)
					return ret.ToList();
				return null;
			}
		}

		/// <summary>
		/// Fails fast on a null context or an empty Uri before querying. It returns the same list
		/// it caches.
		/// </summary>
		public global::System.Collections.Generic.List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation> GetCredentialRelation(SwisContext ctx)
		{
			if (ctx == null)
				throw new global::System.ArgumentNullException("ctx");
			// The filter needs this credential's own Uri. The exception names "Uri" even though
			// Uri is a property.
			if (String.IsNullOrEmpty(Uri))
				throw new global::System.ArgumentNullException("Uri");
			// A relation matches when its Credential navigation has this Uri. ToList makes the
			// query run now, not when the cache is later read.
			var results = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.CredentialRelation>()
				.Where(p => p.Credential.Uri == Uri).ToList();
			_CredentialRelation = CastCollection<global::System.Object>(results);
			return results;
		}
		#endregion

		#region Functions

		/// <summary>
		/// T appears only in the return type, so the compiler cannot infer it. Calling without a
		/// type argument selects the void overload, and the caller must write
		/// CreateCredentials&lt;SomeType&gt;(...) to get the result. The arguments are forwarded in
		/// the order given.
		/// </summary>
		public static T CreateCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "CreateCredentials", parameters);	}

		/// <summary>
		/// Sends the same verb but uses Invoke&lt;object&gt; and throws away its result.
		/// </summary>
		public static void CreateCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "CreateCredentials", parameters);	}

		/// <summary>
		/// Every verb below follows the same pattern as CreateCredentials. Only the verb-name
		/// literal differs, and it must match the service verb exactly.
		/// </summary>
		public static T CreateSNMPCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "CreateSNMPCredentials", parameters);	}

		public static void CreateSNMPCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "CreateSNMPCredentials", parameters);	}

		public static T CreateSNMPv3Credentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "CreateSNMPv3Credentials", parameters);	}

		public static void CreateSNMPv3Credentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "CreateSNMPv3Credentials", parameters);	}

		public static T CreateUsernamePasswordCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "CreateUsernamePasswordCredentials", parameters);	}

		public static void CreateUsernamePasswordCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "CreateUsernamePasswordCredentials", parameters);	}

		public static T CreateUsernamePasswordWithContentCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "CreateUsernamePasswordWithContentCredentials", parameters);	}

		public static void CreateUsernamePasswordWithContentCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "CreateUsernamePasswordWithContentCredentials", parameters);	}

		/// <summary>
		/// The Update verbs are still static calls. They take their target only from the parameters
		/// array, not from an instance's Uri or fields.
		/// </summary>
		public static T UpdateCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "UpdateCredentials", parameters);	}

		public static void UpdateCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "UpdateCredentials", parameters);	}

		public static T UpdateSNMPCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "UpdateSNMPCredentials", parameters);	}

		public static void UpdateSNMPCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "UpdateSNMPCredentials", parameters);	}

		public static T UpdateSNMPv3Credentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "UpdateSNMPv3Credentials", parameters);	}

		public static void UpdateSNMPv3Credentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "UpdateSNMPv3Credentials", parameters);	}

		public static T UpdateUsernamePasswordCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "UpdateUsernamePasswordCredentials", parameters);	}

		public static void UpdateUsernamePasswordCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "UpdateUsernamePasswordCredentials", parameters);	}

		public static T UpdateUsernamePasswordWithContentCredentials<T>(SwisContext db, params object[] parameters)
		{
		return SwisEntity.Invoke<T>(db, "Orion.Credential", "UpdateUsernamePasswordWithContentCredentials", parameters);	}

		public static void UpdateUsernamePasswordWithContentCredentials(SwisContext db, params object[] parameters)
		{
		SwisEntity.Invoke<object>(db, "Orion.Credential", "UpdateUsernamePasswordWithContentCredentials", parameters);	}
		#endregion

		#region CRUDL methods

		/// <summary>
		/// Creation passes the "Orion.Credential" type name. The instance overload below passes
		/// this.
		/// </summary>
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential Create(SwisContext db, Credential entityToCreate)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential>(db, "Orion.Credential", entityToCreate);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential Create(SwisContext db)
		{
			return SwisEntity.Create<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential>(db, "Orion.Credential", this);
		}
		/// <summary>
		/// The instance Read depends on this.Uri already being set.
		/// </summary>
		public static ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential Read(SwisContext db, String Uri)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential>(db, Uri);
		}
		
		public ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential Read(SwisContext db)
		{
			return SwisEntity.Read<ValteMex.InformationService.Linq.Plugins.OLM.Orion.Credential>(db, this.Uri);
		}
		/// <summary>
		/// propertySet is forwarded unchanged and defaults to null in both overloads.
		/// </summary>
		public static void Update(SwisContext db, Credential entityToUpdate, String[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}
		
		public void Update(SwisContext db, String[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}
		public static void Delete(SwisContext db, Credential entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		/// <summary>
		/// The array is passed whole to SwisEntity.BulkDelete.
		/// </summary>
		public static void BulkDelete(SwisContext db, Credential[] entitiesToDelete)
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
