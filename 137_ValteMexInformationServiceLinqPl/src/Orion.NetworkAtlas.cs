/*
 * Maps the "Orion.NetworkAtlas" entity, which has no data properties and an empty propertyMapping.
 * It exposes the "GetNAVersion" verb in two forms: a generic one that returns the server result as
 * T, and a void one that invokes the same verb and discards the result. The CRUD methods forward
 * to base helpers like those of the other entity classes.
 */
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
	using global::System;
	using global::System.Linq;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Diagnostics;

	using global::System.Runtime.Serialization;

	using ValteMex.InformationService.Linq;

	/// <summary>
	/// Mapping of the "Orion.NetworkAtlas" entity.
	/// </summary>
	[Entity("Orion.NetworkAtlas")]
	public class NetworkAtlas : ValteMex.InformationService.Linq.Plugins.OLM.System.Entity, ISwisEntity
	{
	
		public NetworkAtlas()
		{
			// The map is empty because this class declares no properties to map.
			propertyMapping = new global::System.Collections.Generic.Dictionary<global::System.String, global::System.String>
			{
			};
		}
			/// <summary>
			/// Invokes the "GetNAVersion" verb.
			/// </summary>
			/// <typeparam name="T">Type of the object returned from the server.</typeparam>
		public static T GetNAVersion<T>(SwisContext db, params object[] parameters)
		{
			// Forwards the caller's params array unchanged, along with the entity and verb names.
			// T must match the type that the base Invoke can produce from the server result.
			return Invoke<T>(db, "Orion.NetworkAtlas", "GetNAVersion", parameters);
		}



		public static void GetNAVersion(SwisContext db, params object[] parameters)
		{
			// Invokes with object as the result type and ignores the return value, for callers
			// that want only the call's effect.
			Invoke<object>(db, "Orion.NetworkAtlas", "GetNAVersion", parameters);
		}

		public static NetworkAtlas Create(SwisContext db, NetworkAtlas entityToCreate)
		{
			// Passes the literal entity name to the base Create.
			return Create(db, "Orion.NetworkAtlas", entityToCreate);
		}

		public NetworkAtlas Create(SwisContext db)
		{
			return Create<NetworkAtlas>(db, "Orion.NetworkAtlas", this);
		}

		public static NetworkAtlas Read(SwisContext db, String Uri)
		{
			return Read<NetworkAtlas>(db, Uri);
		}

		public NetworkAtlas Read(SwisContext db)
		{
			return Read<NetworkAtlas>(db, this.Uri);
		}

		public static void Update(SwisContext db, NetworkAtlas entityToUpdate, String[] propertySet=null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, String[] propertySet=null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, NetworkAtlas entityToDelete)
		{
			SwisEntity.Delete(db, entityToDelete);
		}

		public static void BulkDelete(SwisContext db, NetworkAtlas[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db, entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
