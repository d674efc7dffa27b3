/*
 * Declares two ways to get module ids as arrays: parse one string, or filter a sequence of
 * candidate ids.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.DataProviders
{
    public interface IModuleIdsExtractor
    {
        string[] ExtractModuleIds(string modulesString);

        string[] FilterModuleIds(IEnumerable<string> candidateModules);
    }
}
