/*
 * Copies a product catalog file into the application's log folder under the fixed name
 * product_catalog.log.json.
 */
using System;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Utils;
using ValteMex.Administration.Contract.Utils;
using SystemInterface.IO;

namespace ValteMex.Administration.DataProviders
{
    public class ProductCatalogLogger : IProductCatalogLogger
    {
        private const string ProductCatalogLogName = "product_catalog.log.json";

        private readonly IFile file;
        private readonly IPath path;
        private readonly ILogger logger;

        public ProductCatalogLogger(Func<Type, ILogger> loggerFactory, IFile file, IPath path)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            Require.NotNull(file, nameof(file));
            Require.NotNull(path, nameof(path));
            this.file = file;
            this.path = path;
            logger = loggerFactory(GetType());
        }

        public void LogProductCatalog(string sourceFilePath)
        {
            // The destination is the folder the logger reports for the AdministrationClient
            // rolling file appender. The copy overwrites any earlier one, so only the latest
            // cached catalog is kept there. A missing source file makes the copy throw, and
            // nothing here catches it.
            var destinationLocation = logger.GetLogFileLocation(Constants.AdministrationClient_RollingLogFileAppender);
            var destinationFilePath = path.Combine(destinationLocation, ProductCatalogLogName);
            file.Copy(sourceFilePath, destinationFilePath, true);
        }
    }
}
