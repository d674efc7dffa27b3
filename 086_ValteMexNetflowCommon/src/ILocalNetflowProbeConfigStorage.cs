/*
 * Stores the local probe's interface ID with a try-style read, plus an auto-add flag and an
 * installed flag.
 */
namespace ValteMex.Netflow.Common
{
    public interface ILocalNetflowProbeConfigStorage
    {
        bool TryGetProbeInterface(out int interfaceID);
        void SaveProbeInterface(int interfaceID);
        bool AutoAddNetflowSource { get; }
        bool ProbeNetflowSourceInstalled { get; set; }
    }
}
