/*
 * Carries the Orion.NodesStats entity keyed by NodeID: response-time, CPU, memory, load-average,
 * uptime and buffer figures, plus a link back to Nodes. Its propertyMapping takes most columns
 * from dbo.NodesStatistics, but NodeID, TotalMemory and Description from dbo.NodesData, so one
 * entity spans two tables. Each statistic has a nullable backing field behind a property whose
 * setter reports through SetValue before storing the value. GetNode loads the nodes whose Stats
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
    
    [EntityAttribute("Orion.NodesStats")]
    public class NodesStats : ExtensionEntity, ISwisEntity
    {
        /// <summary>
        /// There is one backing field for each mapped name except Description. Each is nullable, so
        /// an absent value is distinct from zero. Response times, CPUCount and CPULoad are short;
        /// the load averages and buffer counters are double; MemoryUsed, PercentLoss, SystemUpTime
        /// and TotalMemory are float; PercentMemoryUsed is int.
        /// </summary>
        private short? _AvgResponseTime;
        private double? _BufferBgMissThisHour;
        private double? _BufferBgMissToday;
        private double? _BufferHgMissThisHour;
        private double? _BufferHgMissToday;
        private double? _BufferLgMissThisHour;
        private double? _BufferLgMissToday;
        private double? _BufferMdMissThisHour;
        private double? _BufferMdMissToday;
        private double? _BufferNoMemThisHour;
        private double? _BufferNoMemToday;
        private double? _BufferSmMissThisHour;
        private double? _BufferSmMissToday;
        /// <summary>
        /// As short? fields, CPUCount and CPULoad hold at most 32767, and an int source needs an
        /// explicit cast before it can be assigned.
        /// </summary>
        private short? _CPUCount;
        private short? _CPULoad;
        /// <summary>
        /// Stores whatever DateTime it is given; no time-zone or Kind conversion happens in this
        /// class.
        /// </summary>
        private DateTime? _LastBoot;
        /// <summary>
        /// The fields follow alphabetical order, which places LoadAverage15 before LoadAverage5.
        /// </summary>
        private double? _LoadAverage1;
        private double? _LoadAverage15;
        private double? _LoadAverage5;
        private short? _MaxResponseTime;
        private float? _MemoryUsed;
        private short? _MinResponseTime;
        private int? _NodeID;
        private float? _PercentLoss;
        /// <summary>
        /// An int, unlike the float PercentLoss, so it holds whole numbers only.
        /// </summary>
        private int? _PercentMemoryUsed;
        private short? _ResponseTime;
        private float? _SystemUpTime;
        private float? _TotalMemory;
        /// <summary>
        /// Holds the last GetNode result as objects for AssociatedNode.
        /// </summary>
        private List<object> _Node;
        
        
        public NodesStats()
        {
            // Description, NodeID and TotalMemory map into dbo.NodesData, and every other name
            // maps into dbo.NodesStatistics. Description has no property in this class, so it is
            // mapped but has no setter here.
            propertyMapping = new Dictionary<string, string>() {
                    {"AvgResponseTime", "dbo.NodesStatistics.AvgResponseTime"},
                    {"BufferBgMissThisHour", "dbo.NodesStatistics.BufferBgMissThisHour"},
                    {"BufferBgMissToday", "dbo.NodesStatistics.BufferBgMissToday"},
                    {"BufferHgMissThisHour", "dbo.NodesStatistics.BufferHgMissThisHour"},
                    {"BufferHgMissToday", "dbo.NodesStatistics.BufferHgMissToday"},
                    {"BufferLgMissThisHour", "dbo.NodesStatistics.BufferLgMissThisHour"},
                    {"BufferLgMissToday", "dbo.NodesStatistics.BufferLgMissToday"},
                    {"BufferMdMissThisHour", "dbo.NodesStatistics.BufferMdMissThisHour"},
                    {"BufferMdMissToday", "dbo.NodesStatistics.BufferMdMissToday"},
                    {"BufferNoMemThisHour", "dbo.NodesStatistics.BufferNoMemThisHour"},
                    {"BufferNoMemToday", "dbo.NodesStatistics.BufferNoMemToday"},
                    {"BufferSmMissThisHour", "dbo.NodesStatistics.BufferSmMissThisHour"},
                    {"BufferSmMissToday", "dbo.NodesStatistics.BufferSmMissToday"},
                    {"CPUCount", "dbo.NodesStatistics.CPUCount"},
                    {"CPULoad", "dbo.NodesStatistics.CPULoad"},
                    {"Description", "dbo.NodesData.Description"},
                    {"LastBoot", "dbo.NodesStatistics.LastBoot"},
                    {"LoadAverage1", "dbo.NodesStatistics.LoadAverage1"},
                    {"LoadAverage15", "dbo.NodesStatistics.LoadAverage15"},
                    {"LoadAverage5", "dbo.NodesStatistics.LoadAverage5"},
                    {"MaxResponseTime", "dbo.NodesStatistics.MaxResponseTime"},
                    {"MemoryUsed", "dbo.NodesStatistics.MemoryUsed"},
                    {"MinResponseTime", "dbo.NodesStatistics.MinResponseTime"},
                    {"NodeID", "dbo.NodesData.NodeID"},
                    {"PercentLoss", "dbo.NodesStatistics.PercentLoss"},
                    {"PercentMemoryUsed", "dbo.NodesStatistics.PercentMemoryUsed"},
                    {"ResponseTime", "dbo.NodesStatistics.ResponseTime"},
                    {"SystemUpTime", "dbo.NodesStatistics.SystemUpTime"},
                    {"TotalMemory", "dbo.NodesData.TotalMemory"}
            };
        }
        
        /// <summary>
        /// Every statistic below follows the same pattern: the getter returns the field, and the
        /// setter calls SetValue with the property's own name, which must equal its propertyMapping
        /// key, then assigns the field.
        /// </summary>
        [PropertyAttribute("AvgResponseTime")]
        public short? AvgResponseTime
        {
            get
            {
                return _AvgResponseTime;
            }
            set
            {
                // SetValue comes first; if it throws, the field still holds the prior value.
                SetValue("AvgResponseTime", value);
                _AvgResponseTime = value;
            }
        }
        
        /// <summary>
        /// The buffer figures come in ThisHour/Today pairs, each mapped to its own NodesStatistics
        /// column; nothing in this class derives one value of a pair from the other.
        /// </summary>
        [PropertyAttribute("BufferBgMissThisHour")]
        public double? BufferBgMissThisHour
        {
            get
            {
                return _BufferBgMissThisHour;
            }
            set
            {
                // The string passed to SetValue is typed by hand in each setter, so renaming a
                // property without changing this literal and the mapping key would break the link.
                SetValue("BufferBgMissThisHour", value);
                _BufferBgMissThisHour = value;
            }
        }
        
        /// <summary>
        /// Today counterpart of the previous property, with its own independent field.
        /// </summary>
        [PropertyAttribute("BufferBgMissToday")]
        public double? BufferBgMissToday
        {
            get
            {
                return _BufferBgMissToday;
            }
            set
            {
                SetValue("BufferBgMissToday", value);
                _BufferBgMissToday = value;
            }
        }
        
        [PropertyAttribute("BufferHgMissThisHour")]
        public double? BufferHgMissThisHour
        {
            get
            {
                return _BufferHgMissThisHour;
            }
            set
            {
                SetValue("BufferHgMissThisHour", value);
                _BufferHgMissThisHour = value;
            }
        }
        
        [PropertyAttribute("BufferHgMissToday")]
        public double? BufferHgMissToday
        {
            get
            {
                return _BufferHgMissToday;
            }
            set
            {
                SetValue("BufferHgMissToday", value);
                _BufferHgMissToday = value;
            }
        }
        
        [PropertyAttribute("BufferLgMissThisHour")]
        public double? BufferLgMissThisHour
        {
            get
            {
                return _BufferLgMissThisHour;
            }
            set
            {
                SetValue("BufferLgMissThisHour", value);
                _BufferLgMissThisHour = value;
            }
        }
        
        [PropertyAttribute("BufferLgMissToday")]
        public double? BufferLgMissToday
        {
            get
            {
                return _BufferLgMissToday;
            }
            set
            {
                SetValue("BufferLgMissToday", value);
                _BufferLgMissToday = value;
            }
        }
        
        [PropertyAttribute("BufferMdMissThisHour")]
        public double? BufferMdMissThisHour
        {
            get
            {
                return _BufferMdMissThisHour;
            }
            set
            {
                SetValue("BufferMdMissThisHour", value);
                _BufferMdMissThisHour = value;
            }
        }
        
        [PropertyAttribute("BufferMdMissToday")]
        public double? BufferMdMissToday
        {
            get
            {
                return _BufferMdMissToday;
            }
            set
            {
                SetValue("BufferMdMissToday", value);
                _BufferMdMissToday = value;
            }
        }
        
        /// <summary>
        /// The BufferNoMem pair follows the same pattern as the Bg, Hg, Lg, Md and Sm pairs.
        /// </summary>
        [PropertyAttribute("BufferNoMemThisHour")]
        public double? BufferNoMemThisHour
        {
            get
            {
                return _BufferNoMemThisHour;
            }
            set
            {
                SetValue("BufferNoMemThisHour", value);
                _BufferNoMemThisHour = value;
            }
        }
        
        [PropertyAttribute("BufferNoMemToday")]
        public double? BufferNoMemToday
        {
            get
            {
                return _BufferNoMemToday;
            }
            set
            {
                SetValue("BufferNoMemToday", value);
                _BufferNoMemToday = value;
            }
        }
        
        /// <summary>
        /// The Sm pair comes last in alphabetical order, after NoMem.
        /// </summary>
        [PropertyAttribute("BufferSmMissThisHour")]
        public double? BufferSmMissThisHour
        {
            get
            {
                return _BufferSmMissThisHour;
            }
            set
            {
                SetValue("BufferSmMissThisHour", value);
                _BufferSmMissThisHour = value;
            }
        }
        
        [PropertyAttribute("BufferSmMissToday")]
        public double? BufferSmMissToday
        {
            get
            {
                return _BufferSmMissToday;
            }
            set
            {
                SetValue("BufferSmMissToday", value);
                _BufferSmMissToday = value;
            }
        }
        
        /// <summary>
        /// CPUCount is a short? and is set independently of CPULoad.
        /// </summary>
        [PropertyAttribute("CPUCount")]
        public short? CPUCount
        {
            get
            {
                return _CPUCount;
            }
            set
            {
                SetValue("CPUCount", value);
                _CPUCount = value;
            }
        }
        
        /// <summary>
        /// CPULoad shares the short range limit noted at the fields.
        /// </summary>
        [PropertyAttribute("CPULoad")]
        public short? CPULoad
        {
            get
            {
                return _CPULoad;
            }
            set
            {
                SetValue("CPULoad", value);
                _CPULoad = value;
            }
        }
        
        /// <summary>
        /// The only DateTime statistic; null means no value rather than DateTime.MinValue.
        /// </summary>
        [PropertyAttribute("LastBoot")]
        public DateTime? LastBoot
        {
            get
            {
                return _LastBoot;
            }
            set
            {
                SetValue("LastBoot", value);
                _LastBoot = value;
            }
        }
        
        /// <summary>
        /// The three load averages are separate double fields, and no relation between them is
        /// enforced here.
        /// </summary>
        [PropertyAttribute("LoadAverage1")]
        public double? LoadAverage1
        {
            get
            {
                return _LoadAverage1;
            }
            set
            {
                SetValue("LoadAverage1", value);
                _LoadAverage1 = value;
            }
        }
        
        [PropertyAttribute("LoadAverage15")]
        public double? LoadAverage15
        {
            get
            {
                return _LoadAverage15;
            }
            set
            {
                SetValue("LoadAverage15", value);
                _LoadAverage15 = value;
            }
        }
        
        [PropertyAttribute("LoadAverage5")]
        public double? LoadAverage5
        {
            get
            {
                return _LoadAverage5;
            }
            set
            {
                SetValue("LoadAverage5", value);
                _LoadAverage5 = value;
            }
        }
        
        /// <summary>
        /// MaxResponseTime and MinResponseTime are stored independently; nothing here keeps Min at
        /// or below Max, or AvgResponseTime between them.
        /// </summary>
        [PropertyAttribute("MaxResponseTime")]
        public short? MaxResponseTime
        {
            get
            {
                return _MaxResponseTime;
            }
            set
            {
                SetValue("MaxResponseTime", value);
                _MaxResponseTime = value;
            }
        }
        
        /// <summary>
        /// MemoryUsed maps to dbo.NodesStatistics and TotalMemory to dbo.NodesData. Nothing here
        /// recomputes PercentMemoryUsed from them, so each of the three is set on its own.
        /// </summary>
        [PropertyAttribute("MemoryUsed")]
        public float? MemoryUsed
        {
            get
            {
                return _MemoryUsed;
            }
            set
            {
                SetValue("MemoryUsed", value);
                _MemoryUsed = value;
            }
        }
        
        [PropertyAttribute("MinResponseTime")]
        public short? MinResponseTime
        {
            get
            {
                return _MinResponseTime;
            }
            set
            {
                SetValue("MinResponseTime", value);
                _MinResponseTime = value;
            }
        }
        
        /// <summary>
        /// NodeID is the key and is taken from dbo.NodesData.NodeID, not from the statistics table.
        /// </summary>
        [PropertyAttribute("NodeID", Key=true)]
        public int? NodeID
        {
            get
            {
                return _NodeID;
            }
            set
            {
                // If SetValue throws, the key field is left unchanged.
                SetValue("NodeID", value);
                _NodeID = value;
            }
        }
        
        /// <summary>
        /// A float, so fractional values survive, unlike PercentMemoryUsed.
        /// </summary>
        [PropertyAttribute("PercentLoss")]
        public float? PercentLoss
        {
            get
            {
                return _PercentLoss;
            }
            set
            {
                SetValue("PercentLoss", value);
                _PercentLoss = value;
            }
        }
        
        /// <summary>
        /// An int; assigning a fractional value requires an explicit cast, which truncates it.
        /// </summary>
        [PropertyAttribute("PercentMemoryUsed")]
        public int? PercentMemoryUsed
        {
            get
            {
                return _PercentMemoryUsed;
            }
            set
            {
                SetValue("PercentMemoryUsed", value);
                _PercentMemoryUsed = value;
            }
        }
        
        /// <summary>
        /// ResponseTime is a short?, like the Avg, Min and Max response times.
        /// </summary>
        [PropertyAttribute("ResponseTime")]
        public short? ResponseTime
        {
            get
            {
                return _ResponseTime;
            }
            set
            {
                SetValue("ResponseTime", value);
                _ResponseTime = value;
            }
        }
        
        /// <summary>
        /// SystemUpTime is stored as float?, so very large values lose precision beyond about seven
        /// significant digits.
        /// </summary>
        [PropertyAttribute("SystemUpTime")]
        public float? SystemUpTime
        {
            get
            {
                return _SystemUpTime;
            }
            set
            {
                SetValue("SystemUpTime", value);
                _SystemUpTime = value;
            }
        }
        
        /// <summary>
        /// The only float statistic that maps into dbo.NodesData.
        /// </summary>
        [PropertyAttribute("TotalMemory")]
        public float? TotalMemory
        {
            get
            {
                return _TotalMemory;
            }
            set
            {
                SetValue("TotalMemory", value);
                _TotalMemory = value;
            }
        }
        
        /// <summary>
        /// An auto-property, not in propertyMapping, so it is not reported through SetValue and
        /// GetNode does not fill it.
        /// </summary>
        [PropertyAttribute("Node", NavigationProperty=true)]
        public Nodes Node { get; set; }
        
        [PropertyAttribute("AssociatedNode", NavigationPropertyCollection=true)]
        public List<Nodes> AssociatedNode
        {
            get
            {
                // Returns null when CastCollection yields null, for instance before GetNode has
                // run; otherwise it returns a new list copied from the cache.
                List<Nodes> navObjects = CastCollection<Nodes>(_Node);
                if (navObjects != null) {
                    return navObjects.ToList();
                }
                return null;
            }
        }
        
        public List<Nodes> GetNode(SwisContext ctx)
        {
            // Both checks come before any query; an empty Uri string counts as missing.
            if ((ctx == null)) {
                throw new ArgumentNullException("ctx");
            }
            if (string.IsNullOrEmpty(this.Uri)) {
                throw new ArgumentNullException("Uri");
            }
            // Matches nodes through their Stats navigation on this exact Uri, and ToList
            // materialises the result immediately.
            List<Nodes> navObjects = (from p in ctx.Entity<Nodes>()
                        where (p.Stats.Uri == Uri)
                select p).ToList();
            // Replaces any earlier cache, so AssociatedNode reflects this call.
            _Node = CastCollection<object>(navObjects);
            return navObjects;
        }

        public static NodesStats Create(SwisContext db, NodesStats entityToCreate)
        {
            // Passes the literal entity name Orion.NodesStats along with the entity to the
            // inherited Create overload.
            return Create(db, "Orion.NodesStats", entityToCreate);
        }
        
        public NodesStats Create(SwisContext db)
        {
            return Create(db, "Orion.NodesStats", this);
        }
        
        public static NodesStats Read(SwisContext db, string Uri)
        {
            return Read<NodesStats>(db, Uri);
        }
        
        public NodesStats Read(SwisContext db)
        {
            // Reads by this entity's current Uri; the method itself assigns nothing back into this
            // object.
            return Read<NodesStats>(db, Uri);
        }
        
        public static void Update(SwisContext db, NodesStats entityToUpdate, string[] propertySet = null)
        {
            Update(db, entityToUpdate, propertySet);
        }
        
        public void Update(SwisContext db, string[] propertySet = null)
        {
            // Passes this object to the static Update overload above, with propertySet unchanged.
            Update(db, this, propertySet);
        }
        
        public static void Delete(SwisContext db, NodesStats entityToDelete)
        {
            Delete(db, entityToDelete);
        }
        
        public static void BulkDelete(SwisContext db, NodesStats[] entitiesToDelete)
        {
            BulkDelete(db, entitiesToDelete);
        }
        
        public void Delete(SwisContext db)
        {
            Delete(db, this);
        }
    }
}
