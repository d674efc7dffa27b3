using System;

namespace ValteMex.Netflow.Common.Interfaces
{
    /// <summary>
    /// Configuration for versions of other applications.
    /// </summary>
    public interface IRequiredVersionInfo
    {
        /// <summary>
        /// Minimum schema and product versions expected by this module.
        /// </summary>
        int OrionDBSchemaVersion { get; }
        int FlowStorageSchemaVersion { get; }
        Version NtaVersion { get; }
        /// <summary>
        /// Same product version expressed as one integer, for numeric comparison.
        /// </summary>
        int NtaIntegerVersion { get; }
    }
}
