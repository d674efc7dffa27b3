/*
 * Holds one map's data. Nodes, edges, backgrounds, style, sidebar state and endpoint shapes are
 * serialized. Discovery history, the VLAN map, filters and discovered endpoints exist only at run
 * time and are marked IgnoreDataMember. NodeDataList keeps a ById dictionary in step with its list
 * through its own Add, AddRange, Remove and RemoveAll. The constructor creates all lists and
 * dictionaries, so a new MapData starts with no null collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.NTM.Data.Filters;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Models.Topology;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class MapData
    {
        private string mapPath;
        public const int EmptyId = -1;

        /// <summary>
        /// Raised on every set with the old and then the new path, before the field changes, even
        /// when the value is the same. Handlers that read MapPath still see the old value.
        /// </summary>
        public event Action<string, string> MapPathChanging;

        public string MapPath
        {
            get { return mapPath; }
            set
            {
                if (MapPathChanging != null)
                {
                    MapPathChanging(mapPath, value);
                }

                mapPath = value;
            }
        }

        public MapData()
        {
            Nodes = new NodeDataList();
            Edges = new EdgeDataList();
            Backgrounds = new List<Background>();
            EndPointShapes = new List<EndPointData>();
            SidebarState = new SidebarState();
            VlanMap = new List<VlanEntry>();
            FiltersManager = new FiltersManager();
            EndPoints= new Dictionary<int, List<DiscoveredNodeEntry>>();

            // ID starts at EmptyId (-1) until a caller assigns one. Name, MapStyle,
            // LastDiscoveryHistory and MergingFilter are left unset.
            ID = EmptyId;
        }

        [DataMember]
        public int ID { get; set; }

        /// <summary>
        /// DataContractSerializer does not write members marked IgnoreDataMember, and it runs no
        /// constructor when reading. After such a round trip these members are null, which is why
        /// CloneEdnPoints accepts a null EndPoints.
        /// </summary>
        [IgnoreDataMember]
        public DiscoveryHistory LastDiscoveryHistory { get; set; }
        [IgnoreDataMember]
        public List<VlanEntry> VlanMap { get; set; }

        [DataMember]
        public string Name { get; set; }

        private MergingFilter _mergingFilter;

        [IgnoreDataMember]
        public MergingFilter MergingFilter
        {
            // When nothing has been set, each get returns a new MergingFilter that is not stored.
            // Changes made to it are lost unless it is assigned back.
            get { return _mergingFilter ?? new MergingFilter(); }
            set { _mergingFilter = value; }
        }

        [DataMember]
        public bool HasDefaultMergingFilter { get; set; }

        [IgnoreDataMember]
        public Guid DiscoveryProfileId { get; set; }

        [DataMember]
        public NodeDataList Nodes { get; set; }

        [DataMember]
        public EdgeDataList Edges { get; set; }

        [DataMember]
        public List<Background> Backgrounds { get; set; }

        [DataMember]
        public MapStyle MapStyle { get; set; }

        [DataMember]
        public SidebarState SidebarState { get; set; }

        [IgnoreDataMember]
        public Dictionary<int, List<DiscoveredNodeEntry>> EndPoints { get; set; }

        [DataMember]
        public List<EndPointData> EndPointShapes { get; set; }

        [IgnoreDataMember]
        public FiltersManager FiltersManager { get; set; }
        public override string ToString()
        {
            return $"Map: {Name}";
        }
        public Dictionary<int, List<DiscoveredNodeEntry>> CloneEdnPoints()
        {
            // A null EndPoints gives an empty result. Each list is copied into a new List, so
            // adding or removing entries in the copy leaves the original untouched, but the
            // entries themselves are shared. A null list value makes the List constructor throw.
            return (EndPoints ?? new Dictionary<int, List<DiscoveredNodeEntry>>()).ToDictionary(endPoint => endPoint.Key, endPoint => new List<DiscoveredNodeEntry>(endPoint.Value));
        }
    }

    /// <summary>
    /// These members hide List methods rather than override them. ById therefore stays in step only
    /// when items go through these four methods on a NodeDataList-typed reference; Insert, Clear or
    /// a call through a List&lt;NodeData&gt; reference leave it unchanged.
    /// </summary>
    public class NodeDataList : List<NodeData>
    {
        public Dictionary<int, NodeData> ById { get; private set; }

        public NodeDataList()
        {
            ById = new Dictionary<int, NodeData>();
        }

        public new void Add(NodeData nodeData)
        {
            base.Add(nodeData);
            // Throws ArgumentException when ById already holds a node with the same Id.
            ById.Add(nodeData.Id, nodeData);
        }

        public new void AddRange(IEnumerable<NodeData> collection)
        {
            base.AddRange(collection);
            // The collection is enumerated a second time here, so a lazily built sequence is
            // evaluated twice.
            foreach (var source in collection)
            {
                ById.Add(source.Id, source);
            }
        }

        public new int RemoveAll(Predicate<NodeData> match)
        {
            // Matches are gathered first so the list is not changed while it is being searched.
            // Example: with three nodes of which two match, both leave the list and ById, and the
            // method returns 2.
            var allFindingNodes = FindAll(match);

            var count = allFindingNodes.Count;
            foreach (var nodeData in allFindingNodes)
            {
                ById.Remove(nodeData.Id);
                base.Remove(nodeData);
            }

            return count;
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the List.
        /// </summary>
        /// <param name="nodeData">The object to remove from the List.</param>
        public new void Remove(NodeData nodeData)
        {
            ById.Remove(nodeData.Id);
            base.Remove(nodeData);
        }
    }
}
