/*
 * Abstract base for entity creators: subclasses supply the entities for a polling engine, the
 * licensing limit and per-entity sync, while the base provides lazily built data access and
 * feature services. Each service property builds its default implementation on first read unless a
 * setter supplied one before. Setting a property to null makes the next read build a new default.
 */
using System.Collections.Generic;
using ValteMex.Collector.Contract;
using ValteMex.Logging;
using ValteMex.Orion.Collector.Plugins.DAL;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.Collector.Plugins
{
    public abstract class EntityCreatorBase: IEntityCreator2
    {
        protected static readonly ValteMex.Logging.Log log = new Log();

        IEventsDAL eventsDAL = null;
        protected IEventsDAL EventsDAL
        {
            get
            {
                if (eventsDAL == null)
                    eventsDAL = new ValteMex.Orion.Collector.Plugins.DAL.EventsDAL();
                return eventsDAL;
            }
            set { eventsDAL = value; }
        }

        IInformationServiceDAL informationServiceDAL = null;

        protected IInformationServiceDAL InformationServiceDAL
        {
            get
            {
                if (informationServiceDAL == null)
                    informationServiceDAL = new ValteMex.Orion.Collector.Plugins.DAL.InformationServiceDAL();
                return informationServiceDAL;
            }
            set { informationServiceDAL = value; }
        }

        IFeatureManager featureManager = null;

        protected IFeatureManager FeatureManager
        {
            get
            {
                if (featureManager == null)
                    featureManager = new ValteMex.Orion.Core.Common.FeatureManager();
                return featureManager;
            }
            set { featureManager = value; }
        }

        public abstract IEnumerable<Entity> Entities(IPollingEngine engine);
        public abstract int MaxLicensedEntities { get; }
        public abstract void SyncEntity(Entity entity, ISyncEntityContext context);

        /// <summary>
        /// Ignores the engine and returns the same limit for every engine unless overridden.
        /// </summary>
        public virtual int GetMaxLicensedEntities(IPollingEngine engine)
        {
            return this.MaxLicensedEntities;
        }

        /// <summary>
        /// Returns false unless a subclass overrides it to allow remote engines.
        /// </summary>
        public virtual bool IsLicensedForRemoteEngine()
        {
            return false;
        }
    }
}
