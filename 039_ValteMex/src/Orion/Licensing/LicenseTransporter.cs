/*
 * Moves licenses from one license service set to another, product by product. TransferAll groups
 * the source licenses into distinct product name and version pairs and calls Transfer for each
 * until one does not return Okay. Transfer opens an export, checks the import side and starts both
 * sides. It then finishes each returned session in turn inside a named mutex helper. Once at least
 * one license has moved, contact info and the target's ancillary store are carried over, and
 * progress and errors go to both the console and the log.
 */
using System;
using System.Linq;
using ValteMex.Licensing.Gen4;
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;
using ValteMex.Orion.Licensing.Store;
using ValteMex.Logging;

namespace ValteMex.Orion.Licensing
{
    internal class LicenseTransporter
    {
        private static readonly Log Log = new Log();

        public LicenseTransporter(ILicenseServices sourceLicenseServices, Services.IOrionLicenseServices targetLicenseServices)
        {
            SourceLicenseServices = sourceLicenseServices;
            TargetLicenseServices = targetLicenseServices;
        }

        public ILicenseServices SourceLicenseServices { get; }
        public Services.IOrionLicenseServices TargetLicenseServices { get; }

        /// <summary>
        /// Okay means every step went through, Warning that a session was skipped or incomplete,
        /// and Failure that a step could not start or finish.
        /// </summary>
        public enum TransferResult
        {
            Okay, Warning, Failure
        }

        /// <summary>
        /// Finishes each session on the export side, then on the import side. The result is the
        /// status of the most recent session that had a problem, and later successes don't reset
        /// it: a session that gives Failure followed by one with licenses left over returns
        /// Warning.
        /// </summary>
        private TransferResult TransferIndividualLicenses(Guid[] ids, Gen4Export exporter, Gen4Import importer, out int transferedLicenses)
        {
            var lastKnown = TransferResult.Okay;
            // A lambda cannot capture an out parameter, so the count is kept in this local and
            // copied to transferedLicenses after the using block.
            int tmpTransferedLicenses = 0;
            using (var mutex = new MutexHelper(@"Global\ValteMexTransferIndividualLicenses"))
            {
                mutex.WithinRequiredLock("Transfer individual licenses", () =>
                {
                    foreach (var sessionId in ids)
                    {
                        var session = exporter.Finish(sessionId);
                        // A null session from the exporter only rates a Warning, and the loop
                        // moves on to the next id.
                        if (session == null)
                        {
                            lastKnown = TransferResult.Warning;
                            continue;
                        }
                        int leftCount;
                        var details = importer.Finish(session, out leftCount);
                        if (details == null)
                        {
                            Error($"Transfer session did not finalize migration session {sessionId}.");
                            lastKnown = TransferResult.Failure;
                            continue;
                        }
                        // Licenses are counted before the leftover check, so a partly imported
                        // session still adds its count.
                        tmpTransferedLicenses += details.Count;
                        if (leftCount != 0)
                        {
                            Error($"Transfer session still has {leftCount} licenses remaining.");
                            lastKnown = TransferResult.Warning;
                            continue;
                        }
                        if (details.Count == 0)
                        {
                            Error("Transfer session did not imported the license.");
                            lastKnown = TransferResult.Warning;
                            continue;
                        }

                        Info($"Transfer session {sessionId} completed successfully.");
                    }
                });
            }

            transferedLicenses = tmpTransferedLicenses;
            return lastKnown;
        }

        private void ImportAncillaryStoreInfo()
        {
            // Contact info is copied only when the source has one, so a null source value never
            // overwrites the target's.
            var contactInfo = SourceLicenseServices.GetService<IOnlineManagement>().ContactInfo;
            if (contactInfo != null)
                TargetLicenseServices.GetService<IOnlineManagement>().ContactInfo = contactInfo;

            var ancillaryStore = TargetLicenseServices.GetService<IPersistentPrimaryStore>().AncillaryStore;
            // The ancillary store is saved only when it reports pending changes.
            if (ancillaryStore.IsDirty)
                ancillaryStore.Save();
        }

        private static TransferResult GetExportId(string appName, int licenseVersion, Gen4Export exporter, out Guid? exportId)
        {
            // A null id from Init means the export could not begin and becomes a Failure;
            // otherwise exportId has a value for the caller.
            exportId = exporter.Init(appName, licenseVersion);
            if (exportId == null)
            {
                Error($"Transfer would not start for {appName}-{licenseVersion}.");
                return TransferResult.Failure;
            }
            Info($"Transfer session {exportId.Value} has started.");
            return TransferResult.Okay;
        }

        public TransferResult TransferAll(out int transferedLicenses)
        {
            transferedLicenses = 0;
            // Each product name and version pair appears once, sorted by product name, and each
            // pair gets one Transfer call.
            var pairs = SourceLicenseServices.GetLicensesFromStore()
                .Select(license => new { license.ProductName, license.LicenseVersion })
                .Distinct()
                .OrderBy(entry => entry.ProductName)
                .ToArray();
            if (!pairs.Any())
            {
                Info("No licenses found to transfer.");
                return TransferResult.Okay;
            }

            // This builds a space-led list of names, so pairs A and B give " A B"; a name repeats
            // once for each of its versions.
            var allProducts = pairs.Aggregate("", (total, part) => total + " " + part.ProductName);
            Info($"Found {pairs.Length} licenses: {allProducts}.");

            var result = TransferResult.Okay;
            foreach (var pair in pairs)
            {
                Info($"Transfering {pair.ProductName}, {pair.LicenseVersion}.");

                // Counts from a failing Transfer are still added before the loop stops at the
                // first non-Okay result, which is then returned.
                result = Transfer(pair.ProductName, pair.LicenseVersion, out int count);
                transferedLicenses += count;
                if (result != TransferResult.Okay)
                {
                    break;
                }
            }

            // Ancillary info moves whenever something was transferred, even if a later pair
            // failed.
            if (transferedLicenses > 0)
                ImportAncillaryStoreInfo();

            Info($"Transfered {transferedLicenses} licenses.");
            return result;
        }

        public TransferResult Transfer(string appName, int licenseVersion, out int transferedLicenses)
        {
            transferedLicenses = 0;

            var licenses = SourceLicenseServices.GetLicensesFromStore(appName, licenseVersion);
            // No licenses for this pair counts as success with zero transferred.
            if (!licenses.Any())
            {
                Info("No licenses found to transfer. Success!");
                return TransferResult.Okay;
            }

            var exporter = new Gen4Export(SourceLicenseServices);
            var importer = new Gen4Import(TargetLicenseServices);

            var exportIdResult = GetExportId(appName, licenseVersion, exporter, out Guid? exportId);
            if (exportIdResult != TransferResult.Okay)
                return exportIdResult;

            // Preflight runs after the export id is obtained but before the exporter is started.
            if (!importer.Preflight())
            {
                Error($"Import preflight check did not allowed to start license transfer for {appName}-{licenseVersion}");
                return TransferResult.Failure;
            }
            var transferInfo = exporter.Start(exportId.Value);
            // A null session list from the importer is a Failure; otherwise each returned id is
            // finished below.
            var sessions = importer.Start(transferInfo);
            if (sessions == null)
            {
                Error($"Remote session would not start for {appName}-{licenseVersion}");
                return TransferResult.Failure;
            }

            return TransferIndividualLicenses(sessions, exporter, importer, out transferedLicenses);
        }

        internal bool TryGetLicenseFileStorePath(out string filePath)
        {
            using (var localStore = new FilePrimaryStore())
            {
                // Returns true only when the store yields a non-empty path to a file that exists;
                // the store is disposed either way.
                filePath = localStore.GetFilePath(false);
                return !string.IsNullOrEmpty(filePath) && System.IO.File.Exists(filePath);
            }
        }

        /// <summary>
        /// Messages go to the console as well as the log, so a console run shows progress.
        /// </summary>
        private static void Info(string message)
        {
            Console.WriteLine(message);
            Log.Info(message);
        }

        private static void Error(string message)
        {
            Console.WriteLine(message);
            Log.Error(message);
        }
    }

    internal static class LicenseTransporterFactory
    {

        /// <summary>
        /// The source reads the local store only, while the target is the full service set bound to
        /// the given machine configuration.
        /// </summary>
        public static LicenseTransporter Create(MachineConfiguration machineConfiguration)
        {
            var orionLicenseServicesSource = new OrionLicenseServiceSource();

            return new LicenseTransporter(orionLicenseServicesSource.UsingGen4LocalStoreOnly(machineConfiguration),
                orionLicenseServicesSource.UsingGen4Only(machineConfiguration));
        }
    }
}
