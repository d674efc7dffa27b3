/*
 * Keeps the fixed names used for the offline installer: the embedded product catalog resource, the
 * installer API base URI and its staging variant, subinstaller and offline directory names, the
 * ISO file name, the .NET installer and the mounted ISO's volume label.
 */
namespace ValteMex.Administration.Common
{
	public static class OfflineBuilderConstraints
	{
		public static readonly string EmbeddedProductCatalogFileName = "ValteMex.Administration.ProductCatalog.Model.ProductCatalogModel_observability.json";
		public static readonly string InstallerOfflineUri = "http://catalog.example/api/installer/";
		public static readonly string InstallerOfflineUriStaging = "http://catalog.example:88/api/installer/";
		public static readonly string SubInstallersDirectoryName = "SubInstallers" + '\\';
		public static readonly string OfflineInstallerFileName = "ValteMex.Offline.Installer.iso";
		public static readonly string OfflineInstallerDirectory = "OfflineInstaller"
		+ '\\';
		public static readonly string DotNetInstallerPath = "dotNetFx48_offline_setup.exe";
		public static readonly string IsoMountedDiskVolumeLabel = "ValteMex.Orion";
	}
}
