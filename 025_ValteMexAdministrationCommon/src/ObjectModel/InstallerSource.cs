/*
 * Where an installer comes from; Unknown is zero and therefore the default.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    public enum InstallerSource
    {
        Unknown,
        Cached,
        Bundled,
        Internet,
        Local,
        NoInstaller
    }
}
