/*
 * Copies a resource instance and adds the view of one local pool member: local preferred and
 * current status, a start counter with its limit, and an up timestamp. While the local member owns
 * the instance, writes to the local status or message are pushed into the shared status. Moving
 * ownership to the local member, or turning the preferred status to Up, resets the local counters.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
	using System;

	using ValteMex.Logging;

	[Serializable]
	public sealed class LocalResourceInstance : ResourceInstance
	{
		private FacilityStatusEnum? _localPreferredStatus;
		private FacilityStatusEnum _localCurrentStatus;
		private string _localCurrentStatusMessage;

		/// <summary>
		/// LocalPoolMember is assigned first because the overridden members compare against
		/// LocalPoolMemberId. Config and the execution parameters are cloned when present.
		/// </summary>
		public LocalResourceInstance(ResourceInstance instance, PoolMember localPoolMember)
		{
			this.LocalPoolMember = localPoolMember;

			this.RefId = instance.RefId;
			this.PoolId = instance.PoolId;
			this.Config = instance.Config?.Clone();

			this.SetPoolMemberId(instance.PoolMemberId, instance.PoolMemberIdRevision);
			this.SetPreferredStatus(instance.PreferredStatus, instance.PreferredStatusRevision);

			this.SetCurrentStatus(instance.CurrentStatus, instance.CurrentStatusRevision);
			this.CurrentStatusMessage = instance.CurrentStatusMessage;

			this.ActionExecutionParameters = instance.ActionExecutionParameters?.Clone();

			this.LocalUpStatusTimestamp = DateTime.MinValue;
		}

		public int? LocalPoolMemberId => this.LocalPoolMember?.MemberId;

		public PoolMember LocalPoolMember { get; private set; }

	    public FacilityStatusEnum LocalPreferredStatus
	    {
			get
			{
				if (this._localPreferredStatus != null)
				{
					return this._localPreferredStatus.Value;
				}

				// An explicit value wins. Otherwise the owner follows PreferredStatus and any
				// other member uses the standby status. Two null ids compare equal, so with no
				// local member and no owner this branch counts as the owner.
				return this.LocalPoolMemberId == this.PoolMemberId
						   ? this.PreferredStatus
						   : this.Config.PreferredStatusOnStandBy;
			}
			set
			{
			    this._localPreferredStatus = value;
			}
		}

		public override FacilityStatusEnum PreferredStatus
		{
			get
			{
				return base.PreferredStatus;
			}
		    set
		    {
				// The effective old value is read first, so a move from Down to Up resets the
				// counters once. While an explicit local value is set, the effective value cannot
				// change, so no reset fires.
				var oldPreferredStatus = this.LocalPreferredStatus;
				base.PreferredStatus = value;

				if (this.LocalPreferredStatus == FacilityStatusEnum.Up && oldPreferredStatus != FacilityStatusEnum.Up)
				{
					this.ResetLocalStatus();
				}
			}
		}

		public override int? PoolMemberId
		{
			get
			{
				return base.PoolMemberId;
			}
			set
			{
				var oldPoolMemberId = this.PoolMemberId;
				base.PoolMemberId = value;

				// The reset runs before the sync below, so the new owner publishes Unknown and an
				// empty message.
				if (this.PoolMemberId == this.LocalPoolMemberId && this.PoolMemberId != oldPoolMemberId)
				{
					this.ResetLocalStatus();
				}

				this.LocalStatusToGlobalStatus();
			}
		}

		public DateTime? LocalUpStatusTimestamp { get; set; }

		public int LocalStartCount { get; set; }

		public int LocalMaxStartCount
		{
			get
			{
				// A negative value means unlimited. Otherwise the limit counts the restarts plus
				// the first start, so MaxRestarts 2 allows 3 starts.
				if (this.Config.MaxRestarts < 0)
				{
					return int.MaxValue;
				}
				else
				{
					return this.Config.MaxRestarts + 1;
				}
			}
		}

		private void LocalStatusToGlobalStatus()
		{
			if (this.LocalPoolMemberId == this.PoolMemberId)
			{
				// Writes base directly so the CurrentStatus override does not call back into this
				// method.
				base.CurrentStatus = this.LocalCurrentStatus;
				this.CurrentStatusMessage = this.LocalCurrentStatusMessage;
			}
		}

		private void ResetLocalStatus()
		{
			this.LocalStartCount = 0;
			this.LocalCurrentStatus = FacilityStatusEnum.Unknown;
			this.LocalCurrentStatusMessage = string.Empty;
		}

		public FacilityStatusEnum LocalCurrentStatus
		{
			get
			{
				return this._localCurrentStatus;
			}
			set
			{
				this._localCurrentStatus = value;
				this.LocalStatusToGlobalStatus();
			}
		}

		public string LocalCurrentStatusMessage
		{
			get
			{
				return this._localCurrentStatusMessage;
			}
			set
			{
				this._localCurrentStatusMessage = value;
				this.LocalStatusToGlobalStatus();
			}
		}

		public override FacilityStatusEnum CurrentStatus
		{
			get
			{
				return base.CurrentStatus;
			}
			set
			{
				// When the local member owns the instance, the local status at once replaces the
				// value just written.
				base.CurrentStatus = value;
				this.LocalStatusToGlobalStatus();
			}
		}

		protected override string StatusInfo => base.StatusInfo + ", LocalCurrentStatus:{0}, LocalPreferredStatus:{1}, LocalStartCount:{2}, LocalMaxStartCount:{3}, LocalUpStatusTimestamp:{4}".SafeFormat(
			this.LocalCurrentStatus,
			this.LocalPreferredStatus,
			this.LocalStartCount,
			this.LocalMaxStartCount,
			this.LocalUpStatusTimestamp);

		public override int? PoolId
		{
			get
			{
				// For the owner, the pool comes from the local member, and a value written through
				// the setter stays hidden until ownership changes.
				return this.PoolMemberId == this.LocalPoolMemberId ? this.LocalPoolMember.PoolId : base.PoolId;
			}
			set
			{
				base.PoolId = value;
			}
		}
	}
}
