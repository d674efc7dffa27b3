/*
 * Represents one Orion server as a license consumer. On construction it gets a keeper whose
 * acceptance traits depend on its server type. EnlistInto later binds it to a pool of the same
 * type and replaces that keeper with an InPoolLicenseKeeper built on the pool. The licensing
 * methods check for null and forward to whichever keeper is current, and equality and hashing go
 * to an identity object that compares only Id. A server can join at most one pool.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

namespace ValteMex.Orion.Licensing
{
    [PublicAPI]
    public class OrionServer : 
        IOrionServerIdentity,
        ILicenseConsumer
    {
        public int Id
        {
            get { return _identity.Id; }
        }

        public string HostName { get; }

        public OrionServerType ServerType { get; }

        /// <summary>
        /// Set only by EnlistInto, and null while the server is in no pool.
        /// </summary>
        public OrionPool Pool { get; private set; }

        public int? NodeId { get; set; }

        public string Details { get; set; }

        /// <summary>
        /// Throws ArgumentNullException for an empty or whitespace host name as well as for null. A
        /// type not handled by CreateLicenseKeeper throws ArgumentOutOfRangeException.
        /// </summary>
        public OrionServer([NotNull] int id, [NotNull] string hostName, OrionServerType serverType)
        {
            if (string.IsNullOrWhiteSpace(hostName))
            {
                throw new ArgumentNullException("hostName");
            }

            _identity = new OrionServerIdentity(id);
            HostName = hostName;
            ServerType = serverType;

            _licenses = CreateLicenseKeeper(serverType);
        }

        /// <summary>
        /// FreePoller gets an empty trait list, so CanAccept is false for every license and Accept
        /// throws InvalidAssignmentException until the server joins a pool. AdditionalWebsite is
        /// handled here, but OrionPool rejects that type, so a website server can never be
        /// enlisted.
        /// </summary>
        private static ILicenseKeeper CreateLicenseKeeper(OrionServerType serverType)
        {
            switch (serverType)
            {
                case OrionServerType.MainPoller:
                    return new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
                    {
                        new AcceptOrionModuleLicense(),
                        new AcceptCoreModuleTrait(),
                        new AcceptStackablePollerTrait(3),
                        new AcceptAdditionalPollerTrait(3)
                    });

                case OrionServerType.FreePoller:
                    return new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
                    {
                    });

                case OrionServerType.AdditionalPoller:
                    return new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
                    {
                        new AcceptBlanketPollerTrait(4),
                        new AcceptStackablePollerTrait(4),
                        new AcceptAdditionalPollerTrait(4)
                    });

                case OrionServerType.AdditionalWebsite:
                    return new TraitsLicenseKeeper(new ILicenseKeeperTrait[]
                    {
                        new AcceptBlanketWebsiteTrait(),
                        new AcceptAdditionalWebsiteTrait()
                    });

                default:
                    throw new ArgumentOutOfRangeException("serverType", serverType, string.Empty);
            }
        }

        /// <summary>
        /// Called by OrionPool.Enlist for each server; calling it directly binds the server without
        /// adding it to the pool's server list. The pool's type must equal this server's, and the
        /// server must not already be in a pool. The keeper held before is dropped, so the licenses
        /// it accepted can no longer be reached through this server.
        /// </summary>
        public void EnlistInto(OrionPool pool)
        {
            if (pool == null)
            {
                throw new ArgumentNullException("pool");
            }

            if (pool.ServerType != ServerType)
            {
                throw new InvalidOperationException(
                    $"Server {this} has different ServerType. " +
                    $"Can not enlist into pool {pool}.");
            }

            if (Pool != null)
            {
                throw new InvalidOperationException(
                    $"Server {this} is already part of the pool {Pool}. " +
                    $"Can not enlist into another pool {pool}.");
            }

            Pool = pool;
            _licenses = new InPoolLicenseKeeper(pool);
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
        /// The copy keeps Id, host name, type, NodeId and Details, but it has no pool and a fresh
        /// empty keeper, which lets OrionPool.Clone enlist it into a new pool.
        /// </summary>
        internal OrionServer Clone()
        {
            return new OrionServer(Id, HostName, ServerType)
            {
                NodeId = NodeId,
                Details = Details
            };
        }

        public override string ToString()
        {
            return $"[SERVER Id: {Id}, HostName: {HostName}, Type: {ServerType}]";
        }

        public int CompareTo(ILicenseConsumer other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            return LicenseConsumerStableComparer.Instance.Compare(this, other);
        }

        /// <summary>
        /// Equality and hash code use only Id, so servers with the same Id are equal whatever their
        /// host name or type.
        /// </summary>
        public bool Equals(ILicenseConsumerIdentity other)
        {
            return _identity.Equals(other);
        }

        public bool Equals(IOrionServerIdentity other)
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

        public static readonly IComparer<OrionServer> StableComparer = new OrionServerStableComparer();

        private readonly IOrionServerIdentity _identity;
        /// <summary>
        /// Not readonly, because EnlistInto replaces it.
        /// </summary>
        private ILicenseKeeper _licenses;
    }
}
