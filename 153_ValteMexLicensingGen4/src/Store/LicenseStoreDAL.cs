using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ValteMex.Licensing.Gen4.Extensions;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Management;
using ValteMex.Licensing.Gen4.Models;
using ValteMex.Logging;

namespace ValteMex.Licensing.Gen4.Store
{
    /// <summary>
    /// Data layer of the license store: every read and change of the primary store goes through
    /// here, under the store lock; changes are saved at once.
    /// </summary>
    internal class LicenseStoreDAL : ILicenseStoreDAL
    {
        private static readonly Log _log = new Log();
        private static readonly MutexHelper _lock = new MutexHelper(@"Global\ValteMex.Licensing.Gen4.Store")
        {
            ExceptionFactory = comment => new LicenseFrameworkException("Unable to lock the license store for " + comment, ErrorCode.LicenseStoreError)
        };

        private readonly bool _ownsStore;

        public IPrimaryStore PrimaryStore { get; }

        public LicenseStoreDAL() : this(new FilePrimaryStore())
        {
            _ownsStore = true;
        }

        public LicenseStoreDAL(IPrimaryStore store)
        {
            PrimaryStore = store ?? throw new ArgumentNullException(nameof(store));
            if (PrimaryStore.ContainerRoot == null)
                PrimaryStore.Initialize();
        }

        internal static LicenseStoreDAL NewTestInstance() => new LicenseStoreDAL();

        public T WithinRequiredLock<T>(Func<IPrimaryStore, T> action)
        {
            return _lock.WithinRequiredLock(action.Method.Name, () => action(PrimaryStore));
        }

        private IEnumerable<LicenseContainerEntry> Entries(IPrimaryStore store, Func<LicenseContainer, bool> containerClause, Func<LicenseType, bool> typeFn = null, uint? familyId = null)
        {
            return store.ContainerRoot.Containers.Where(containerClause).ToList()
                .SelectMany(container => container.Children.ToList())
                .Where(typed => typed.LicenseType.HasValue && (typeFn == null || typeFn(typed.LicenseType.Value)))
                .SelectMany(typed => typed.Children.ToList())
                .Where(entry => familyId == null || entry.FamilyId == familyId);
        }

        public List<ValidatedLicenseData> FetchValidLicenses(string appName = null, int? licenseVersion = null, Func<LicenseType, bool> typeFn = null, uint? familyId = null)
        {
            return WithinRequiredLock(store => Entries(store, LicenseContainer.Locator(appName, licenseVersion), typeFn, familyId)
                .Select(entry => entry.Details(true))
                .Where(data => data != null && data.IsValid && data.Details != null)
                .ToList());
        }

        public List<ValidatedLicenseData> FetchInvalidLicenses()
        {
            return WithinRequiredLock(store => Entries(store, x => true)
                .Select(entry => entry.Details(true))
                .Where(data => data != null && !data.IsValid)
                .ToList());
        }

        /// <summary>
        /// Content holds one or more Base64 licenses, separated by '|' or white space. Each must carry
        /// a valid signature and be node-locked to a container of this store.
        /// </summary>
        public IEnumerable<LoadLicenseResult> LoadContent(string fileContent)
        {
            var results = new List<LoadLicenseResult>();
            var records = (fileContent ?? string.Empty).Split(new[] { '|', '\r', '\n', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (records.Length == 0)
            {
                results.Add(new LoadLicenseResult { Status = LoadLicenseResult.State.InvalidContent });
                return results;
            }

            WithinRequiredLock(store =>
            {
                bool changed = false;
                foreach (var record in records)
                {
                    var result = new LoadLicenseResult();
                    results.Add(result);
                    byte[] data;
                    ILicense license;
                    try
                    {
                        data = Convert.FromBase64String(record);
                        license = LicenseBinaryFormatter.Deserialize(data);
                    }
                    catch (Exception ex)
                    {
                        _log.Warn("Unable to decode license content.", ex);
                        result.Status = LoadLicenseResult.State.InvalidContent;
                        continue;
                    }
                    if (license == null)
                    {
                        result.Status = LoadLicenseResult.State.InvalidContent;
                        continue;
                    }
                    result.Details = new LicenseDetail(license);

                    var signed = data.Take(data.Length - license.LicenseSignature.Length).ToArray();
                    if (!store.Validator.IsValidSignature(signed, license.LicenseSignature))
                    {
                        result.Status = LoadLicenseResult.State.InvalidSignature;
                        continue;
                    }

                    if (store.ContainerRoot.BlackList?.IsSignatureFound(license.ThumbprintAsBase64()) == true
                        || store.ContainerRoot.Find(license) != null)
                    {
                        result.Status = LoadLicenseResult.State.LicenseHasBeenAlreadyActivated;
                        continue;
                    }

                    var sn = FindCompatibleSerialNumber(store, license);
                    var container = sn == null ? null : store.ContainerRoot.Containers
                        .FirstOrDefault(x => LicenseContainer.Locator(license.ProductName, license.LicenseVersion)(x) && x.SerialNumberAsBytes is byte[] s && s.SequenceEqual(sn));
                    if (container == null)
                    {
                        result.Status = LoadLicenseResult.State.InvalidNodeLock;
                        continue;
                    }

                    var entry = container.Ensure(license.LicenseType).Add(license.LicenseFamilyId, data);
                    if (entry == null)
                    {
                        result.Status = LoadLicenseResult.State.StoreError;
                        continue;
                    }
                    result.Status = LoadLicenseResult.State.NoError;
                    changed = true;
                }

                if (changed && !store.Save())
                {
                    foreach (var result in results.Where(x => x.Status == LoadLicenseResult.State.NoError))
                        result.Status = LoadLicenseResult.State.StoreError;
                }
                return changed;
            });
            return results;
        }

        public byte[] FindCompatibleSerialNumber(ILicense license)
        {
            return WithinRequiredLock(store => FindCompatibleSerialNumber(store, license));
        }

        private static byte[] FindCompatibleSerialNumber(IPrimaryStore store, ILicense license)
        {
            if (license == null)
                return null;
            return store.ContainerRoot.Containers
                .Where(LicenseContainer.Locator(license.ProductName, license.LicenseVersion))
                .Select(x => x.SerialNumberAsBytes)
                .FirstOrDefault(sn => sn != null && (license.LicenseType == LicenseType.VolumeCommercial
                    || store.Validator.FindNodeLock(license.NodeLockInformation, sn, license.FileFormatRevision) != null));
        }

        public byte[] GetSerialNumber(ILicenseDetail license)
        {
            if (license == null)
                return null;
            return GetSerialNumber(license.ProductName, license.LicenseVersion);
        }

        public byte[] GetSerialNumber(string appName, int licenseVersion)
        {
            return WithinRequiredLock(store => store.ContainerRoot.Find(appName, licenseVersion)?.SerialNumberAsBytes);
        }

        /// <summary>
        /// A fresh serial number bound to this machine's hardware.
        /// </summary>
        public byte[] GetSerialNumber()
        {
            return new NodeLock(PrimaryStore.Validator.HardwareDetails).GetSerialNumber();
        }

        public List<byte[]> GetSerialNumbers()
        {
            return WithinRequiredLock(store => store.ContainerRoot.Containers.Select(x => x.SerialNumberAsBytes).Where(x => x != null).ToList());
        }

        public IEnumerable<ILicenseDetail> Remove(Func<LicenseContainer, bool> containerClause, Func<ILicenseDetail, bool> entryClause)
        {
            return WithinRequiredLock(store =>
            {
                var removed = new List<ILicenseDetail>();
                foreach (var entry in Entries(store, containerClause).ToList())
                {
                    var data = entry.Details(true);
                    if (data?.Details == null)
                        continue;
                    var detail = new LicenseDetail(data.Details);
                    if (!entryClause(detail))
                        continue;
                    entry.Detach();
                    removed.Add(detail);
                }
                if (removed.Any())
                    store.Save();
                return removed;
            });
        }

        /// <summary>
        /// Licenses in containers not checked online within the check frequency (the store's setting
        /// in days, else the default) and not within timeSinceLastScan.
        /// </summary>
        public LicenseStaleState GetStaleState(TimeSpan timeSinceLastScan)
        {
            return WithinRequiredLock(store =>
            {
                var now = DateTime.UtcNow.AllowTests();
                var days = store.AncillaryStore.LicenseCheckFrequency;
                var frequency = days.HasValue ? TimeSpan.FromDays(days.Value) : store.InternalSettings.DefaultLicenseUpdateFrequency;
                var state = new LicenseStaleState { NextScan = now.Add(frequency) };
                var references = new List<LicenseContainerReference>();
                foreach (var container in store.ContainerRoot.Containers.ToList())
                {
                    var reference = new LicenseContainerReference(container);
                    var last = store.AncillaryStore.GetContainer(reference)?.LastOnlineCheck;
                    if (last.HasValue && (last.Value.Add(frequency) > now || last.Value.Add(timeSinceLastScan) > now))
                        continue;
                    var licenses = Entries(store, x => x == container)
                        .Select(x => x.Details(true))
                        .Where(x => x != null && x.IsValid && x.Details != null)
                        .Select(x => (ILicenseDetail)new LicenseDetail(x.Details))
                        .ToList();
                    if (!licenses.Any())
                        continue;
                    references.Add(reference);
                    state.Licenses.AddRange(licenses);
                }
                state.ContainerReferences = references.ToArray();
                return state;
            });
        }

        public void ClearStaleState(Func<LicenseContainer, bool> containerClause)
        {
            WithinRequiredLock(store =>
            {
                var now = DateTime.UtcNow.AllowTests();
                foreach (var container in store.ContainerRoot.Containers.Where(containerClause).ToList())
                {
                    var details = store.AncillaryStore.GetContainer(new LicenseContainerReference(container));
                    if (details != null)
                        details.LastOnlineCheck = now;
                }
                if (store.AncillaryStore.IsDirty)
                    store.AncillaryStore.Save();
                return true;
            });
        }

        public bool CreateLicenseContainer(string appName, int licenseVersion, byte[] serialNumber)
        {
            return WithinRequiredLock(store => !store.IsCorrupt
                && store.ContainerRoot.AddContainer(appName, licenseVersion, serialNumber) != null
                && store.Save());
        }

        public bool UpdateAdditionalLicenseData(string appName, int licenseVersion, AdditionalLicenseData additionalData)
        {
            return WithinRequiredLock(store =>
            {
                var container = store.ContainerRoot.Find(appName, licenseVersion);
                var details = container == null ? null : store.AncillaryStore.GetContainer(new LicenseContainerReference(container));
                if (details == null || additionalData == null)
                    return false;
                // Only changed values are written; the stores refuse to clear a value that is not there.
                var rtm = additionalData.ProductRtmDate == DateTime.MinValue ? (DateTime?)null : additionalData.ProductRtmDate;
                if (!Equals(details.ProductVersion, additionalData.ProductVersion))
                    details.ProductVersion = additionalData.ProductVersion;
                if (!Equals(details.RtmDate, rtm))
                    details.RtmDate = rtm;
                if (!Equals(details.LicenseTemplateId, additionalData.LicenseTemplateId))
                    details.LicenseTemplateId = additionalData.LicenseTemplateId;
                if (!Equals(details.TelemetryState, additionalData.TelemetryState))
                    details.TelemetryState = additionalData.TelemetryState;
                if (store.AncillaryStore.IsDirty)
                    store.AncillaryStore.Save();
                return true;
            });
        }

        public AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion)
        {
            return WithinRequiredLock(store =>
            {
                var container = store.ContainerRoot.Find(appName, licenseVersion);
                var details = container == null ? null : store.AncillaryStore.GetContainer(new LicenseContainerReference(container));
                if (details == null)
                    return null;
                return new AdditionalLicenseData
                {
                    ProductVersion = details.ProductVersion,
                    ProductRtmDate = details.RtmDate ?? DateTime.MinValue,
                    LicenseTemplateId = details.LicenseTemplateId,
                    TelemetryState = details.TelemetryState
                };
            });
        }

        public DateTime GetCreationDate()
        {
            return PrimaryStore.ContainerRoot?.CreateDate ?? DateTime.Now.AllowTests();
        }

        public long GetInternalStateHint() => PrimaryStore.InternalRevision;

        public bool StoreHttpProxySettings(ProxyDetails settings)
        {
            return WithinRequiredLock(store =>
            {
                store.ContainerRoot.ProxyDetails = settings;
                return store.Save();
            });
        }

        public ProxyDetails GetHttpProxySettings()
        {
            return WithinRequiredLock(store => store.ContainerRoot.ProxyDetails);
        }

        public bool CanWriteToLicenseStore()
        {
            if (PrimaryStore.IsCorrupt)
                return false;
            if (!(PrimaryStore is FilePrimaryStore file))
                return true;
            try
            {
                var path = file.GetFilePath(true);
                if (File.Exists(path))
                {
                    using (File.Open(path, FileMode.Open, FileAccess.ReadWrite)) { }
                }
                else
                {
                    var probe = path + ".probe";
                    File.WriteAllBytes(probe, new byte[0]);
                    File.Delete(probe);
                }
                return true;
            }
            catch (Exception ex)
            {
                _log.Warn("The license store cannot be written.", ex);
                return false;
            }
        }

        public int ConvertLicensesToLegacyFormat()
        {
            return WithinRequiredLock(store =>
            {
                var count = store.ContainerRoot.Containers.ToList().Sum(x => x.DowngradeToLegacy() ? 1 : 0);
                if (count > 0)
                    store.Save();
                return count;
            });
        }

        #region IExportManagement
        public Guid? StartExport(string appName, int? licenseVersion = null, Func<LicenseType, bool> typeFn = null)
        {
            return WithinRequiredLock(store =>
            {
                var package = store.ContainerRoot.EnsureExports()?.Add();
                if (package == null)
                    return null;
                foreach (var typed in store.ContainerRoot.Containers.Where(LicenseContainer.Locator(appName, licenseVersion)).ToList()
                    .SelectMany(x => x.Children.ToList())
                    .Where(x => x.LicenseType.HasValue && (typeFn == null || typeFn(x.LicenseType.Value))))
                {
                    package.Absorb(typed);
                }
                if (!package.Children.Any())
                {
                    package.Detach();
                    return null;
                }
                return store.Save() ? package.Id : null;
            });
        }

        public XmlDocument ContinueExport(Guid id)
        {
            return WithinRequiredLock(store =>
            {
                var package = store.ContainerRoot.Exports?.Find(id);
                if (package == null)
                    return null;
                var doc = new XmlDocument();
                using (var writer = doc.CreateNavigator().AppendChild())
                {
                    if (!new Export(store.Validator).ToXml(package, writer))
                        return null;
                }
                return store.Save() ? doc : null;
            });
        }

        public List<Guid> StartImport(XmlDocument doc)
        {
            return WithinRequiredLock(store =>
            {
                var import = new Import(store);
                var packages = import.FromXml(doc);
                if (packages == null)
                    return new List<Guid>();
                var ids = import.StoreWithinExportSection(packages);
                return ids.Any() && !store.Save() ? new List<Guid>() : ids;
            });
        }

        public ExportCode CompleteExport(Guid id)
        {
            return WithinRequiredLock(store =>
            {
                var exports = store.ContainerRoot.Exports;
                var package = exports?.Find(id);
                if (package?.Code == null)
                    return null;
                var code = new ExportCode
                {
                    Id = id,
                    Code = package.Code.Value,
                    Ticks = DateTime.Now.AllowTests().Ticks,
                    Keys = package.KeysAsHashSet?.ToList()
                };
                exports.EnsureCodes().Add(code);
                package.Detach();
                return store.Save() ? code : null;
            });
        }

        public List<ILicenseDetail> CompleteImport(ExportCode code, out int remain)
        {
            var left = 0;
            var imported = WithinRequiredLock(store =>
            {
                var exports = store.ContainerRoot.Exports;
                var package = code == null ? null : exports?.Find(code.Id);
                var result = new List<ILicenseDetail>();
                if (package != null)
                {
                    foreach (var entry in new Import(store).ImportChildren(package, code.Code))
                    {
                        var data = entry.Details(true);
                        if (data?.Details != null)
                            result.Add(new LicenseDetail(data.Details));
                    }
                    package.Detach();
                    store.Save();
                }
                left = exports?.Children.Count() ?? 0;
                return result;
            });
            remain = left;
            return imported;
        }

        public bool RollbackExport(Guid? id, bool fullCleanup)
        {
            return WithinRequiredLock(store =>
            {
                var import = new Import(store);
                if (id.HasValue)
                {
                    var package = store.ContainerRoot.Exports?.Find(id.Value);
                    if (package != null)
                        import.RevertExport(package);
                }
                if (fullCleanup)
                    import.RevertExports();
                return store.Save();
            });
        }
        #endregion

        public void Dispose()
        {
            if (_ownsStore)
                PrimaryStore.Dispose();
        }
    }
}
