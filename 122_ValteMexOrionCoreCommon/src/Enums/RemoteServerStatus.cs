/*
 * ServerStatusUnknown is 0, so an unset status reads as unknown.
 */
namespace ValteMex.Orion.Core.Common.Enums;

public enum RemoteServerStatus
{
    ServerStatusUnknown,
    ServerUp,
    ServerDown
}
