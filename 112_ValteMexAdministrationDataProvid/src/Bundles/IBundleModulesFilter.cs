/*
 * Declares one generic filter over any module type, keyed by a caller-supplied function that
 * yields each module's string id.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.DataProviders.Bundles
{
    public interface IBundleModulesFilter
    {
        IEnumerable<T> FilterSubsetModules<T>(IReadOnlyCollection<T> modules, Func<T, string> getId);
    }
}
