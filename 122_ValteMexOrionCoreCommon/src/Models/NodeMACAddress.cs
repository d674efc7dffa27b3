/*
 * Plain record pairing a node ID with a MAC string and a timestamp.
 */
using System;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    public class NodeMacAddress
    {
        public int NodeID { get; set; }

        public string MAC { get; set; }

        public DateTime DateTime { get; set; }
    }
}
