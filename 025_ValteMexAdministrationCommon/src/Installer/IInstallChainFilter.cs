/*
 * Contract for one filtering pass: takes an install chain sequence and returns a filtered
 * sequence.
 */
using System.Collections.Generic;
using ValteMex.Administration.Common.ObjectModel;

namespace ValteMex.Administration.Common.Installer
{
    public interface IInstallChainFilter
    {
        IEnumerable<InstallChainItem> Filter(IEnumerable<InstallChainItem> installChain);
    }
}
