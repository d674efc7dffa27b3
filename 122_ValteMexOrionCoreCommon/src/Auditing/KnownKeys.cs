/*
 * Two shared key strings used when auditing: one for a node object id and one for a net object.
 */
namespace ValteMex.Orion.Core.Common.Auditing
{
    public static class KnownKeys
    {
        public static readonly string NodeID = "Node_ObjectId";
        public static readonly string NetObject =  "NetObject";
    }
}
