/*
 * Tracks the scan of one poller over a set of net objects: the ids to scan, counts of total,
 * supported and unsupported objects, the ids not enabled, and flags for a pending cancel and for
 * acknowledgement. The default constructor starts both id lists empty, and the copy constructor
 * gives each copy its own lists, so later edits to one status never reach the other.
 */
using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Enums;

namespace ValteMex.Orion.Core.Common.Models.ManagePollers
{
    public class PollerScanStatus
    {
        public ScanStatusEnum ScanStatus { get; set; }
        public string PollerId { get; set; }
        public string NetObjectType { get; set; }
        public List<int> NetObjectsToScan { get; set; }
        public int TotalNetObjects { get; set; }
        public int NotSupportedNetObjects { get; set; }
        public int SupportedNetObjects { get; set; }
        public List<int> NotEnabledNetObjects { get; set; }
        public bool CancelPending { get; set; }
        public bool StatusAcknowledged { get; set; }

        public PollerScanStatus()
        {
            NotEnabledNetObjects = new List<int>();
            NetObjectsToScan = new List<int>();
            StatusAcknowledged = false;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="orig"></param>
        public PollerScanStatus(PollerScanStatus orig)
        {
            ScanStatus = orig.ScanStatus;
            PollerId = orig.PollerId;
            NetObjectType = orig.NetObjectType;
            // The ids are copied into new lists, so adding to or removing from the copy leaves
            // orig unchanged. orig and both of its lists must be non-null, or construction throws.
            NetObjectsToScan = new List<int>(orig.NetObjectsToScan);
            TotalNetObjects = orig.TotalNetObjects;
            NotSupportedNetObjects = orig.NotSupportedNetObjects;
            SupportedNetObjects = orig.SupportedNetObjects;
            NotEnabledNetObjects = new List<int>(orig.NotEnabledNetObjects);
            CancelPending = orig.CancelPending;
            StatusAcknowledged = orig.StatusAcknowledged;
        }
    }
}
