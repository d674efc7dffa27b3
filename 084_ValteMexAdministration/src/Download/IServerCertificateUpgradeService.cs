/*
 * Copies certificates supplied by a settings service into local Windows certificate stores on
 * servers whose role calls for it. UpgradeServerCertificates settles the role from three sources
 * in turn, opens a settings proxy and reads the thumbprint list. It tries the store-aware path
 * first: UpgradeCertificates fetches each StoredCertificate and groups it by target store, then
 * UpgradeServerCertificate2 adds any not already present. If that path throws or imports nothing,
 * LegacyUpgradeCertificates fetches raw bytes per thumbprint and adds them to the LocalMachine
 * Root and AuthRoot stores. Failures are logged rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using ValteMex.Administration.Common.Installer.Session;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Common.WCF;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Extensions;
using IOrionSettingsServiceProxy = ValteMex.Administration.Common.WCF.IOrionSettingsServiceProxy;

namespace ValteMex.Administration.Download;

public interface IServerCertificateUpgradeService
{
    void UpgradeServerCertificates();
}

public class ServerCertificateUpgradeService : IServerCertificateUpgradeService
{
    private readonly IOptions options;
    private readonly IServerRoleProvider serverRoleProvider;
    private readonly IOrionServerTypeDetector orionServerTypeDetector;
    private readonly ISwAdminInternalProxyFactoryWrapper swaProxyFactory;
    private readonly ILogger log;

    /// <summary>
    /// The logger factory is checked first and called with the runtime type, so a subclass logs
    /// under its own type; any null dependency throws ArgumentNullException.
    /// </summary>
    public ServerCertificateUpgradeService(IOptions options, IServerRoleProvider serverRoleProvider, IOrionServerTypeDetector orionServerTypeDetector, ISwAdminInternalProxyFactoryWrapper swaProxyFactory, Func<System.Type, ILogger> loggerFactory)
    {
        if (loggerFactory == null)
            throw new ArgumentNullException(nameof (loggerFactory));
        this.options = options ?? throw new ArgumentNullException(nameof (options));
        this.swaProxyFactory = swaProxyFactory ?? throw new ArgumentNullException(nameof (swaProxyFactory));
        this.serverRoleProvider = serverRoleProvider ?? throw new ArgumentNullException(nameof (serverRoleProvider));
        this.orionServerTypeDetector = orionServerTypeDetector ?? throw new ArgumentNullException(nameof (orionServerTypeDetector));
        this.log = loggerFactory(this.GetType());
    }

    /// <summary>
    /// Any exception, including one from proxy creation or the thumbprint query, ends in the outer
    /// catch and is logged as an error instead of propagating.
    /// </summary>
    public void UpgradeServerCertificates()
    {
        this.log.Debug("Server certificate upgrade...");
        try
        {
            // The installation role is tried first; only when it would be skipped are the options
            // and then the live detector consulted, so the first source that qualifies wins.
            // Example: the installation role is null, so it is skipped; an unset options
            // ServerType becomes All, and if that role is not HA it is skipped too, leaving the
            // detector's result to decide.
            ServerRole serverRole = this.serverRoleProvider.InstallationRole;
            if (ServerCertificateUpgradeService.ShouldSkipUpgrade(serverRole))
            {
                serverRole = new ServerRole(this.options.ServerType ?? OrionServerType.All, this.options.IsStandby);
                if (ServerCertificateUpgradeService.ShouldSkipUpgrade(serverRole))
                {
                    serverRole = this.orionServerTypeDetector.GetOrionServerType();
                    if (ServerCertificateUpgradeService.ShouldSkipUpgrade(serverRole))
                    {
                        // Reached only when all three roles are skipped; the stack trace records
                        // which caller triggered the attempt.
                        this.log.InfoFormat("Skipping certificate upgrade on {0}.{1}", serverRole, new System.Diagnostics.StackTrace());
                        return;
                    }
                }
            }
            this.log.InfoFormat("Server certificate upgrade for {0}", serverRole);
            using (IOrionSettingsServiceProxy settingsProxy = this.swaProxyFactory.CreateOrionSettingsServiceProxy())
            {
                // Stays false when UpgradeCertificates throws (including a rethrown
                // ActionNotSupportedException) or imports nothing; either way the legacy path runs
                // with the same thumbprint list.
                bool upgraded = false;
                ValteMex.Administration.Common.WCF.CertificateResult thumbprints = settingsProxy.GetServerCertificates();
                try
                {
                    upgraded = this.UpgradeCertificates(settingsProxy, thumbprints);
                }
                catch (Exception ex)
                {
                    this.log.WarnFormat("Server certificate upgrade {0}, {1}.", ex.GetType(), ex.Message);
                }
                if (!upgraded)
                    this.LegacyUpgradeCertificates(settingsProxy, thumbprints);
                // Logged after either path, whatever the outcome for individual certificates,
                // which are logged inside the paths.
                this.log.InfoFormat("Server certificate upgrade {0} OK, {1}.", thumbprints.Key, serverRole);
            }
        }
        catch (Exception ex)
        {
            this.log.ErrorFormat("Server certificate upgrade {0}", ex);
        }
    }

    /// <summary>
    /// Fetches the StoredCertificate for each non-null thumbprint and indexes it under every store
    /// location it names. A certificate listing two locations lands in two lists, and a location
    /// that CreateFrom rejects is dropped.
    /// </summary>
    private bool UpgradeCertificates(IOrionSettingsServiceProxy settingsProxy, ValteMex.Administration.Common.WCF.CertificateResult thumbprints)
    {
        List<StoredCertificate> storedCertificateList = new List<StoredCertificate>();
        foreach (string thumbprint in thumbprints.Result.WhereNotNull<string>())
        {
            try
            {
                StoredCertificate storedCertificate = settingsProxy.GetServerCertificate2(thumbprints.Key, thumbprint);
                if (storedCertificate == null)
                    this.log.WarnFormat("Server certificate {0} {1} N/A", thumbprints.Key, thumbprint);
                else
                    storedCertificateList.Add(storedCertificate);
            }
            catch (ActionNotSupportedException ex)
            {
                // Rethrown so the caller's catch leaves upgraded false and the legacy path runs.
                throw;
            }
            catch (Exception ex) when (storedCertificateList.Count > 0)
            {
                // Because of the filter, a failure before any certificate has been collected
                // escapes and forces the legacy path, while a later failure is only logged.
                // Example: for thumbprints A and B where B throws, A is kept and B is logged; if A
                // throws first, the legacy path runs.
                this.log.ErrorFormat("Server certificate {0} {1} {2}", thumbprints.Key, thumbprint, ex);
            }
        }
        Dictionary<CertificateLocation, List<StoredCertificate>> storeCertificates = new Dictionary<CertificateLocation, List<StoredCertificate>>();
        foreach (StoredCertificate sc in storedCertificateList)
        {
            foreach (CertStoreLocation storeLocation in sc.StoreLocation)
            {
                CertificateLocation index;
                if (CertificateLocation.CreateFrom(storeLocation, out index))
                {
                    List<StoredCertificate> storedCertificateList1;
                    if (!storeCertificates.TryGetValue(index, out storedCertificateList1))
                        storeCertificates[index] = storedCertificateList1 = new List<StoredCertificate>();
                    storedCertificateList1.Add(sc);
                }
            }
        }
        // An empty dictionary, for example when no certificate had a usable location, yields false
        // and triggers the legacy path.
        return this.UpgradeServerCertificate2(storeCertificates);
    }

    /// <summary>
    /// Imports each remaining thumbprint into both LocalMachine Root and AuthRoot. Thumbprints
    /// already present in either store are removed first and not imported.
    /// </summary>
    [Obsolete("Use GetServerCertificate2 and UpgradeServerCertificate2")]
    private void LegacyUpgradeCertificates(IOrionSettingsServiceProxy settingsProxy, ValteMex.Administration.Common.WCF.CertificateResult certificates)
    {
        // The default HashSet comparer is case-sensitive ordinal, so exact duplicate thumbprints
        // are fetched once.
        HashSet<string> thumbprints = new HashSet<string>(certificates.Result.WhereNotNull<string>());
        // A thumbprint found in Root is removed before AuthRoot is checked, so a certificate
        // already in only one of the two stores is not added to the other.
        this.ExcludeCertificates(StoreName.Root, StoreLocation.LocalMachine, thumbprints);
        this.ExcludeCertificates(StoreName.AuthRoot, StoreLocation.LocalMachine, thumbprints);
        foreach (string thumbprint in thumbprints)
        {
            try
            {
                byte[] serverCertificate = settingsProxy.GetServerCertificate(certificates.Key, thumbprint);
                if (serverCertificate == null)
                    this.log.WarnFormat("Server certificate {0} {1} N/A", certificates.Key, thumbprint);
                else
                    this.UpgradeServerCertificate(serverCertificate);
            }
            catch (Exception ex)
            {
                // Per-thumbprint failures, such as unparsable bytes, are logged as warnings so the
                // remaining thumbprints are still tried.
                this.log.WarnFormat("Server certificate {0} {1} {2}", certificates.Key, thumbprint, ex);
            }
        }
    }

    /// <summary>
    /// Skips when no role is known, or when the role is type All without HA; a specific server
    /// type, or All with HA, proceeds.
    /// </summary>
    private static bool ShouldSkipUpgrade(ServerRole serverRole)
    {
        if (serverRole == null)
            return true;
        return serverRole.ServerType == OrionServerType.All && !serverRole.IsHa;
    }

    /// <summary>
    /// Removes from the set every thumbprint already in the given store, comparing
    /// case-insensitively. OpenExistingOnly does not create a missing store, so opening can throw;
    /// the exception is logged and any removals already made stay.
    /// </summary>
    [Obsolete("Use GetServerCertificate2 and UpgradeServerCertificate2", true)]
    private void ExcludeCertificates(StoreName storeName, StoreLocation storeLocation, HashSet<string> thumbprints)
    {
        try
        {
            using (X509Store store = new X509Store(storeName, storeLocation))
            {
                store.Open(OpenFlags.OpenExistingOnly);
                // Iterates over a copy because matching thumbprints are removed from the set
                // inside the loop.
                foreach (string thumbprint in thumbprints.ToList<string>())
                {
                    X509Certificate2Enumerator enumerator = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        X509Certificate2 current = enumerator.Current;
                        using (current)
                        {
                            if (current.Thumbprint.EqualsIgnoreCase(thumbprint))
                            {
                                this.log.InfoFormat("Certificate Exists: {0:F}/{1:F} {2}({3}) {4}", storeLocation, storeName, current.FriendlyName, current.SubjectName.Name, thumbprint);
                                thumbprints.Remove(thumbprint);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            this.log.WarnFormat("Exclude Certificates {0}/{1}: {2}", storeLocation, storeName, ex);
        }
    }

    /// <summary>
    /// Loads the bytes with no password and EphemeralKeySet, so any private key stays in memory
    /// only. The same instance is then added to Root and AuthRoot, and each import catches its own
    /// errors.
    /// </summary>
    [Obsolete("Use GetServerCertificate2 and UpgradeServerCertificate2", true)]
    private void UpgradeServerCertificate(byte[] bytes)
    {
        using (X509Certificate2 certificate = new X509Certificate2(bytes, (string) null, X509KeyStorageFlags.EphemeralKeySet))
        {
            this.ImportServerCertificate(certificate, StoreName.Root, StoreLocation.LocalMachine);
            this.ImportServerCertificate(certificate, StoreName.AuthRoot, StoreLocation.LocalMachine);
        }
    }

    /// <summary>
    /// Opens each target store once and imports every certificate grouped under it. importCount
    /// also rises when a certificate was already present, because the inner import only logs that
    /// case, so true means at least one certificate is now in a store. Failures are caught at three
    /// levels, a single import, parsing RawData and opening the store, so the other certificates
    /// and stores continue.
    /// </summary>
    private bool UpgradeServerCertificate2(Dictionary<CertificateLocation, List<StoredCertificate>> storeCertificates)
    {
        int importCount = 0;
        foreach (KeyValuePair<CertificateLocation, List<StoredCertificate>> storeCertificate in storeCertificates)
        {
            try
            {
                using (X509Store x509Store = new X509Store(storeCertificate.Key.StoreName, storeCertificate.Key.Location))
                {
                    x509Store.Open(OpenFlags.ReadWrite | OpenFlags.MaxAllowed);
                    foreach (StoredCertificate storedCertificate in storeCertificate.Value)
                    {
                        try
                        {
                            using (X509Certificate2 certificate = new X509Certificate2(storedCertificate.RawData, (string) null, X509KeyStorageFlags.EphemeralKeySet))
                            {
                                string friendlyName = certificate.FriendlyName;
                                string name = certificate.SubjectName.Name;
                                try
                                {
                                    this.ImportServerCertificate(storeCertificate.Key.StoreName, storeCertificate.Key.Location, x509Store, certificate, friendlyName, name);
                                    ++importCount;
                                }
                                catch (Exception ex)
                                {
                                    this.log.ErrorFormat("Import Certificate {0:F}/{1:F} {2}({3}): {4}", storeCertificate.Key.Location, storeCertificate.Key.StoreName, friendlyName, name, ex);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            this.log.ErrorFormat("Import Certificate {0:F}/{1:F} {2}: {3}", storeCertificate.Key.Location, storeCertificate.Key.StoreName, storedCertificate.Thumbprint, ex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.log.ErrorFormat("Import Certificates to {0:F}/{1:F} {2}", storeCertificate.Key.Location, storeCertificate.Key.StoreName, ex);
            }
        }
        return importCount > 0;
    }

    /// <summary>
    /// The friendly and subject names start empty so the error log still works if reading them
    /// throws.
    /// </summary>
    [Obsolete("Use GetServerCertificate2 and UpgradeServerCertificate2", true)]
    private void ImportServerCertificate(X509Certificate2 certificate, StoreName storeName, StoreLocation storeLocation)
    {
        string friendlyName = string.Empty;
        string subjectName = string.Empty;
        try
        {
            friendlyName = certificate.FriendlyName;
            subjectName = certificate.SubjectName.Name;
            using (X509Store certStore = new X509Store(storeName, storeLocation))
            {
                certStore.Open(OpenFlags.ReadWrite | OpenFlags.MaxAllowed);
                this.ImportServerCertificate(storeName, storeLocation, certStore, certificate, friendlyName, subjectName);
            }
        }
        catch (Exception ex)
        {
            this.log.ErrorFormat("Import Certificate {0:F}/{1:F} {2}({3}): {4}", storeLocation, storeName, friendlyName, subjectName, ex);
        }
    }

    /// <summary>
    /// Adds the certificate only when no certificate with the same thumbprint, valid or not, is
    /// already in the open store; a null thumbprint skips the lookup and adds directly. An existing
    /// match is logged as a warning and left unchanged.
    /// </summary>
    private void ImportServerCertificate(StoreName storeName, StoreLocation storeLocation, X509Store certStore, X509Certificate2 certificate, string friendlyName, string subjectName)
    {
        string thumbprint = certificate.Thumbprint;
        if (thumbprint != null && certStore.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false).Count > 0)
        {
            this.log.WarnFormat("Certificate Exists: {0:F}/{1:F} {2}({3}) {4}", storeLocation, storeName, friendlyName, subjectName, thumbprint);
        }
        else
        {
            this.log.InfoFormat("Adding Certificate {0:F}/{1:F} {2}({3}) {4}", storeLocation, storeName, friendlyName, subjectName, certificate.Thumbprint);
            certStore.Add(certificate);
        }
    }
}
