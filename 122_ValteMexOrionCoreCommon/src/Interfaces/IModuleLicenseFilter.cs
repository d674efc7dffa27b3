/*
 * Two contracts: a filter naming a module and its related modules, and a service returning
 * evaluation modules and the modules related to a given one.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Interfaces
{
    public interface IModuleLicenseFilter
    {
        string Module { get; }
        IEnumerable<string> RelatedModules { get; }
    }

    public interface IModuleLicenseFilterService
    {
        IEnumerable<string> GetEvalModules();
        IEnumerable<string> GetRelatedModules(string module);
    }
}
