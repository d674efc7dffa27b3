/*
 * Represents Orion.GroupsWebUri records as typed objects, each holding a ContainerID and a WebUri
 * string mapped to dbo.GroupsWebUri columns. Its Group navigation points back to Orion.Groups.
 * GetGroup finds the Groups whose WebUri link has this record's Uri, which is the reverse of
 * Groups.GetWebUri, and caches them for AssociatedGroup. The CRUD helpers forward to SwisEntity
 * under the name "Orion.GroupsWebUri".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.GroupsWebUri")]
    public class GroupsWebUri : ValteMex.InformationService.Linq.Plugins.Core.System.Entity, ISwisEntity
    {
        public GroupsWebUri()
        {
            // Both keys match their PropertyAttribute names and SetValue strings.
            propertyMapping = new Dictionary<string, string> 
            {
                { "ContainerID", "dbo.GroupsWebUri.ContainerID" },
                { "WebUri", "dbo.GroupsWebUri.WebUri" }
            };
        }

        private int? _ContainerID;

        [PropertyAttribute("ContainerID")]
        public int? ContainerID
        {
            get { return _ContainerID; }
            set {
                    base.SetValue("ContainerID", value);
                    _ContainerID = value;
                }
        }

        /// <summary>
        /// This string property is separate from the WebUri navigation on Groups, which is typed
        /// GroupsWebUri and which GetGroup below filters on.
        /// </summary>
        private string _WebUri;

        [PropertyAttribute("WebUri")]
        public string WebUri
        {
            get { return _WebUri; }
            set {
                    base.SetValue("WebUri", value);
                    _WebUri = value;
                }
        }

        [PropertyAttribute("Group", NavigationProperty = true)]
        public Orion.Groups Group
        {
            get;
            set;
        }

        /// <summary>
        /// Only GetGroup assigns this field, so it is null before that method runs.
        /// </summary>
        private List<object> _Group;

        [PropertyAttribute("AssociatedGroup", NavigationPropertyCollection = true)]
        public List<Orion.Groups> AssociatedGroup
        {
            get
            {
                // A null cast result stays null; otherwise ToList gives a new list.
                List<Orion.Groups> ret = CastCollection<Orion.Groups>(_Group);

                if (ret != null)
                    return ret.ToList<Orion.Groups>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null context, or for a null or empty Uri.
        /// </summary>
        public List<Orion.Groups> GetGroup(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

            // Here p.WebUri is the Groups navigation to GroupsWebUri, not this class's string
            // property; ToList runs the query at once.
            List<Orion.Groups> x = ctx.Entity<Orion.Groups>().Where(p => p.WebUri.Uri == Uri).ToList<Orion.Groups>();

            // Replaces any earlier cache with this call's result.
            _Group = CastCollection<object>(x);

            return x;
        }

        public static GroupsWebUri Create(SwisContext db, GroupsWebUri entityToCreate)
        {
            return SwisEntity.Create<GroupsWebUri>(db, "Orion.GroupsWebUri", entityToCreate);
        }

        public GroupsWebUri Create(SwisContext db)
        {
            return SwisEntity.Create<GroupsWebUri>(db, "Orion.GroupsWebUri", this);
        }

        public static GroupsWebUri Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<GroupsWebUri>(db, Uri);
        }

        public GroupsWebUri Read(SwisContext db)
        {
            return SwisEntity.Read<GroupsWebUri>(db, this.Uri);
        }

        public static void Update(SwisContext db, GroupsWebUri entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet=null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, GroupsWebUri entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Sends the whole array in one BulkDelete call.
        /// </summary>
        public static void BulkDelete(SwisContext db, GroupsWebUri[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }


    }
}
