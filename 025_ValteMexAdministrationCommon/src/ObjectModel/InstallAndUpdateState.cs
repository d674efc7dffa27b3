using System.Collections.Generic;
using System.Linq;

namespace ValteMex.Administration.Common.ObjectModel
{
    /// <summary>
    /// What the installer shows for the current setup: installed products, what can be installed
    /// or updated, and whether the setup is accepted at all.
    /// </summary>
    public class InstallAndUpdateState
    {
        public ProductsSetupStatus ProductsSetupStatus { get; set; }

        public UpdateInformationStatus Status { get; set; }

        public string Message { get; set; }

        public IEnumerable<UpdateMessage> UpdateMessages { get; set; } = Enumerable.Empty<UpdateMessage>();

        public InstalledProduct[] InstalledProducts { get; set; } = new InstalledProduct[0];

        public ProductListItem[] ProductsAvailableToInstall { get; set; } = new ProductListItem[0];

        public bool IsAutomaticUpdatePossible { get; set; }

        public bool IsSocInstalled { get; set; }
    }
}
