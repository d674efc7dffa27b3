using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Licensing.LocalLeases
{
    /// <summary>
    /// Keeps the lease package in the lease store file as DataContract XML. A missing file loads as
    /// a package with no leases.
    /// </summary>
    internal class FileBasedLeaseRepository : ILeaseRepository
    {
        private readonly ILeaseStoreFile _file;
        private readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(LeasePackage));

        public FileBasedLeaseRepository(ILeaseStoreFile file)
        {
            _file = file ?? throw new ArgumentNullException(nameof(file));
        }

        public LeasePackage Load()
        {
            if (!_file.Exists())
                return new LeasePackage { Leases = new List<LicenseLease>() };

            using (var stream = _file.OpenRead())
                return (LeasePackage)_serializer.ReadObject(stream);
        }

        public void Save(LeasePackage package)
        {
            if (package == null)
                throw new ArgumentNullException(nameof(package));

            using (var stream = _file.OpenWrite())
                _serializer.WriteObject(stream, package);
        }

        public bool AnyLeaseExpiresIn(TimeSpan expireIn, out DateTime validToUtc)
        {
            var leases = Load().Leases ?? new List<LicenseLease>();
            validToUtc = leases.Any() ? leases.Min(lease => lease.ValidToUtc) : DateTime.MinValue;
            return leases.Any() && validToUtc <= SystemTime.Now.ToUniversalTime() + expireIn;
        }
    }
}
