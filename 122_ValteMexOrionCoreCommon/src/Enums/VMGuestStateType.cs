/*
 * Power states of a virtual machine guest; PoweredOn is zero, the default.
 */
namespace ValteMex.Orion.Core.Common.Enums
{
    public enum VMGuestStateType
    {
        PoweredOn,

        PoweredOff,

        Suspended
    }
}
