/*
 * Configures the serial-number poller for machines whose manufacturer reads exactly HP, querying
 * HP_ComputerSystemChassis in root\hpq.
 */
namespace ValteMex.NTM.Pollers.Topology.WMI.SerialNumber
{
    public class NtmWmiSerialNumberPollerHP : NtmWmiSerialNumberPollerBase
    {
        public NtmWmiSerialNumberPollerHP()
        {
            _pollerType = "N.SerialNumber.WMI.Ntm.HP";
            _targetManufacturer = "HP";
            _wmiRootNameSpace = "root\\hpq";
            _wmiClass = "HP_ComputerSystemChassis";
        }
    }
}
