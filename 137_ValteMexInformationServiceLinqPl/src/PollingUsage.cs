/*
 * Maps the Orion.PollingUsage entity, keyed by EngineID, to an object whose setters record changes
 * through SetValue before updating their fields, and links it to Engines records. GetEngine
 * queries the Engines entity for rows whose PollingUsage link has this object's Uri, caches the
 * result in _Engine and returns it. AssociatedEngine later reads that cache back as a typed list.
 * The CRUD region wraps SwisEntity calls for both static and instance use.
 */
using ValteMex.InformationService.Linq.Plugins.OLM;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    [EntityAttribute("Orion.PollingUsage")]
    public class PollingUsage : Entity, ISwisEntity
    {
        private int? _CurrentUsage;
        private int? _EngineID;
        private bool? _IsExceeded;
        private string _ScaleFactor;
        /// <summary>
        /// Within this class, _Engine is written only by GetEngine, so AssociatedEngine reflects
        /// the last GetEngine call, and the field is null until the first call.
        /// </summary>
        private List<object> _Engine;

        public PollingUsage()
        {
            // Engine and AssociatedEngine have no entry here; only the four column-backed
            // properties are mapped.
            propertyMapping = new Dictionary<string, string>
            {
                {"CurrentUsage", "dbo.PollingUsage.CurrentUsage"},
                {"EngineID", "dbo.PollingUsage.EngineID"},
                {"IsExceeded", "dbo.PollingUsage.IsExceeded"},
                {"ScaleFactor", "dbo.PollingUsage.ScaleFactor"}
            };
        }

        [PropertyAttribute("CurrentUsage")]
        public int? CurrentUsage
        {
            get
            {
                return _CurrentUsage;
            }
            set
            {
                // The field is assigned after SetValue, so a throw from SetValue leaves the old
                // value in place.
                SetValue("CurrentUsage", value);
                _CurrentUsage = value;
            }
        }

        [PropertyAttribute("EngineID", Key = true)]
        public int? EngineID
        {
            get
            {
                return _EngineID;
            }
            set
            {
                SetValue("EngineID", value);
                _EngineID = value;
            }
        }

        [PropertyAttribute("IsExceeded")]
        public bool? IsExceeded
        {
            get
            {
                return _IsExceeded;
            }
            set
            {
                SetValue("IsExceeded", value);
                _IsExceeded = value;
            }
        }

        [PropertyAttribute("ScaleFactor")]
        public string ScaleFactor
        {
            get
            {
                return _ScaleFactor;
            }
            set
            {
                SetValue("ScaleFactor", value);
                _ScaleFactor = value;
            }
        }

        /// <summary>
        /// Engine is a plain auto-property, independent of the _Engine cache; GetEngine never sets
        /// it.
        /// </summary>
        [PropertyAttribute("Engine", NavigationProperty = true)]
        public Engines Engine { get; set; }

        [PropertyAttribute("AssociatedEngine", NavigationPropertyCollection = true)]
        public List<Engines> AssociatedEngine
        {
            get
            {
                // ToList builds a new list on each read, so changes a caller makes to the returned
                // list do not reach the cache.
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
            // An empty Uri is rejected as well as a null one, both with ArgumentNullException,
            // because the query below matches on Uri.
            if (String.IsNullOrEmpty(this.Uri))
            {
                throw new ArgumentNullException("Uri");
            }
            // The local _Engine hides the field, which is why the next line writes this._Engine.
            // ToList runs the query once, here, rather than each time the result is enumerated.
            var _Engine = ctx.Entity<Engines>().Where(p => (p.PollingUsage.Uri == this.Uri)).ToList();
            this._Engine = CastCollection<object>(_Engine);
            return _Engine;
        }

        #region CRUD operations

        public new static PollingUsage Create(SwisContext db, PollingUsage entityToCreate)
        {
            return SwisEntity.Create<PollingUsage>(db, "Orion.PollingUsage", entityToCreate);
        }
        public new PollingUsage Create(SwisContext db)
        {
            return SwisEntity.Create<PollingUsage>(db, "Orion.PollingUsage", this);
        }
        public new static PollingUsage Read(SwisContext db, string Uri)
        {
            return SwisEntity.Read<PollingUsage>(db, Uri);
        }
        /// <summary>
        /// Returns the record read by this.Uri rather than refreshing this instance.
        /// </summary>
        public new PollingUsage Read(SwisContext db)
        {
            return SwisEntity.Read<PollingUsage>(db, Uri);
        }
        public new static void Update(SwisContext db, PollingUsage entityToUpdate, string[] propertySet = null)
        {
            SwisEntity.Update(db, entityToUpdate, propertySet);
        }
        public new void Update(SwisContext db, string[] propertySet = null)
        {
            SwisEntity.Update(db,this, propertySet);
        }
        public new static void Delete(SwisContext db, PollingUsage entityToDelete)
        {
            SwisEntity.Delete(db, entityToDelete);
        }
        public new static void BulkDelete(SwisContext db, PollingUsage[] entitiesToDelete)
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
