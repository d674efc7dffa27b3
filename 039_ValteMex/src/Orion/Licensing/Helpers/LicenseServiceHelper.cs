/*
 * Gathers licensing facts from the license services and the registry: hashes of the machine's
 * primary and alternate hardware keys and of a license's node-lock key, whether an unexpired
 * module license exists, and which product names still need activation. Each hash is SHA-1
 * rendered as hyphen-separated hex. Services are looked up through ILicenseServices on each call
 * rather than cached.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Orion.Core.Common;
using System;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Licensing.Initialization;

namespace ValteMex.Orion.Licensing.Helpers
{
    internal class LicenseServiceHelper : ILicenseServiceHelper
    {
        public ILicenseServices LicenseServices { get; }
        public IRegistryReader RegistryReader { get; }
        /// <summary>
        /// Resolved again on every access, through the license store's primary validator.
        /// </summary>
        public IHardwareDetails HardwareDetails => LicenseServices.GetService<ILicenseStore>().PrimaryStore.Validator.HardwareDetails;

        public LicenseServiceHelper(ILicenseServices licenseServices, IRegistryReader registryReader)
        {
            LicenseServices = licenseServices;
            RegistryReader = registryReader;
        }

        public static byte[] GetHash(byte[] key)
        {
            using (var hash = SHA1.Create())
            {
                return hash.ComputeHash(key);
            }
        }

        public static string GetFormatedHash(byte[] key)
        {
            // BitConverter.ToString yields uppercase hex pairs joined by hyphens, so a 20-byte
            // SHA-1 digest becomes a 59-character string such as "0A-FF-…".
            return BitConverter.ToString(GetHash(key));
        }

        public string GetPrimaryKeyHash()
        {
            return GetFormatedHash(HardwareDetails.PrimaryKey);
        }

        public IEnumerable<string> GetAlternateKeysHashes()
        {
            // ToArray computes all hashes at once, so enumerating the result again does not
            // re-read HardwareDetails.
            return HardwareDetails.AlternateKeys.Select(GetFormatedHash).ToArray();
        }

        public string GetLicenseHardwareKeyHash(ILicenseDetail license)
        {
            var serialNumber = LicenseServices.GetService<ILicenseStore>().GetSerialNumber(license);

            // A license without a serial number yields null instead of a hash.
            return serialNumber == null ? null : GetFormatedHash(NodeLock.GetKey(serialNumber));
        }

        public bool ExistActiveComLicense()
        {
            // Licenses are first narrowed by the local type predicate and then to unexpired
            // modules; Any stops at the first hit.
            return LicenseServices.GetService<ILicenseInventory>()
                .GetLicenses(null, null, getProductType)
                .Where(license =>
                    KnownLicenses.IsOrionModule(license)
                    && !license.IsExpired) // Trying to not interfere with expired license flow - ignore any expired ones
                .Any();

            // Only licenses of the Conditional and Unknown types are requested.
            bool getProductType(LicenseType licenseType) =>
                licenseType == LicenseType.Conditional || licenseType == LicenseType.Unknown;
        }

        public IEnumerable<string> GetProductsToBeActivated()
        {
            var products = RegistryReader.GetInstalledLicensedProducts();

            ISet<string> productsSet = new HashSet<string>();

            // When the product list is null or empty, the result is the single name
            // "Observability".
            if (products != null && products.Any())
            {
                var prodList = products.Select(ToBeLicensedName);
                foreach (var item in prodList)
                {
                    productsSet.Add(item);
                }
            }
            else
            {
                productsSet.Add("Observability");
            }
            return productsSet;

            // Names found as keys in the shortcut map collapse to "Observability" and all others
            // are uppercased, so "abc" and "Abc" end up as one "ABC" entry in the set.
            string ToBeLicensedName(string x) => EvalInitialization.ShortcutToLicenseNameMap.ContainsKey(x)
                   ? "Observability"
                   : x.ToUpperInvariant();
        }
    }
}
