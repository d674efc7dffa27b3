/*
 * Gives callers typed entry points for the Orion.Discovery entity, which has no properties here;
 * its use is the verbs it exposes. Each verb comes in two overloads: a generic one returning the
 * result of SwisEntity.Invoke as T, and a void one that calls Invoke with object and drops the
 * result. The verb name and the entity name are the only things that differ between the pairs. The
 * create, read, update and delete methods at the end forward to SwisEntity the same way as in the
 * other entity classes.
 */
using System;
using System.Collections.Generic;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins.Core.System;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.Discovery")]
    public class Discovery : global::ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public Discovery()
        {
            // The mapping is empty because this class declares no properties, so there are no
            // names to map.
            propertyMapping = new Dictionary<string, string>() { };
        }

        /// <summary>
        /// Arguments go through unchecked as a params array. With no extra arguments it is empty,
        /// and with a single null argument it is null. Their number, order and types are left
        /// entirely to the verb on the other side.
        /// </summary>
        public static T CancelDiscovery<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Discovery", "CancelDiscovery", parameters);
        }

        /// <summary>
        /// Without an explicit type argument a call binds here rather than to the generic overload,
        /// because T cannot be inferred from the arguments.
        /// </summary>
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

        public static T GetDiscoveryProgress<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.Discovery", "GetDiscoveryProgress", parameters);
        }

        public static void GetDiscoveryProgress(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.Discovery", "GetDiscoveryProgress", parameters);
        }

        /// <summary>
        /// The verb name string has to match the method name exactly. A typo here would only show
        /// up when the call is made, not at compile time.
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
        /// StartDiscovery and StartDiscoveryProfile are separate verbs, each with its own name
        /// string, even though the two wrappers look alike.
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

        /// <summary>
        /// With an empty property mapping, the entity passed here carries no property values of its
        /// own to create.
        /// </summary>
        public static Discovery Create(SwisContext db, Discovery entityToCreate)
        {
            return SwisEntity.Create(db, "Orion.Discovery", entityToCreate);
        }

        public Discovery Create(SwisContext db)
        {
            return SwisEntity.Create(db, "Orion.Discovery", this);
        }

        public static Discovery Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Discovery>(db, Uri);
        }

        public Discovery Read(SwisContext db)
        {
            // Uses the entity's own Uri member, the only identifying value this class can have,
            // since it declares no key properties.
            return SwisEntity.Read<Discovery>(db, this.Uri);
        }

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
            SwisEntity.Delete(db, entityToDelete);
        }

        public static void BulkDelete(SwisContext db, Discovery[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }
    }
}
