/*
 * Holds one node's response-time sample (average, minimum, maximum, loss, availability) at a time;
 * Archive always reads 0 and discards assignments.
 */
using System;

namespace ValteMex.Orion.Collector.Plugins.BL
{
    public class ResponseTimeDetail
    {
        public int NodeId { get; set; }
        public DateTime DateTime { get; set; }
        public int Avg { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }
        public int PercentLoss { get; set; }
        public int Availability { get; set; }
        public int Archive
        {
            get { return 0; }
            set { }
        }
    }
}
