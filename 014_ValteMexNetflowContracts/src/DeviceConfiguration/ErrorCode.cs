/*
 * Defines the result codes a device configuration job can report, and attaches to each member a
 * DescriptionAttribute holding a resource key rather than display text. The numbers are grouped by
 * purpose: -1 for unknown, 0 and 1 for success, 10 and 11 for cancellation and failure, the 100s
 * for IOS version checks, and 1000 upward for individual read, write and validation steps.
 * JobResult.Success counts only Success and SuccessWithWarning as a successful outcome. Each
 * explicit number fixes the integer a member casts to, so renumbering changes that mapping.
 */
using System.ComponentModel;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
    public enum ErrorCode
    {
        /// <summary>
        /// Unknown is -1, not 0, so a JobResult whose ErrorCode was never assigned holds Success
        /// (the enum default), not Unknown.
        /// </summary>
        [Description("DeviceConfiguration_ErrorCode_Unknown")]
        Unknown = -1,
        [Description("DeviceConfiguration_ErrorCode_Success")]
        Success = 0,
        /// <summary>
        /// Still counts as success in JobResult.Success; the details are expected in
        /// JobResult.Warnings keyed by WarningCode.
        /// </summary>
        [Description("DeviceConfiguration_ErrorCode_SuccessWithWarning")]
        SuccessWithWarning = 1,
        /// <summary>
        /// Cancelled and Failed are general outcomes that JobResult.Success treats as failure, like
        /// every code other than 0 and 1.
        /// </summary>
        [Description("DeviceConfiguration_ErrorCode_Cancelled")]
        Cancelled = 10,
        [Description("DeviceConfiguration_ErrorCode_Failed")]
        Failed = 11,
        /// <summary>
        /// The 100 range covers the device's IOS version: missing, unparsable or not compatible.
        /// </summary>
        [Description("DeviceConfiguration_ErrorCode_IOSVersion_MissingValue")]
        MissingIOSVersion = 100,
        [Description("DeviceConfiguration_ErrorCode_IOSVersion_InvalidValue")]
        InvalidIOSVersion = 101,
        [Description("DeviceConfiguration_ErrorCode_IOSVersion_Incompatible")]
        IncompatibleIOSVersion = 123,
        [Description("DeviceConfiguration_ErrorCode_NetFlowVersion_MissingValue")]
        MissingNetFlowVersion = 1000,
        [Description("DeviceConfiguration_ErrorCode_NetFlowVersion_InvalidValue")]
        InvalidNetFlowVersion = 1001,
        [Description("DeviceConfiguration_ErrorCode_MaxCollectors_MissingValue")]
        MissingMaxCollectors = 1010,
        [Description("DeviceConfiguration_ErrorCode_MaxCollectors_InvalidValue")]
        InvalidMaxCollectors = 1011,
        [Description("DeviceConfiguration_ErrorCode_ReadInterfacesFailed")]
        ReadInterfacesFailed = 1020,
        [Description("DeviceConfiguration_ErrorCode_ReadCollectorsFailed")]
        ReadCollectorsFailed = 1030,
        [Description("DeviceConfiguration_ErrorCode_UnableToRetrieveCurrentConfiguration")]
        UnableToRetrieveCurrentConfiguration = 1040,
        [Description("DeviceConfiguration_ErrorCode_DeviceConfigurationMismatch")]
        DeviceConfigurationMismatch = 1041,
        /// <summary>
        /// Export version codes sit at 1050 and 1051, and collector codes at 1060 to 1071; 1080 is
        /// left free and is used by WarningCode.UnableToWriteInterface.
        /// </summary>
        [Description("DeviceConfiguration_ErrorCode_UnableToGetTypeOfExportVersion")]
        UnableToGetTypeOfExportVersion = 1050,
        [Description("DeviceConfiguration_ErrorCode_UnableToSetExportVersion")]
        UnableToSetExportVersion = 1051,
        [Description("DeviceConfiguration_ErrorCode_UnableToRemoveCollector")]
        UnableToRemoveCollector = 1060,
        [Description("DeviceConfiguration_ErrorCode_InvalidCollector")]
        InvalidCollector = 1070,
        [Description("DeviceConfiguration_ErrorCode_UnableToWriteCollector")]
        UnableToWriteCollector = 1071,
        [Description("DeviceConfiguration_ErrorCode_UnableToSetActiveTimeout")]
        UnableToSetActiveTimeout = 1090,
        [Description("DeviceConfiguration_ErrorCode_UnableToSetInactiveTimeout")]
        UnableToSetInactiveTimeout =  1091,
        /// <summary>
        /// Timeout value checks step by ten, from 1101 to 1131, alternating between active and
        /// inactive timeouts.
        /// </summary>
        [Description("DeviceConfiguration_ErrorCode_ActiveTimeout_MissingValue")]
        MissingValueActiveTimeout = 1101,
        [Description("DeviceConfiguration_ErrorCode_ActiveTimeout_InvalidValue")]
        InvalidValueActiveTimeout = 1111,
        [Description("DeviceConfiguration_ErrorCode_InActiveTimeout_MissingValue")]
        MissingValueInactiveTimeout = 1121,
        [Description("DeviceConfiguration_ErrorCode_InActiveTimeout_InvalidValue")]
        InvalidValueInactiveTimeout = 1131
    }
}
