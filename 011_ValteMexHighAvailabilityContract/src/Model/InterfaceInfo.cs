/*
 * Describes one network address of a node for the data contract: the IP address fixed at
 * construction, its subnet prefix length, its interface type and whether it is dynamic, with value
 * equality over all four.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
	using System;
	using System.Net;
	using System.Net.Sockets;
	using System.Runtime.Serialization;

	using ValteMex.Logging;

	[DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Pool")]
	[Serializable]
	public class InterfaceInfo
	{
		public InterfaceInfo(IPAddress ipAddress, InterfaceTypeEnum interfaceType)
		{
			this.IPAddress = ipAddress;
			this.InterfaceType = interfaceType;
		}

		[DataMember]
		public IPAddress IPAddress { get; private set; }

		[DataMember]
		public uint SubnetPrefixLength { get; set; }

		[DataMember]
		public InterfaceTypeEnum InterfaceType { get; set; }

		[DataMember]
		public bool IsDynamic { get; set; }

		public override string ToString()
		{
			return "InterfaceInfo {{ IPAddress: '{0}', SubnetPrefixLength: '{1}', InterfaceType: '{2}', IsDynamic: '{3}' }}".SafeFormat(this.IPAddress, this.SubnetPrefixLength, this.InterfaceType, this.IsDynamic);
		}

		#region Equality code

		/// <summary>
		/// Null-safe typed comparison; the static Equals call also treats two null addresses as
		/// equal.
		/// </summary>
		public bool Equals(InterfaceInfo other)
		{
			return other != null
			       && Equals(this.IPAddress, other.IPAddress)
			       && this.SubnetPrefixLength == other.SubnetPrefixLength
			       && this.InterfaceType == other.InterfaceType
			       && this.IsDynamic == other.IsDynamic;
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			if (this.GetType() != obj.GetType())
			{
				return false;
			}

			return this.Equals((InterfaceInfo)obj);
		}

		/// <summary>
		/// Combines the four compared values by multiplying by 397 and xoring, with the uint prefix
		/// and the enum cast to int. InterfaceType is settable, so changing it on an instance held
		/// as a hash key changes its hash.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				int hashCode = this.IPAddress != null ? this.IPAddress.GetHashCode() : 0;

				hashCode = (hashCode * 397) ^ (int)this.SubnetPrefixLength;
				hashCode = (hashCode * 397) ^ (int)this.InterfaceType;
				hashCode = (hashCode * 397) ^ this.IsDynamic.GetHashCode();

				return hashCode;
			}
		}

		#endregion
	}
}
