/*
 * Moves license data between an XML export document, the export section of the primary store and
 * the store's license containers. FromXml reads package elements and blacklist hash codes.
 * StoreWithinExportSection attaches the packages and records the hash codes only if at least one
 * package was accepted. ImportEntry decodes, checks and stores a single license entry. Importing
 * children and reverting exports both go through ImportEntry, and reverting ignores the blacklist
 * and detaches each child that imported. All methods share the injected store's container root,
 * blacklist and validator.
 */
#region Imports

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Logging;

#endregion

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Represents an import routine for containers, packages and entries.
    /// </summary>
    internal class Import
    {
        #region Class Methods

        /// <summary>
        /// Static, so one log is shared by all instances.
        /// </summary>
        private static readonly Log _log = new Log();

        #endregion

        #region Constructor

        private readonly IPrimaryStore _store;

        public Import(IPrimaryStore store)
        {
            _store = store;
        }

        #endregion

        #region Internal Methods

        public Tuple<List<LicenseContainerExportPackage>, List<string>> FromXml(XmlDocument doc)
        {
            // A null document, a missing root, or a root not named "export" returns null rather
            // than empty lists, so callers must check before using the result.
            if (doc?.DocumentElement == null || doc.DocumentElement.LocalName != "export")
            {
                return null;
            }

            // Only direct children of the root named "package" are taken, each passed through the
            // container root's ImportElement before being wrapped.
            XmlElement[] packageElms =
                doc.DocumentElement.SelectNodes("package")
                    .OfType<XmlElement>()
                    .Select(x => _store.ContainerRoot.ImportElement(x))
                    .ToArray();

            // Collects hashCode attributes from child elements of any root-level Blacklist
            // element; missing attributes come back empty and are dropped along with blank ones.
            var blacklistchecksums =
                doc.DocumentElement.ChildNodes
                    .OfType<XmlElement>()
                    .Where(x => x.LocalName == "Blacklist")
                    .SelectMany(x => x.ChildNodes.OfType<XmlElement>())
                    .Select(x => x.GetAttribute("hashCode"))
                    .Where(x => !string.IsNullOrWhiteSpace(x))
                    .ToList();

            // Packages whose IsValid is false are dropped without logging.
            var exportPackages = packageElms.Select(x => new LicenseContainerExportPackage(null, x)).Where(x => x.IsValid).ToList();

            return new Tuple<List<LicenseContainerExportPackage>, List<string>>(exportPackages, blacklistchecksums);

        }

        /// <summary>
        /// results must not be null, so a null FromXml result has to be caught before calling this.
        /// </summary>
        public List<Guid> StoreWithinExportSection(Tuple<List<LicenseContainerExportPackage>, List<string>> results)
        {
            List<LicenseContainerExportPackage> exportPackages = results.Item1;
            List<string> blacklistchecksums = results.Item2;

            LicenseContainerExports exports = _store.ContainerRoot.EnsureExports();

            var acceptedPackageGuids = new List<Guid>();

            foreach (LicenseContainerExportPackage package in exportPackages)
            {
                // A package that cannot be attached is logged and skipped; for attached packages
                // Id is read with .Value, so they must carry an id.
                if (!exports.Attach(package))
                {
                    _log.Warn(string.Format("could not attach package '{0}' to store", package.Id));
                    continue;
                }

                acceptedPackageGuids.Add(package.Id.Value);
            }

            // Blacklist entries are added only when at least one package was accepted, so a
            // document with no attachable packages leaves the blacklist unchanged.
            if (acceptedPackageGuids.Any())
            {
                //add blacklist checksums to the store
                LicenseContainerBlacklist blacklist = _store.ContainerRoot.EnsureBlackList();
                foreach (string checksum in blacklistchecksums)
                {
                    blacklist.AddSignature(checksum);
                }
            }

            return acceptedPackageGuids;

        }

        /// <summary>
        /// Returns null, with a log message, at the first failed check; honorBlackList set to false
        /// lets an entry whose thumbprint is blacklisted be imported again.
        /// </summary>
        public LicenseContainerEntry ImportEntry(byte[] sn, byte[] data, uint? code, bool honorBlackList = true)
        {
            if (data == null || sn == null)
            {
                _log.Warn("unable to decode exported package due to missing data");
                return null;
            }

            if (code.HasValue)
            {
                // A copy is passed on, so whatever the next call does to the array stays off the
                // caller's buffer; the copy is what gets stored.
                data = data.ToArray();
                Export.ObfuscateSignature(data, code.Value);
            }

            // Null here covers both malformed data and the license types the formatter refuses.
            ILicense lic = LicenseBinaryFormatter.Deserialize(data);
            if (lic == null)
            {
                _log.Warn("unable to decode exported package");
                return null;
            }

            // Volume commercial licenses skip the hardware check; all others need node-lock
            // information matching sn at the license's file format revision.
            if (lic.LicenseType != Models.LicenseType.VolumeCommercial && _store.Validator.FindNodeLock(lic.NodeLockInformation, sn, lic.FileFormatRevision) == null)
            {
                _log.Warn("unable to validate exported package against hardware");
                return null;
            }

            // The signed bytes are everything before the trailing signature, e.g. 300 bytes of
            // data with a 128-byte signature leaves the first 172.
            byte[] preSignatureData = data.Take(data.Length - lic.LicenseSignature.Length).ToArray();
            if (!_store.Validator.IsValidSignature(preSignatureData, lic.LicenseSignature))
            {
                _log.Warn("unable to validate exported package");
                return null;
            }

            // This thumbprint is the key used for blacklist lookups and additions.
            string thumb = lic.ThumbprintAsBase64();

            bool found = _store.ContainerRoot.EnsureBlackList().IsSignatureFound(thumb);

            if (found && honorBlackList)
            {
                _log.Warn("unable to add license again");
                return null;
            }

            // A license already present in the store is refused and logged at info level rather
            // than as a warning.
            if (_store.ContainerRoot.Find(lic) != null)
            {
                _log.Info("unable to add license again");
                return null;
            }

            // The container is keyed by product name, major version and serial number; the typed
            // sub-container for the license type then receives the data bytes under the family id.
            LicenseContainerTyped lcc = _store.ContainerRoot.ImportContainer(lic.ProductName, lic.LicenseVersion, sn).Ensure(lic.LicenseType);
            LicenseContainerEntry lce = lcc.Add(lic.LicenseFamilyId, data);
            // After a successful import the thumbprint is blacklisted, so the same license is
            // refused later unless honorBlackList is false; an existing entry is not added again.
            if (!found)
            {
                _store.ContainerRoot.EnsureBlackList().AddSignature(thumb);
            }

            _log.DebugFormat($"imported: {0}", lic.ActivationKey);

            return lce;
        }

        /// <summary>
        /// code is always applied; failed entries are skipped and only ImportEntry's own log
        /// records them.
        /// </summary>
        public IEnumerable<LicenseContainerEntry> ImportChildren(LicenseContainerExportPackage package, uint code)
        {
            var children = new List<LicenseContainerEntry>();

            foreach (LicenseContainerEntry child in package.Children)
            {
                var entry = ImportEntry(child.ExportedSerialNumber, child.DataAsBytes, code);
                if (entry != null)
                {
                    children.Add(entry);
                }
            }

            return children;
        }

        /// <summary>
        /// Returns the number of restored entries. A snapshot of the children is iterated because
        /// successful ones are detached inside the loop, and the blacklist is ignored so entries
        /// whose thumbprint is already listed can come back.
        /// </summary>
        public int RevertExport(LicenseContainerExportPackage package)
        {
            int failed = 0, success = 0;

            // When the package has no code, the entry data is passed through unchanged.
            uint? code = package.Code;

            foreach (LicenseContainerEntry child in package.Children.ToArray())
            {
                LicenseContainerEntry entry = ImportEntry(child.ExportedSerialNumber, child.DataAsBytes, code, false);

                if (entry == null)
                {
                    failed++;
                    continue;
                }

                child.Detach();
                success++;
            }

            // remove the package only when none of the children failed
            if (failed < 1)
            {
                package.Detach();
            }

            return success;
        }

        /// <summary>
        /// Sums the restored entries over a snapshot of all packages; with no exports section it
        /// returns 0.
        /// </summary>
        public int RevertExports()
        {
            int i = 0;
            LicenseContainerExports exports = _store.ContainerRoot.Exports;
            if (exports != null)
            {
                foreach (LicenseContainerExportPackage package in exports.Children.ToArray())
                {
                    i += RevertExport(package);
                }
            }

            return i;
        }

        #endregion

    }
}
