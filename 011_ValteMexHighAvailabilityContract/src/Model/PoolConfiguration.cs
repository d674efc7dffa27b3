/*
 * Pool settings for the data contract: a pool type fixed at construction, an editable display
 * name, enable and fail-back switches, three intervals and a revision.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
	using System;
	using System.Runtime.Serialization;

	using ValteMex.Logging;

	[DataContract(Namespace = "http://ValteMex.HighAvailability.Contract.Model.Pool")]
	[Serializable]
	public class PoolConfiguration
	{
		/// <summary>
		/// Compares every setting except Revision, so configurations that differ only in revision
		/// are equal.
		/// </summary>
		private bool Equals(PoolConfiguration other)
		{
			return string.Equals(this.PoolType, other.PoolType) &&
					this.IsEnabled == other.IsEnabled &&
					string.Equals(this.DisplayName, other.DisplayName) &&
					this.IntervalMemberDown.Equals(other.IntervalMemberDown) &&
					this.IntervalPoolTask.Equals(other.IntervalPoolTask) &&
					this.IntervalSuicideRule.Equals(other.IntervalSuicideRule) &&
					this.IsFailBackEnabled == other.IsFailBackEnabled;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// Only the type and display name feed the hash. Both are also compared in Equals,
				// so equal objects still hash alike. A DisplayName set to null later hashes as 0.
				return ((this.PoolType?.GetHashCode() ?? 0) * 397) ^ (this.DisplayName?.GetHashCode() ?? 0);
			}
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
			return Equals((PoolConfiguration)obj);
		}

		public PoolConfiguration(string poolType, string displayName)
		{
			// Both names are required here; later writes to DisplayName are not checked.
			if (poolType == null)
			{
				throw new ArgumentNullException(nameof(poolType));
			}
			if (displayName == null)
			{
				throw new ArgumentNullException(nameof(displayName));
			}
			this.PoolType = poolType;
			this.DisplayName = displayName;
		}

		[DataMember]
		public string PoolType { get; private set; }

		[DataMember]
		public bool IsEnabled { get; set; }

		[DataMember]
		public bool IsFailBackEnabled { get; set; }

		[DataMember]
		public string DisplayName { get; set; }

		[DataMember]
		public TimeSpan IntervalMemberDown { get; set; }

		[DataMember]
		public TimeSpan IntervalPoolTask { get; set; }

		[DataMember]
		public TimeSpan IntervalSuicideRule { get; set; }

		[DataMember]
		public long Revision { get; set; }

		public override string ToString()
		{
			// Placeholder numbers follow argument position, not text order: {5} is Revision, {6}
			// IntervalSuicideRule and {7} IsFailBackEnabled.
			return "PoolConfiguration {{ PoolType: '{0}', DisplayName: '{1}', IsEnabled: {2}, IsFailBackEnabled: {7}, IntervalMemberDown: '{3}', IntervalPoolTask: '{4}', IntervalSuicideRule: {6}, Revision:'{5}'}}".SafeFormat(this.PoolType, this.DisplayName, this.IsEnabled, this.IntervalMemberDown, this.IntervalPoolTask, this.Revision, this.IntervalSuicideRule, this.IsFailBackEnabled);
		}
	}
}
