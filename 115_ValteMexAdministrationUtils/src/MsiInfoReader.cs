/*
 * Reads product identity from Windows Installer, either from an MSI file on disk or from an
 * installed product found by its upgrade code. Both paths silence the installer UI, open a session
 * and copy its properties through LoadFromSession. For installed products, any failure on the
 * installer path is logged at debug level and retried through WMI queries against Win32_Property
 * and Win32_Product. That WMI route fills only the version and package code, and it swallows its
 * own errors, returning null.
 */
using System;
using System.Linq;
using System.Management;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Administration.Utils.Exceptions;

namespace ValteMex.Administration.Utils
{
    public class MsiInfoReader : IMsiInfoReader
    {

        public MsiInfoReader(Func<Type, ILogger> loggerFactory)
        {
            Require.NotNull(loggerFactory, nameof(loggerFactory));
            logger = loggerFactory(GetType());
        }
            
        public MsiDatabaseInfo GetMsiInfo(string msiFileName)
        {
            try
            {
                // The installer UI level is process-wide state. It is set before opening so that
                // no installer dialogs can appear while the package is read.
                Microsoft.Deployment.WindowsInstaller.Installer.SetInternalUI(InstallUIOptions.Silent); 
                // ignoreMachineState opens the package without evaluating it against what is
                // installed on this machine. The session is disposed once its properties have been
                // copied.
                using (var session = Microsoft.Deployment.WindowsInstaller.Installer.OpenPackage(msiFileName, ignoreMachineState: true))
                {
                    return LoadFromSession(session);
                }
            }
            catch (InstallerException ex)
            {
                // Only InstallerException is wrapped here. An empty or non-numeric ProductVersion
                // makes the Version constructor in LoadFromSession throw an argument or format
                // exception, and that exception passes out of this method unwrapped.
                throw new UnableToReadMsiDatabaseException("Unable to load MSI database inforamtion from " + msiFileName, ex);
            }
        }

        public MsiDatabaseInfo GetInstalledProductInfo(string upgradeCode)
        {
            try
            {
                Microsoft.Deployment.WindowsInstaller.Installer.SetInternalUI(InstallUIOptions.Silent);

                var relatedProducts = Microsoft.Deployment.WindowsInstaller.ProductInstallation.GetRelatedProducts(upgradeCode).ToArrayIfNeeded();
                // Finding several matches only logs a warning; selection carries on below.
                if (relatedProducts.Length > 1)
                {
                    logger.WarnFormat("Found {0} installed products that match the upgrade code of {1}.  Only the first nonempty one will be used.", relatedProducts.Length, upgradeCode);
                }
                // This returns null when nothing matches, including when no related product exists
                // at all or when every match has an empty ProductName.
                var productInfo = relatedProducts.FirstOrDefault(x => !x.ProductName.IsNullOrEmpty());

                if (productInfo == null)
                {
                    return null;
                }

                logger.InfoFormat("Found related product \"{0}\" v{1} already installed.", productInfo.ProductName, productInfo.ProductVersion);
                using (var session = Microsoft.Deployment.WindowsInstaller.Installer.OpenProduct(productInfo.ProductCode))
                {
                    return LoadFromSession(session);
                }
            }
            catch (Exception ex)
            {
                logger.Debug($"Msi error during getting GetInstalledProductInfo by upgrade code: {upgradeCode} - {ex}. Trying to get product info through WMI query.");
                // Every exception, including a version parse failure inside LoadFromSession, leads
                // to the WMI fallback instead of propagating.
                return GetWmiInstalledProductInfo(upgradeCode);
            }
        }

        private static MsiDatabaseInfo LoadFromSession(Session session)
        {
            if (session == null)
            {
                return null;
            }

            // Version needs two to four numeric parts. For example, "12.3.1" parses, but an empty
            // ProductVersion property throws.
            var productVersion = new Version(session["ProductVersion"]);

            return new MsiDatabaseInfo()
            {
                ProductCode = session["ProductCode"],
                ProductVersion = productVersion,
                PackageCode = session["PackageCode"],
                UpgradeCode = session["UpgradeCode"]
            };
        }

        private MsiDatabaseInfo GetWmiInstalledProductInfo(string upgradeCode)
        {
            try
            {
                // Win32_Property rows link an upgrade code to a product code. The code is escaped
                // before being concatenated into the quoted WQL literal.
                using (var results = new ManagementObjectSearcher("SELECT * FROM Win32_Property WHERE Property='UpgradeCode' AND Value ='" + EscapeWqlString(upgradeCode) + "'").Get())
                {
                    // Only the first matching row is used, even if several products share the
                    // upgrade code.
                    var resultObject = results.Cast<ManagementObject>().FirstOrDefault();

                    if (resultObject != null)
                    {
                        var productCode = resultObject["ProductCode"].ToString();
                        // Win32_Product exposes the product code as IdentifyingNumber.
                        using (var productResults = new ManagementObjectSearcher("SELECT * From Win32_Product WHERE IdentifyingNumber='" + EscapeWqlString(productCode) + "'").Get())
                        {
                            var product = productResults.Cast<ManagementObject>().FirstOrDefault();
                            // A missing product or an unparseable version returns null. A null
                            // Version property instead throws here, is caught below, is logged as
                            // an error, and also ends in null.
                            if (product == null || !Version.TryParse(product.GetPropertyValue("Version").ToString(), out var version))
                            {
                                return null;
                            }

                            // ProductCode and UpgradeCode are left null on this path.
                            return new MsiDatabaseInfo()
                            {
                                ProductVersion = version,
                                PackageCode = product["PackageCode"].ToString(),
                            };
                        }
                    }
                    else
                    {
                        logger.Debug("Unable to retrieve information about product with upgrade code: " + upgradeCode);
                    }
                }
            }
            catch (Exception exception)
            {
                logger.Error("Error while trying to get info about installed product by upgrade code " + upgradeCode + " : " + exception.Message);
            }

            return null;
        }

        private static string EscapeWqlString(string value)
        {
            // Backslashes are doubled before quotes are escaped, so that the backslash added
            // before each quote is not doubled again. For example, a'b\c becomes a\'b\\c. A null
            // input returns null.
            return value?.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        private readonly ILogger logger;
    }
}
