/*
 * Keeps one principal's licenses, Orion pools and standalone servers together, answers lookups
 * over them and carries out assignment and revocation requests. The set of effective licenses, the
 * flat list of servers and the list of consumers are each built once on first use and then cached.
 * Every assignment method checks the owner's rights, asks the License to make the change and
 * passes the returned AssignmentChange records to MergeChanges, which folds them into one pending
 * list exposed as Changes. AutoAssign runs several auto-assignment passes in a fixed order, and
 * Clone builds an independent copy for another owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using JetBrains.Annotations;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Logging;
using ValteMex.Orion.Licensing.Equivalence;

namespace ValteMex.Orion.Licensing
{
	public class LicenseStore
	{
		private static readonly Log Log = new Log();

		/// <summary>
		/// Pending changes since the last ClearChanges. MergeChanges refills this same list
		/// instance, so the collection returned by Changes stays current.
		/// </summary>
		[NotNull]
		private readonly List<AssignmentChange> _changes = new List<AssignmentChange>();

		/// <summary>
		/// Every license in the store, including those that are not effective; most lookups go
		/// through _effectiveLicenses instead, but IsFilteredOutByVirtualLicense and
		/// AutoAssignReplacementTo read this full set.
		/// </summary>
		[NotNull]
		private readonly IReadOnlyCollection<License> _licenses;

		/// <summary>
		/// Only read by FindFilteredLicenses; no assignment logic consults it.
		/// </summary>
		[NotNull]
		private readonly IReadOnlyCollection<FilteredLicense> _filteredLicenses;

		/// <summary>
		/// Only read by FindOverriddenLicenses.
		/// </summary>
		[NotNull]
		private readonly IReadOnlyCollection<License> _overriddenLicenses;

		[NotNull]
		private readonly IReadOnlyCollection<OrionServer> _standaloneServers;

		[NotNull]
		private readonly IReadOnlyCollection<OrionPool> _pools;

		/// <summary>
		/// Not readonly because ChangeOwner replaces it; every permission check reads the current
		/// value.
		/// </summary>
		[NotNull]
		private ClaimsPrincipal _owner;

		[NotNull]
		private readonly ILicensePriorityEvaluator<ILicenseDetail> _licenseComparer;

		[NotNull]
		private readonly ILicenseLikenessComparer _likenessComparer;

		/// <summary>
		/// The three caches use LazyThreadSafetyMode.None: the first access must not race with
		/// another thread, and an exception from a factory is cached and rethrown on every later
		/// access.
		/// </summary>
		[NotNull]
		private readonly Lazy<IReadOnlyCollection<License>> _effectiveLicenses;

		/// <summary>
		/// Pools are enumerated as their member servers and joined with the standalone servers, so
		/// this list holds every individual server, in LicenseConsumerStableComparer order.
		/// </summary>
		[NotNull]
		private readonly Lazy<IReadOnlyCollection<OrionServer>> _combinedServers;

		/// <summary>
		/// Holds the pools themselves plus the standalone servers, not the servers inside pools;
		/// licenses are assigned to these consumers, so a pooled server is reached only through its
		/// pool.
		/// </summary>
		[NotNull]
		private readonly Lazy<IReadOnlyCollection<ILicenseConsumer>> _combinedConsumers;

		/// <summary>
		/// Uses the default stable and likeness comparers and empty filtered and overridden
		/// collections.
		/// </summary>
		internal LicenseStore(
			[NotNull] IReadOnlyCollection<License> licenses,
			[NotNull] IReadOnlyCollection<OrionPool> pools,
			[NotNull] IReadOnlyCollection<OrionServer> standaloneServers,
			[NotNull] ClaimsPrincipal owner)
			: this(licenses, Array.Empty<FilteredLicense>(), Array.Empty<License>(), pools, standaloneServers, owner, new LicenseStableComparer(), new LicenseLikenessComparer()) { }

		public LicenseStore(
			[NotNull] IReadOnlyCollection<License> licenses,
			[NotNull] IReadOnlyCollection<OrionPool> pools,
			[NotNull] IReadOnlyCollection<OrionServer> standaloneServers,
			[NotNull] ClaimsPrincipal owner,
			[NotNull] ILicensePriorityEvaluator<ILicenseDetail> licenseComparer,
			[NotNull] ILicenseLikenessComparer likenessComparer) : this(licenses, Array.Empty<FilteredLicense>(), Array.Empty<License>(), pools, standaloneServers, owner, licenseComparer, likenessComparer) { }

		public LicenseStore(
			[NotNull] IReadOnlyCollection<License> licenses,
			[NotNull] IReadOnlyCollection<FilteredLicense> filteredLicenses,
			[NotNull] IReadOnlyCollection<License> overriddenLicenses,
			[NotNull] IReadOnlyCollection<OrionPool> pools,
			[NotNull] IReadOnlyCollection<OrionServer> standaloneServers,
			[NotNull] ClaimsPrincipal owner,
			[NotNull] ILicensePriorityEvaluator<ILicenseDetail> licenseComparer,
			[NotNull] ILicenseLikenessComparer likenessComparer)
		{
			// All fields must be set before the lazy factories below run, because the factories
			// read the fields at first use rather than capturing the arguments.
			_licenses = licenses ?? throw new ArgumentNullException(nameof(licenses));
			_filteredLicenses = filteredLicenses ?? throw new ArgumentNullException(nameof(filteredLicenses));
			_overriddenLicenses = overriddenLicenses ?? throw new ArgumentNullException(nameof(overriddenLicenses));
			_standaloneServers = standaloneServers ?? throw new ArgumentNullException(nameof(standaloneServers));
			_pools = pools ?? throw new ArgumentNullException(nameof(pools));
			_owner = owner ?? throw new ArgumentNullException(nameof(owner));
			_licenseComparer = licenseComparer ?? throw new ArgumentNullException(nameof(licenseComparer));
			_likenessComparer = likenessComparer ?? throw new ArgumentNullException(nameof(likenessComparer));

			// The effective set depends only on _licenses and the two comparers, so it is computed
			// once and reused by every license lookup.
			_effectiveLicenses = new Lazy<IReadOnlyCollection<License>>(
				() => _licenses.WhereEffective<License>(_licenseComparer, _likenessComparer).ToArray(),
				System.Threading.LazyThreadSafetyMode.None);
			_combinedServers = new Lazy<IReadOnlyCollection<OrionServer>>(
				() => _pools.SelectMany(x => x).Concat(_standaloneServers).OrderBy(x => x, LicenseConsumerStableComparer.Instance).ToArray(),
				System.Threading.LazyThreadSafetyMode.None);
			_combinedConsumers = new Lazy<IReadOnlyCollection<ILicenseConsumer>>(
				() => _pools.Cast<ILicenseConsumer>().Concat(_standaloneServers).OrderBy(x => x, LicenseConsumerStableComparer.Instance).ToArray(),
				System.Threading.LazyThreadSafetyMode.None);
		}

		[NotNull]
		public IReadOnlyCollection<AssignmentChange> Changes => _changes;

		public bool HasChanges => _changes.Any();

		/// <summary>
		/// A server's assignments are recorded against its pool when it has one, so the server is
		/// first found among all servers and then mapped to its pool or to itself. For example, a
		/// server in pool P reports true when any change is for P. An unknown server gives false
		/// rather than an exception.
		/// </summary>
		public bool HasChangesFor([NotNull] IOrionServerIdentity serverIdentity)
		{
			if (serverIdentity == null)
				throw new ArgumentNullException(nameof(serverIdentity));

			var server = CombinedServers.FirstOrDefault(x => x.Equals(serverIdentity));
			if (server == null)
				return false;

			var consumer = (ILicenseConsumerIdentity)server.Pool ?? server;
			return _changes.Any(change => change.IsFor(consumer));
		}

		public void ClearChanges() => _changes.Clear();

		/// <summary>
		/// Merge reads the current list, so it has to run before Clear; clearing first would drop
		/// the existing changes. Empty input returns early and leaves the list untouched.
		/// </summary>
		private void MergeChanges([NotNull, ItemNotNull] IReadOnlyCollection<AssignmentChange> changes)
		{
			if (!changes.Any())
				return;

			var merged = AssignmentChange.Merge(_changes, changes);

			_changes.Clear();
			_changes.AddRange(merged);
		}

		private IReadOnlyCollection<OrionServer> CombinedServers => _combinedServers.Value;

		private IReadOnlyCollection<ILicenseConsumer> CombinedConsumers => _combinedConsumers.Value;

		/// <summary>
		/// Host names are compared ordinally and ignoring case; when several servers match, the
		/// first in stable order wins, and null means no match.
		/// </summary>
		[CanBeNull, Pure]
		public OrionServer FindOneServer([NotNull] string hostName)
		{
			if (hostName == null)
				throw new ArgumentNullException(nameof(hostName));

			return CombinedServers.FirstOrDefault(x => x.HostName.Equals(hostName, StringComparison.OrdinalIgnoreCase));
		}

		public bool HasAdditionalServers()
		{
			// More than one pool counts as additional servers even when every server is a main
			// poller.
			return _pools.Count() > 1 || CombinedServers.Any(cs => cs.ServerType == OrionServerType.AdditionalPoller
																   || cs.ServerType == OrionServerType.AdditionalWebsite
																   || cs.ServerType == OrionServerType.FreePoller);
		}

		/// <seealso cref="KnownLicenses.IsAdditionalWebsite(ILicenseDetail)"/>
		/// <seealso cref="KnownLicenses.IsAdditionalPoller(ILicenseDetail)"/>
		/// <seealso cref="KnownLicenses.IsHAPool(ILicenseDetail)"/>
		public bool HasAnyAdditionalServerLicense()
		{
			// Server types are checked first; otherwise any non-expired effective license of the
			// website, poller or HA pool kind gives true.
			return HasAdditionalServers() || FindAllLicenses().Any(l => !l.Detail.IsExpired && (KnownLicenses.IsAdditionalWebsite(l.Detail) || KnownLicenses.IsAdditionalPoller(l) || KnownLicenses.IsHAPool(l)));
		}

		[CanBeNull, Pure]
		public OrionServer FindOneServer([NotNull] IOrionServerIdentity identity)
		{
			if (identity == null)
				throw new ArgumentNullException(nameof(identity));

			return CombinedServers.FirstOrDefault(x => x.Equals(identity));
		}

		/// <summary>
		/// Only pools and standalone servers are searched, so pass a pool's identity, not a pooled
		/// server's, to reach that pool.
		/// </summary>
		[CanBeNull, Pure]
		public ILicenseConsumer FindOneConsumer([NotNull] ILicenseConsumerIdentity identity)
		{
			if (identity == null)
				throw new ArgumentNullException(nameof(identity));

			return CombinedConsumers.FirstOrDefault(x => x.Equals(identity));
		}

		/// <summary>
		/// With null the cached collection itself is returned; otherwise a new filtered array.
		/// </summary>
		[NotNull, ItemNotNull, Pure]
		public IReadOnlyCollection<ILicenseConsumer> FindAllConsumers([CanBeNull, ItemNotNull] IEnumerable<ILicenseConsumerIdentity> identities = null)
		{
			if (identities == null)
				return CombinedConsumers;

			return CombinedConsumers.Where(consumer => consumer.MatchesIdentity(identities)).ToArray();
		}

		/// <summary>
		/// Only effective licenses are searched, so a license present in the store but not
		/// effective yields null. SingleOrDefault throws if more than one effective license equals
		/// the identity.
		/// </summary>
		[CanBeNull, Pure]
		public License FindOneLicense([NotNull] ILicenseIdentity identity)
		{
			if (identity == null)
				throw new ArgumentNullException(nameof(identity));

			return _effectiveLicenses.Value.SingleOrDefault(x => x.Equals(identity));
		}

		/// <summary>
		/// A null filter is passed through to WhereMatchesIdentity; the result is always a new
		/// array.
		/// </summary>
		[NotNull, ItemNotNull, Pure]
		public IReadOnlyCollection<License> FindAllLicenses([CanBeNull, ItemNotNull] IEnumerable<ILicenseIdentity> identities = null)
		{
			return _effectiveLicenses.Value.WhereMatchesIdentity(identities).ToArray();
		}

		[NotNull, ItemNotNull, Pure]
		public IReadOnlyCollection<FilteredLicense> FindFilteredLicenses([CanBeNull, ItemNotNull] IEnumerable<ILicenseIdentity> identities = null)
		{
			return _filteredLicenses.WhereMatchesIdentity(identities).ToArray();
		}

		[NotNull, ItemNotNull, Pure]
		public IReadOnlyCollection<License> FindOverriddenLicenses([CanBeNull, ItemNotNull] IEnumerable<ILicenseIdentity> identities = null)
		{
			return _overriddenLicenses.WhereMatchesIdentity(identities).ToArray();
		}

		/// <summary>
		/// Reports whether a non-virtual license is excluded because a virtual license of the same
		/// family is effective. The license is added to all store licenses so it competes even when
		/// it is not in the store. The list is narrowed to its family and filtered for
		/// effectiveness. The == test compares references, because an interface cannot overload ==.
		/// </summary>
		internal bool IsFilteredOutByVirtualLicense(ILicenseDetail license)
		{
			if (license == null)
				throw new ArgumentNullException(nameof(license));
			if (license.IsVirtualLicense())
				throw new ArgumentException("license cannot be virtual");

			var matchingAndEffectiveLicenses = new List<ILicenseDetail>(_licenses)
				{
					license,
				} // make sure that the studied license is among the effective licenses
				.WhereMatchesFamilyIdentity(new[] { license.ToFamilyIdentity() })
				.WhereEffective(_licenseComparer, _likenessComparer)
				.ToArray();

			// Example: family holds virtual V and license L. If only V survives, the result is
			// true. If both survive or no virtual one does, the result is false.
			var virtualLicense = matchingAndEffectiveLicenses.FirstOrDefault(lic => lic.IsVirtualLicense());
			if (virtualLicense == null)
				return false;
			if (matchingAndEffectiveLicenses.Any(lic => lic == license))
				return false;
      
			Log.Debug($"License {license.DisplayName} is filtered out by virtual license {virtualLicense}");
			return true;
		}

		/// <summary>
		/// Throws NotFoundException for an unknown or non-effective license, then delegates.
		/// </summary>
		[NotNull, Pure]
		public ValidAssignments FindValidAssignments([NotNull] ILicenseIdentity licenseToAssign, bool reassign = true)
		{
			if (licenseToAssign == null)
				throw new ArgumentNullException(nameof(licenseToAssign));

			var license = FindOneLicense(licenseToAssign);
			if (license == null)
				throw new NotFoundException($"Couldn't find license {licenseToAssign}.");

			return FindValidAssignmentsInternal(license, reassign);
		}

		/// <summary>
		/// Missing rights give ValidAssignments.Empty rather than an exception, so callers such as
		/// CanAssign simply see no options.
		/// </summary>
		private ValidAssignments FindValidAssignmentsInternal([NotNull] License license, bool reassign = true)
		{
			if (!_owner.CanAssign(license))
			{
				Log.Debug($"Principal {_owner.Format()} can NOT manage assignments for license {license}, " +
				          $"no valid assignments for this license and principal.");
				return ValidAssignments.Empty;
			}

			return license.FindValidAssignments(CombinedConsumers, reassign);
		}

		/// <summary>
		/// Orion modules go to the main poller first, then the HA pool, additional poller,
		/// additional website and blanket passes run. When licenses are scarce, this order decides
		/// which pass sees them first.
		/// </summary>
		internal void AutoAssign()
		{
			AutoAssignOrionModule();
			AutoAssignHAPool();
			AutoAssignAdditionalPoller();
			AutoAssignAdditionalWebsite();
			AutoAssignBlanket();
		}

		private void AutoAssignAdditionalPoller()
		{
			// Only Additional Poller consumers whose inventory holds no additional poller license
			// are candidates; each pass returns quietly when it has no candidates or no available
			// license.
			ILicenseConsumer[] pollersWithoutLicense = CombinedConsumers
				.Where(
					consumer => consumer.ServerType == OrionServerType.AdditionalPoller
					            && !consumer.GetLicenseInventory()
						            .Any(license => license.IsAdditionalPoller()))
				.ToArray();

			if (!pollersWithoutLicense.Any())
				return;

			Log.Debug("Found following Additional Pollers without licenses:\r\n" + pollersWithoutLicense.Format(Environment.NewLine));

			License[] availableLicenses = FindAvailableLicenses(license => license.IsAdditionalPoller());
			if (!availableLicenses.Any())
			{
				Log.Debug("No available Additional Poller licenses found.");
				return;
			}

			Log.Debug("Found folowing available Additional Poller licenses:\r\n" + availableLicenses.Format(Environment.NewLine) + ".");

			AssignAvailableLicenses(pollersWithoutLicense, availableLicenses);
		}

		/// <summary>
		/// Mirrors the Additional Poller pass, using the website server type and website licenses.
		/// </summary>
		private void AutoAssignAdditionalWebsite()
		{
			ILicenseConsumer[] websitesWithoutLicense = CombinedConsumers
				.Where(
					consumer => consumer.ServerType == OrionServerType.AdditionalWebsite
					            && !consumer.GetLicenseInventory()
						            .Any(license => license.IsAdditionalWebsite()))
				.ToArray();

			if (!websitesWithoutLicense.Any())
				return;

			Log.Debug("Found following Additional Websites without licenses:\r\n" + websitesWithoutLicense.Format(Environment.NewLine));

			License[] availableLicenses = FindAvailableLicenses(license => license.IsAdditionalWebsite());
			if (!availableLicenses.Any())
			{
				Log.Debug("No available Additional Website licenses found.");
				return;
			}

			Log.Debug("Found folowing available Additional Website licenses:\r\n" + availableLicenses.Format(Environment.NewLine) + ".");

			AssignAvailableLicenses(websitesWithoutLicense, availableLicenses);
		}

		/// <summary>
		/// Only the first effective blanket license is used. It is added to every consumer that
		/// accepts it without reassignment, and existing assignments stay in place.
		/// </summary>
		private void AutoAssignBlanket()
		{
			var blanket = FindAllLicenses().FirstOrDefault(license => license.IsAdditionalBlanket());
			if (blanket == null)
				return;

			foreach (var cons in CombinedConsumers)
			{
				if (!CanInternallyAssignTo(blanket, cons, reassign: false))
					continue;

				Log.Debug($"Assigning blanket license {blanket} to {cons}");
				AssignInternallyAlsoTo(blanket, cons);
			}
		}

		/// <summary>
		/// Only pools are candidates here; standalone servers never receive an HA pool license from
		/// this pass.
		/// </summary>
		private void AutoAssignHAPool()
		{
			OrionPool[] poolsWithoutLicense = _pools
				.Where(
					pool => !pool.GetLicenseInventory()
						.Any(license => license.IsHAPool()))
				.ToArray();

			if (!poolsWithoutLicense.Any())
				return;

			Log.Debug($"Found following Orion Pools without licenses:\r\n" + poolsWithoutLicense.Format(Environment.NewLine));

			License[] availableLicenses = FindAvailableLicenses(license => license.IsHAPool());
			if (!availableLicenses.Any())
			{
				Log.Debug("No available HA Pool licenses found.");
				return;
			}

			Log.Debug($"Found folowing available HA Pool licenses:\r\n" + availableLicenses.Format(Environment.NewLine) + ".");

			AssignAvailableLicenses(poolsWithoutLicense, availableLicenses);
		}

		/// <summary>
		/// Only effective Orion Module licenses with no assignees are considered. They all go to
		/// the first main poller in stable order, in priority order, and reassignment is allowed.
		/// AssignInternallyExactlyTo makes the main poller each module's only assignee. Without a
		/// main poller, nothing is assigned and a warning is logged.
		/// </summary>
		private void AutoAssignOrionModule()
		{
			var orionModules = FindAllLicenses()
				.Where(license => license.IsOrionModule() && !license.AssignedTo.Any())
				.ToArray();

			if (!orionModules.Any())
				return;

			Log.Debug($"Found folowing not assigned Orion Module licenses:\r\n" + orionModules.Format(Environment.NewLine) + ".");

			var main = CombinedConsumers.FirstOrDefault(consumer => consumer.ServerType == OrionServerType.MainPoller);
			if (main == null)
			{
				Log.Warn("No Main servers found.");
				return;
			}

			foreach(var module in orionModules.OrderBy(x => x, _licenseComparer))
			{
				if (CanInternallyAssignTo(module, main, reassign: true))
				{
					Log.Debug($"Assigning license {module} to {main}");
					AssignInternallyExactlyTo(module, new[] { main });
				}
				else
				{
					Log.Debug($"License '{module}' can not be assigned to Main {main}.");
				}
			}
		}

		/// <summary>
		/// Usage is calculated once per license, licenses with nothing available are dropped, and
		/// the rest are ordered by usage. AssignAvailableLicenses later re-sorts by priority, and
		/// because LINQ OrderBy is stable, this usage order still breaks ties between licenses of
		/// equal priority.
		/// </summary>
		private License[] FindAvailableLicenses(Func<License, bool> filter)
		{
			return _effectiveLicenses.Value
				.Where(filter)
				.Select(license => new { license, usage = license.CalculateUsage() })
				.Where(pair => pair.usage.Available > 0)
				.OrderBy(pair => pair.usage, LicenseUsage.StableComparer)
				.Select(pair => pair.license)
				.ToArray();
		}

		/// <summary>
		/// Consumers are visited in stable order. Each gets the first license, in priority order,
		/// that accepts it without reassignment; consumers with no acceptable license are skipped.
		/// Whether a license taken by an earlier consumer can still serve the next one is left to
		/// License.CanAssignTo.
		/// </summary>
		private void AssignAvailableLicenses(IReadOnlyCollection<ILicenseConsumer> consumers, IReadOnlyCollection<License> availableLicenses)
		{
			var licenses = availableLicenses.OrderBy(x => x, _licenseComparer).ToArray();
			foreach (var consumer in consumers.OrderBy(x => x, LicenseConsumerStableComparer.Instance))
			{
				var license = licenses.FirstOrDefault(x => CanInternallyAssignTo(x, consumer, reassign: false));
				if (license == null)
					continue;

				Log.Debug($"Assigning license {license} to {consumer}");
				AssignInternallyAlsoTo(license, consumer);
			}
		}

		/// <summary>
		/// Only proceeds when the identity matches no license in the store at all. An effective
		/// match throws, and a non-effective match only logs and returns. The replacement is the
		/// first effective license of the same family that accepts the consumer without
		/// reassignment. Missing rights only log, and an existing assignment produces no change.
		/// </summary>
		public void AutoAssignReplacementTo([NotNull] ILicenseIdentity licenseToAssign, [NotNull]  ILicenseConsumerIdentity assignTo)
		{
			if (licenseToAssign == null)
				throw new ArgumentNullException(nameof(licenseToAssign));
			if (assignTo == null)
				throw new ArgumentNullException(nameof(assignTo));

			var license = FindOneLicense(licenseToAssign);
			if (license != null)
				throw new InvalidOperationException($"License '{licenseToAssign}' is an effective license. It can not be auto-replaced.");

			var notEffective = _licenses.Any(x => x.Equals(licenseToAssign));
			if (notEffective)
			{
				Log.Debug(
					$"License '{licenseToAssign}' exists in the store, but is not effective. " +
					"NOT going to auto-replace.");
				return;
			}

			var consumer = CombinedConsumers.FirstOrDefault(x => x.Equals(assignTo));
			if (consumer == null)
				throw new NotFoundException($"Couldn't find '{assignTo}'.");

			License replacement = FindAssignableLicense(licenseToAssign, consumer);
			if (replacement == null)
			{
				Log.Debug($"Couldn't find replacement license for '{licenseToAssign}' to " +
				         $"autoassign to '{consumer}'.");
				return;
			}
			if (!_owner.CanAssign(replacement))
			{
				Log.Debug($"Principal {_owner.Format()} can NOT manage assignments for license {replacement}, " +
				          $"NOT auto assigning the license to '{consumer}'.");
				return;
			}

			if (replacement.IsAssignedTo(consumer))
				return;

			Log.Debug($"Auto-replacing license assignment of '{licenseToAssign}' with '{replacement}' to '{consumer}'.");
			var changes = replacement.AssignAlsoTo(consumer);
			MergeChanges(changes);
		}

		/// <summary>
		/// Revokes one at a time, so an exception partway leaves the earlier revocations already
		/// merged into Changes.
		/// </summary>
		public void Revoke([NotNull, ItemNotNull] IEnumerable<ILicenseIdentity> licensesToRevoke)
		{
			if (licensesToRevoke == null)
				throw new ArgumentNullException(nameof(licensesToRevoke));

			foreach (var l in licensesToRevoke)
			{
				Revoke(l);
			}
		}

		/// <summary>
		/// Effective licenses revoke their own assignments, and missing rights log a warning
		/// without throwing. Any other identity, including a non-effective license still in the
		/// store, has its leftover entries removed from each consumer. One revoke change is
		/// recorded per consumer that actually held it.
		/// </summary>
		private void Revoke([NotNull] ILicenseIdentity licenseToRevoke)
		{
			if (licenseToRevoke == null)
				throw new ArgumentNullException(nameof(licenseToRevoke));
			var license = FindOneLicense(licenseToRevoke);
			if (license != null)
			{
				if (!_owner.CanAssign(license))
				{
					Log.Warn($"Principal {_owner.Format()} can NOT manage assignments for license {license}, " +
					         "NOT revoking the license.");
					return;
				}

				var changes = license.Revoke();
				MergeChanges(changes);
			}
			else
			{
				// hopefully, the license was removed by a Deactivate command
				// revoke license left-overs
				var msg = $"Couldn't find License '{licenseToRevoke}' to unassign. Assuming this license " +
				          "was just deactivated and will try to remove left-over assignments.";
				Log.Warn(msg);

				var changes = new List<AssignmentChange>();
				foreach (var consumer in CombinedConsumers)
				{
					if (consumer.Remove(licenseToRevoke))
						changes.Add(AssignmentChange.Revoke(licenseToRevoke, consumer));
				}

				MergeChanges(changes);
			}
		}

		/// <summary>
		/// Records revocations as changes without touching any consumer or license; empty input
		/// records nothing.
		/// </summary>
		internal void RecordRevoke(IReadOnlyCollection<LicenseAssignment> assignments)
		{
			if (assignments == null)
				throw new ArgumentNullException(nameof(assignments));

			if (!assignments.Any())
				return;

			var changes = assignments
				.Select(x => AssignmentChange.Revoke(x.License, x.Consumer))
				.ToArray();

			MergeChanges(changes);
		}

		[Pure]
		public bool CanAssign([NotNull] License licenseToAssign)
		{
			if (licenseToAssign == null)
				throw new ArgumentNullException(nameof(licenseToAssign));

			// Uses the default reassign = true, so a license whose only options involve moving it
			// still counts as assignable.
			return FindValidAssignmentsInternal(licenseToAssign).Any();
		}

		/// <summary>
		/// An unknown or non-effective license gives false instead of throwing.
		/// </summary>
		[Pure]
		public bool CanAssignTo([NotNull] ILicenseIdentity licenseToAssign, [NotNull] ILicenseConsumerIdentity assignTo, bool reassign)
		{
			if (licenseToAssign == null)
				throw new ArgumentNullException(nameof(licenseToAssign));
			if (assignTo == null)
				throw new ArgumentNullException(nameof(assignTo));

			License license = FindOneLicense(licenseToAssign);
			if (license == null)
				return false;

			return CanInternallyAssignTo(license, assignTo, reassign);
		}

		/// <summary>
		/// The rights check comes first and logs its refusal; an unknown consumer then also gives
		/// false. Only after both does the license itself decide.
		/// </summary>
		[Pure]
		private bool CanInternallyAssignTo([NotNull] License license, [NotNull] ILicenseConsumerIdentity assignTo, bool reassign)
		{
			if (!_owner.CanAssign(license))
			{
				Log.Debug($"Principal {_owner.Format()} can NOT manage assignments for license {license}.");
				return false;
			}

			ILicenseConsumer consumer = CombinedConsumers.FirstOrDefault(x => x.Equals(assignTo));
			if (consumer == null)
				return false;

			return license.CanAssignTo(consumer, reassign);
		}

		/// <summary>
		/// Adds the consumer to the license's assignees while keeping existing ones; throws
		/// NotFoundException for an unknown or non-effective license.
		/// </summary>
		public void AssignAlsoTo([NotNull] ILicenseIdentity licenseToAssign, [NotNull] ILicenseConsumerIdentity assignTo)
		{
			if (licenseToAssign == null)
				throw new ArgumentNullException(nameof(licenseToAssign));
			if (assignTo == null)
				throw new ArgumentNullException(nameof(assignTo));

			License license = FindOneLicense(licenseToAssign);
			if (license == null)
				throw new NotFoundException($"Couldn't find license '{licenseToAssign}'.");

			AssignInternallyAlsoTo(license, assignTo);
		}

		/// <summary>
		/// Unlike CanInternallyAssignTo, this throws: NotFoundException for an unknown consumer,
		/// checked before AuthorizationException for missing rights.
		/// </summary>
		private void AssignInternallyAlsoTo([NotNull] License license, [NotNull] ILicenseConsumerIdentity assignTo)
		{
			ILicenseConsumer consumer = CombinedConsumers.FirstOrDefault(x => x.Equals(assignTo));
			if (consumer == null)
				throw new NotFoundException($"Couldn't find '{assignTo}'.");
			if (!_owner.CanAssign(license))
				throw new AuthorizationException($"Principal {_owner.Format()} can NOT manage assignments for license {license}.");

			var changes = license.AssignAlsoTo(consumer);
			MergeChanges(changes);
		}

		public void AssignExactlyTo([NotNull] ILicenseIdentity licenseToAssign, [NotNull, ItemNotNull] IReadOnlyCollection<ILicenseConsumerIdentity> assignTo)
		{
			if (licenseToAssign == null)
				throw new ArgumentNullException(nameof(licenseToAssign));
			if (assignTo == null)
				throw new ArgumentNullException(nameof(assignTo));

			License license = FindOneLicense(licenseToAssign);
			if (license == null)
				throw new NotFoundException($"Couldn't find License '{licenseToAssign}'.");

			AssignInternallyExactlyTo(license, assignTo);
		}

		/// <summary>
		/// An empty target list means revoke every assignment. Otherwise every requested identity
		/// must match a consumer. For example, [A, B] with only A found gives 1 ≠ 2 and throws. A
		/// duplicated identity also produces a count mismatch and throws.
		/// </summary>
		private void AssignInternallyExactlyTo([NotNull] License license, [NotNull, ItemNotNull] IReadOnlyCollection<ILicenseConsumerIdentity> assignTo)
		{
			if (!_owner.CanAssign(license))
				throw new AuthorizationException($"Principal {_owner.Format()} can NOT manage assignments for license {license}.");

			if (!assignTo.Any())
			{
				var changes = license.Revoke();
				MergeChanges(changes);
				return;
			}

			var consumers = CombinedConsumers.Where(consumer => consumer.MatchesIdentity(assignTo)).ToArray();
			if (consumers.Length != assignTo.Count)
			{
				var missing = assignTo.Except(consumers).ToArray().Format(", ");
				throw new NotFoundException("Couldn't find " + missing + ".");
			}

			var assignmentChanges = license.AssignExactlyTo(consumers);
			MergeChanges(assignmentChanges);
		}

		public void AssignImportedTo(
			[NotNull, ItemNotNull] IReadOnlyCollection<ILicenseIdentity> importedLicenses,
			[NotNull] ILicenseConsumerIdentity importedFrom)
		{
			if (importedLicenses == null)
				throw new ArgumentNullException(nameof(importedLicenses));
			if (importedFrom == null)
				throw new ArgumentNullException(nameof(importedFrom));

			// Only additional poller licenses among the imported identities are handled, in
			// priority order.
			var licensesToAssign = FindAllLicenses(importedLicenses)
				.Where(detail => detail.IsAdditionalPoller())
				.OrderBy(x => x, _licenseComparer)
				.ToArray();

			if (!licensesToAssign.Any())
			{
				Log.InfoFormat($"No imported licenses to assign to {importedFrom}.");
				return;
			}

			var msg = (licensesToAssign.Format(Environment.NewLine)).DefaultIfEmpty("NONE");
			Log.DebugFormat($"Found following Additional Poller licenses imported from server {importedFrom}:\r\n{msg}.");

			// Each accepted license is assigned exactly to the importing server, replacing any
			// earlier assignees; reassignment is allowed in the check.
			foreach (var license in licensesToAssign)
			{
				if (!CanInternallyAssignTo(license, importedFrom, true))
					continue;

				Log.Info($"Assigning license {license} to {importedFrom}");
				AssignInternallyExactlyTo(license, new[] { importedFrom });
			}
		}

		/// <summary>
		/// A changed pool expands into all its member servers. The result lists pool servers first,
		/// then standalone servers, and is not sorted.
		/// </summary>
		[NotNull, ItemNotNull]
		public IReadOnlyCollection<OrionServer> FindServersWithAssignmentChanges()
		{
			var identities = Changes.Select(change => change.Assignment.Consumer).Distinct();

			var matchingPoolServers = _pools.Where(pool => pool.MatchesIdentity(identities)).SelectMany(x => x);
			var matchingStandaloneServers = _standaloneServers.Where(server => server.MatchesIdentity(identities));

			return matchingPoolServers.Concat(matchingStandaloneServers).ToArray();
		}

		/// <summary>
		/// Sums usage over the effective licenses equal to the family; with no match the result is
		/// LicenseUsage.None.
		/// </summary>
		public LicenseUsage CalculateUsage(ILicenseFamilyIdentity licenseFamily)
		{
			if (licenseFamily == null) throw new ArgumentNullException(nameof(licenseFamily));

			return FindAllLicenses()
				.Where(license => license.Equals(licenseFamily))
				.Select(license => license.CalculateUsage())
				.Aggregate(LicenseUsage.None, (runningTotal, current) => runningTotal + current);
		}

		/// <summary>
		/// Returns true at the first Additional Poller without a poller-feature license or
		/// Additional Website without a website-feature license. It checks features, not the
		/// specific license kinds the auto-assignment passes look for.
		/// </summary>
		public bool HasUnlicensedScalabilityServers()
		{
			foreach (var serv  in CombinedConsumers)
			{
				if (serv.ServerType == OrionServerType.AdditionalPoller)
				{
					if (serv.GetLicenseInventory().Any(x => x.HasPollerFeature()))
					{
						continue;
					}

					return true;
				}

				if (serv.ServerType == OrionServerType.AdditionalWebsite)
				{
					if (!serv.GetLicenseInventory().Any(x => x.HasWebsiteFeature()))
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Takes the first match in effective-license order, not priority order; null when no
		/// license of the family accepts the consumer without reassignment.
		/// </summary>
		private License FindAssignableLicense([NotNull] ILicenseFamilyIdentity licenseFamily, ILicenseConsumer consumer)
		{
			return _effectiveLicenses.Value
				.Where(license => license.Equals(licenseFamily))
				.FirstOrDefault(license => license.CanAssignTo(consumer, reassign: false));
		}

		/// <summary>
		/// Pools and servers are cloned first so each license can be cloned against the new
		/// consumer set. The six-argument constructor gives the copy empty filtered and overridden
		/// collections, no pending changes and fresh caches.
		/// </summary>
		[NotNull]
		internal LicenseStore Clone([NotNull] ClaimsPrincipal owner)
		{
			var pools = _pools.Select(x => x.Clone()).ToArray();
			var servers = _standaloneServers.Select(server => server.Clone()).ToArray();
			var consumers = pools.Cast<ILicenseConsumer>().Concat(servers).ToArray();

			return new LicenseStore(
				_licenses.Select(license => license.Clone(consumers)).ToArray(),
				pools,
				servers,
				owner,
				_licenseComparer,
				_likenessComparer);
		}

		/// <summary>
		/// The new owner must pass ThrowIfNotLicensing before it replaces the old one; the cached
		/// collections do not depend on the owner, so they stay valid.
		/// </summary>
		internal void ChangeOwner([NotNull] ClaimsPrincipal owner)
		{
			if (owner == null) throw new ArgumentNullException(nameof(owner));

			owner.ThrowIfNotLicensing();

			_owner = owner;
		}
	}
}
