/*
 * NetFlow export versions a device can use; NotConfigured is 0 and therefore the default, and each
 * Description holds a resource key resolved by GetDisplayName.
 */
using System.ComponentModel;

namespace ValteMex.Netflow.Contracts.DeviceConfiguration
{
    public enum NetflowExportFormat
    {
        [Description("DeviceConfiguration_NetflowExportFormat_NotConfigured")]
        NotConfigured = 0,
        [Description("DeviceConfiguration_NetflowExportFormat_NetflowV5")]
        NetflowV5 = 1,
        [Description("DeviceConfiguration_NetflowExportFormat_NetflowV9")]
        NetflowV9 = 2
    }
}
