/*
 * Port states numbered 0 (Unknown) to 6 (Broken); zero, the default value, is Unknown.
 */
namespace ValteMex.NTM.Common.Enums
{
    public enum PortState
    {
        Unknown = 0,

        Disabled = 1,

        Blocking = 2,

        Listening = 3,

        Learning = 4,

        Forwarding = 5,

        Broken = 6
    }
}
