/*
 * Declares one method yielding a bool plus an OSVERSIONINFOEX through an out parameter, so callers
 * can depend on an interface.
 */
namespace ValteMex.Orion.Common.Wrappers
{
    /// <summary>
    /// ITryGetVersionInfoExtendedWrapper invokes TryGetVersionInfoExtended.
    /// </summary>
    interface ITryGetVersionInfoExtendedWrapper
    {
        bool TryGetVersionInfoExtended(out OSVersionHelper.OSVERSIONINFOEX osVersionInfo);
    }
}
