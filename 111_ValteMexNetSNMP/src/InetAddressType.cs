namespace ValteMex.Net.SNMP
{
   // Types of Internet Address
   // Value Description
   // 0 unknown, with no appropriate InetAddress encoding
   // 1 an IPv4 address
   // 2 an IPv6 address
   // 3 an IPv4 address with zone index
   // 4 an IPv6 address with zone index
   // 16 a DNS domain name
   public enum InetAddressType : int
   {
      /// <summary>
      /// Values are the wire codes in device responses; renumbering breaks decoding, and 5 to 15
      /// are unassigned.
      /// </summary>
      Unknown = 0,
      IPv4 = 1,
      IPv6 = 2,
      IPv4z = 3,
      IPv6z = 4,
      Dns = 16
   }
}
