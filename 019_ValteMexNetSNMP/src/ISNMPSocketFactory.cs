namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Hook that lets a caller supply its own socket. The library creates the socket through it
    /// when the SNMPSocket is initialised.
    /// </summary>
    internal interface ISNMPSocketFactory
    {
        /// <summary>
        /// Creates a new socket when the SNMPSocket is initialised
        /// </summary>
        ISNMPSocket CreateSocket();
    }
}
