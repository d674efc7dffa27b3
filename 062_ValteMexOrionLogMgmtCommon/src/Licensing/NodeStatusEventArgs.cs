/*
 * Carries a node id and whether that node is licensed; LicenseValidator raises it after a node
 * licensing change.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public class NodeStatusEventArgs : EventArgs
    {
        public NodeStatusEventArgs(int nodeId, bool isLicensed)
        {
            this.NodeId = nodeId;
            this.IsLicensed = isLicensed;
        }

        public int NodeId { get; }

        public bool IsLicensed { get; }
    }
}
