/*
 * Exposes the "Orion.Discovery" entity purely as a set of verb calls. It declares no properties,
 * so the constructor assigns an empty propertyMapping. There are eight verbs, each with two
 * overloads. The generic overload returns SwisEntity.Invoke's result as T, and the void one fixes
 * T to object and discards the result. Every verb call passes the same entity type string together
 * with the verb name and the caller's params array unchanged. The usual Create, Read, Update,
 * Delete and BulkDelete forwarders follow.
 */
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
  [Entity("Orion.Discovery")]
	public partial class Discovery: Entity, ISwisEntity
	{
		public Discovery()
		{
			// The dictionary is empty because this class declares no properties to map.
			propertyMapping = new Dictionary<string, string>{
				}			;
		}
		/// <summary>
		/// Example: CancelDiscovery&lt;int&gt;(db, x) forwards verb CancelDiscovery with parameters
		/// { x } and returns the result as an int.
		/// </summary>
		public static T CancelDiscovery<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "CancelDiscovery", parameters);
		}
		public static void CancelDiscovery(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "CancelDiscovery", parameters);
		}
		public static T CreateCorePluginConfiguration<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "CreateCorePluginConfiguration", parameters);
		}
		public static void CreateCorePluginConfiguration(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "CreateCorePluginConfiguration", parameters);
		}
		public static T DeleteDiscoveryProfile<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "DeleteDiscoveryProfile", parameters);
		}
		public static void DeleteDiscoveryProfile(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "DeleteDiscoveryProfile", parameters);
		}
		/// <summary>
		/// Only the generic form of this verb hands back a value. The void overload below runs the
		/// same call but drops whatever it returns.
		/// </summary>
		public static T GetDiscoveryProgress<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "GetDiscoveryProgress", parameters);
		}
		public static void GetDiscoveryProgress(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "GetDiscoveryProgress", parameters);
		}
		/// <summary>
		/// Same two-overload pattern as every other verb here, differing only in the verb name
		/// string.
		/// </summary>
		public static T GetImportDiscoveryResultsProgress<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "GetImportDiscoveryResultsProgress", parameters);
		}
		public static void GetImportDiscoveryResultsProgress(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "GetImportDiscoveryResultsProgress", parameters);
		}
		public static T ImportDiscoveryResults<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "ImportDiscoveryResults", parameters);
		}
		public static void ImportDiscoveryResults(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "ImportDiscoveryResults", parameters);
		}
		/// <summary>
		/// StartDiscovery and StartDiscoveryProfile are separate verb names and send different
		/// strings to SwisEntity.Invoke.
		/// </summary>
		public static T StartDiscovery<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "StartDiscovery", parameters);
		}
		public static void StartDiscovery(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "StartDiscovery", parameters);
		}
		public static T StartDiscoveryProfile<T>(SwisContext db, params object[] parameters)
		{
			return SwisEntity.Invoke<T>(db, "Orion.Discovery", "StartDiscoveryProfile", parameters);
		}
		public static void StartDiscoveryProfile(SwisContext db, params object[] parameters)
		{
			SwisEntity.Invoke<object>(db, "Orion.Discovery", "StartDiscoveryProfile", parameters);
		}
		public static Discovery Create(SwisContext db, Discovery entityToCreate)
		{
			return SwisEntity.Create(db,"Orion.Discovery", entityToCreate);
		}
		/// <summary>
		/// Since the class has no mapped properties, the instance Create sends an object with no
		/// values of its own set in this class.
		/// </summary>
		public Discovery Create(SwisContext db)
		{
			return SwisEntity.Create(db,"Orion.Discovery", this);
		}
		public static Discovery Read(SwisContext db, string Uri)
		{
			return SwisEntity.Read<Discovery>(db, Uri);
		}

		/// <summary>
		/// Reads by the object's own Uri member, while the static form above uses its string
		/// argument of the same name.
		/// </summary>
		public Discovery Read(SwisContext db)
		{
			return SwisEntity.Read<Discovery>(db, Uri);
		}

		/// <summary>
		/// propertySet defaults to null and is passed on unchanged.
		/// </summary>
		public static void Update(SwisContext db, Discovery entityToUpdate, string[] propertySet = null)
		{
			SwisEntity.Update(db, entityToUpdate, propertySet);
		}

		public void Update(SwisContext db, string[] propertySet = null)
		{
			SwisEntity.Update(db, this, propertySet);
		}

		public static void Delete(SwisContext db, Discovery entityToDelete)
		{
			SwisEntity.Delete(db,  entityToDelete);
		}

		public static void BulkDelete(SwisContext db, Discovery[] entitiesToDelete)
		{
			SwisEntity.BulkDelete(db,  entitiesToDelete);
		}

		public void Delete(SwisContext db)
		{
			SwisEntity.Delete(db, this);
		}
	}
}
