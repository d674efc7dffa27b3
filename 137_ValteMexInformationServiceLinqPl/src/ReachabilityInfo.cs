/*
 * Maps the Orion.ReachabilityInfo entity to an object with nullable columns, two relation caches
 * and CRUD wrappers over SwisEntity. Unlike the other entities here, its propertyMapping targets
 * names under Orion.ReachabilityInfo rather than a dbo table, and no property carries Key = true.
 * GetEngine and GetOrionServer each query their related entity for rows whose ReachabilityInfo
 * link has this object's Uri, store the list in a private cache and return it. AssociatedEngine
 * and AssociatedOrionServer read those caches back as typed lists. Setters call SetValue with the
 * property name before writing the backing field.
 */
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.ReachabilityInfo")]
    public class ReachabilityInfo : Entity, ISwisEntity
    {
        private int? _EngineId;
        private string _HostName;
        private string _IP;
        private bool? _IsMyOwn;
        private bool? _IsPreferred;
        private bool? _IsVirtual;
        private int? _OrionServerId;
        /// <summary>
        /// Each cache is filled only by its Get method in this class and stays null until that
        /// method runs.
        /// </summary>
        private List<object> _Engine;
        private List<object> _OrionServer;

        public ReachabilityInfo()
        {
            // Only the seven column properties appear here; the navigation properties are left
            // out.
            propertyMapping = new Dictionary<string, string>
            {
                {"EngineId", "Orion.ReachabilityInfo.EngineId"},
                {"HostName", "Orion.ReachabilityInfo.HostName"},
                {"IP", "Orion.ReachabilityInfo.IP"},
                {"IsMyOwn", "Orion.ReachabilityInfo.IsMyOwn"},
                {"IsPreferred", "Orion.ReachabilityInfo.IsPreferred"},
                {"IsVirtual", "Orion.ReachabilityInfo.IsVirtual"},
                {"OrionServerId", "Orion.ReachabilityInfo.OrionServerId"}
            };
        }

        [PropertyAttribute("EngineId")]
        public int? EngineId
        {
            get
            {
                return _EngineId;
            }
            set
            {
                // If SetValue throws, the backing field keeps its old value, because the field is
                // written afterwards.
                SetValue("EngineId", value);
                _EngineId = value;
            }
        }

        [PropertyAttribute("HostName")]
        public string HostName
        {
            get
            {
                return _HostName;
            }
            set
            {
                SetValue("HostName", value);
                _HostName = value;
            }
        }

        [PropertyAttribute("IP")]
        public string IP
        {
            get
            {
                return _IP;
            }
            set
            {
                SetValue("IP", value);
                _IP = value;
            }
        }

        [PropertyAttribute("IsMyOwn")]
        public bool? IsMyOwn
        {
            get
            {
                return _IsMyOwn;
            }
            set
            {
                SetValue("IsMyOwn", value);
                _IsMyOwn = value;
            }
        }

        [PropertyAttribute("IsPreferred")]
        public bool? IsPreferred
        {
            get
            {
                return _IsPreferred;
            }
            set
            {
                SetValue("IsPreferred", value);
                _IsPreferred = value;
            }
        }

        [PropertyAttribute("IsVirtual")]
        public bool? IsVirtual
        {
            get
            {
                return _IsVirtual;
            }
            set
            {
                SetValue("IsVirtual", value);
                _IsVirtual = value;
            }
        }

        [PropertyAttribute("OrionServerId")]
        public int? OrionServerId
        {
            get
            {
                return _OrionServerId;
            }
            set
            {
                SetValue("OrionServerId", value);
                _OrionServerId = value;
            }
        }

        /// <summary>
        /// Engine is set only from outside this class; neither Get method assigns it.
        /// </summary>
        [PropertyAttribute("Engine", NavigationProperty = true)]
        public Engines Engine { get; set; }

        [PropertyAttribute("AssociatedEngine", NavigationPropertyCollection = true)]
        public List<Engines> AssociatedEngine
        {
            get
            {
                // Each read copies the cache into a new list via ToList, so editing the returned
                // list leaves the cache intact; a null cast result gives null.
                var tempColl = CastCollection<Engines>(_Engine);
                if (tempColl != null)
                {
                    return tempColl.ToList();
                }
                return null;
            }
        }

        public List<Engines> GetEngine(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            // A null and an empty Uri both raise ArgumentNullException, since the query below
            // filters on this Uri.
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // The filter compares each Engines row's ReachabilityInfo Uri with this Uri, and
            // ToList executes it once here. The local name hides the field, hence this._Engine on
            // the next line.
            var _Engine = ctx.Entity<Engines>().Where(p => (p.ReachabilityInfo.Uri == this.Uri)).ToList();
            this._Engine = CastCollection<object>(_Engine);
            return _Engine;
        }
        /// <summary>
        /// OrionServer is likewise an auto-property, unrelated to the _OrionServer cache.
        /// </summary>
        [PropertyAttribute("OrionServer", NavigationProperty = true)]
        public OrionServers OrionServer { get; set; }

        [PropertyAttribute("AssociatedOrionServer", NavigationPropertyCollection = true)]
        public List<OrionServers> AssociatedOrionServer
        {
            get
            {
                var tempColl = CastCollection<OrionServers>(_OrionServer);
                if (tempColl != null)
                {
                    return tempColl.ToList();
                }
                return null;
            }
        }

        /// <summary>
        /// Follows the same order as GetEngine: check the arguments, run the query, replace the
        /// cache, then return the typed list. A second call replaces the earlier cache.
        /// </summary>
        public List<OrionServers> GetOrionServer(SwisContext ctx)
        {
            if (ctx == null)
            {
                throw new ArgumentNullException("ctx");
            }
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            var _OrionServer = ctx.Entity<OrionServers>().Where(p => (p.ReachabilityInfo.Uri == this.Uri)).ToList();
            this._OrionServer = CastCollection<object>(_OrionServer);
            return _OrionServer;
        }

        #region CRUD operations

        /// <summary>
        /// The entity type name passed to Create is the same string as the EntityAttribute on this
        /// class.
        /// </summary>
        public new static ReachabilityInfo Create(SwisContext db, ReachabilityInfo entityToCreate)
        {
            return SwisEntity.Create<ReachabilityInfo>(db, "Orion.ReachabilityInfo", entityToCreate);
        }
        public new ReachabilityInfo Create(SwisContext db)
        {
            return SwisEntity.Create<ReachabilityInfo>(db, "Orion.ReachabilityInfo", this);
        }
        public new static ReachabilityInfo Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<ReachabilityInfo>(db, Uri);
        }
        /// <summary>
        /// Reads by this.Uri and returns the record; this instance is not changed.
        /// </summary>
        public new ReachabilityInfo Read(SwisContext db)
        {
            return SwisEntity.Read<ReachabilityInfo>(db, Uri);
        }
        public new static void Update(SwisContext db, ReachabilityInfo entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        /// <summary>
        /// propertySet defaults to null and is handed on to SwisEntity.Update as given.
        /// </summary>
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db,this, propertySet);
        }
        public new static void Delete(SwisContext db, ReachabilityInfo entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        /// <summary>
        /// Bulk deletion exists only as a static method, and it passes the array in a single call.
        /// </summary>
        public new static void BulkDelete(SwisContext db, ReachabilityInfo[] entitiesToDelete)
        {
            SwisEntity.BulkDelete(db, entitiesToDelete);
        }
        public new void Delete(SwisContext db)
        {
            SwisEntity.Delete(db, this);
        }

        #endregion
    }
}
