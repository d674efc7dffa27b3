/*
 * Represents Orion.GroupCustomProperties records as typed objects built on CustomPropertiesEntity.
 * Its own propertyMapping has a single entry, ContainerID, and that entry's column path uses the
 * table name ContainerCustomProperties rather than the entity name. GetGroup looks up the
 * Orion.Container records whose CustomProperties link has this record's Uri and caches them for
 * AssociatedGroup, so that getter shows the result of the latest GetGroup call. Five
 * custom-property verbs are static wrappers over SwisEntity.Invoke, each with a typed-result form
 * and a no-result form, alongside the usual Create, Read, Update and Delete helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.GroupCustomProperties")]
    public class GroupCustomProperties : ValteMex.InformationService.Linq.Plugins.Core.System.CustomPropertiesEntity, ISwisEntity
    {
        public GroupCustomProperties()
        {
            // Only ContainerID is mapped here, and its table part is ContainerCustomProperties,
            // not GroupCustomProperties, so searching for the entity name will not find this
            // column path.
            propertyMapping = new Dictionary<string, string> 
            {
                { "ContainerID", "dbo.ContainerCustomProperties.ContainerID" }
            };
        }

        /// <summary>
        /// Group is typed Orion.Container, not Orion.Groups; assigning it does not call SetValue.
        /// </summary>
        [PropertyAttribute("Group", NavigationProperty = true)]
        public Orion.Container Group
        {
            get;
            set;
        }

        /// <summary>
        /// Only GetGroup assigns this field, so it is null until that method has run.
        /// </summary>
        private List<object> _Group;

        [PropertyAttribute("AssociatedGroup", NavigationPropertyCollection = true)]
        public List<Orion.Container> AssociatedGroup
        {
            get
            {
                // A null cast result comes back as null; otherwise ToList hands out a new list
                // each time the getter is read.
                List<Orion.Container> ret = CastCollection<Orion.Container>(_Group);

                if (ret != null)
                    return ret.ToList<Orion.Container>();
                else
                    return null;
            }
        }

        /// <summary>
        /// A null context, or a null or empty Uri, throws ArgumentNullException before any query is
        /// built.
        /// </summary>
        public List<Orion.Container> GetGroup(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

            // The match runs from each Container to its CustomProperties link, the reverse
            // direction of the Group property. ToList runs the query now, and an empty list means
            // no container links to this record.
            List<Orion.Container> x = ctx.Entity<Orion.Container>().Where(p => p.CustomProperties.Uri == Uri).ToList<Orion.Container>();

            // Replaces the cache wholesale with this call's result.
            _Group = CastCollection<object>(x);

            return x;
        }

        /// <summary>
        /// Each custom-property verb passes its parameters, in order, to SwisEntity.Invoke under
        /// "Orion.GroupCustomProperties". The argument list is not checked here, so its shape must
        /// match the verb.
        /// </summary>
        public static T CreateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.GroupCustomProperties", "CreateCustomProperty", parameters);
        }

        /// <summary>
        /// Fixes T to object and discards the result.
        /// </summary>
        public static void CreateCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.GroupCustomProperties", "CreateCustomProperty", parameters);
        }
        public static T CreateCustomPropertyWithValues<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.GroupCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }

        public static void CreateCustomPropertyWithValues(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.GroupCustomProperties", "CreateCustomPropertyWithValues", parameters);
        }
        public static T DeleteCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.GroupCustomProperties", "DeleteCustomProperty", parameters);
        }

        public static void DeleteCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.GroupCustomProperties", "DeleteCustomProperty", parameters);
        }
        public static T ModifyCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.GroupCustomProperties", "ModifyCustomProperty", parameters);
        }

        public static void ModifyCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.GroupCustomProperties", "ModifyCustomProperty", parameters);
        }
        /// <summary>
        /// Use ValidateCustomProperty&lt;T&gt; when the verb's result is needed; the void overload
        /// below drops it.
        /// </summary>
        public static T ValidateCustomProperty<T>(SwisContext db, params object[] parameters)
        {
            return SwisEntity.Invoke<T>(db, "Orion.GroupCustomProperties", "ValidateCustomProperty", parameters);
        }

        public static void ValidateCustomProperty(SwisContext db, params object[] parameters)
        {
            SwisEntity.Invoke<object>(db, "Orion.GroupCustomProperties", "ValidateCustomProperty", parameters);
        }
        public static GroupCustomProperties Create(SwisContext db, GroupCustomProperties entityToCreate)
        {
            return SwisEntity.Create<GroupCustomProperties>(db, "Orion.GroupCustomProperties", entityToCreate);
        }

        public GroupCustomProperties Create(SwisContext db)
        {
            return SwisEntity.Create<GroupCustomProperties>(db, "Orion.GroupCustomProperties", this);
        }

        public static GroupCustomProperties Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<GroupCustomProperties>(db, Uri);
        }

        public GroupCustomProperties Read(SwisContext db)
        {
            return SwisEntity.Read<GroupCustomProperties>(db, this.Uri);
        }

        public static void Update(SwisContext db, GroupCustomProperties entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet=null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, GroupCustomProperties entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Deletes every element of the array in one call.
        /// </summary>
        public static void BulkDelete(SwisContext db, GroupCustomProperties[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }


    }
}
