/*
 * Holds the string names used for WMI serial number lookups: poller identifiers, WMI class names,
 * manufacturer names and property names. Each poller identifier is the private prefix joined to a
 * suffix at compile time; for example SerialNumber_HP becomes N.SerialNumber.WMI.Ntm.HP. The IBM
 * and HP suffixes are the same text as the WmiManufacturers values.
 */
namespace ValteMex.NTM.Pollers.Topology.WMI
{
    #pragma warning disable 1591
    public static class NtmWmiPollers
    {
        private const string SerialNumberPoller = "N.SerialNumber.WMI.Ntm.";

        public const string SerialNumber_Generic = SerialNumberPoller + "Generic";

        public const string SerialNumber_IBM = SerialNumberPoller + "IBM";

        public const string SerialNumber_HP = SerialNumberPoller + "HP";
    }

    public static class WmiClasses
    {
        public const string WIN32_COMPUTER_SYSTEM_CLASS = "Win32_ComputerSystem";
        public const string WIN32_SYSTEM_ENCLOSURE = "Win32_SystemEnclosure";
        public const string CIM_CHASSIS = "CIM_Chassis";
        public const string HP_COMPUTER_SYSTEM_CHASSIS = "HP_ComputerSystemChassis";
    }

    public static class WmiManufacturers
    {
        public const string IBM = "IBM";
        public const string HP = "HP";
    }

    public static class WmiProperties
    {
        public const string MANUFACTURER = "Manufacturer";

        public const string SERIAL_NUMBER = "SerialNumber";

        public const string SERVICE_TAG = "Tag";
    }
    #pragma warning restore 1591
}
