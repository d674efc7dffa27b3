/*
 * Wraps a license detail and product version and tracks which consumers the license is assigned
 * to. Identity members, ordering, equality, hashing and ToString go through an identity built once
 * from the detail, and every other ILicenseDetail member passes straight to the detail. Assignment
 * requests go through FindValidAssignments, which filters consumers and pairs them with a slot
 * count from CalculateUsage. AssignAlsoTo records consumers, has each one accept the license and
 * revokes any overlapping licenses it reports. AssignExactlyTo validates first, then revokes
 * everything and calls AssignAlsoTo. Every mutating call returns the assignment changes it made.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;

namespace ValteMex.Orion.Licensing
{
	public partial class License : ILicenseIdentity, ILicenseDetail
	{
		/// <summary>
		/// Consumers currently holding this license. Its Count is what CalculateUsage treats as
		/// used, and only AssignAlsoTo and the Revoke overloads change it.
		/// </summary>
		private readonly List<ILicenseConsumer> _assignedTo;
		/// <summary>
		/// Built once from the detail at construction; identity properties, CompareTo, Equals,
		/// GetHashCode and ToString all delegate to it.
		/// </summary>
		private readonly ILicenseIdentity _identity;

		public ILicenseDetail Detail { get; }
		public Version ProductVersion { get; }
		public IReadOnlyCollection<ILicenseConsumer> AssignedTo => this._assignedTo;

		/// <summary>
		/// Starts with no consumers assigned.
		/// </summary>
		public License(ILicenseDetail detail, Version productVersion)
			: this(detail, productVersion, new ILicenseConsumer[0])
		{
		}

		/// <summary>
		/// Initial consumers go through AssignAlsoTo, so they get the same validation and Accept
		/// calls as a later assignment, and an invalid set makes the constructor throw
		/// InvalidAssignmentException.
		/// </summary>
		public License(ILicenseDetail detail, Version productVersion, IReadOnlyCollection<ILicenseConsumer> assignedTo)
		{
			if (detail == null)
				throw new ArgumentNullException(nameof(detail));
			if (productVersion == null)
				throw new ArgumentNullException(nameof(productVersion));
			if (assignedTo == null)
				throw new ArgumentNullException(nameof(assignedTo));
			_identity = detail.ToIdentity();
			Detail = detail;
			ProductVersion = productVersion;
			_assignedTo = new List<ILicenseConsumer>();
			// Every field is set before this call, because AssignAlsoTo reads Detail for expiry
			// and usage and uses ToString, backed by the identity, in its error messages.
			if (assignedTo.Any())
				AssignAlsoTo(assignedTo);
		}

		public string LicenseKey => _identity.LicenseKey;
		public int LicenseVersion => _identity.LicenseVersion;
		public string ProductName => _identity.ProductName;
		public int? AmountToActivate => _identity.AmountToActivate;

		/// <summary>
		/// The feature value is a ulong that defaults to 1 when absent, and it is clamped before
		/// the cast so large values cannot wrap: 5000000000 becomes 2147483647. A stored 0 gives a
		/// limit of 0.
		/// </summary>
		public int AssignmentLimit =>
			(int)Math.Min(Detail.GetValue("ValteMex.Orion.AssignmentLimit") ?? 1, int.MaxValue);

		public bool CanActivateOrUpgrade => !KnownLicenses.IsVirtualLicense(Detail) && !KnownLicenses.IsSoCLicense(Detail);

		public bool CanDeactivate
		{
			get
			{
				// Trial, Normal, StrongIdentity and virtual licenses cannot be deactivated; any
				// other license type can.
				if (Detail.LicenseType == LicenseType.Trial ||
				    Detail.LicenseType == LicenseType.Normal ||
				    Detail.LicenseType == LicenseType.StrongIdentity ||
				    KnownLicenses.IsVirtualLicense(Detail))
					return false;
				return true;
			}
		}

		/// <summary>
		/// Hidden only when the flag is exactly 1; an absent flag or any other value means visible.
		/// </summary>
		public bool IsHidden => (Detail.GetValue("ValteMex.Orion.Is.Hidden") ?? 0) == 1;

		public bool IsSubscription => KnownLicenses.IsSubscription(Detail);

		public bool IsAssignedTo(ILicenseConsumerIdentity consumer)
		{
			if (consumer == null)
				throw new ArgumentNullException(nameof(consumer));
			return this._assignedTo.Contains(consumer);
		}

		/// <summary>
		/// With reassign false, consumers that already hold the license are dropped and the count
		/// is the free slots. With reassign true, current holders stay candidates and the count is
		/// the full maximum. Example: limit 3 with 2 assigned gives count 1 without reassign and 3
		/// with it. Empty input or an expired detail gives ValidAssignments.Empty.
		/// </summary>
		public virtual ValidAssignments FindValidAssignments(IReadOnlyCollection<ILicenseConsumer> consumers, bool reassign)
		{
			if (consumers == null)
				throw new ArgumentNullException(nameof(consumers));

			if (!consumers.Any())
				return ValidAssignments.Empty;

			if (Detail.IsExpired) // license can't be moved anywhere!
				return ValidAssignments.Empty;

			// ToArray materializes the lazy Except, so the result is a collection again and does
			// not follow later changes to _assignedTo.
			if (!reassign)
				consumers = consumers.Except(this._assignedTo).ToArray();

			// only add consumers that can accept license
			var availableAssignments = consumers
				.Where(consumer => consumer.CanAccept(this))
				.ToArray();

			LicenseUsage usage = CalculateUsage();
			// Available is not clamped, so a limit of 1 with 2 consumers assigned gives -1.
			int count = reassign ? usage.Maximum : usage.Available;
			return new ValidAssignments(availableAssignments, count);
		}

		/// <summary>
		/// Picks the maximum by license kind, checked in order so the first match wins. Expired
		/// gives None, an Orion module uses AssignmentLimit, an additional blanket is unlimited,
		/// and an HA pool uses its max element count. Anything else falls back to AssignmentLimit.
		/// Example: an HA pool with a count of 4 and 1 assigned gives maximum 4 and available 3.
		/// </summary>
		public LicenseUsage CalculateUsage()
		{
			if (Detail.IsExpired)
				return LicenseUsage.None;

			if (KnownLicenses.IsOrionModule(this))
				return this.CalculateUsage(this.AssignmentLimit);
			if (KnownLicenses.IsAdditionalBlanket(this))
				return LicenseUsage.Unlimited;
			if (KnownLicenses.IsHAPool(this))
			{
				// An absent feature gives 0, so the pool has no slots; large values are clamped to
				// int.MaxValue before the cast.
				ulong detailMaxElementCount = Detail.GetValue("Core.FeatureManager.MaxElementCount.HAPool") ?? 0;
				int count = (int)Math.Min(int.MaxValue, detailMaxElementCount);
				return CalculateUsage(count);
			}
			return this.CalculateUsage(this.AssignmentLimit);
		}

		private LicenseUsage CalculateUsage(int maximum)
		{
			int used = this._assignedTo.Count;
			int available = maximum - used;
			return new LicenseUsage(maximum, available);
		}

		public bool CanAssignTo(ILicenseConsumer consumer, bool reassign)
		{
			if (consumer == null)
				throw new ArgumentNullException(nameof(consumer));
			return this.CanAssignTo(new[] {consumer}, reassign);
		}

		/// <summary>
		/// Returns true only when the valid assignments match every given consumer. An empty list
		/// throws rather than returning true.
		/// </summary>
		public bool CanAssignTo(IReadOnlyCollection<ILicenseConsumer> consumers, bool reassign)
		{
			if (consumers == null)
				throw new ArgumentNullException(nameof(consumers));
			if (!consumers.Any())
				throw new InvalidAssignmentException("Can't assign license to empty list of consumers.");

			return FindValidAssignments(consumers, reassign).MatchesAll(consumers);
		}

		public IReadOnlyCollection<AssignmentChange> AssignExactlyTo(ILicenseConsumer consumer)
		{
			if (consumer == null)
				throw new ArgumentNullException(nameof(consumer));
			return this.AssignExactlyTo(new[] {consumer});
		}

		/// <summary>
		/// Replaces the whole assignment set. Validation uses reassign true so the full maximum
		/// applies and current holders count as candidates. Existing assignments are revoked only
		/// after validation passes, so a rejected request leaves them untouched.
		/// </summary>
		public IReadOnlyCollection<AssignmentChange> AssignExactlyTo(IReadOnlyCollection<ILicenseConsumer> consumers)
		{
			if (consumers == null)
				throw new ArgumentNullException(nameof(consumers));
			if (!consumers.Any())
				throw new InvalidAssignmentException("Can't assign license to empty list of consumers.");

			// Set comparison ignores order and duplicates, so the same consumers in a different
			// order produce no changes.
			if (new HashSet<ILicenseConsumer>(this._assignedTo).SetEquals(consumers))
				return AssignmentChange.Empty; // no change

			var valid = FindValidAssignments(consumers, true);
			if (!valid.MatchesAll(consumers))
			{
				string consumerDesc = consumers.Format(", ");
				throw new InvalidAssignmentException(
					$"Can't assign license '{this}' to {consumerDesc}. " +
					$"Valid assignments are:\r\n{valid}.");
			}

			// Revoking first empties _assignedTo, so AssignAlsoTo neither rejects kept consumers
			// as already assigned nor counts them against the free slots.
			IReadOnlyCollection<AssignmentChange> removed = this.Revoke();
			IReadOnlyCollection<AssignmentChange> added = this.AssignAlsoTo(consumers);
			return AssignmentChange.Merge(removed, added);
		}

		public IReadOnlyCollection<AssignmentChange> AssignAlsoTo(ILicenseConsumer consumer)
		{
			if (consumer == null)
				throw new ArgumentNullException(nameof(consumer));
			return this.AssignAlsoTo(new[] {consumer});
		}

		/// <summary>
		/// Adds consumers on top of the existing ones. It throws if any is already assigned and
		/// validates with reassign false, so only free slots count. The returned list holds, for
		/// each consumer in turn, its Assign change followed by the revocations of licenses it
		/// reported as overlapping.
		/// </summary>
		public IReadOnlyCollection<AssignmentChange> AssignAlsoTo(IReadOnlyCollection<ILicenseConsumer> consumers)
		{
			if (consumers == null)
				throw new ArgumentNullException(nameof(consumers));
			if (!consumers.Any())
				return AssignmentChange.Empty; // no change

			var already = consumers.Where(consumer => this._assignedTo.Contains(consumer)).ToArray();
			if (already.Any())
			{
				string consumerDesc = already.Format(", ");
				throw new InvalidAssignmentException(
					$"The license '{this}' is already assigned to {consumerDesc}. ");
			}

			var valid = this.FindValidAssignments(consumers, reassign: false); // don't attempt to reassign now!
			if (!valid.MatchesAll(consumers))
			{
				string consumerDesc = consumers.Format(", ");
				throw new InvalidAssignmentException(
					$"Can't assign license '{this}' to {consumerDesc}. " +
					$"Valid assignments are:\r\n{valid}.");
			}

			// All consumers are recorded here, before any consumer's Accept is called.
			this._assignedTo.AddRange(consumers);

			var changes = new List<AssignmentChange>(consumers.Count);
			foreach (var consumer in consumers)
			{
				// Each overlapping license that Accept returns gives up this consumer through its
				// own Revoke, which also calls consumer.Remove on that license.
				IReadOnlyCollection<License> overlapping = consumer.Accept(this);
				changes.Add(AssignmentChange.Assign(license: this, consumer: consumer));
				foreach (License overlap in overlapping)
				{
					IReadOnlyCollection<AssignmentChange> revoked = overlap.Revoke(consumer);
					changes.AddRange(revoked);
				}
			}
			return changes;
		}

		private IReadOnlyCollection<AssignmentChange> Revoke(ILicenseConsumer consumer)
		{
			return this.Revoke(new []{consumer});
		}

		private IReadOnlyCollection<AssignmentChange> Revoke(IReadOnlyCollection<ILicenseConsumer> consumers)
		{
			// Consumers this licence is not assigned to give no change.
			var changes = new List<AssignmentChange>(consumers.Count);
			foreach (var consumer in consumers)
			{
				if (!this._assignedTo.Remove(consumer))
					continue;
				// The consumer is told only after this license's own list has dropped it.
				consumer.Remove(this);
				changes.Add(AssignmentChange.Revoke(license: this, consumer: consumer));
			}
			return changes;
		}

		public IReadOnlyCollection<AssignmentChange> Revoke()
		{
			if (!this._assignedTo.Any())
				return AssignmentChange.Empty; // no change

			// The ToArray snapshot is needed because Revoke removes from _assignedTo while
			// looping; enumerating the live List would throw InvalidOperationException.
			return this.Revoke(this._assignedTo.ToArray());
		}

		/// <summary>
		/// One LicenseAssignment per current consumer, returned as an array snapshot; it is the
		/// same type that LicenseAssignmentsRepository reads and writes.
		/// </summary>
		internal IReadOnlyCollection<LicenseAssignment> GetAssignments()
		{
			return this._assignedTo
				.Select(consumer => new LicenseAssignment(license: this, consumer: consumer))
				.ToArray();
		}

		/// <summary>
		/// Maps each assigned consumer to its equal in clonedConsumers; Single throws unless there
		/// is exactly one match per consumer. The copy is built through the constructor, so the
		/// cloned consumers are validated and their Accept is called again. Detail and
		/// ProductVersion are passed as the same references.
		/// </summary>
		internal License Clone(IReadOnlyCollection<ILicenseConsumer> clonedConsumers)
		{
			if (clonedConsumers == null)
				throw new ArgumentNullException(nameof(clonedConsumers));
			var assignedTo = this._assignedTo
				.Select(x => clonedConsumers.Single(x.Equals))
				.ToArray();
			return new License(Detail, ProductVersion, assignedTo);
		}

		public override string ToString()
		{
			return _identity.ToString();
		}

		public int CompareTo(ILicenseIdentity other)
		{
			if (other == null)
				throw new ArgumentNullException(nameof(other));
			return _identity.CompareTo(other);
		}

		public bool Equals(ILicenseFamilyIdentity other)
		{
			return _identity.Equals(other);
		}

		public bool Equals(ILicenseIdentity other)
		{
			return _identity.Equals(other);
		}

		public override bool Equals(object obj)
		{
			return _identity.Equals(obj);
		}

		public override int GetHashCode()
		{
			return _identity.GetHashCode();
		}

		// pass thru ILicenseDetail interface
		string ILicenseDetail.DisplayName => Detail.DisplayName;
		string ILicenseDetail.ActivationKey => Detail.ActivationKey;
		uint ILicenseDetail.LicenseFamilyId => Detail.LicenseFamilyId;
		DateTime ILicenseDetail.Expiration => Detail.Expiration;
		DateTime ILicenseDetail.OriginalExpiration => Detail.OriginalExpiration;
		DateTime ILicenseDetail.MaintenanceExpiration => Detail.MaintenanceExpiration;
		int ILicenseDetail.ExpirationDaysLeft => Detail.ExpirationDaysLeft;
		string ILicenseDetail.CustomerId => Detail.CustomerId;
		string ILicenseDetail.Thumbprint => Detail.Thumbprint;
		ulong? ILicenseDetail.PrimaryQuantity => Detail.PrimaryQuantity;
		ReadOnlyCollection<LicenseFeature> ILicenseDetail.Features => Detail.Features;
		ReadOnlyCollection<LicenseString> ILicenseDetail.Strings => Detail.Strings;
		LicenseType ILicenseDetail.LicenseType => Detail.LicenseType;
		bool ILicenseDetail.IsTempKey => Detail.IsTempKey;
		bool ILicenseDetail.IsReleaseCandidate => Detail.IsReleaseCandidate;
		bool ILicenseDetail.IsExpired => Detail.IsExpired;

		ulong? ILicenseDetail.GetValue(string name)
		{
			return Detail.GetValue(name);
		}

		string ILicenseDetail.GetString(string name)
		{
			return Detail.GetString(name);
		}
	}
}
