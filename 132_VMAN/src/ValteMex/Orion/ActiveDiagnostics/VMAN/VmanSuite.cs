/*
 * A diagnostic suite plugin with two checks. VCenterOnVm finds vCenters that share a NodeID with a
 * virtual machine, and warns with a list of them. CheckIfVMHostOverProvisioned validates the suite
 * config and loads Orion servers and their hosts through VmanSuiteDal. For each host it tests the
 * summed VM processors against cores times the CPU threshold, and its memory usage against the
 * memory threshold. It then builds an explanation list and a numbered resolution list. The helper
 * methods append to these shared lists, so the order in which they are called fixes each
 * resolution's number and the number its explanation cites.
 */
[assembly: ValteMex.Orion.ActiveDiagnostics.Common.DiagnosticPlugin("VIM")]

namespace ValteMex.Orion.ActiveDiagnostics.VMAN
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ValteMex.Orion.ActiveDiagnostics.Common;
    using ValteMex.Orion.ActiveDiagnostics.Strings;
    using ValteMex.Orion.ActiveDiagnostics.VMAN.Service;

    /// <summary>
    /// The VMAN diagnostic suite class.
    /// </summary>
    [DiagnosticSuite(typeof(Resources), "VmanSuite_Name")]
    public class VmanSuite : DiagnosticSuite
    {
        /// <summary>
        /// Checks the vCenter on VM.
        /// </summary>
        /// <returns>VMAN suite test outputs.</returns>
        [Diagnostic(typeof(Resources), "Vman_vCenterOnVm_TestName", KnowledgeBaseId = "SF8012")]
        [Messages(typeof(Resources), null, new[] { "Vman_vCenterOnVm_Message" }, new[] { "Vman_vCenterOnVm_Success" })]
        public IDiagnosticResult VCenterOnVm()
        {
            // Holds one entry for each vCenter and VM pair returned by the join.
            List<(string VcenterName, string IPAddress, string VmName)> infrastructure = new List<(string VcenterName, string IPAddress, string VmName)>();

            // Get vCenter Name and IP
            string query = @"SELECT vc.[Name] AS 'vCenterName', vc.[IPAddress], vm.[Name] AS 'vmName'
                                   FROM [dbo].[VIM_VCenters] vc
                                   JOIN [dbo].[VIM_VirtualMachines] vm ON vc.[NodeID] = vm.[NodeID]";

            // The join on NodeID keeps only vCenters whose NodeID is also recorded on a virtual
            // machine row.
            using (var cmd = ValteMex.Data.SQL.SqlHelper.GetTextCommand(query))
            using (var reader = ValteMex.Data.SQL.SqlHelper.ExecuteReader(cmd))
            {
                // Column ordinals are resolved once, before the loop, so each row is read by
                // index.
                int vCenterNameIndex = reader.GetOrdinal("vCenterName");
                int ipIndex = reader.GetOrdinal("IPAddress");
                int vmNameIndex = reader.GetOrdinal("vmName");

                while (reader.Read())
                {
                    infrastructure.Add((
                        reader.GetString(vCenterNameIndex),
                        reader.GetString(ipIndex),
                        reader.GetString(vmNameIndex)));
                }
            }

            // Any matching row produces a Warning. No rows produces Success.
            if (infrastructure.Any())
            {
                // Each pair is formatted with the list template and the results are joined one per
                // line into the warning message.
                string faultyServerNames = string.Join(Environment.NewLine, infrastructure.Select(x =>
                    string.Format(Resources.Vman_vCenterOnVm_List, x.VcenterName, x.IPAddress, x.VmName)));

                var result = this.Warning(string.Format(Resources.Vman_vCenterOnVm_Message, faultyServerNames));
                result.Resolution = Resources.Vman_vCenterOnVm_Resolution;
                result.KnowledgeBaseId = "SF8012";
                return result;
            }

            return this.Success(Resources.Vman_vCenterOnVm_Success);
        }

        [Diagnostic(typeof(Resources), "CheckIfVMHostOverProvisioned", DependsOn = @"DatabaseConnectionDiagnosticSuite.DatabaseLatencyTimeCheck")]
        public IDiagnosticResult CheckIfVMHostOverProvisioned()
        {
            VmanSuiteDal dal = new VmanSuiteDal();
            var suiteConfig = ConfigHelper.GetSuiteConfig<VmanSuiteConfig>();
            // A missing config or a negative threshold fails the check before any query runs. Zero
            // thresholds are accepted.
            if (suiteConfig == null || suiteConfig.OverProvisionedCPUThreshold < 0 || suiteConfig.OverProvisionedMemoryThreshold < 0)
            {
                return this.SuiteConfigFailed();
            }

            var orionServerNodes = dal.GetOrionServerAndNodeInformation();
            var resolutionList = new List<string>();
            var provisioningMsgList = new List<string>();
            Dictionary<string, List<string>> orionServerThresholdDict = new Dictionary<string, List<string>>();
            Dictionary<string, List<string>> orionNodeThresholdDict = new Dictionary<string, List<string>>();
            var result = DiagnosticStatus.Success;

            // The query starts from ORIONSERVERS with LEFT JOINs, so no rows means no Orion
            // servers were read. That case is reported as a database connection failure.
            if (orionServerNodes.Count <= 0)
            {
                return this.Failure(string.Format(Resources.DatabaseConnectionError));
            }

            Dictionary<string, string> hostThresholdMsgDict = new Dictionary<string, string>();
            var hostsInformationList = new List<VmanSuiteHost>();
            // Host id 0 means "no VM host". Distinct queries a shared host once, so servers on
            // hosts 5, 5 and 9 give "5,9".
            var hostList = orionServerNodes.Where(nodes => nodes.HostId.HasValue && nodes.HostId != 0).Select(x => x.HostId).Distinct().ToArray();

            // When no ids are found the query is skipped. The host list stays empty, and every
            // discovered node keeps a null HostInformation.
            if (hostList.Length != 0)
            {
                hostsInformationList = dal.GetHostsCPUMemInformation(string.Join(",", hostList));
            }

            foreach (var orionServerNode in orionServerNodes.Where(nodes => nodes.NodeId.HasValue && nodes.NodeId != 0).ToList())
            {
                orionServerNode.HostInformation = hostsInformationList.Where(host => host.HostId == orionServerNode.HostId).FirstOrDefault();

                if (orionServerNode.HostInformation != null)
                {
                    // IsOverProvisioning also writes the flags and ThresholdMessage onto the host
                    // object.
                    if (this.IsOverProvisioning(orionServerNode.HostInformation))
                    {
                        // Once any host exceeds a threshold the overall status stays Failure.
                        // Otherwise it remains Success.
                        result = DiagnosticStatus.Failure;
                        this.AddHostToResult(orionServerThresholdDict, orionServerNode);
                        // CPU_AND_MEMORY becomes "cpu and memory". The key is the host name, so
                        // servers on the same host write the same value.
                        hostThresholdMsgDict[orionServerNode.HostInformation.HostName] = orionServerNode.HostInformation.ThresholdMessage.ToString().Replace('_', ' ').ToLower();
                    }
                    else
                    {
                        this.AddHostToResult(orionNodeThresholdDict, orionServerNode);
                    }
                }
            }

            // NodeId 0 means no node matched the server's host name.
            var notDiscoveredNodes = orionServerNodes.Where(node => !node.NodeId.HasValue || node.NodeId == 0).Select(node => node.NodeName).ToList();
            var orionServersNotOnVCenter = orionServerNodes.Where(node => node.NodeId.HasValue && node.NodeId != 0 && node.HostInformation == null).Select(node => node.NodeName).ToList();
            // The call order sets the resolution numbering: undiscovered servers first, then
            // servers not on a vCenter host, then over-provisioned hosts.
            this.BuildResultForNodes(notDiscoveredNodes, resolutionList, provisioningMsgList, true);
            this.BuildResultForNodes(orionServersNotOnVCenter, resolutionList, provisioningMsgList, false);
            this.BuildResultForHost(orionServerThresholdDict, hostThresholdMsgDict, resolutionList, provisioningMsgList);
            // Passing null dictionaries makes BuildResultForHost add explanation text only, with
            // no resolutions.
            this.BuildResultForHost(orionNodeThresholdDict, null, null, provisioningMsgList);

            return this.FinalResult(result, resolutionList, provisioningMsgList);
        }

        private DiagnosticResult SuiteConfigFailed()
        {
            var suiteName = this.GetType().Name;
            var configName = typeof(VmanSuiteConfig).Name;

            // The suite's type name fills the failure message, and the config type's name fills
            // the resolution.
            var result = this.Failure(Resources.LIBCODE_RB0_24, suiteName);
            result.Resolution = string.Format(Resources.LIBCODE_DB0_1, configName);
            return result;
        }

        private void BuildResultForNodes(List<string> nodesList, List<string> resolution, List<string> provisioningMsg, bool serverNotDiscovered)
        {
            // An empty list adds nothing to either output list.
            if (nodesList.Count() > 0)
            {
                string serverDiscoveryMessage = serverNotDiscovered ? Resources.OrionServerDiscoveryMsg : Resources.vCenterDiscoveryMsg;
                string onServerOrVCenter = serverNotDiscovered ? Resources.OrionServerNotDiscovered : Resources.OrionServerNotOnVM;
                string nodeNames = string.Join(", ", nodesList);

                resolution.Add(string.Format("{0}. " + serverDiscoveryMessage, resolution.Count() + 1));
                string notDiscovered = string.Format(Resources.OrionServers, nodeNames) + $"{onServerOrVCenter}" + string.Format(Resources.ResolutionMsg, resolution.Count);
                provisioningMsg.Add(notDiscovered);
            }
        }

        private bool IsOverProvisioning(VmanSuiteHost hostInformation)
        {
            var suiteConfig = ConfigHelper.GetSuiteConfig<VmanSuiteConfig>();
            // CPU is exceeded when the summed VM processors are strictly greater than cores times
            // the threshold. For example, 8 cores with threshold 2 gives a limit of 16: 18 is true
            // and 16 is false. Memory must also be strictly above its threshold.
            hostInformation.CPUOverProvisioned = hostInformation.CPUCoreCount * suiteConfig.OverProvisionedCPUThreshold < hostInformation.CPUUsage;
            hostInformation.MemoryOverProvisioned = hostInformation.MemoryUsage > suiteConfig.OverProvisionedMemoryThreshold;

            // When neither flag is set, ThresholdMessage is left unchanged. The caller only reads
            // it when this method returns true.
            if (hostInformation.CPUOverProvisioned && hostInformation.MemoryOverProvisioned)
            {
                hostInformation.ThresholdMessage = ThresHoldMessage.CPU_AND_MEMORY;
            }
            else if (hostInformation.CPUOverProvisioned)
            {
                hostInformation.ThresholdMessage = ThresHoldMessage.CPU;
            }
            else if (hostInformation.MemoryOverProvisioned)
            {
                hostInformation.ThresholdMessage = ThresHoldMessage.MEMORY;
            }

            return hostInformation.CPUOverProvisioned || hostInformation.MemoryOverProvisioned;
        }

        /// <summary>
        /// Groups node names under their host's name and keeps them in the order the nodes were
        /// visited.
        /// </summary>
        private void AddHostToResult(Dictionary<string, List<string>> hostDict, VmanSuiteNode node)
        {
            string hostName = node.HostInformation.HostName;

            if (hostDict.ContainsKey(hostName))
            {
                hostDict[hostName].Add(node.NodeName);
            }
            else
            {
                List<string> nodes = new List<string>() { node.NodeName };
                hostDict.Add(hostName, nodes);
            }
        }

        private void BuildResultForHost(Dictionary<string, List<string>> hostDict, Dictionary<string, string> hostThresholdMessageDict, List<string> resolution, List<string> provisioningMsg)
        {
            var suiteConfig = ConfigHelper.GetSuiteConfig<VmanSuiteConfig>();
            foreach (string hostName in hostDict.Keys)
            {
                var orionNodes = string.Join(", ", hostDict[hostName]);

                // A host with an entry in the threshold dictionary gets a numbered resolution and
                // an over-provisioned message. Any other host gets only a not-over-provisioned
                // message, so a null resolution list is never touched.
                if (hostThresholdMessageDict != null && hostThresholdMessageDict.ContainsKey(hostName))
                {
                    resolution.Add((resolution.Count() + 1).ToString() + ". " + $"{Resources.vCenterResolutionMsg}");
                    // The message includes the node names, the exceeded limits, both configured
                    // thresholds and the number of the resolution just added.
                    provisioningMsg.Add(string.Format(Resources.ParentHost, hostName) + string.Format(Resources.OverProvisonedMsg, orionNodes, hostThresholdMessageDict[hostName], suiteConfig.OverProvisionedCPUThreshold, suiteConfig.OverProvisionedMemoryThreshold) + string.Format(Resources.ResolutionMsg, resolution.Count()));
                }
                else
                {
                    provisioningMsg.Add(string.Format(Resources.ParentHost, hostName) + string.Format(Resources.NotOverProvisonedMsg, orionNodes, suiteConfig.OverProvisionedCPUThreshold, suiteConfig.OverProvisionedMemoryThreshold));
                }
            }
        }

        private DiagnosticResult FinalResult(DiagnosticStatus currentStatus, List<string> resolution, List<string> provisioningMsg)
        {
            // Messages and resolutions are each joined with blank lines between entries. The
            // status is the one the caller computed.
            return new DiagnosticResult
            {
                CurrentStatus = currentStatus,
                Explanation = string.Join("\n\n", provisioningMsg),
                Resolution = string.Join("\n\n", resolution),
            };
        }
    }
}
