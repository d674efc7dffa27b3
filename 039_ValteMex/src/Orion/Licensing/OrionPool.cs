/*
 * Groups poller servers of one server type into a pool that acts as a single license consumer. A
 * new pool holds licenses through a keeper that accepts only through the HA pool trait. Enlist
 * then attaches the servers, hands this pool to each of them through EnlistInto, and swaps in a
 * keeper chosen by the pool's server type. Licensing calls are null-checked and forwarded to the
 * current keeper, while equality and hashing go to an identity object that compares only Id. Clone
 * rebuilds the pool from server copies through the same Enlist path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    [PublicAPI]
    public class OrionPool :
        IOrionPoolIdentity,
        ILicenseConsumer,
        IEnumerable<OrionServer>
    {
        public int Id
        {
            get { return _identity.Id; }
        }

        public string DisplayName { get; }

        public OrionServerType ServerType { get; }

        /// <summary>
        /// Only MainPoller, AdditionalPoller and FreePoller are accepted; any other type,
        /// AdditionalWebsite included, throws before any field is set. Enlist replaces the keeper
        /// built here, so licenses accepted before enlisting are not carried into the replacement.
        /// </summary>
        public OrionPool([NotNull] int id, [NotNull] string displayName, OrionServerType serverType)
        {
            if (displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            switch (serverType)
            {
                case OrionServerType.MainPoller:
                case OrionServerType.AdditionalPoller:
                case OrionServerType.FreePoller:
                    break;

                default:
                    throw new ArgumentOutOfRangeException("serverType", serverType, string.Empty);
            }

            _identity = new OrionPoolIdentity(id);
            DisplayName = displayName;
            ServerType = serverType;

            _licenses = new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
            {
                new AcceptHAPoolTrait()
            });

            _servers = new List<OrionServer>();
        }

        /// <summary>
        /// Requires a non-empty collection and a pool with no servers yet, so a pool can be
        /// enlisted only once. Servers are added to the list before each one enlists. If EnlistInto
        /// throws for one server (a different ServerType, or a server already in a pool), the list
        /// keeps every server, the earlier ones stay bound to this pool, and the keeper is not
        /// replaced.
        /// </summary>
        public void Enlist([NotNull] IReadOnlyCollection<OrionServer> servers)
        {
            if (servers == null)
            {
                throw new ArgumentNullException("servers");
            }

            if (!servers.Any())
            {
                throw new InvalidOperationException();
            }

            if (_servers.Any())
            {
                throw new InvalidOperationException();
            }

            _servers.AddRange(servers);

            foreach (var server in _servers)
            {
                server.EnlistInto(this);
            }

            // Swapped only after every server has enlisted, and the new keeper starts empty.
            _licenses = CreateLicenseKeeper(ServerType);
        }

        /// <summary>
        /// A pool gets the same traits a server of that type gets, plus the HA pool trait. A
        /// FreePoller server gets no traits, so a FreePoller pool gets only the HA pool trait.
        /// Types other than the three poller types throw ArgumentOutOfRangeException.
        /// </summary>
        internal static ILicenseKeeper CreateLicenseKeeper(OrionServerType serverType)
        {
            switch (serverType)
            {
                case OrionServerType.MainPoller:
                    return new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
                    {
                        new AcceptOrionModuleLicense(),
                        new AcceptCoreModuleTrait(),
                        new AcceptStackablePollerTrait(3),
                        new AcceptAdditionalPollerTrait(3),
                        new AcceptHAPoolTrait()
                    });

                case OrionServerType.FreePoller:
                    return new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
                    {
                        new AcceptHAPoolTrait()
                    });

                case OrionServerType.AdditionalPoller:
                    return new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
                    {
                        new AcceptBlanketPollerTrait(4),
                        new AcceptStackablePollerTrait(4),
                        new AcceptAdditionalPollerTrait(4),
                        new AcceptHAPoolTrait()
                    });

                default:
                    throw new ArgumentOutOfRangeException("serverType", serverType, string.Empty);
            }
        }

        public IReadOnlyCollection<License> GetLicenseInventory()
        {
            return _licenses.GetLicenseInventory();
        }

        public bool CanAccept(License licenseToAccept)
        {
            if (licenseToAccept == null)
            {
                throw new ArgumentNullException("licenseToAccept");
            }

            return _licenses.CanAccept(licenseToAccept);
        }

        /// <summary>
        /// Returns what the keeper returns; for the TraitsLicenseKeeper used here, that is the held
        /// licenses that no longer pass the trait check after the new one is added.
        /// </summary>
        public IReadOnlyCollection<License> Accept(License licenseToAccept)
        {
            if (licenseToAccept == null)
            {
                throw new ArgumentNullException("licenseToAccept");
            }

            return _licenses.Accept(licenseToAccept);
        }

        public bool Remove(ILicenseIdentity licenseToRemove)
        {
            if (licenseToRemove == null)
            {
                throw new ArgumentNullException("licenseToRemove");
            }

            return _licenses.Remove(licenseToRemove);
        }

        /// <summary>
        /// The copy holds no licenses, because each server copy is built with no pool and an empty
        /// keeper before the new pool enlists it. Cloning a pool that has no servers throws,
        /// because Enlist rejects an empty collection.
        /// </summary>
        internal OrionPool Clone()
        {
            var servers = _servers.Select(x => x.Clone()).ToArray();

            var pool = new OrionPool(Id, DisplayName, ServerType);
            pool.Enlist(servers);

            return pool;
        }

        public IEnumerator<OrionServer> GetEnumerator()
        {
            return _servers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return $"[POOL Id: {Id}, Name: {DisplayName}]";
        }

        public string ToStringLong()
        {
            return $@"[
    POOL Id: {Id}, 
    Name: {DisplayName}, 
    Servers: 
{_servers.Format(Environment.NewLine).DefaultIfEmpty("NONE")}
]";
        }

        /// <summary>
        /// Ordering across consumer kinds is delegated to LicenseConsumerStableComparer.Instance; a
        /// null other throws instead of sorting first.
        /// </summary>
        public int CompareTo(ILicenseConsumer other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return LicenseConsumerStableComparer.Instance.Compare(this, other);
        }

        /// <summary>
        /// Equality and hash code depend only on Id through the identity object. Two pools with the
        /// same Id are equal even when their names or server types differ, and a pool never equals
        /// an OrionServer with a matching Id.
        /// </summary>
        public bool Equals(ILicenseConsumerIdentity other)
        {
            return _identity.Equals(other);
        }

        public bool Equals(IOrionPoolIdentity other)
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

        public static readonly IComparer<OrionPool> StableComparer = new OrionPoolStableComparer();

        private readonly IOrionPoolIdentity _identity;
        /// <summary>
        /// Not readonly, because Enlist replaces the keeper set by the constructor.
        /// </summary>
        private ILicenseKeeper _licenses;
        private readonly List<OrionServer> _servers;
    }
}
