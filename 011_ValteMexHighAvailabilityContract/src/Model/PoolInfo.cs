/*
 * Pairs a pool id with its configuration, master id and current status for the data contract, with
 * value equality over those four.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
	using System;
	using System.Runtime.Serialization;

	using ValteMex.Logging;

	[DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Pool")]
	[Serializable]
    public class PoolInfo
    {
	    [DataMember]
	    public PoolStatus CurrentStatus;

	    /// <summary>
	    /// The id alone is the hash. It has a private setter, so the hash stays stable while status
	    /// or configuration change.
	    /// </summary>
	    public override int GetHashCode()
		{
		    return this.PoolId;
		}

		private bool Equals(PoolInfo other)
		{
			// The configuration is compared through its own value equality, and two null master
			// ids count as equal.
			return this.CurrentStatus == other.CurrentStatus &&
					this.PoolId == other.PoolId &&
					Equals(this.PoolConfiguration, other.PoolConfiguration) &&
					this.PoolMasterId == other.PoolMasterId;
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
			if (obj.GetType() != this.GetType())
			{
				return false;
			}
			return Equals((PoolInfo)obj);
		}

		public PoolInfo(int poolId, PoolConfiguration poolConfiguration)
		{
			// The constructor rejects a null configuration, but the public setter accepts one
			// later.
			if (poolConfiguration == null)
			{
				throw new ArgumentNullException(nameof(poolConfiguration));
			}
			this.PoolId = poolId;
			this.PoolConfiguration = poolConfiguration;
		}

		[DataMember]
		public int PoolId { get; private set; }

		[DataMember]
		public PoolConfiguration PoolConfiguration { get; set; }

		[DataMember]
		public int? PoolMasterId { get; set; }

		public override string ToString()
		{
			return "PoolInfo {{ PoolId: {0}, PoolMasterId: {1}, CurrentStatus: '{2}', PoolConfiguration: {{{3}}} }}".SafeFormat(this.PoolId, this.PoolMasterId, this.CurrentStatus, this.PoolConfiguration);
		}
	}
}
