/*
 * Contract for license checks on log source types and nodes, with a Refresh method and events for
 * license expiry, license reset and node configuration changes.
 */
using System;
using ValteMex.Orion.LogMgmt.Common.Models.Enums;
using ValteMex.Orion.LogMgmt.Contract.Models;
using LogSourceType = ValteMex.Orion.LogMgmt.Contract.Models.Enums.LogSourceType;
using NodeStatus = ValteMex.Orion.LogMgmt.Contract.Models.Enums.NodeStatus;

namespace ValteMex.Orion.LogMgmt.Common.Licensing
{
    public interface ILicenseValidator
    {
        bool IsLicenseValid { get; }
        bool IsFullLicenseValid { get; }
        
        bool IsLogSourceTypeLicensed(LogSourceType sourceType);

        bool IsNodeLicensed(int incomingSourceNodeId);
        void Refresh();

        /// <summary>
        /// Takes the Common MonitorStatus enum, while LogSourceType and NodeStatus come from the
        /// Contract enums aliased above.
        /// </summary>
        NodeStatus GetPreliminaryNodeLicenseStatus(MessageSource messageSource,
            MonitorStatus nodeMonitorStatus);

        bool HasNodeMonitoredFlag(int nodeId);

        event EventHandler LicenseExpired;

        event EventHandler LicenseReset;

        event EventHandler NodeConfigurationChanged;
    }
}
