/*
 * Represents a node's network segment as either a subnet or an explicit IP range, and merges the
 * segments of duplicate nodes. Merge reads feature 342 from both nodes, skips pairs that do not
 * intersect, and otherwise replaces the existing node's feature with the widest combination. That
 * is the broader subnet, the hull of two ranges, or, for a mix, either the subnet or a hull range.
 * IsIntersected and the merge helpers reduce every segment to its first and last IPv4 addresses
 * and sort them with the IPv4 comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ValteMex.NTM.Common;
using ValteMex.NTM.Common.Helpers;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Topology.Calculation.Features;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;
using ValteMex.Orion.Topology.Framework.Features;
using ValteMex.Logging;

namespace ValteMex.NTM.Topology.Calculation.Features
{
    public class NetworkSegment : IEquatable<NetworkSegment>, IGetHash, IFeatureMerge, IFeature
    {
        /// <summary>
        /// Feature identifier that Merge reads; NetworkSegmentProvider reads nodes with the same
        /// value 342, so both must stay equal.
        /// </summary>
        private const int NetworkSegmentFeatureId = 342;
        private static readonly Log log = new Log();
        private readonly IPv4AddressComparer addressComparer = new IPv4AddressComparer();

		public Subnet Subnet
		{
			get; private set;
		}

		public IpAddressRange Range
		{
			get; private set;
		}

		/// <summary>
		/// Construction sets exactly one of Subnet and Range, and Type is derived from whether
		/// Subnet is non-null; a subnet needs both IP and mask text.
		/// </summary>
		public NetworkSegment(Subnet subnet)
		{
			if (subnet == null || string.IsNullOrEmpty(subnet.SubnetIP) || string.IsNullOrEmpty(subnet.SubnetMask))
				throw new ArgumentNullException("subnet");

			Subnet = subnet;
		}

		public NetworkSegment(IpAddressRange range)
		{
			if (range == null)
				throw new ArgumentNullException("range");

			Range = range;
		}

		/// <summary>
		/// Segments of different kinds are never equal, even when a subnet and a range cover the
		/// same addresses.
		/// </summary>
		public bool Equals(NetworkSegment other)
		{
			if (other == null)
				return false;

			if (other.Type != Type)
				return false;

			switch (Type)
			{
				case NetworkSegmentType.Range:
					return Range.Equals(other.Range);
				case NetworkSegmentType.Subnet:
					return Subnet.Equals(other.Subnet);
				default:
					return true;
			}
		}

		public int FeatureID => NetworkSegmentFeatureId;

		/// <summary>
		/// Only one component is ever non-null, so the sum equals that component's hash code.
		/// </summary>
		public int GetHash()
		{
			return ComputeHashBySum();
		}

		/// <summary>
		/// Returns true only when the existing node's segment was set or changed; a duplicate
		/// without a segment, or one that does not intersect, leaves the existing node untouched.
		/// </summary>
		public bool Merge(INode existingNode, INode duplicate)
        {
            Maybe<NetworkSegment> existingSegment = existingNode.GetFeature<NetworkSegment>(NetworkSegmentFeatureId);
            Maybe<NetworkSegment> duplicateSegment = duplicate.GetFeature<NetworkSegment>(NetworkSegmentFeatureId);
            if (duplicateSegment.IsNone)
                return false;

            
            // The existing node had no segment, so it simply takes the duplicate's.
            if (existingSegment.IsNone)
            {
                existingNode.SetFeature(duplicateSegment.Value);
                return true;
            }

            if (!existingSegment.Value.IsIntersected(duplicateSegment.Value))
            {
                log.WarnFormat("Segment {0} does not intersects with {1}. Skipping merge.",
                    existingSegment.Value.ToString(), duplicateSegment.Value.ToString());
                return false;
            }

            NetworkSegment mergedSegment;
            // subnet handle
            if(existingSegment.Value.Type == NetworkSegmentType.Subnet
                && duplicateSegment.Value.Type == NetworkSegmentType.Subnet)
            {
                mergedSegment = HandleSubnetsMerge(existingSegment.Value.Subnet, duplicateSegment.Value.Subnet);
                existingNode.SetFeature(mergedSegment);
                // SetFeature runs even when the result equals the old segment; the return value
                // reports whether anything actually changed.
                return !existingSegment.Value.Equals(mergedSegment);
            }

            // range handle
            if (existingSegment.Value.Type == NetworkSegmentType.Range
                && duplicateSegment.Value.Type == NetworkSegmentType.Range)
            {
                mergedSegment = HandleRangesMerge(existingSegment.Value.Range,
                    duplicateSegment.Value.Range);
                existingNode.SetFeature(mergedSegment);
                return !existingSegment.Value.Equals(mergedSegment);
            }

            // For mixed kinds the subnet is passed first whichever node it came from, so the
            // helper sees the same arguments either way.
            mergedSegment = existingSegment.Value.Type == NetworkSegmentType.Subnet
                ? HandleSubnetVsRangeMerge(existingSegment.Value.Subnet, duplicateSegment.Value.Range)
                : HandleSubnetVsRangeMerge(duplicateSegment.Value.Subnet, existingSegment.Value.Range);

            existingNode.SetFeature(mergedSegment);
            return !existingSegment.Value.Equals(mergedSegment);

            
        }

        public NetworkSegmentType Type
        {
            get { return Subnet != null ? NetworkSegmentType.Subnet : NetworkSegmentType.Range; }
        }

        public bool IsIntersected(NetworkSegment other)
        {
            IPAddress start;
            IPAddress end;
            GetSegmentStartAndEnd(this, out start, out end);
            IPAddress otherStart;
            IPAddress otherEnd;
            GetSegmentStartAndEnd(other, out otherStart, out otherEnd);

            // Shared endpoints count as intersecting and are handled first, since IndexOf would
            // find only the first of two equal addresses in the sorted list.
            if (start.Equals(otherEnd) 
                || start.Equals(otherStart)
                || end.Equals(otherStart)
                || end.Equals(otherEnd)) 
                return true;

            var addressList = new List<IPAddress> {start, end, otherStart, otherEnd};
            addressList.Sort(addressComparer);
            var isSegmentAndOtherSegmentIntersected = Math.Abs(addressList.IndexOf(start) - addressList.IndexOf(end)) == 2;
            var isSegmentIncludeOtherSegment = addressList.IndexOf(start) == 0 && addressList.IndexOf(end) == addressList.Count -1;
            var isOtherSegmentIncludeSegment = addressList.IndexOf(otherStart) == 0 && addressList.IndexOf(otherEnd) == addressList.Count - 1;
            return isSegmentAndOtherSegmentIntersected || isSegmentIncludeOtherSegment || isOtherSegmentIncludeSegment;
        }

        /// <summary>
        /// Range ends are parsed from text on every call, so a malformed address makes
        /// IPAddress.Parse throw a FormatException here.
        /// </summary>
        private void GetSegmentStartAndEnd(NetworkSegment segment, out IPAddress start, out IPAddress end)
        {
            if (segment.Type == NetworkSegmentType.Subnet)
            {
                SubnetHelper.GetStartEndAddressForSubnet(segment.Subnet, out start, out end);
                return;
            }
            start = IPAddress.Parse(segment.Range.Start);
            end = IPAddress.Parse(segment.Range.End);
        }

        /// <summary>
		/// Computes the key by simple sum.
		/// </summary>
		private int ComputeHashBySum()
		{
			int sum = 0;
			sum += Subnet == null ? 0 : Subnet.GetHashCode();
			sum += Range == null ? 0 : Range.GetHashCode();
			return sum;
		}

        private NetworkSegment HandleSubnetVsRangeMerge(Subnet subnet, IpAddressRange range)
        {
            var rangeFirst = IPAddress.Parse(range.Start);
            var rangeLast = IPAddress.Parse(range.End);
            if (subnet.AdressInSubnet(rangeFirst) && subnet.AdressInSubnet(rangeLast))
            {
                return new NetworkSegment(subnet);
            }
            IPAddress subnetFirstIpAddress;
            IPAddress subnetLastIpAddress;
            SubnetHelper.GetStartEndAddressForSubnet(subnet, out subnetFirstIpAddress, out subnetLastIpAddress);
            var addressList = new List<IPAddress> { rangeFirst, rangeLast, subnetFirstIpAddress, subnetLastIpAddress };
            addressList.Sort(addressComparer);
            return new NetworkSegment(new IpAddressRange(addressList.First().ToString(), addressList.Last().ToString()));
        }

        /// <summary>
        /// Returns the hull of both ranges; Merge calls this only after IsIntersected succeeded, so
        /// the hull never bridges a gap between disjoint ranges.
        /// </summary>
        private NetworkSegment HandleRangesMerge(IpAddressRange rangeA, IpAddressRange rangeB)
        {
            var aFirstIpAddress = IPAddress.Parse(rangeA.Start);
            var aLastIpAddress = IPAddress.Parse(rangeA.End);
            var bFirstIpAddress = IPAddress.Parse(rangeB.Start);
            var bLastIpAddress = IPAddress.Parse(rangeB.End);
            var addressList = new List<IPAddress> { aFirstIpAddress, aLastIpAddress, bFirstIpAddress, bLastIpAddress };
            addressList.Sort(addressComparer);
            return new NetworkSegment(new IpAddressRange(addressList.First().ToString(), addressList.Last().ToString()));
            
        }

        private NetworkSegment HandleSubnetsMerge(Subnet subnetA, Subnet subnetB)
        {
            var broader = addressComparer.Compare(IPAddress.Parse(subnetA.SubnetMask),
                IPAddress.Parse(subnetB.SubnetMask)) <= 0 ? subnetA : subnetB;
            var mask = broader.SubnetMask;
            // The subnet IP comes from the same subnet as the mask, the broader one.
            return new NetworkSegment(new Subnet(broader.SubnetIP, mask));
        }

        /// <summary>
        /// This text appears in the warning that Merge logs when it skips segments that do not
        /// intersect.
        /// </summary>
        public override string ToString()
        {
            return string.Format("NetworkSegment: {0}",
                Type == NetworkSegmentType.Subnet
                    ? string.Format("Subnet: [IP - {0};Mask{1}]", Subnet.SubnetIP, Subnet.SubnetMask)
                    : string.Format("Range: [Start - {0}; End - {1}]", Range.Start, Range.End));
        }

        /// <summary>
        /// IPv6 addresses are never contained. For a range both bounds are inclusive: the address
        /// must compare at or above Start and not above End.
        /// </summary>
        public bool ContainsIP(IpAddress ip)
        {
            if (ip.IsIPv6) return false;

            if (Type == NetworkSegmentType.Subnet)
                return Subnet.AdressInSubnet(ip.ToIP());

            var iPv4AddressComparer = new IPv4AddressComparer();

            return iPv4AddressComparer.Compare(IPAddress.Parse(Range.Start), ip.ToIP()) <= 0 &&
                     !(iPv4AddressComparer.Compare(IPAddress.Parse(Range.End), ip.ToIP()) < 0);
        }
    }
}
