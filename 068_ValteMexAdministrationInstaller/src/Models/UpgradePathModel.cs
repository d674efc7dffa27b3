/*
 * View model that holds the installed products, the desired products and the list of install-chain
 * items for the upgrade path; every property is publicly settable.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.Models
{
	public class UpgradePathModel
	{
	    public IReadOnlyList<MinimalProduct> InstalledProducts { get; set; }

	    public IReadOnlyList<MinimalProduct> DesiredProducts { get; set; }

	    public IReadOnlyList<InstallChainItem> UpgradePath { get; set; }
	}
}
