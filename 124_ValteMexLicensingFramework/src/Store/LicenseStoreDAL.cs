// Licence store data access: containers per product and licence version, the licences in them, proxy settings,
// sync times and the licence-file blacklist, kept in the registry under Utility.RegRoot\Store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Win32;
using ValteMex.Licensing.Framework.Interfaces;

namespace ValteMex.Licensing.Framework.Store
{
    internal class LicenseStoreDAL : ILicenseStoreDAL
    {
        private static readonly object Sync = new object();

        private static string Root { get { return Utility.RegRoot + "\\Store"; } }

        private static string ContainerPath(string appName, int licenseVersion)
        {
            return Root + "\\Containers\\" + appName + "_" + licenseVersion.ToString(CultureInfo.InvariantCulture);
        }

        private static RegistryKey OpenRoot()
        {
            var key = Registry.LocalMachine.CreateSubKey(Root);
            if (key.GetValue("Created") == null)
                key.SetValue("Created", ToText(DateTime.Now));
            return key;
        }

        private static RegistryKey OpenContainer(string appName, int licenseVersion, bool create)
        {
            if (appName == null) throw new ArgumentNullException("appName");
            return create ? Registry.LocalMachine.CreateSubKey(ContainerPath(appName, licenseVersion))
                          : Registry.LocalMachine.OpenSubKey(ContainerPath(appName, licenseVersion), true);
        }

        private static string ToText(DateTime date) { return date.ToBinary().ToString(CultureInfo.InvariantCulture); }

        private static DateTime FromText(object value, DateTime missing)
        {
            return value == null ? missing : DateTime.FromBinary(long.Parse((string)value, CultureInfo.InvariantCulture));
        }

        private static string TypeKey(LicenseType type) { return ((byte)type).ToString(CultureInfo.InvariantCulture); }

        private static void Touch()
        {
            using (var root = OpenRoot())
                root.SetValue("LastAccess", ToText(DateTime.Now));
        }

        public void CreateLicenseContainer(string appName, int licenseVersion, byte[] serialNumber)
        {
            if (serialNumber == null) throw new ArgumentNullException("serialNumber");
            lock (Sync)
                using (var c = OpenContainer(appName, licenseVersion, true))
                {
                    c.SetValue("Serial", serialNumber, RegistryValueKind.Binary);
                    c.SetValue("Created", ToText(DateTime.Now));
                }
            Touch();
        }

        public void UpdateLicenseContainer(string appName, int licenseVersion, byte[] newSerialNumber)
        {
            lock (Sync)
                using (var c = OpenContainer(appName, licenseVersion, false))
                {
                    if (c == null) throw new LicenseContainerNotFoundException();
                    c.SetValue("Serial", newSerialNumber, RegistryValueKind.Binary);
                }
        }

        public void UpdateAdditionalLicenseData(string appName, int licenseVersion, AdditionalLicenseData additionalData)
        {
            using (var c = OpenContainer(appName, licenseVersion, false))
            {
                if (c == null) throw new LicenseContainerNotFoundException();
                var v = additionalData.ProductVersion ?? ProductVersionData.Empty;
                c.SetValue("ProductVersion", v.Version == null ? string.Empty : v.Version.ToString());
                c.SetValue("ProductVersionSpecification", v.VersionSpecification ?? string.Empty);
                c.SetValue("ProductRtmDate", ToText(additionalData.ProductRtmDate));
                c.SetValue("LastOnlineCheck", ToText(additionalData.LastOnlineCheck));
            }
        }

        public AdditionalLicenseData GetAdditionalLicenseData(string appName, int licenseVersion)
        {
            using (var c = OpenContainer(appName, licenseVersion, false))
            {
                if (c == null) return null;
                var data = new AdditionalLicenseData();
                var version = c.GetValue("ProductVersion") as string;
                if (!string.IsNullOrEmpty(version))
                    data.ProductVersion = new ProductVersionData(new Version(version), c.GetValue("ProductVersionSpecification") as string ?? string.Empty);
                data.ProductRtmDate = FromText(c.GetValue("ProductRtmDate"), DateTime.MinValue);
                data.LastOnlineCheck = FromText(c.GetValue("LastOnlineCheck"), DateTime.MinValue);
                return data;
            }
        }

        public void StoreLicenseData(string appName, int licenseVersion, LicenseType type, byte[] licenseData, uint licenseFamilyId)
        {
            lock (Sync)
                using (var c = OpenContainer(appName, licenseVersion, false))
                {
                    if (c == null) throw new LicenseContainerNotFoundException();
                    using (var l = c.CreateSubKey(TypeKey(type) + "\\" + licenseFamilyId.ToString(CultureInfo.InvariantCulture)))
                    {
                        l.SetValue("Data", licenseData, RegistryValueKind.Binary);
                        l.SetValue("InstallDate", ToText(DateTime.Now));
                    }
                }
            Touch();
        }

        private static IEnumerable<KeyValuePair<DateTime, byte[]>> ReadLicenses(RegistryKey container, LicenseType type)
        {
            using (var t = container.OpenSubKey(TypeKey(type)))
            {
                if (t == null) yield break;
                foreach (var id in t.GetSubKeyNames())
                    using (var l = t.OpenSubKey(id))
                        yield return new KeyValuePair<DateTime, byte[]>(FromText(l.GetValue("InstallDate"), DateTime.MinValue), (byte[])l.GetValue("Data"));
            }
        }

        private static SortedList<DateTime, byte[]> ToSortedList(IEnumerable<KeyValuePair<DateTime, byte[]>> items)
        {
            var list = new SortedList<DateTime, byte[]>();
            foreach (var item in items)
            {
                var date = item.Key;
                while (list.ContainsKey(date))
                    date = date.AddTicks(1);
                list.Add(date, item.Value);
            }
            return list;
        }

        /// <summary>
        /// The licences of one type in a container; licenseVersion -1 takes every version of the product. Empty when
        /// there is no such container.
        /// </summary>
        public SortedList<DateTime, byte[]> RetrieveLicenseData(string appName, int licenseVersion, LicenseType type)
        {
            if (appName == null) throw new ArgumentNullException("appName");
            var items = new List<KeyValuePair<DateTime, byte[]>>();
            using (var containers = Registry.LocalMachine.OpenSubKey(Root + "\\Containers"))
            {
                if (containers != null)
                    foreach (var name in containers.GetSubKeyNames())
                    {
                        var sep = name.LastIndexOf('_');
                        if (!string.Equals(name.Substring(0, sep), appName, StringComparison.OrdinalIgnoreCase) ||
                            (licenseVersion != -1 && name.Substring(sep + 1) != licenseVersion.ToString(CultureInfo.InvariantCulture)))
                            continue;
                        using (var c = containers.OpenSubKey(name))
                            items.AddRange(ReadLicenses(c, type));
                    }
            }
            return ToSortedList(items);
        }

        public List<SortedList<DateTime, byte[]>> RetrieveLicenses()
        {
            var result = new List<SortedList<DateTime, byte[]>>();
            using (var containers = Registry.LocalMachine.OpenSubKey(Root + "\\Containers"))
            {
                if (containers == null) return result;
                foreach (var name in containers.GetSubKeyNames())
                    using (var c = containers.OpenSubKey(name))
                        foreach (var type in c.GetSubKeyNames())
                            result.Add(ToSortedList(ReadLicenses(c, (LicenseType)byte.Parse(type, CultureInfo.InvariantCulture))));
            }
            return result;
        }

        public void RemoveLicenseData(string appName, int licenseVersion, LicenseType type, uint licenseFamilyId)
        {
            lock (Sync)
                using (var c = OpenContainer(appName, licenseVersion, false))
                {
                    if (c == null) throw new LicenseContainerNotFoundException();
                    c.DeleteSubKeyTree(TypeKey(type) + "\\" + licenseFamilyId.ToString(CultureInfo.InvariantCulture), false);
                }
            Touch();
        }

        public byte[] GetSerialNumber(string appName, int licenseVersion)
        {
            using (var c = OpenContainer(appName, licenseVersion, false))
            {
                if (c == null) throw new LicenseContainerNotFoundException();
                return (byte[])c.GetValue("Serial");
            }
        }

        public List<byte[]> GetSerialNumbers()
        {
            var result = new List<byte[]>();
            using (var containers = Registry.LocalMachine.OpenSubKey(Root + "\\Containers"))
            {
                if (containers == null) return result;
                foreach (var name in containers.GetSubKeyNames())
                    using (var c = containers.OpenSubKey(name))
                        if (c.GetValue("Serial") is byte[] serial)
                            result.Add(serial);
            }
            return result;
        }

        public DateTime GetLicenseInstallDate(string appName, int licenseVersion, LicenseType type)
        {
            using (var c = OpenContainer(appName, licenseVersion, false))
            {
                if (c == null) throw new LicenseContainerNotFoundException();
                var dates = ReadLicenses(c, type).Select(p => p.Key).ToList();
                return dates.Count == 0 ? FromText(c.GetValue("Created"), DateTime.Now) : dates.Min();
            }
        }

        public DateTime GetLastAccessDate()
        {
            using (var root = OpenRoot())
                return FromText(root.GetValue("LastAccess"), FromText(root.GetValue("Created"), DateTime.Now));
        }

        public DateTime GetCreationDate()
        {
            using (var root = OpenRoot())
                return FromText(root.GetValue("Created"), DateTime.Now);
        }

        public long GetInternalStateHint()
        {
            using (var root = OpenRoot())
                return FromText(root.GetValue("LastAccess"), DateTime.MinValue).Ticks;
        }

        public void StoreHttpProxySettings(HttpProxyDetails settings)
        {
            using (var root = OpenRoot())
            using (var p = root.CreateSubKey("Proxy"))
            {
                p.SetValue("UseProxy", settings.UseProxy ? 1 : 0);
                p.SetValue("Hostname", settings.Hostname ?? string.Empty);
                p.SetValue("Port", settings.Port);
                p.SetValue("Username", settings.UsernameWithDomain ?? string.Empty);
            }
        }

        public HttpProxyDetails GetHttpProxySettings()
        {
            using (var p = Registry.LocalMachine.OpenSubKey(Root + "\\Proxy"))
            {
                if (p == null) return null;
                return new HttpProxyDetails
                {
                    UseProxy = Convert.ToInt32(p.GetValue("UseProxy", 0), CultureInfo.InvariantCulture) != 0,
                    Hostname = p.GetValue("Hostname") as string,
                    Port = Convert.ToInt32(p.GetValue("Port", 0), CultureInfo.InvariantCulture),
                    UsernameWithDomain = p.GetValue("Username") as string ?? string.Empty
                };
            }
        }

        /// <summary>
        /// True (and the time recorded) when the licence's last online sync lies at least the check interval back.
        /// </summary>
        public bool AcquireRightToSync(IProductLicense license, LicenseSyncParameters parameters, bool force)
        {
            lock (Sync)
                using (var root = OpenRoot())
                using (var s = root.CreateSubKey("Sync"))
                {
                    var name = license.ProductName + "_" + license.ActivationKey;
                    var last = FromText(s.GetValue(name), DateTime.MinValue);
                    var interval = parameters.MinOnlineCheckFrequency;
                    if (!force)
                    {
                        var regular = TimeSpan.FromTicks((long)(parameters.DefaultOnlineCheckFrequency.Ticks * parameters.LicenseCheckFrequencyMultiplier));
                        if (regular > interval) interval = regular;
                    }
                    var now = DateTime.Now;
                    if (last != DateTime.MinValue && now - last < interval && now >= last)
                        return false;
                    s.SetValue(name, ToText(now));
                    return true;
                }
        }

        public uint GetContainerNextFamilyId(string appName, int licenseVersion)
        {
            lock (Sync)
                using (var c = OpenContainer(appName, licenseVersion, false))
                {
                    if (c == null) throw new LicenseContainerNotFoundException();
                    var next = Convert.ToInt32(c.GetValue("NextFamilyId", 1), CultureInfo.InvariantCulture);
                    c.SetValue("NextFamilyId", next + 1);
                    return (uint)next;
                }
        }

        public uint GetContainerFamilyId(string appName, int licenseVersion, string activationKey, uint licenseFamilyId, ILicenseBinaryFormatter licenseFormatter)
        {
            return GetContainerFamilyId(appName, licenseVersion, activationKey, licenseFamilyId, licenseFormatter, null);
        }

        /// <summary>
        /// The family id under which a licence with this activation key (and signature fingerprint, when given) is
        /// stored; licenseFamilyId when none matches.
        /// </summary>
        public uint GetContainerFamilyId(string appName, int licenseVersion, string activationKey, uint licenseFamilyId, ILicenseBinaryFormatter licenseFormatter, string fingerPrint)
        {
            using (var c = OpenContainer(appName, licenseVersion, false))
            {
                if (c == null) throw new LicenseContainerNotFoundException();
                foreach (var type in c.GetSubKeyNames())
                    using (var t = c.OpenSubKey(type))
                        foreach (var id in t.GetSubKeyNames())
                            using (var l = t.OpenSubKey(id))
                            {
                                var license = licenseFormatter.Deserialize((byte[])l.GetValue("Data"));
                                if (license.ActivationKey == activationKey &&
                                    (string.IsNullOrEmpty(fingerPrint) || Utility.GetFingerprint(license.LicenseSignature) == fingerPrint))
                                    return uint.Parse(id, CultureInfo.InvariantCulture);
                            }
            }
            return licenseFamilyId;
        }

        public void ResetForTesting()
        {
            Registry.LocalMachine.DeleteSubKeyTree(Root, false);
        }

        public bool CanWriteToLicenseStore()
        {
            try
            {
                using (var root = OpenRoot())
                {
                    root.SetValue("WriteTest", 1);
                    root.DeleteValue("WriteTest");
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void ConvertLicensesToLegacyFormat()
        {
            // Licences are kept in one format only.
        }

        public bool IsLicenseOnBlacklist(string licfileHash)
        {
            using (var b = Registry.LocalMachine.OpenSubKey(Root + "\\Blacklist"))
                return b != null && b.GetValue(licfileHash) != null;
        }

        public void AddBlacklistItem(string licfileHash)
        {
            using (var root = OpenRoot())
            using (var b = root.CreateSubKey("Blacklist"))
                b.SetValue(licfileHash, ToText(DateTime.Now));
        }

        /// <summary>
        /// The random part that every container's serial number on this machine shares, made once from the node lock.
        /// </summary>
        public byte[] GetOrCreateSharedBytes()
        {
            lock (Sync)
                using (var root = OpenRoot())
                {
                    if (root.GetValue("SharedBytes") is byte[] bytes)
                        return bytes;
                    bytes = NodeLock.GetShared112bits();
                    root.SetValue("SharedBytes", bytes, RegistryValueKind.Binary);
                    return bytes;
                }
        }

        public bool IsSerialUnique(byte[] serial)
        {
            return !GetSerialNumbers().Any(s => s.SequenceEqual(serial));
        }

        /// <summary>
        /// A new 128-bit serial number for this machine (volume serial and the shared random bytes).
        /// </summary>
        public byte[] GetSerialNumber()
        {
            return NodeLock.GetSerialNumber128bits(GetOrCreateSharedBytes());
        }
    }
}
