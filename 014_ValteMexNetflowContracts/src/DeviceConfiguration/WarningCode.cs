/*
 * Warning keys for JobResult.Warnings; the 1080 value sits in a gap of ErrorCode's numbering.
 */
using System.ComponentModel;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
    public enum WarningCode
    {
        [Description("DeviceConfiguration_WarningCode_UnableToWriteInterface")]
        UnableToWriteInterface = 1080
    }
}
