/*
 * View model carrying the selected products; only code in this assembly can assign them.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel.ProductConfiguration;

namespace ValteMex.Administration.Installer.Models
{
	public class UpgradePathErrorModel
	{
		public IList<SelectedProduct> SelectedProducts { get; internal set; }
	}
}
