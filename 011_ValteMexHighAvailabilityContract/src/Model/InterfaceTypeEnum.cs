/*
 * Two interface kinds; no member is 0, the type's default value.
 */
namespace ValteMex.HighAvailability.Contract.Model
{
    public enum InterfaceTypeEnum
    {
        Primary = 1,
        Other = 2
    }
}
