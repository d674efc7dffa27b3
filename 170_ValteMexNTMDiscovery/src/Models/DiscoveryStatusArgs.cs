/*
 * Event data for discovery status updates: the progress info is fixed at construction, while the
 * finished-activity count and the last detected and inventoried endpoints can be set afterwards.
 */
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract;
using System;

namespace ValteMex.NTM.Discovery.Models
{
    public class DiscoveryStatusArgs : EventArgs
    {
        public OrionDiscoveryJobProgressInfo ProgressInfo { get; private set; }

        public int ActivitiesFinished { get; set;}
        public string LastDetectedEndPoint { get; set; }
        public DiscoveredEndpoint LastInventoriedEndPoint { get; set; }

        public DiscoveryStatusArgs(OrionDiscoveryJobProgressInfo info)
        {
            ProgressInfo = info;
        }

    }
}
