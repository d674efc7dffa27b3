/*
 * Represents the link that NetworkSegmentLinkProvider creates from a segment node to a member
 * node, identified only by its source and target node IDs. Equality and hashing use both IDs in
 * order, so a link and its inverse from CreateInverted count as different links. Copy builds fresh
 * NIDs from the same values.
 */
using System;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Common;

namespace ValteMex.NTM.Topology.Calculation.Links
{

    public class NetworkSegmentMembershipLink: ILinkTo, IEquatable<ILinkTo>, IEquatable<NetworkSegmentMembershipLink>
    {
         public bool Equals(ILinkTo other)
        {
            // A link of any other ILinkTo type never equals this one, even when it has the same
            // IDs.
            if (!(other is NetworkSegmentMembershipLink))
            {
                return false;
            }
            return Equals(other as NetworkSegmentMembershipLink);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as NetworkSegmentMembershipLink);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Multiplying the source hash by 397 keeps the result order-sensitive, so (A,B)
                // and (B,A) usually hash differently; unchecked lets the product wrap on overflow.
                return (SourceNodeId.GetHashCode() * 397) ^ TargetNodeId.GetHashCode();
            }
        }


        public ILinkTo Copy()
        {
            var sourceId = SourceNodeId;
            return new NetworkSegmentMembershipLink(new NID(sourceId.Value), new NID(TargetNodeId.Value));
        
        }

        public Maybe<ILinkTo> CreateInverted()
        {
            return Maybe.Some<ILinkTo>(new NetworkSegmentMembershipLink(TargetNodeId,  SourceNodeId));
        
        }

        public NID SourceNodeId { get; private set; }
        public NID TargetNodeId { get; private set; }


        public string Generator
        {
            get
            {
                // Always the class name, NetworkSegmentMembershipLink.
                return typeof(NetworkSegmentMembershipLink).Name;
            }
        }
     
        public NetworkSegmentMembershipLink(NID sourceNodeId, NID targetNodeId)
        {
            this.TargetNodeId = targetNodeId;
            this.SourceNodeId = sourceNodeId;
        }

        public bool Equals(NetworkSegmentMembershipLink other)
        {
            if (other == null)
            {
                return false;
            }

            var sourceId = SourceNodeId;
            if (sourceId.Equals(other.SourceNodeId))
            {
                return TargetNodeId.Equals(other.TargetNodeId);
            }

            return false;
        }       
    }
}
