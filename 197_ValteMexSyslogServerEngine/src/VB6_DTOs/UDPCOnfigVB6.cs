using System.Runtime.InteropServices;

namespace ValteMex.SyslogServer.Engine.VB6_DTOs
{
    /// <summary>
    /// UDP listener settings in a separate COM struct. Its fields mirror the InputUDP* fields of
    /// PropSettings in the same order and types, so change both together.
    /// </summary>
    [ComVisible(true)]
    [Guid("6785E884-0150-4762-9713-938A186E8A63")]
    public struct UDPCOnfigVB6
    {   // Structure to save UDP Indexes so that they do not have to be reloaded on startup
        public short InputUDPListenEnable;
        public int InputUDPPort;
        [MarshalAs(UnmanagedType.BStr)]
        public string InputUDPAddress;
        public int InputUDPEncoding;
        public int InputUDPCodePage;
    }
}
