/*
 * Contract checking, by string id, whether a given patch is installed.
 */
namespace ValteMex.Administration.Common.Installer
{
    public interface IPatchFinder
    {
        bool IsPatchInstalled(string patchId);
    }
}
