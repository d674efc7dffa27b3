/*
 * Looks up a node's name and its receiving engine. GetNodeName takes a long ID, and
 * GetReceivingEngine takes an int.
 */
namespace ValteMex.Netflow.Common
{
    public interface INodeHelper
    {
        string GetNodeName(long nodeId);
        string GetReceivingEngine(int nodeId);
    }
}
