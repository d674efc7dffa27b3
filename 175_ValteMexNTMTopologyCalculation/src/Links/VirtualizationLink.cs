using System;
using ValteMex.Orion.Topology.Framework.Common;
using ValteMex.Orion.Topology.Framework.Engine;

namespace ValteMex.NTM.Topology.Calculation.Links
{
	public class VirtualizationLink : ILinkTo, IEquatable<ILinkTo>, IEquatable<VirtualizationLink>
	{
		public NID SourceNodeId { get; private set; }

		public NID TargetNodeId { get; private set; }

		public string Generator { get { return "VirtualizationLink"; } }

		/// <summary>
		///     Initializes a new instance of the <see cref="VirtualizationLink"/> class.
		/// </summary>
		/// <param name="sourceId">The source node identifier.</param>
		/// <param name="targetId">The target node identifier.</param>
		public VirtualizationLink(NID sourceId, NID targetId)
		{
			SourceNodeId = sourceId;
			TargetNodeId = targetId;
		}

		/// <summary>
		///     Copies this instance.
		/// </summary>
		public ILinkTo Copy()
		{
			// Each identifier is rebuilt from its Value rather than passed on as is.
			return new VirtualizationLink(new NID(SourceNodeId.Value), new NID(TargetNodeId.Value));
		}

		/// <summary>
		///     Creates the inverted link.
		///     If A is linked to B, the inverted version would be a promise that B is linked to A.
		/// </summary>
		public Maybe<ILinkTo> CreateInverted()
		{
			// Always returns Some, as a virtualization link can always be reversed; the inverse
			// reuses the existing identifiers.
			return Maybe.Some<ILinkTo>(new VirtualizationLink(TargetNodeId, SourceNodeId));
		}

		/// <summary>
		///     Determines whether the specified <see cref="object" />, is equal to this instance.
		/// </summary>
		/// <param name="other">The <see cref="object" /> to compare with this instance.</param>
		/// <returns>
		///     <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(ILinkTo other)
		{
			// Any other ILinkTo type, or null, casts to null and so compares unequal.
			return Equals(other as VirtualizationLink);
		}

		/// <summary>
		///     Determines whether the specified <see cref="VirtualizationLink" />, is equal to this instance.
		/// </summary>
		/// <param name="other">The <see cref="VirtualizationLink" /> to compare with this instance.</param>
		/// <returns>
		///     <c>true</c> if the specified <see cref="VirtualizationLink" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public bool Equals(VirtualizationLink other)
		{
			// Also catches failed casts from the object and ILinkTo overloads.
			if (other == null) return false;
			// Equality depends on direction, so a link and its inverse are never equal unless
			// source and target match.
			if (!SourceNodeId.Equals(other.SourceNodeId)) return false;

			return TargetNodeId.Equals(other.TargetNodeId);
		}

		/// <summary>
		///     Returns a hash code for this instance.
		/// </summary>
		/// <returns>
		///     A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
		/// </returns>
		public override int GetHashCode()
		{
			// XOR makes A→B and B→A hash alike, though Equals tells them apart; any link whose
			// source equals its target hashes to 0.
			return SourceNodeId.GetHashCode() ^ TargetNodeId.GetHashCode();
		}

		/// <summary>
		///     Determines whether the specified <see cref="Object" />, is equal to this instance.
		/// </summary>
		/// <param name="obj">The <see cref="Object" /> to compare with this instance.</param>
		/// <returns>
		///     <c>true</c> if the specified <see cref="Object" /> is equal to this instance; otherwise, <c>false</c>.
		/// </returns>
		public override bool Equals(object obj)
		{
			return Equals(obj as VirtualizationLink);
		}

		/// <summary>
		///     Returns a <see cref="System.String" /> that represents this instance.
		/// </summary>
		/// <returns>
		///     A <see cref="System.String" /> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return "Src: " + SourceNodeId + " Target: " + TargetNodeId + " (" + Generator + ")";
		}
	}
}
