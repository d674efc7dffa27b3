/*
 * Two job engine contracts: an internal one giving WCF credentials, and a public one reporting
 * polling completion, total job weight and named scale factors.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.JobEngine
{
    internal interface IJobEngineWcfCredentialProvider
    {
        string UserName { get; }
        string Password { get; }
    }

    public interface IThrottlingStatusProvider
    {
        float GetPollingCompletion();
        int GetTotalJobWeight();
        IEnumerable<KeyValuePair<string, int>> GetScaleFactors();
    }

}
