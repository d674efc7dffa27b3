/*
 * Mutable holder pairing a device id and VisioId with a connection point's location and index.
 */
using System.Drawing;

namespace ValteMex.NTM.Client.Visio
{
    public class ConnectionPointHolder {

        public ConnectionPointHolder() {
        }

        public int DeviceId { get; set; }

        public ulong VisioId { get; set; }

        public Point ConnectionPoint { get; set; }

        public ulong ConnectionPointIndex { get; set; }
    }
}
