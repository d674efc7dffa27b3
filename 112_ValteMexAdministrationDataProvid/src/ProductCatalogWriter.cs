/*
 * Copies a source product catalog file over the default catalog file in the installers location,
 * overwriting any existing copy. The read-only attribute on the destination is cleared before the
 * copy, so an existing read-only file can be replaced. It is cleared again afterwards, so the file
 * just written is not left read-only. Attribute failures are only logged as warnings, while a copy
 * failure is logged and rethrown to the caller.
 */
using System;
using System.IO;
using ValteMex.Administration.Common.Installer;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Helpers;
using SystemInterface.IO;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogWriter : IProductCatalogWriter
    {
        private readonly IInstallerPathsProvider installerPathsProvider;
        private readonly IFile file;
        private readonly IFilesAttributeSetter filesAttributeSetter;
        private readonly ILogger logger;

        public ProductCatalogWriter(IInstallerPathsProvider installerPathsProvider,
            IFile file,
            IFilesAttributeSetter filesAttributeSetter,
            Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(installerPathsProvider, nameof(installerPathsProvider));
            Require.NotNull(file, nameof(file));
            Require.NotNull(filesAttributeSetter, nameof(filesAttributeSetter));
            Require.NotNull(loggerFactory, nameof(loggerFactory));

            this.installerPathsProvider = installerPathsProvider;
            this.file = file;
            this.filesAttributeSetter = filesAttributeSetter;
            logger = loggerFactory(GetType());
        }

        public void WriteDefault(string sourcePcFilePath)
        {
            Require.NotNull(sourcePcFilePath, nameof(sourcePcFilePath));

            // The destination name is fixed, so every call replaces the same file.
            string destinationPath = Path.Combine(installerPathsProvider.InstallersLocation, ProductCatalogConstants.DefaultFileName);

            // On the first write the destination may not exist yet, and any failure from that is
            // caught and logged as a warning.
            TryRemoveReadOnlyAttribute(destinationPath);
            Write(sourcePcFilePath, destinationPath);
            // The second pass makes sure the file just written ends up without the read-only
            // attribute, whatever attributes the copy left on it.
            TryRemoveReadOnlyAttribute(destinationPath);
        }

        private void Write(string sourcePath, string destinationPath)
        {
            try
            {
                file.Copy(sourcePath, destinationPath, true);
            }
            catch (Exception e)
            {
                logger.Error($"Failed to write product catalog to file: '{destinationPath}'.", e);
                // A bare throw keeps the original stack trace, and the success message below is
                // then not logged.
                throw;
            }

            logger.Info($"Saved product catalog to file: {destinationPath}.");
        }

        private void TryRemoveReadOnlyAttribute(string destinationPath)
        {
            try
            {
                filesAttributeSetter.RemoveReadOnlyAttribute(destinationPath);
                logger.Debug($"ReadOnly attribute removed from: '{destinationPath}'.");
            }
            catch (Exception e)
            {
                // Swallowed so that an attribute error does not stop the write itself.
                logger.Warn($"Failed to removed ReadOnly attribute from: '{destinationPath}'.", e);
            }
        }
    }
}
