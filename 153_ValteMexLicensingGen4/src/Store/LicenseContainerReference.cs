/*
 * Builds a comparable reference to a license container. For a normal container the reference is
 * the container's serial number text. For a force-added container it is a base64 string of the
 * serial number bytes followed by the name hash and the license version hash. Find scans the
 * store's containers that match a license's product name and version for an exact serial match.
 * Equality and hashing use only that string.
 */
using System;
using System.Linq;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Store
{
    public class LicenseContainerReference
    {
        public int? NameHash { get; }
        public int? LicenseVersionHash { get; }

        private readonly string _value;

        public LicenseContainerReference(LicenseContainer container)
        {
            // A null container leaves every value null, which is what Find returns when nothing
            // matches; two such references compare equal.
            if (container == null)
            {
                return;
            }

            NameHash = container.NameHash;
            LicenseVersionHash = container.LicenseVersionHash;

            if (!container.ForceAdded)
            {
                _value = container.SerialNumber;
                return;
            }

            // A missing hash counts as 0, and each int gives four bytes, so a 16-byte serial
            // produces 24 bytes in the order serial, name hash, version hash.
            var nameBytes = BitConverter.GetBytes(container.NameHash.GetValueOrDefault());
            var licenseVersionBytes = BitConverter.GetBytes(container.LicenseVersionHash.GetValueOrDefault());
            var serialNumberBytes = container.SerialNumberAsBytes;

            var bytes = new byte[nameBytes.Length + licenseVersionBytes.Length + serialNumberBytes.Length];

            Array.Copy(serialNumberBytes, bytes, serialNumberBytes.Length);
            Array.Copy(nameBytes, 0, bytes, serialNumberBytes.Length, nameBytes.Length);
            Array.Copy(licenseVersionBytes, 0, bytes, serialNumberBytes.Length + nameBytes.Length, licenseVersionBytes.Length);

            _value = Convert.ToBase64String(bytes);
        }

        public static LicenseContainerReference Find(IPrimaryStore store, ILicense license, byte[] serialNumber)
        {
            var filter = LicenseContainer.Locator(license.ProductName, license.LicenseVersion, null);

            // The serial is compared as base64 text with an ordinal comparison, so the match is
            // exact and case-sensitive.
            var serialNumberAsText = Convert.ToBase64String(serialNumber);

            foreach (var container in store.ContainerRoot.Containers.Where(filter))
            {
                if (string.Equals(container.SerialNumber, serialNumberAsText, StringComparison.Ordinal))
                {
                    return new LicenseContainerReference(container);
                }
            }

            return new LicenseContainerReference(null);
        }

        public override bool Equals(object value)
        {
            return value is LicenseContainerReference other && string.Equals(other._value, _value);
        }

        public override int GetHashCode()
        {
            return _value?.GetHashCode() ?? 0;
        }

        public string AsString()
        {
            return _value;
        }
    }
}
