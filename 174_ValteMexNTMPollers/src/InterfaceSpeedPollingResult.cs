/*
 * Plain data holder pairing an interface index and parent node id with two decimal speed values.
 */
namespace ValteMex.NTM.Pollers
{
    public class InterfaceSpeedPollingResult
    {
        public int InterfaceIndex { get; set; }
        public int ParentNodeId { get; set; }
        public decimal InterfaceSpeed { get; set; }
        public decimal InterfaceHighSpeed { get; set; }
    }
}
