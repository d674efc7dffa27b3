/*
 * Named square icon sizes of 16, 32 and 64, plus Unknown.
 */
namespace ValteMex.NTM.Client.Helpers
{
    public enum IconSize
    {
        Icon16X16,
        Icon32X32,
        Icon64X64,
        Unknown
    }
}
