/*
 * Wraps a license validator so that its hardware details gain extra alternate keys from a
 * HardwareData record, while signature and node-lock checks pass straight through to the wrapped
 * validator. HardwareWrapper reports the source's primary key unchanged and lists the source's
 * alternate keys before the stored ones.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace ValteMex.Licensing.Gen4.Adapter
{
    internal class ValidatorWrapper : ILicenseValidator
    {
        private readonly ILicenseValidator _source;

        public HardwareWrapper Hardware { get; }

        public ValidatorWrapper(ILicenseValidator source, HardwareData data)
        {
            _source = source;
            // source is dereferenced here, so a null validator throws; a null HardwareDetails on
            // it is tolerated by HardwareWrapper.
            Hardware = new HardwareWrapper(source.HardwareDetails, data);
        }

        public IHardwareDetails HardwareDetails => Hardware;

        public bool IsValidSignature(byte[] dataToVerify, byte[] signedHash)
        {
            return _source.IsValidSignature(dataToVerify, signedHash);
        }

        public bool IsValidNodeLock(ILicense license, byte[] serialNumber)
        {
            return _source.IsValidNodeLock(license, serialNumber);
        }

        public byte[] FindNodeLock(byte[] nodeData, byte[] serialNumber, byte licenseInterfaceRevision)
        {
            return _source.FindNodeLock(nodeData, serialNumber, licenseInterfaceRevision);
        }
    }

    internal class HardwareWrapper : IHardwareDetails
    {
        private readonly IHardwareDetails _source;

        public HardwareData Data { get; }

        public HardwareWrapper(IHardwareDetails source, HardwareData data)
        {
            _source = source;
            // A null record is replaced by an empty one, so Data is non-null after construction.
            Data = data ?? new HardwareData();
        }

        public byte[] PrimaryKey => _source?.PrimaryKey;
        /// <summary>
        /// A null source or null list contributes nothing; Concat is deferred, so later changes to
        /// the Alternates list show up when the result is enumerated.
        /// </summary>
        public IEnumerable<byte[]> AlternateKeys => 
            (_source?.AlternateKeys ?? Enumerable.Empty<byte[]>())
            .Concat(Data?.Alternates ?? Enumerable.Empty<byte[]>());

    }
}
