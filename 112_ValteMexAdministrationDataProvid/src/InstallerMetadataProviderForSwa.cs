/*
 * Describes the latest recorded installer file for consumers of InstallerMetadataDto. The path
 * comes from the installer version registry store. The checksum verifier hashes the file, and the
 * file version info supplies the version. An unrecorded installer yields null, and any other
 * failure is logged and surfaced as CannotGetInstallerMetadataException.
 */
using System;
using System.IO;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Exceptions;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.WCF;
using SystemInterface.Diagnostics;

namespace ValteMex.Administration.DataProviders
{
    public class InstallerMetadataProviderForSwa : IInstallerMetadataProviderForSwa
    {
        private readonly IInstallerVersionRegistryStore installerVersionRegistryStore;
        private readonly IChecksumVerifier checksumVerifier;
        private readonly IFileVersionInfoFactory fileVersionInfoFactory;
        private readonly ILogger logger;

        public InstallerMetadataProviderForSwa(
            IInstallerVersionRegistryStore installerVersionRegistryStore,
            IChecksumVerifier checksumVerifier,
            IFileVersionInfoFactory fileVersionInfoFactory,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installerVersionRegistryStore, nameof(installerVersionRegistryStore));
            Require.NotNull(checksumVerifier, nameof(checksumVerifier));
            Require.NotNull(fileVersionInfoFactory, nameof(fileVersionInfoFactory));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installerVersionRegistryStore = installerVersionRegistryStore;
            this.checksumVerifier = checksumVerifier;
            this.fileVersionInfoFactory = fileVersionInfoFactory;
            this.logger = loggerFactory(this.GetType());
        }

        public InstallerMetadataDto GetInstallerMetadata()
        {
            var installerMetadata = new InstallerMetadataDto();
            
            try
            {
                var installerPath = this.installerVersionRegistryStore.GetLatestInstallerPath();
                // No recorded path means there is no installer to describe, so null is returned
                // rather than an empty DTO.
                if (installerPath.IsNullOrEmpty())
                {
                    return null;
                }

                var checksum = this.checksumVerifier.GetFileHashAsString(installerPath);
                var fileVersionInfo = this.fileVersionInfoFactory.GetVersionInfo(installerPath);

                installerMetadata.Version = new Version(fileVersionInfo.FileVersion);
                installerMetadata.Checksum = checksum;
                // Only the file name is exposed. For example, C:\Inst\Setup.exe becomes Setup.exe.
                installerMetadata.Uri = Path.GetFileName(installerPath);

                return installerMetadata;
            }
            catch (Exception e)
            {
                this.logger.Error("Exception when getting installer metadata.", e);
                throw new CannotGetInstallerMetadataException();
            }
        }
    }
}
