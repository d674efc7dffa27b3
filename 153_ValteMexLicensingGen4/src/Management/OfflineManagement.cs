/*
 * Builds offline activation keys, removes licenses from the license store, writes offline
 * deactivation receipts, builds renewal or upgrade links and expires evaluations, with all store
 * and inventory access going through the services object passed to the constructor. Both key
 * builders follow the same steps: they find an RTM date, a template id, a serial and a version,
 * then pack a checksum of the base64 serial, the RTM bytes, the template id and the version bytes
 * into one buffer. That buffer is base64-encoded and joined to the serial inside square brackets.
 * GetDeactivationReceipts calls DeleteLicense for each license and keeps only the receipts whose
 * license was actually removed.
 */
namespace ValteMex.Licensing.Gen4.Management
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using ValteMex.Licensing.Gen4.Extensions;
    using ValteMex.Licensing.Gen4.Interfaces;
    using ValteMex.Licensing.Gen4.Umid;
    using ValteMex.Licensing.Gen4.Models;
    using ValteMex.Licensing.Gen4.Store;
    using ValteMex.Licensing.Gen4.Utils;
    using ValteMex.Logging;

    internal class OfflineManagement : IOfflineManagement, IOfflineInternalManagement
    {
        /// <summary>
        /// Container name passed to EnsureSerialNumber with version 1, so that every product-family
        /// key shares one serial instead of using a per-product one.
        /// </summary>
        private const string CrossProductActivateContainerName = "RESERVED";
        private static readonly Log _log = new Log();
        /// <summary>
        /// Service locator used to get the license store and the inventory on each call; nothing is
        /// cached between calls.
        /// </summary>
        private readonly ILicenseServices _wrapper;

        public OfflineManagement(ILicenseServices wrapper)
        {
            _wrapper = wrapper;
        }

        public string GetOfflineKey(ILicenseDetail license)
        {
            if (license == null)
                return null;

            var info = _wrapper.GetService<ILicenseStore>();
            var productVersionDetails = new ProductVersionDetails(
                info,
                license.ProductName,
                license.LicenseVersion);

            var rtm = productVersionDetails.Rtm ?? ProductMetaDataHelper.GetProductRtm(license.ProductName, license.LicenseVersion);
            // A missing RTM is allowed only when the store's bypass delegate returns exactly true
            // for this license; a null settings object, a null delegate or a false result all end
            // with null.
            if (rtm == null && info.PrimaryStore.InternalSettings?.IsRtmBypassableDelegate?.Invoke(license) != true)
            {
                _log.Error("unable to provide offline activation key, due to missing rtm value");
                return null;
            }

            // To reach this point with rtm still null, the delegate must have returned true, so
            // InternalSettings is known to be non-null here.
            rtm = rtm ?? info.PrimaryStore.InternalSettings.RtmBypassDate;

            // Template id is looked up in order: the license's own template-id feature, then the
            // product version details, then the store; the first non-null value wins.
            var templateId = (int?)license.GetValue(WellKnownFeatures.LicenseTemplateIdFeatureName)
                ?? productVersionDetails?.LicenseTemplateId
                ?? info.GetLicenseTemplateId(license.ProductName, license.LicenseVersion);

            if (templateId == null)
            {
                _log.Error("unable to provide offline activation key, due to missing license template value.");
                return null;
            }

            // Uses the serial already tied to this license, or else has the store create or reuse
            // one for the product and version.
            var serial = info.GetSerialNumber(license)
                ?? info.EnsureSerialNumber(license.ProductName, license.LicenseVersion);

            var serialString = Convert.ToBase64String(serial);
            var checksum = ActivationValidator.ComputeMachineInfoChecksum(serialString);
            var oaTime = ActivationCommon.GetOADateBytes(rtm.Value);
            var templateIdBytes = BitConverter.GetBytes(templateId.Value);
            // Layout of the buffer is the checksum, then the RTM bytes, then 4 bytes of template
            // id from BitConverter in machine byte order, then the version bytes.
            var toArray = new byte[checksum.Length + oaTime.Length + 4 + 8]; // 8 is the for version. See GetVersionBytes()
            var index = 0;
            Array.Copy(checksum, 0, toArray, index, checksum.Length);
            index += checksum.Length;
            Array.Copy(oaTime, 0, toArray, index, oaTime.Length);
            index += oaTime.Length;
            Array.Copy(templateIdBytes, 0, toArray, index, templateIdBytes.Length);
            index += templateIdBytes.Length;
            // When the product version details have no version, an empty Version is packed
            // instead.
            var veryBytes = ActivationCommon.GetVersionBytes(productVersionDetails.Version ?? new Version());
            Array.Copy(veryBytes, 0, toArray, index, veryBytes.Length);
            var checksumString = Convert.ToBase64String(toArray);
            var offlineKey = $"[{serialString}{ActivationValidator.MACHINE_INFO_SEPARATOR}{checksumString}]";

            try
            {
                // Only 128-bit serials are converted to the grouped form. If that conversion
                // throws, the plain bracketed base64 key is returned instead.
                return NodeLock.IsSerialNumber128bits(serial) ? UmidToolkit.GetGroupedUmid(offlineKey) : offlineKey;
            }
            catch (Exception ex)
            {
                _log.Error($"Cannot convert serial number into grouped format, continuing with B64.", ex);
                return offlineKey;
            }
        }

        public string GetOfflineKey(string productFamily)
        {
            // A null or empty family returns null, while an unknown family throws. The exception
            // message lists the supported family names.
            if (string.IsNullOrEmpty(productFamily))
                return null;

            if (!KnownTemplateDetails.ProductFamilyToGenericId.TryGetValue(productFamily, out var templateId))
            {
                var knownFamilies = string.Join(
                    ", ",
                    KnownTemplateDetails.ProductFamilyToGenericId.Keys);

                throw new NotSupportedException($"{nameof(productFamily)} must be one of the following: {knownFamilies}");
            }

            var store = _wrapper.GetService<ILicenseStore>();
            // Inside the store lock, each container is described as a license and kept only if its
            // product-family string matches case-insensitively and the bypass delegate does not
            // return true for it.
            var matchingLicenses =
                store.WithinRequiredLock(
                    primaryStore => primaryStore.ContainerRoot
                        .Containers
                        .Select(new LicenseContainerAnalyzer().Describe)
                        .Where(
                            x => IsInProductFamily(x, productFamily))
                        .Where(
                            x => IsNotRtmBypassed(x, store.PrimaryStore.InternalSettings?.IsRtmBypassableDelegate))
                        .ToList());

            DateTime? rtm = null;
            // For each product name, only the highest license version is checked. The key uses the
            // latest RTM across all products, so one product with an earlier RTM and one with a
            // later RTM give the later date.
            foreach (var group in matchingLicenses.GroupBy(x => x.ProductName))
            {
                var license = group.OrderByDescending(x => x.LicenseVersion).First();
                var productVersionDetails = new ProductVersionDetails(
                    store,
                    license.ProductName,
                    license.LicenseVersion);

                var licenseRtm = productVersionDetails.Rtm ?? ProductMetaDataHelper.GetProductRtm(license.ProductName, license.LicenseVersion);

                // A single product in the family without an RTM aborts the whole key with null;
                // products are not skipped.
                if (licenseRtm == null)
                {
                    _log.Error(
                        $"unable to provide offline activation key, due to missing rtm value " +
                        $"({license.ProductName}, {license.LicenseVersion})");

                    return null;
                }

                if (!rtm.HasValue || rtm.Value < licenseRtm.Value)
                    rtm = licenseRtm;
            }

            var serial = store.EnsureSerialNumber(CrossProductActivateContainerName, 1);
            var serialString = Convert.ToBase64String(serial);
            var checksum = ActivationValidator.ComputeMachineInfoChecksum(serialString);
            // When no licenses match, rtm stays null and DateTime.MinValue is packed.
            var oaTime = ActivationCommon.GetOADateBytes(rtm ?? DateTime.MinValue);
            var templateIdBytes = BitConverter.GetBytes(templateId);
            var toArray = new byte[checksum.Length + oaTime.Length + 4 + 8]; // 8 is the for version. See GetVersionBytes()
            var index = 0;
            Array.Copy(checksum, 0, toArray, index, checksum.Length);
            index += checksum.Length;
            Array.Copy(oaTime, 0, toArray, index, oaTime.Length);
            index += oaTime.Length;
            Array.Copy(templateIdBytes, 0, toArray, index, templateIdBytes.Length);
            index += templateIdBytes.Length;
            var veryBytes = ActivationCommon.GetVersionBytes(new Version(0, 0, 0, 0));
            Array.Copy(veryBytes, 0, toArray, index, veryBytes.Length);
            var checksumString = Convert.ToBase64String(toArray);
            var offlineKey = $"[{serialString}{ActivationValidator.MACHINE_INFO_SEPARATOR}{checksumString}]";

            try
            {
                return NodeLock.IsSerialNumber128bits(serial) ? UmidToolkit.GetGroupedUmid(offlineKey) : offlineKey;
            }
            catch (Exception ex)
            {
                _log.Error($"Cannot convert serial number into grouped format, continuing with B64.", ex);
                return offlineKey;
            }
        }

        public bool DeleteLicense(ILicenseDetail license)
        {
            // By default evaluation licenses are never removed. Only a caller assembly that
            // IsTrustedCaller accepts lifts that restriction.
            Func<ILicenseDetail, bool> filter = (x) => x.LicenseType != LicenseType.Evaluation;

            if (LicenseServices.IsTrustedCaller(System.Reflection.Assembly.GetCallingAssembly()))
                filter = (x) => true;

            var sig = license.Thumbprint;
            // Removes entries from the container for the license's product and version whose
            // thumbprint equals the given one, ignoring case. An entry with a null thumbprint
            // never matches.
            var removals = _wrapper.GetService<ILicenseStore>().Remove(
                LicenseContainer.Locator(license.ProductName, license.LicenseVersion),
                (x) => filter(x) && (x.Thumbprint?.Equals(sig, StringComparison.OrdinalIgnoreCase) ?? false));

            return removals.Any();
        }

        public IEnumerable<OfflineDeactivationReceipt> GetDeactivationReceipts(
            IEnumerable<ILicenseDetail> licenses,
            string saveToFile)
        {
            var results = new List<OfflineDeactivationReceipt>();
            FileStream fs = null;
            // Length of the file as of the last receipt whose license was deleted. Everything
            // written after this point is discarded.
            var fpos = 0L;

            try
            {
                if (saveToFile != null)
                    fs = File.Create(saveToFile, 4096);

                // Only Commercial and EvalExtension licenses get receipts. ToArray builds the list
                // before any deletion happens.
                foreach (var license in licenses.Where(
                    x => x.LicenseType == LicenseType.Commercial ||
                        x.LicenseType == LicenseType.EvalExtension).ToArray())
                {
                    var receipt = OfflineDeactivationReceiptCalc.CreateOfflineDeactivationReceipt(
                        _wrapper,
                        license);

                    // The receipt is written before the delete is tried, so a failed delete has to
                    // remove the text that was just written.
                    if (fs != null)
                    {
                        var content = Encoding.UTF8.GetBytes(receipt.ToString());
                        fs.Write(content, 0, content.Length);
                    }

                    if (DeleteLicense(license))
                    {
                        results.Add(receipt);
                        // Commits the receipt by moving the rollback point to the current file
                        // length. Without a file the position stays 0.
                        fpos = fs?.Length ?? 0;
                    }
                    else if (fs != null)
                    {
                        // Delete failed, so the file is cut back to the last committed length and
                        // this receipt's text is dropped.
                        fs.Seek(fpos, SeekOrigin.Begin);
                        fs.SetLength(fpos);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error($"unexpected error generating receipts", ex);
            }
            finally
            {
                if (fs != null)
                {
                    // Truncates anything written after the last committed receipt, such as text
                    // written before an exception. If no receipt was committed, the file is
                    // deleted.
                    fs.Seek(fpos, SeekOrigin.Begin);
                    fs.SetLength(fpos);
                    fs.Flush();
                    fs.Dispose();
                    if (fpos == 0 && File.Exists(saveToFile))
                        File.Delete(saveToFile);
                }
            }

            return results;
        }

        public IEnumerable<LoadLicenseResult> LoadContent(string fileContent)
        {
            return _wrapper.GetService<ILicenseStore>().LoadContent(fileContent);
        }

        public string GetUrl(ILicenseDetail referenceLicense, UrlDestination destination)
        {
            var inventory = _wrapper.GetService<ILicenseInventory>();
            var productFamily = referenceLicense.ProductName;
            // Sorts newest version first; the original index keeps the inventory's own order for
            // licenses of the same version. The reference license's ProductName is used as the
            // family id.
            var licenses = inventory
                        .GetLicenses(productFamily)
                        .Select((license, order) => new { license, order })
                        .OrderByDescending(x => x.license.LicenseVersion)
                        .ThenBy(x => x.order)
                        .Select(x => x.license)
                        .ToArray();

            // With no licenses for the product, no link is built and null is returned.
            if (!licenses.Any())
                return null;

            // Prefers the first non-temporary Commercial license or a VolumeCommercial license. If
            // neither exists, the key parameter is left empty.
            var license = licenses.FirstOrDefault(
                                x => (x.LicenseType == LicenseType.Commercial && !x.IsTempKey) || x.LicenseType == LicenseType.VolumeCommercial);

            var l = destination == UrlDestination.RenewalLink ? "renewalLink" : "productUpgradeLink";
            var k = license?.ActivationKey ?? string.Empty;
            return $"http://www.vendor.example/embedded_in_products/{l}.aspx?id={productFamily}&key={k}";
        }

        public bool ExpireEvaluation(ILicenseDetail referenceLicense)
        {
            if (referenceLicense == null)
                return false;

            // The work runs inside the store's required lock, and the private overload's result is
            // returned as is.
            return _wrapper.GetService<ILicenseStore>().WithinRequiredLock(
                primaryStore => ExpireEvaluation(primaryStore, referenceLicense));
        }

        private bool ExpireEvaluation(
            IPrimaryStore store,
            ILicenseDetail referenceLicense)
        {
            var container = store.ContainerRoot.Find(referenceLicense.ProductName, referenceLicense.LicenseVersion);
            if (container == null)
                return false;

            // The evaluation entry's cached entries are cleared, if the entry exists, before the
            // ancillary container is asked to expire evaluations.
            var evalDiff = container.Find(LicenseType.Evaluation);
            evalDiff?.InvalidateCachedEntries();

            var report = store.AncillaryStore.GetContainer(new LicenseContainerReference(container));
            // Returns false when the container or its ancillary container is missing; otherwise
            // returns what ExpireEvals reports.
            return report?.ExpireEvals() ?? false;
        }

        private bool IsInProductFamily(ILicenseDetail license, string family)
        {
            // Only the first string whose key matches the family-name key, ignoring case, is
            // checked. A null license yields null and so returns false.
            var f = license?.Strings
                .Where(x => string.Equals(x.Key, WellKnownStrings.ProductFamilyNameKey, StringComparison.OrdinalIgnoreCase))
                .Select(x => x.Value)
                .FirstOrDefault();

            if (f == null)
                return false;

            return string.Equals(f, family, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsNotRtmBypassed(ILicenseDetail license, Func<ILicenseDetail, bool> bypass)
        {
            // A null delegate keeps the license; only an explicit true result excludes it.
            return bypass?.Invoke(license) != true;
        }
    }
}
