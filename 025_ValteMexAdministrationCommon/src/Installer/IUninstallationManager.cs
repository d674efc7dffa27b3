using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IUninstallationManager
    {
        /// <summary>
        ///Uninstalls products selected in the uninstaller
        /// </summary>
        /// <param name="legacyOrion">Determines if we uninstall Legacy (2020.2.3 and older) or new Unified Orion Platform.</param>
        void Uninstall(bool legacyOrion = false);

        /// <summary>
        /// The Try form returns false when uninstalling does not succeed.
        /// </summary>
        bool TryUninstall(IEnumerable<InstallChainItem> uninstallChainItems, bool legacyOrion);
    }
}
