/*
 * Media type values numbered 1 to 4, so a default zero value matches no member.
 */
namespace ValteMex.NTM.Common.Enums
{
    public enum MediaType
    {
        Other = 1,

        Invalid = 2,

        Dynamic = 3,

        Static = 4,
    }
}
