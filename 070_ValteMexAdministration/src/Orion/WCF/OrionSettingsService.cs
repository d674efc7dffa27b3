/*
 * Exposes Orion installation settings over WCF and lets clients fetch TLS server certificates for
 * this machine. Most settings calls pass straight to injected providers or WebsitesDAL.
 * Certificate retrieval takes two steps. GetServerCertificates gathers the names this server
 * answers to, scans LocalMachine Root, AuthRoot and My for valid certificates that match a name
 * and allow server authentication, adds their chain certificates, records their stores, and caches
 * the result for ten minutes under a fresh key. GetServerCertificate2 then returns one certificate
 * by that key and thumbprint.
 */
using ValteMex.Administration.CentralizedUpgrade;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.SystemInfoCollector;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.DALs;
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Caching;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Threading;
using System.Collections.Generic;

namespace ValteMex.Administration.Orion.WCF
{
    /// <summary>
    /// One instance serves every call and calls run concurrently, so the fields, including the
    /// shared MemoryCache, are used from several threads at once.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true, AutomaticSessionShutdown = true, ConcurrencyMode = ConcurrencyMode.Multiple)]
    internal class OrionSettingsService : IOrionSettingsService
    {
        private readonly IOipOptInProvider oipOptInProvider;
        private readonly IServerRoleProvider serverRoleProvider;
        private readonly IOipIdProvider oipIdProvider;
        private readonly IScalabilityEnginesCountProvider scalabilityEnginesCountProvider;
        private readonly IMainPollerHostNameProvider mainHostNameProvider;
        /// <summary>
        /// Holds the certificate dictionaries, each keyed by the key that GetServerCertificates
        /// handed out.
        /// </summary>
        private readonly MemoryCache memoryCache;
        private readonly ILogger log;

        public OrionSettingsService(
            IOipOptInProvider oipOptInProvider,
            IServerRoleProvider serverRoleProvider,
            IOipIdProvider oipIdProvider,
            IScalabilityEnginesCountProvider scalabilityEnginesCountProvider,
            IMainPollerHostNameProvider mainHostNameProvider,
            Func<Type, ILogger> loggerFactory
        )
        {
            Require.NotNull(oipOptInProvider, nameof(oipOptInProvider));
            Require.NotNull(serverRoleProvider, nameof(serverRoleProvider));
            Require.NotNull(oipIdProvider, nameof(oipIdProvider));
            Require.NotNull(scalabilityEnginesCountProvider, nameof(scalabilityEnginesCountProvider));
            Require.NotNull(mainHostNameProvider, nameof(mainHostNameProvider));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.oipOptInProvider = oipOptInProvider;
            this.serverRoleProvider = serverRoleProvider;
            this.oipIdProvider = oipIdProvider;
            this.scalabilityEnginesCountProvider = scalabilityEnginesCountProvider;
            this.mainHostNameProvider = mainHostNameProvider;
            memoryCache = GetOrCreateMemoryCache();
            log = loggerFactory(GetType());
        }

        public bool IsMainPolerOptedIn()
        {
            return oipOptInProvider.GetOptIn();
        }

        public ScalabilityEnginesCount GetNumberOfInstalledScalabilityEngines()
        {
            return scalabilityEnginesCountProvider.GetNumberOfPollers();
        }

        public string GetPrimaryOrionWebsiteAddress()
        {
            return WebsitesDAL.GetSiteAddressWithProtocol();
        }

        public Contract.ObjectModel.ServerRole GetServerRole()
        {
            return serverRoleProvider.InstallationRole;
        }

        public Guid GetCentralizedUpgradeSessionOipId()
        {
            return oipIdProvider.OipIdForSession;
        }

        public Guid GetOipIdForMachine()
        {
            return oipIdProvider.MachineId;
        }

        public CertificateResult GetServerCertificates()
        {
            // A new key on each call means the stores are scanned again and a new cache entry is
            // made. The client must pass this key back to GetServerCertificate2. Result lists the
            // thumbprints of matched certificates and of their chain members.
            var key = Guid.NewGuid().ToString("n");
            var certificates = GetCachedCertificates(key);
            return new CertificateResult
            {
                Key = key,
                Result = certificates.Keys.ToArray()
            };
        }

        /// <summary>
        /// Builds the thumbprint-to-certificate map and caches it for ten minutes. Any exception is
        /// logged rather than thrown, and the map as filled so far is returned. If the failure
        /// comes before the Set call, nothing is cached for the key.
        /// </summary>
        private Dictionary<string, CachedCertificate> GetCachedCertificates(string key)
        {
            log.DebugFormat("Getting cached server certificates {0}", key);
            var cache = new Dictionary<string, CachedCertificate>();
            try
            {
                lock (cache)
                {
                    List<string> names = new List<string>();
                    GetWebsiteName(names);
                    GetPrimaryName(names);
                    GetMachineName(names);
                    GetDnsAltNames(names);
                    // Empty names from failed or blank lookups are dropped, and duplicates are
                    // removed ignoring case. For example, "WEB01" from the machine name and
                    // "web01" from the DNS short name become one entry.
                    var requiredNames = names.Where(name => !string.IsNullOrEmpty(name)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
                    // Stores are scanned in this order, and a later store replaces the entry for a
                    // thumbprint already found. A certificate in both Root and My therefore ends
                    // up with the entry built from My, until CompleteCertificateChains adds its
                    // other stores back.
                    CollectCertificates((StoreName.Root), (StoreLocation.LocalMachine), requiredNames, cache);
                    CollectCertificates((StoreName.AuthRoot), (StoreLocation.LocalMachine), requiredNames, cache);
                    CollectCertificates((StoreName.My), (StoreLocation.LocalMachine), requiredNames, cache);
                    // Runs after all collection so that chain certificates, which are added
                    // without any store, also get their locations.
                    CompleteCertificateChains(cache);
                    memoryCache.Set(key, cache, DateTimeOffset.UtcNow.AddMinutes(10));
                }
                log.DebugFormat("Get cached server certificates {0} OK", key);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Get cached server certificates {0} {1}", key, ex);
            }
            return cache;
        }

        [Obsolete("Use GetServerCertificate2", true)]
        public byte[] GetServerCertificate(string key, string thumbprint)
        {
            // Marked obsolete as an error, so code compiled against it fails. At run time it still
            // returns the raw bytes, or null when the key and thumbprint match nothing.
            return GetServerCertificate2(key, thumbprint)?.RawData;
        }

        public Common.WCF.StoredCertificate GetServerCertificate2(string key, string thumbprint)
        {
            // An expired or unknown key is not rejected. The set is rebuilt and cached under that
            // same key, so a thumbprint from the earlier call is still found if the certificate is
            // present and still qualifies.
            if (!(memoryCache.Get(key) is Dictionary<string, CachedCertificate> certificates))
            {
                certificates = GetCachedCertificates(key);
            }
            // Lookups lock the dictionary because concurrent requests can read the same cached
            // map.
            lock (certificates)
            {
                if (certificates.TryGetValue(thumbprint, out CachedCertificate certificate))
                {
                    return certificate.GetStored();
                }
            }
            log.ErrorFormat("Get server certificate {0} {1} N/A", key, thumbprint);
            return null;
        }

        /// <summary>
        /// Adds each matching certificate from one store to the map, then builds its chain and adds
        /// any chain member not yet present. An error on one certificate is logged and that
        /// certificate is skipped. An error opening or enumerating the store ends the scan of that
        /// store only.
        /// </summary>
        private void CollectCertificates(StoreName storeName, StoreLocation storeLocation, string[] names, Dictionary<string, CachedCertificate> cache)
        {
            log.DebugFormat("Collect {0:F}|{1:F} [{2}]", storeName, storeLocation, string.Join(", ", names));
            try
            {
                foreach (X509Certificate2 certificate in GetStoreCertificates((storeName), (storeLocation), names))
                {
                    string thumbprint = certificate.Thumbprint;
                    if (thumbprint != null)
                    {
                        if (cache.TryGetValue(thumbprint, out CachedCertificate cached))
                        {
                            cached.StoreLocation.Add(new CertificateLocation(storeLocation, storeName));
                        }
                        try
                        {
                            log.InfoFormat("Export {0} {1}({2}) from {3:F}|{4:F} OK", thumbprint, certificate.FriendlyName, certificate.SubjectName.Name, storeName, storeLocation);
                            // The entry is built anew here, so for a thumbprint already in the map
                            // the stored entry holds only this store's location. Other stores are
                            // filled in later by CompleteCertificateChains.
                            cached = cache[thumbprint] = new CachedCertificate(thumbprint, certificate.Export(X509ContentType.Cert)) { StoreLocation = { new CertificateLocation(storeLocation, storeName) } };
                            // The machine chain engine is used for LocalMachine stores. Revocation
                            // is not checked, so revocation never shows up as a chain error here.
                            using (X509Chain chain = new X509Chain(storeLocation == StoreLocation.LocalMachine))
                            {
                                chain.ChainPolicy = new X509ChainPolicy { RevocationFlag = X509RevocationFlag.EndCertificateOnly, RevocationMode = X509RevocationMode.NoCheck };
                                if (!chain.Build(certificate))
                                {
                                    foreach (X509ChainStatus chainStatus in chain.ChainStatus)
                                    {
                                        // ChainStatus is keyed by the numeric flag value, so one
                                        // message is kept per flag and a later status with the
                                        // same flag overwrites it. When Build fails, every
                                        // reported status is stored, NoError included, but only
                                        // real errors are logged.
                                        cached.ChainStatus[(int)chainStatus.Status] = chainStatus.StatusInformation;
                                        if (chainStatus.Status != X509ChainStatusFlags.NoError)
                                        {
                                            log.WarnFormat("Export {0:F}|{1:F} {2}({3}) {4:F}:{5}", storeName, storeLocation, certificate.FriendlyName, certificate.SubjectName.Name, chainStatus.Status, chainStatus.StatusInformation);
                                        }
                                    }
                                }
                                foreach (X509ChainElement chainElement in chain.ChainElements)
                                {
                                    X509Certificate2 element = chainElement.Certificate;
                                    List<KeyValuePair<int, string>> statusInformation = new List<KeyValuePair<int, string>>();
                                    foreach (X509ChainStatus elementStatus in chainElement.ChainElementStatus)
                                    {
                                        if (elementStatus.Status != X509ChainStatusFlags.NoError)
                                        {
                                            // Element errors are recorded on the leaf's entry, so
                                            // a problem with an intermediate or root shows up in
                                            // the status of the certificate the client asks for.
                                            cached.ChainStatus[(int)elementStatus.Status] = elementStatus.StatusInformation;
                                            log.WarnFormat("Export {0:F}|{1:F} {2}({3}) {4:F}:{5}", storeName, storeLocation, element.FriendlyName, element.SubjectName.Name, elementStatus.Status, elementStatus.StatusInformation);
                                        }
                                    }
                                    // The chain includes the leaf itself, which is already in the
                                    // map. Only members not yet present become new entries, and
                                    // they start with an empty store list.
                                    if (!cache.ContainsKey(element.Thumbprint))
                                    {
                                        log.InfoFormat("Export {0} {1}({2}) via {3} OK", element.Thumbprint, element.FriendlyName, element.SubjectName.Name, thumbprint);
                                        CachedCertificate chained = new CachedCertificate(element.Thumbprint, element.Export(X509ContentType.Cert));
                                        foreach (KeyValuePair<int, string> pair in statusInformation)
                                        {
                                            chained.ChainStatus[pair.Key] = pair.Value;
                                        }
                                        cache[element.Thumbprint] = chained;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            log.WarnFormat("Export {0:F}|{1:F} {2}({3}) {4}", storeName, storeLocation, certificate.FriendlyName, certificate.SubjectName.Name, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.WarnFormat("Collect {0:F}|{1:F}: {2}", storeName, storeLocation, ex);
            }
        }

        /// <summary>
        /// Looks up every mapped thumbprint in four LocalMachine stores and adds each store where
        /// it is found, unless that store is already listed. CertificateAuthority is searched here
        /// even though it is never scanned for matches. A store that cannot be opened is logged and
        /// skipped.
        /// </summary>
        private void CompleteCertificateChains(Dictionary<string, CachedCertificate> cache)
        {
            StoreName[] stores = {(StoreName.Root), (StoreName.AuthRoot), (StoreName.CertificateAuthority), (StoreName.My) };
            foreach (StoreName store in stores)
            {
                try
                {
                    using (X509Store x509Store = new X509Store(store, (StoreLocation.LocalMachine)))
                    {
                        x509Store.Open(OpenFlags.OpenExistingOnly);
                        foreach (var pair in cache)
                        {
                            try
                            {
                                // With validOnly set to true, only certificates the platform
                                // considers valid are matched, so an invalid chain member gets no
                                // location from this store.
                                foreach (X509Certificate2 _ in x509Store.Certificates.Find(X509FindType.FindByThumbprint, pair.Key, true))
                                {
                                    CertificateLocation location = new CertificateLocation((StoreLocation.LocalMachine), store);
                                    log.WarnFormat("Found {0} in {1:F}|{2:F} OK", pair.Key, store, StoreLocation.LocalMachine);
                                    if (!pair.Value.StoreLocation.Contains(location)) { pair.Value.StoreLocation.Add(location); }
                                }
                            }
                            catch (Exception ex)
                            {
                                log.WarnFormat("Failed to Find {0} in {1:F}|{2:F} {3}", pair.Key, store, StoreLocation.LocalMachine, ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.WarnFormat("Failed to Complete {0:F}|{1:F}: {2}", store, StoreLocation.LocalMachine, ex);
                }
            }
        }

        /// <summary>
        /// Yields the currently valid certificates that pass HasRequiredProperties. Each
        /// certificate is disposed when the caller moves to the next one. Callers must therefore
        /// finish with it inside the loop body, as CollectCertificates does by exporting it there.
        /// </summary>
        private IEnumerable<X509Certificate2> GetStoreCertificates(StoreName storeName, StoreLocation storeLocation, string[] names)
        {
            using (X509Store store = new X509Store(storeName, storeLocation))
            {
                store.Open(OpenFlags.OpenExistingOnly);

                foreach (X509Certificate2 certificate in store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, true))
                {
                    using (certificate)
                    {
                        if (HasRequiredProperties(certificate, names))
                        {
                            yield return certificate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A certificate qualifies when its DNS name, or the first label of that name, matches a
        /// required name ignoring case, and its enhanced key usage lists server authentication. For
        /// "host01.corp.local" the candidates are "host01.corp.local" and "host01". A certificate
        /// without an enhanced key usage extension is rejected. On an exception it returns what was
        /// found up to that point.
        /// </summary>
        private bool HasRequiredProperties(X509Certificate2 certificate, string[] names)
        {
            bool foundServerAuth = false;
            try
            {
                var certificateNames = new HashSet<string>(
                    new[] {
                        certificate.GetNameInfo(X509NameType.DnsName, false),
                        certificate.GetNameInfo(X509NameType.DnsFromAlternativeName, false)
                    }.SelectMany(name => new[]{
                        name,
                        name.Split('.')[0]
                    }),
                     StringComparer.OrdinalIgnoreCase
                );

                if (!certificateNames.Overlaps(names))
                {
                    log.DebugFormat("Cert {0}({1}) names [{2}] do not match [{3}]", certificate.FriendlyName, certificate.SubjectName.Name, string.Join(", ", certificateNames), string.Join(", ", names));
                    return false;
                }

                foreach (X509Extension extension in certificate.Extensions)
                {
                    log.DebugFormat("Cert {0}({1}) {2} {3}", certificate.FriendlyName, certificate.SubjectName.Name, extension.Oid.Value, extension.Oid.FriendlyName);
                    if (extension.Oid.Value == "2.5.29.37")
                    {
                        X509EnhancedKeyUsageExtension keyUsageExtension = new X509EnhancedKeyUsageExtension(new System.Security.Cryptography.AsnEncodedData(extension.Oid, extension.RawData), false);
                        foreach (var eku in keyUsageExtension.EnhancedKeyUsages)
                        {
                            log.DebugFormat("Cert {0}({1}) EKU: {2} {3}", certificate.FriendlyName, certificate.SubjectName.Name, eku.Value, eku.FriendlyName);
                            if (eku.Value == "1.3.6.1.5.5.7.3.1")
                            {
                                foundServerAuth = true;
                            }
                        }
                    }
                }
                if (!foundServerAuth) { log.DebugFormat("Cert {0}({1}) Sever EKU N/A", certificate.FriendlyName, certificate.SubjectName.Name); }
                return foundServerAuth;
            }
            catch (Exception ex)
            {
                log.WarnFormat("{0}({1}): {2}", certificate.FriendlyName, certificate.SubjectName.Name, ex);
            }
            return foundServerAuth;
        }

        private void GetMachineName(List<string> altNames)
        {
            try
            {
                altNames.Add(Environment.MachineName);
            }
            catch (Exception ex)
            {
                log.WarnFormat("Environment.MachineName: {0}", ex);
            }
        }

        /// <summary>
        /// Adds the local host name as DNS resolves it, that name's first label, and each IPv4 or
        /// IPv6 address that IsInternalAddress does not exclude, so certificates issued for an
        /// address can also match. A lookup failure is logged, and names added before it stay in
        /// the list.
        /// </summary>
        private void GetDnsAltNames(List<string> altNames)
        {
            try
            {
                // An empty host name resolves the local computer.
                IPHostEntry hostEntry = Dns.GetHostEntry(string.Empty);
                altNames.Add(hostEntry.HostName);
                altNames.Add(hostEntry.HostName.Split('.')[0]);
                foreach (IPAddress address in hostEntry.AddressList)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork || address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        if (!IsInternalAddress(address))
                        {
                            altNames.Add(address.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.WarnFormat("Dns.GetHostEntry: {0}", ex);
            }
        }

        /// <summary>
        /// Treats IPv6 link-local, loopback, 0.x, 127.x and 169.254.x addresses as internal. The
        /// byte checks run on the raw address bytes, so for an IPv6 address they test its first one
        /// or two bytes.
        /// </summary>
        private static bool IsInternalAddress(IPAddress address)
        {
            if (address.IsIPv6LinkLocal) { return true; }
            if (IPAddress.IsLoopback(address)) { return true; }
            byte[] ipv4 = address.GetAddressBytes();
            if (ipv4[0] == 0 || ipv4[0] == 127) { return true; }
            if (ipv4[0] == 169 && ipv4[1] == 254) { return true; }
            return false;
        }

        private void GetPrimaryName(List<string> altNames)
        {
            try
            {
                altNames.Add(mainHostNameProvider.GetMainPollerHostName());
            }
            catch (Exception ex)
            {
                log.WarnFormat("GetMainPollerHostName: {0}", ex);
            }
        }

        /// <summary>
        /// Only the host part of the primary website address is used. A missing or relative address
        /// makes the Uri constructor throw, and that exception is logged.
        /// </summary>
        private void GetWebsiteName(List<string> altNames)
        {
            try
            {
                Uri uri = new Uri(WebsitesDAL.GetSiteAddressWithProtocol(), UriKind.Absolute);
                altNames.Add(uri.Host);
            }
            catch (Exception ex)
            {
                log.WarnFormat("WebsitesDAL.GetSiteAddressWithProtocol: {0}", ex);
            }
        }

        /// <summary>
        /// If this call is what creates MemoryCache.Default, flow is suppressed so the caller's
        /// execution context is not captured. SuppressFlow throws when flow is already suppressed,
        /// which is why the method returns early in that case.
        /// </summary>
        private static MemoryCache GetOrCreateMemoryCache()
        {
            if (ExecutionContext.IsFlowSuppressed()) { return MemoryCache.Default; }
            using (ExecutionContext.SuppressFlow())
            {
                return MemoryCache.Default;
            }
        }

        /// <summary>
        /// Holds one exported certificate, the chain problems found for it, and every store it was
        /// found in. GetStored turns it into the WCF contract type.
        /// </summary>
        private sealed class CachedCertificate
        {
            public byte[] RawData { get; }
            public string Thumbprint { get; }
            public Dictionary<int, string> ChainStatus { get; }
            public List<Common.WCF.CertificateLocation> StoreLocation { get; }

            public CachedCertificate(string thumbprint, byte[] rawData)
            {
                this.RawData = rawData;
                this.Thumbprint = thumbprint;
                ChainStatus = new Dictionary<int, string>();
                StoreLocation = new List<Common.WCF.CertificateLocation>();
            }

            /// <summary>
            /// Store locations are deduplicated using CertificateLocation's equality before
            /// conversion, and chain status becomes an array of flag-value and message pairs.
            /// </summary>
            public Common.WCF.StoredCertificate GetStored()
            {
                return new Common.WCF.StoredCertificate
                {
                    RawData = RawData,
                    Thumbprint = Thumbprint,
                    ChainStatus = ChainStatus.ToArray(),
                    StoreLocation = StoreLocation.Distinct().Select(s => s.GetStored()).ToArray()
                };
            }
        }
    }
}
