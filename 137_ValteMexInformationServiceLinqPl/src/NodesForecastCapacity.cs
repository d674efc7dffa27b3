/*
 * Models the Orion.NodesForecastCapacity entity, a ForecastCapacity subtype keyed by InstanceId,
 * and links it back to Nodes. propertyMapping lists the forecast columns of
 * dbo.NodesForecastCapacity, yet most of those names have no property declared in this class. Only
 * InstanceId has its own backing field and a setter that reports through SetValue. DetailsUrl and
 * InstanceUri are ReadOnly auto-properties. GetNode loads the nodes whose ForecastCapacity
 * navigation carries this Uri and caches them for AssociatedNode, while the CRUD members pass on
 * this entity name or this instance.
 */
using System;
using ValteMex.InformationService.Linq;
using ValteMex.InformationService.Linq.Plugins;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ValteMex.InformationService.Linq.Plugins.OLM.System;
namespace ValteMex.InformationService.Linq.Plugins.OLM.Orion
{
    
    [EntityAttribute("Orion.NodesForecastCapacity")]
    public class NodesForecastCapacity : ForecastCapacity, ISwisEntity
    {
        private int? _InstanceId;
        /// <summary>
        /// Holds the most recent GetNode result as objects; AssociatedNode reads from it.
        /// </summary>
        private List<object> _Node;
        
        
        public NodesForecastCapacity()
        {
            // DisplayName and InstanceCaption both map to the InstanceCaption column, so the two
            // names refer to the same stored value. NodeID is mapped here but is not the key.
            propertyMapping = new Dictionary<string, string>() {
                    {"Aavg", "dbo.NodesForecastCapacity.Aavg"},
                    {"Apeak", "dbo.NodesForecastCapacity.Apeak"},
                    {"Bavg", "dbo.NodesForecastCapacity.Bavg"},
                    {"Bpeak", "dbo.NodesForecastCapacity.Bpeak"},
                    {"CapacityThreshold", "dbo.NodesForecastCapacity.CapacityThreshold"},
                    {"CriticalThreshold", "dbo.NodesForecastCapacity.CriticalThreshold"},
                    {"CurrentValue", "dbo.NodesForecastCapacity.CurrentValue"},
                    {"DaysToCapacityAvg", "dbo.NodesForecastCapacity.DaysToCapacityAvg"},
                    {"DaysToCapacityPeak", "dbo.NodesForecastCapacity.DaysToCapacityPeak"},
                    {"DaysToCriticalAvg", "dbo.NodesForecastCapacity.DaysToCriticalAvg"},
                    {"DaysToCriticalPeak", "dbo.NodesForecastCapacity.DaysToCriticalPeak"},
                    {"DaysToWarningAvg", "dbo.NodesForecastCapacity.DaysToWarningAvg"},
                    {"DaysToWarningPeak", "dbo.NodesForecastCapacity.DaysToWarningPeak"},
                    {"DisplayName", "dbo.NodesForecastCapacity.InstanceCaption"},
                    {"EntityType", "dbo.NodesForecastCapacity.EntityType"},
                    {"InstanceCaption", "dbo.NodesForecastCapacity.InstanceCaption"},
                    {"InstanceId", "dbo.NodesForecastCapacity.InstanceId"},
                    {"MaxDateTime", "dbo.NodesForecastCapacity.MaxDateTime"},
                    {"MetricId", "dbo.NodesForecastCapacity.MetricId"},
                    {"MetricName", "dbo.NodesForecastCapacity.MetricName"},
                    {"MinDateTime", "dbo.NodesForecastCapacity.MinDateTime"},
                    {"NodeID", "dbo.NodesForecastCapacity.NodeID"},
                    {"ThresholdType", "dbo.NodesForecastCapacity.ThresholdType"},
                    {"Timestamp", "dbo.NodesForecastCapacity.Timestamp"},
                    {"WarningThreshold", "dbo.NodesForecastCapacity.WarningThreshold"}
            };
        }
        
        /// <summary>
        /// This property is ReadOnly and absent from propertyMapping, and as an auto-property its
        /// setter reports nothing through SetValue.
        /// </summary>
        [PropertyAttribute("DetailsUrl", ReadOnly=true)]
        public string DetailsUrl { get; set; }
        
        /// <summary>
        /// InstanceId is the key, unlike NodesCustomProperties and NodesStats, where NodeID is.
        /// </summary>
        [PropertyAttribute("InstanceId", Key=true)]
        public int? InstanceId
        {
            get
            {
                return _InstanceId;
            }
            set
            {
                // SetValue runs first; if it throws, _InstanceId keeps its old value.
                SetValue("InstanceId", value);
                _InstanceId = value;
            }
        }
        
        /// <summary>
        /// Like DetailsUrl, this is a ReadOnly auto-property with no propertyMapping entry.
        /// </summary>
        [PropertyAttribute("InstanceUri", ReadOnly=true)]
        public string InstanceUri { get; set; }
        
        /// <summary>
        /// An auto-property, so it is never filled by GetNode, which writes only _Node.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty=true)]
        public Nodes Node { get; set; }
        
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
        public List<Nodes> AssociatedNode
        {
            get
            {
                // Returns null when CastCollection yields null, for instance before GetNode has
                // run; otherwise it returns a fresh copy of the cached list.
                List<Nodes> navObjects = CastCollection<Nodes>(_Node);
                if (navObjects != null) {
                    return navObjects.ToList();
                }
                return null;
            }
        }
        
        public List<Nodes> GetNode(SwisContext ctx)
        {
            // Both argument checks come before the query, and an empty Uri string is rejected the
            // same way as null.
            if ((ctx == null)) {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) {
                throw new ArgumentNullException("Uri");
            }
            // Filters on the ForecastCapacity navigation of Nodes, so only nodes whose forecast
            // entity has this exact Uri are returned. ToList runs the query once.
            List<Nodes> navObjects = (from p in ctx.Entity<Nodes>()
                        where (p.ForecastCapacity.Uri == Uri)
                select p).ToList();
            // Overwrites the cache, so AssociatedNode shows this result until the next GetNode
            // call.
            _Node = CastCollection<object>(navObjects);
            return navObjects;
        }

        public static NodesForecastCapacity Create(SwisContext db, NodesForecastCapacity entityToCreate)
        {
            // The call leaves the type argument of Create to inference from entityToCreate.
            return Create(db, "Orion.NodesForecastCapacity", entityToCreate);
        }
        
        public NodesForecastCapacity Create(SwisContext db)
        {
            return Create(db, "Orion.NodesForecastCapacity", this);
        }
        
        public static NodesForecastCapacity Read(SwisContext db, string Uri)
        {
            return Read<NodesForecastCapacity>(db, Uri);
        }
        
        public NodesForecastCapacity Read(SwisContext db)
        {
            // Reads by this entity's current Uri.
            return Read<NodesForecastCapacity>(db, Uri);
        }
        
        public static void Update(SwisContext db, NodesForecastCapacity entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Passes this object to the static Update overload above.
            Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, NodesForecastCapacity entityToDelete)
        {
            Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, NodesForecastCapacity[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            Delete(db, this);
        }
    }
}
