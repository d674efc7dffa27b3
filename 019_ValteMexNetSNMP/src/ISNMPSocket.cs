using System;
using System.Net;
using System.Net.Sockets;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// Transport used by the SNMP socket layer. Init must succeed before IsReady, SetPort or
    /// SendData are relied on. SendData and SetPort report failure by returning false, so callers
    /// must check the result. InitV6 should only be called when SupportsV6 is true.
    /// </summary>
    internal interface ISNMPSocket : IDisposable
    {
        /// <summary>
        /// Initialises the SNMP socket with a callback to use after receiving data
        /// via the socket.
        /// </summary>
        /// <param name="callBack">the method to call when data is received.</param>
        /// <returns>true if the socket was initialised ok.</returns>
        bool Init(SNMPSocket.RecvDataDelegate callBack);

        /// <summary>
        /// Whether the socket is ready for use.
        /// </summary>
        /// <returns>true if the socket is ready.</returns>
        bool IsReady();

        /// <summary>
        /// Sets the port to listen on for a reply.
        /// </summary>
        /// <param name="port">the port to set.</param>
        /// <returns>true if the port was set successfully.</returns>
        bool SetPort(UInt16 port);

        /// <summary>
        /// Sends data via the socket to the specified endpoint.
        /// </summary>
        /// <param name="buffer">the byte array which contains the data.</param>
        /// <param name="ip">the IP address to send the data to.</param>
        /// <param name="port">the port to send the data to.</param>
        /// <returns>true if the data was sent.</returns>
        bool SendData(ByteBuffer buffer, IPAddress ip, Int32 port);

        /// <summary>
        /// Gets the port that the socket used to send the data.
        /// </summary>
        /// <returns>the set port.</returns>
        Int32 GetActualPort();

        /// <summary>
        /// Whether the socket supports the IPv6 stack.
        /// </summary>
        bool SupportsV6 { get; }

        /// <summary>
        /// Initialises the IPv6 stack.
        /// </summary>
        bool InitV6();
    }
}
