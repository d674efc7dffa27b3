/*
 * Declares one operation that clears cached installers that are unsupported for the given install
 * chain items.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Installer.Utils
{
    public interface IInstallerCacheValidator
    {
        void ClearUnsupportedInstallers(IEnumerable<InstallChainItem> chainItems);
    }
}
