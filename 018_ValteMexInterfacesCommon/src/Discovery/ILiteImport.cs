/*
 * Contract for importing an array of discovered interfaces under a node given by id and caption.
 */
using ValteMex.Interfaces.Common.Models.Discovery;

namespace ValteMex.Interfaces.Common.Discovery
{
    public interface ILiteImport
    {
        void DoImport(DiscoveredInterface[] discoveredInterfaces, int nodeId, string nodeCaption);
    }
}
