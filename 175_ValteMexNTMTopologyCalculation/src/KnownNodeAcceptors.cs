/*
 * Names a single node acceptor as a string constant.
 */
namespace ValteMex.NTM.Topology.Calculation
{
    public static class KnownNodeAcceptors
    {
        public static readonly string AnyNewNode = "AnyNewNode";
    }
}
