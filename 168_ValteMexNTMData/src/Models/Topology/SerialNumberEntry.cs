namespace ValteMex.NTM.Data.Models.Topology
{
    /// <summary>
    /// The serial number and service tag that one node reported.
    /// </summary>
    public class SerialNumberEntry
    {
        public int NodeId { get; set; }

        public string SerialNumber { get; set; }

        public string ServiceTag { get; set; }
    }
}
