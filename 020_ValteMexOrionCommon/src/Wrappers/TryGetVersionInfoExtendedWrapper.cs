/*
 * Forwards the extended OS version query to the static OSVersionHelper through the
 * ITryGetVersionInfoExtendedWrapper interface.
 */
namespace ValteMex.Orion.Common.Wrappers
{
    internal class TryGetVersionInfoExtendedWrapper : ITryGetVersionInfoExtendedWrapper
    {
        public bool TryGetVersionInfoExtended(out OSVersionHelper.OSVERSIONINFOEX osVersionInfo)
        {
            return OSVersionHelper.TryGetVersionInfoExtended(out osVersionInfo);
        }
    }
}
