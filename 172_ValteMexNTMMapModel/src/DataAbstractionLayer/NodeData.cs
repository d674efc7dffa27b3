/*
 * Describes one node on a map. Interfaces, volumes, style, size, label and the summarized flag are
 * data-contract members that are serialized with the map. DiscoveryResult, Masked and
 * AttachedConnections are excluded from serialization and exist only at runtime. The constructor
 * starts each node with a fresh Style and Label.
 */
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Models;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Drawing;
using ValteMex.NTM.Data.Models.Discovery;

namespace ValteMex.NTM.MapModel.DataAbstractionLayer
{
    [DataContract]
    public class NodeData : MapBaseObject
    {
        public NodeData()
            : base()
        {
            Style = new NodeStyle();
            Label = new LabelData();
        }

        [IgnoreDataMember]
        public DiscoveredNodeEntry DiscoveryResult { get; set; }

        [DataMember]
        public List<InterfaceData> Interfaces { get; set; }

        [DataMember]
        public List<VolumeData> Volumes { get; set; }

        [DataMember]
        public NodeStyle Style { get; set; }

        [IgnoreDataMember]
        public bool Masked { get; set; }

        [DataMember]
        public System.Drawing.SizeF Size { get; set; }

        [DataMember]
        public LabelData Label { get; set; }

        [DataMember]
        public bool IsSummarized { get; set; }

        /// <summary>
        /// Marked for both XmlSerializer and the data-contract serializer to skip, so this count is
        /// never written by either one.
        /// </summary>
        [XmlIgnore]
        [IgnoreDataMember]
        public int AttachedConnections { get; set; }

        public override string ToString()
        {
            // Without a discovery result the base text is used; otherwise the discovered NodeID
            // comes first.
            if (DiscoveryResult == null)
                return base.ToString();
            return string.Format("{0}: {1}",DiscoveryResult.NodeID, DiscoveryResult);
        }
        /// <summary>
        /// The copy shares the DiscoveryResult, Interfaces and Volumes references with the original
        /// but gets Clone results for Label and Style, so moving the copy's Style leaves the
        /// original's location unchanged; Hidden and Id are inherited members copied by value.
        /// </summary>
        public NodeData ShallowCopy()
        {
            return new NodeData()
            {
                DiscoveryResult = DiscoveryResult,
                Interfaces = Interfaces,
                Volumes = Volumes,
                AttachedConnections = AttachedConnections,
                Hidden = Hidden,
                Id = Id,
                Label = Label.Clone(),
                Masked = Masked,
                Size = Size,
                Style = Style.Clone(),
                IsSummarized = IsSummarized
            };
        }
    }
}
