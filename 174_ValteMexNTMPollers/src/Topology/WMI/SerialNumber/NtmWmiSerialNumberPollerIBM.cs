namespace ValteMex.NTM.Pollers.Topology.WMI.SerialNumber
{
    /// <summary>
    /// Supported only when the manufacturer is IBM, ignoring case; it reads the chassis class
    /// under root\cimv2.
    /// </summary>
    public class NtmWmiSerialNumberPollerIBM : NtmWmiSerialNumberPollerBase
    {
        public NtmWmiSerialNumberPollerIBM()
        {
            _pollerType = NtmWmiPollers.SerialNumber_IBM;
            _targetManufacturer = WmiManufacturers.IBM;
            _wmiClass = WmiClasses.CIM_CHASSIS;
        }
    }
}
