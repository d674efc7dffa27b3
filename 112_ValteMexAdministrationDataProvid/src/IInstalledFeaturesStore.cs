/*
 * Declares a parameterless add of installed features and a read that returns them as strings.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.DataProviders
{
    public interface IInstalledFeaturesStore
    {
        void AddInstalledFeatures();

        IEnumerable<string> GetInstalledFeatures();
    }
}
