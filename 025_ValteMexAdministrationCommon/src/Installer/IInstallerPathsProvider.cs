/*
 * Contract supplying the base folders used by the installer and mapping a DownloadResource to a
 * local, custom or download installer path. The string-in, string-out methods each rewrite one
 * file name. GetFullFileName builds a name from a parent product and one of its installers.
 */
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.ProductCatalog.Model;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallerPathsProvider
    {
        string ValteMexDefaultInstallPath { get; }

        string ValteMexAppDataPath { get; }

        string ValteMexCommonProgramFilesPath { get; }

        string InstallersLocation { get; }

        string DownloadsLocation { get; }

        string TransformToLocalInstallersPath(DownloadResource resource);

        string TransformToCustomInstallersPath(DownloadResource resource, string customInstallerLocation);

        string TransformToDownloadInstallersPath(DownloadResource resource);

        string GetOldFormatFileName(string filename);

        string TransformIfProductTransformedAfterLicenseApplied(string fileName);

        string GetFullFileName(ProductModel parentModel, InstallerModel installerModel);
    }
}
