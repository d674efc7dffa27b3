/*
 * Groups installer state into one settable object with no logic of its own. It holds the OIP
 * session id, packages, selected products, installer variables, main poller address, workflow
 * type, locale, server type, high availability flag and items to uninstall.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;
using ValteMex.ReleaseManagement.Model;

namespace ValteMex.Administration.Common
{
	public class InstallerRecoveryData
	{
		public string OipSessionId { get; set; }
		public PackageReference[] Packages { get; set; }
		public SelectedProduct[] SelectedProducts { get; set; }
		public IReadOnlyDictionary<string, string> InstallerVariables { get; set; }
		public string MainPollerAddress { get; set; }
		public InstallationWorkflow WorkflowType { get; set; }
		public string ProductsLocale { get; set; }
		public OrionServerType ServerType { get; set; }
		public bool HighAvailability { get; set; }
		public InstallChainItem[] UnInstallItems { get; set; }
	}
}
