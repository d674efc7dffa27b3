/*
 * Contract for detecting installed modules, returned as a read-only indexed list of OrionModule
 * values.
 */
using System.Collections.Generic;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.SystemInfoCollector.Detectors.InstalledProductsDetector
{
    public interface IInstalledModulesOpkgDetector
    {
        IReadOnlyList<OrionModule> DetectInstalledModules();
    }
}
