/*
 * Represents Orion.Groups records as typed objects built on Orion.Container, adding two
 * navigations: one to GroupsWebUri records and one to WorldMap Point records. Each navigation has
 * a single-record property, a private object-list cache and a Get method. The Get method queries
 * the linked records whose Group link has this Uri and stores the result, and the Associated
 * getter reads that cache, so it reflects the last Get call. Create, Read, Update and Delete
 * forward to SwisEntity under the name "Orion.Groups".
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;

namespace ValteMex.InformationService.Linq.Plugins.Core.Orion
{
    [Entity("Orion.Groups")]
    public class Groups : ValteMex.InformationService.Linq.Plugins.Core.Orion.Container, ISwisEntity
    {
        public Groups()
        {
            // Base constructors run before this body, so whatever propertyMapping held at that
            // point is replaced here with an empty dictionary.
            propertyMapping = new Dictionary<string, string> 
            {
            };
        }

        /// <summary>
        /// A single linked GroupsWebUri record; assigning it does not go through SetValue.
        /// </summary>
        [PropertyAttribute("WebUri", NavigationProperty = true)]
        public GroupsWebUri WebUri
        {
            get;
            set;
        }

        /// <summary>
        /// Only GetWebUri assigns this field. The two caches in this class are independent, so
        /// filling one leaves the other null.
        /// </summary>
        private List<object> _WebUri;

        [PropertyAttribute("AssociatedWebUri", NavigationPropertyCollection = true)]
        public List<GroupsWebUri> AssociatedWebUri
        {
            get
            {
                // A null cast result stays null; a non-null one is copied into a new list by
                // ToList.
                List<GroupsWebUri> ret = CastCollection<GroupsWebUri>(_WebUri);

                if (ret != null)
                    return ret.ToList<GroupsWebUri>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null context, and also for a null or empty Uri.
        /// </summary>
        public List<GroupsWebUri> GetWebUri(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

            // GroupsWebUri.Group is typed Orion.Groups, so this compares each record's linked
            // group Uri with this one; ToList runs the query immediately.
            List<GroupsWebUri> x = ctx.Entity<GroupsWebUri>().Where(p => p.Group.Uri == Uri).ToList<GroupsWebUri>();

            _WebUri = CastCollection<object>(x);

            return x;
        }

        [PropertyAttribute("WorldMapPoint", NavigationProperty = true)]
        public ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point WorldMapPoint
        {
            get;
            set;
        }

        /// <summary>
        /// Filled only by GetWorldMapPoint, and null until that method has run.
        /// </summary>
        private List<object> _WorldMapPoint;

        [PropertyAttribute("AssociatedWorldMapPoint", NavigationPropertyCollection = true)]
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point> AssociatedWorldMapPoint
        {
            get
            {
                List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point> ret = CastCollection<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point>(_WorldMapPoint);

                if (ret != null)
                    return ret.ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point>();
                else
                    return null;
            }
        }

        /// <summary>
        /// Same lookup pattern, matching ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point records on their Group link.
        /// </summary>
        public List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point> GetWorldMapPoint(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(Uri))
            {
                throw new ArgumentNullException("Uri");
            }

            // The same immediate query, filtered on each Point's Group.Uri.
            List<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point> x = ctx.Entity<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point>().Where(p => p.Group.Uri == Uri).ToList<ValteMex.InformationService.Linq.Plugins.OLM.Orion.WorldMap.Point>();

            // Overwrites any earlier Point cache, which leaves the WebUri cache untouched.
            _WorldMapPoint = CastCollection<object>(x);

            return x;
        }

        public static Groups Create(SwisContext db, Groups entityToCreate)
        {
            return SwisEntity.Create<Groups>(db, "Orion.Groups", entityToCreate);
        }

        public Groups Create(SwisContext db)
        {
            return SwisEntity.Create<Groups>(db, "Orion.Groups", this);
        }

        public static Groups Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<Groups>(db, Uri);
        }

        public Groups Read(SwisContext db)
        {
            return SwisEntity.Read<Groups>(db, this.Uri);
        }

        public static void Update(SwisContext db, Groups entityToUpdate, string[] propertySet=null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }

        public void Update(SwisContext db, string[] propertySet=null)
        {
            SwisEntity.Update(db, this, propertySet);
        }

        public static void Delete(SwisContext db, Groups entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }

        /// <summary>
        /// Sends the whole array in one SwisEntity call.
        /// </summary>
        public static void BulkDelete(SwisContext db, Groups[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }

        public void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }


    }
}
