/*
 * Turns flat poller assignments into polling descriptions for the collector, and reads the global
 * SNMP, WMI and ICMP settings from the settings store. Assignments are grouped in one of two ways:
 * per net object, or into runs of equal group keys capped at a maximum size. Each group is then
 * packed into a PollingDescription whose data is the XML of a pollers data context and whose ID
 * comes from ComposePollingDescriptionID. The settings getters read each value by key with a
 * fallback default, so a missing key yields the default written beside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ValteMex.Orion.Collector.Plugins.DAL;
using ValteMex.Orion.Core.Common.Enums;
using SnmpFramework = ValteMex.Orion.Pollers.Framework.SNMP;
using IcmpFramework = ValteMex.Orion.Pollers.Framework.ICMP;
using WmiFramework = ValteMex.Orion.Pollers.Framework.WMI;
using ValteMex.Collector.Contract;
using ValteMex.Orion.Core.Models.Enums;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Collector.Plugins
{
	public static class PollersPollingPlanHelper
	{
		/// <summary>
		/// Decides whether two neighbouring assignments share a group;
		/// GroupPollersByNetObjectGroups compares each assignment with the one before it through
		/// this comparer.
		/// </summary>
		private static readonly GroupPollerAssignment.GroupKeyValuesEqualityComparer groupKeysComparer = new GroupPollerAssignment.GroupKeyValuesEqualityComparer();

		/// <summary>
		/// Because this is an iterator, the null check runs only when enumeration begins, not at
		/// the call. The whole input is read into the dictionary before the first group is yielded,
		/// so each net object gets exactly one group however its assignments are spread through the
		/// input.
		/// </summary>
		public static IEnumerable<NetObjectPollers> GroupPollersByNetObject(IEnumerable<PollerAssignment> pollerAssignments)
		{
		    if (pollerAssignments == null)
		    {
		        throw new ArgumentNullException("pollerAssignments");
		    }

		    var groupedPollers = new Dictionary<int, List<PollerAssignment>>();
		    foreach (PollerAssignment pollerAssignment in pollerAssignments)
		    {
		        if (!groupedPollers.ContainsKey(pollerAssignment.NetObjectID))
		        {
		            groupedPollers.Add(pollerAssignment.NetObjectID, new List<PollerAssignment>());
		        }
		        groupedPollers[pollerAssignment.NetObjectID].Add(pollerAssignment);
		    }

		    foreach (var kv in groupedPollers)
		    {
		        // Pollers is a deferred OrderBy over the group's list, so it is sorted by
		        // PollerType each time it is enumerated.
		        yield return new NetObjectPollers()
		                     {
		                         NetObjectID = kv.Key,
		                         Pollers = kv.Value.OrderBy(pa => pa.PollerType)
		                     };
		    }
		}

        /// <summary>
        /// Cuts the input into consecutive runs that share group key values and splits any run
        /// longer than maxGroupSize. Only neighbours are compared, so equal keys separated by
        /// another key form separate groups that both restart at GroupID 0. Example with
        /// maxGroupSize 2 and keys A, A, A, B: yields A group 0 with two assignments, then A group
        /// 1 with one, then B group 0. Empty input yields nothing, and as an iterator the argument
        /// checks run on first enumeration.
        /// </summary>
        public static IEnumerable<GroupNetObjectPollers> GroupPollersByNetObjectGroups(IEnumerable<GroupPollerAssignment> pollerAssignments, int maxGroupSize)
        {
            if (pollerAssignments == null)
            {
                throw new ArgumentNullException("pollerAssignments");
            }
            if (maxGroupSize < 1)
            {
                throw new ArgumentOutOfRangeException("maxGroupSize", "Max group size must be at least one");
            }

            // Holds the previous assignment; null marks the first iteration, and afterwards it is
            // the reference for the key comparison.
            GroupPollerAssignment curAssignment = null;

            var curGroup = new GroupNetObjectPollers();
            int curGroupSize = 0;
            int curGroupID = 0;
            var groupEntityIDs = new List<int>();
            var groupPollers = new List<PollerAssignment>();

            foreach (var pollerAssignment in pollerAssignments)
            {
                //first iteration
                if (curAssignment == null)
                {
                    curGroup.GroupID = 0;
                    curGroup.GroupKeyValues = pollerAssignment.GroupKeyValues;
                    groupEntityIDs.Add(pollerAssignment.NetObjectID);
                    // Only NetObjectID, NetObjectType and PollerType are copied, so the group's
                    // pollers do not carry the group key values.
                    var pa = new PollerAssignment
                                 {
                                     NetObjectID = pollerAssignment.NetObjectID,
                                     NetObjectType = pollerAssignment.NetObjectType,
                                     PollerType = pollerAssignment.PollerType
                                 };
                    groupPollers.Add(pa);
                    curGroupSize++;
                    curAssignment = pollerAssignment;
                }
                else
                {
                    bool isDifferentGroupKey = !groupKeysComparer.Equals(curAssignment, pollerAssignment);

                    // A full group or a key change closes the current group before the current
                    // assignment is added, so in either case that assignment starts the next
                    // group.
                    if (curGroupSize >= maxGroupSize || isDifferentGroupKey)
                    {
                        // The lists are handed over before being replaced below, and OrderBy is
                        // deferred. Pollers is sorted when it is read.
                        curGroup.NetObjectIDs = groupEntityIDs;
                        curGroup.Pollers = groupPollers.OrderBy(pa => pa.NetObjectType).ThenBy(pa => pa.NetObjectID).ThenBy(pa => pa.PollerType);

                        yield return curGroup;

                        curGroupSize = 0;
                        // Fresh lists are used so the yielded group keeps its own contents.
                        groupEntityIDs = new List<int>();
                        groupPollers = new List<PollerAssignment>();
                        // Within one key the GroupID counts up 0, 1, 2 as the run overflows, and a
                        // new key starts again at 0. This keeps the key values plus GroupID
                        // distinct for each chunk of a run.
                        curGroupID = isDifferentGroupKey ? 0: curGroupID + 1;
                        curGroup = new GroupNetObjectPollers
                                   {
                                       GroupID = curGroupID,
                                       GroupKeyValues = pollerAssignment.GroupKeyValues
                                   };
                    }
                    groupEntityIDs.Add(pollerAssignment.NetObjectID);
                    var newAssignment = new PollerAssignment
                                 {
                                     NetObjectID = pollerAssignment.NetObjectID,
                                     NetObjectType = pollerAssignment.NetObjectType,
                                     PollerType = pollerAssignment.PollerType
                                 };
                    groupPollers.Add(newAssignment);
                    curGroupSize++;
                    curAssignment = pollerAssignment;
                }
            }
            // Flushes the last group; curGroupSize is zero here only when the input was empty,
            // since every iteration adds one assignment.
            if (curGroupSize > 0)
            {
                curGroup.NetObjectIDs = groupEntityIDs;
                curGroup.Pollers = groupPollers.OrderBy(pa => pa.NetObjectType).ThenBy(pa => pa.NetObjectID).ThenBy(pa => pa.PollerType);

                yield return curGroup;
            }
        }

		/// <summary>
		/// Each value falls back to the given default when the key has no value.
		/// VulnerabilityCheckDisabled is true only when the stored integer is exactly 1, so any
		/// other number, such as 2, leaves the check enabled.
		/// </summary>
		public static SnmpFramework.SnmpGlobalSettings GetSnmpGlobalSettings(ISettingsDAL settingsDAL)
		{
		    if (settingsDAL == null)
		    {
		        throw new ArgumentNullException("settingsDAL");
		    }

		    var defaultSettings = new SnmpFramework.SnmpGlobalSettings
		                              {
		                                  MaxReplies = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP MaxReps", 5),
		                                  RequestTimeout = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP Timeout", 2500),
		                                  RequestRetries = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-SNMP Retries", 2),
		                                  VulnerabilityCheckDisabled = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-VulnerabilityCheckDisabled", 0) == 1,
		                                  HsrpEnabled = settingsDAL.GetCurrentValueBool("SWNetPerfMon-Settings-SNMP HSRPEnabled", true)
		                              };

			return defaultSettings;
		}

	    public static WmiFramework.WmiGlobalSettings GetWmiGlobalSettings(ISettingsDAL settingsDAL)
	    {
            if (settingsDAL == null)
            {
                throw new ArgumentNullException("settingsDAL");
            }

            // WmiAutoCorrectRDNSInconsistency uses Convert.ToBoolean on an integer, so any nonzero
            // value turns it on, unlike the exact comparison with 1 used for the SNMP
            // vulnerability flag.
            return new WmiFramework.WmiGlobalSettings
	                   {
                           UserImpersonationLevel = settingsDAL.GetCurrentEnum<System.Management.ImpersonationLevel>("SWNetPerfMon-Settings-Wmi UserImpersonationLevel", System.Management.ImpersonationLevel.Default),
                           ConnectionRationMode = settingsDAL.GetCurrentEnum<WmiConnectionRationMode>("SWNetPerfMon-Settings-Wmi ConnectionRationMode", WmiConnectionRationMode.Conservative),
                           MaxRationedConnections = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Wmi MaxRationedConnections", 0),
                           KillProcessExcessiveError = settingsDAL.GetCurrentValueBool("SWNetPerfMon-Settings-Wmi KillProcessExcessiveError", true),
                           ExcessiveErrorThreshhold = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Wmi ExcessiveErrorThreshhold", 50),
                           WmiRetries = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-WMI Retries", 0),
                           WmiRetryInterval = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-WMI Retry Interval", 0),
                           WmiAutoCorrectRDNSInconsistency = Convert.ToBoolean(settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-WMI Auto Correct Reverse DNS", 0)),
                           WmiDefaultRootNamespaceOverrideIndex = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-WMI Default Root Namespace Override Index", 0)
	                   };
	    }

        public static WmiFramework.WmiSettings GetWmiSettings(ISettingsDAL settingsDAL)
        {
            if(settingsDAL == null)
            {
                throw new ArgumentNullException("settingsDAL");
            }

            return new WmiFramework.WmiSettings
                    {
                        WmiAuthenticationMode = (int)settingsDAL.GetCurrentEnum<WMIAuthenticationMode>("SWNetPerfMon-Settings-WMI-Authentication-Mode", default(WMIAuthenticationMode))
                    };
        }

		public static IcmpFramework.IcmpGlobalSettings GetIcmpGlobalSettings(ISettingsDAL settingsDAL)
		{
		    if (settingsDAL == null)
		    {
		        throw new ArgumentNullException("settingsDAL");
		    }

		    var defaultSettings = new IcmpFramework.IcmpGlobalSettings
		                              {
		                                  IcmpPayload = Encoding.ASCII.GetBytes(
		                                      settingsDAL.GetDescriptionString(
		                                          "SWNetPerfMon-Settings-ICMP Data", "ValteMex Status Query")),
		                                  Timeout = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-ICMP Timeout", 2500),
		                                  ResponseTimeRetryCount = settingsDAL.GetCurrentInt("SWNetPerfMon-Settings-Response Time Retry Count", 1)
		                              };

			return defaultSettings;
		}

		public static CounterRollOverMethod GetCounterRollOverMethod(ISettingsDAL settingsDAL)
		{
		    if (settingsDAL == null)
		    {
		        throw new ArgumentNullException("settingsDAL");
		    }

		    // Only the text Method 1, in any letter case, selects Method1; the default Method 2
		    // and any other text select Method2.
		    if (settingsDAL.GetDescriptionString("SWNetPerfMon-Settings-Counter Rollover", "Method 2").Equals("Method 1", StringComparison.InvariantCultureIgnoreCase))
		    {
		        return CounterRollOverMethod.Method1;
		    }
		    return CounterRollOverMethod.Method2;
		}

		/// <summary>
		/// Builds one description for a single node, and every poller type becomes an assignment of
		/// type N for that node. The caller's descriptionID is used as is, while the other builders
		/// compose theirs.
		/// </summary>
		public static PollingDescription CreateNodePollersDescription(string descriptionID, int nodeID, IEnumerable<string> pollersTypes)
		{
			var data = new Orion.Collector.Plugins.Pollers.PollersPollingDescriptionDataContext();
			foreach (var pollerType in pollersTypes)
			{
				data.Pollers.Add(new PollerAssignment
				{
					NetObjectID = nodeID,
					NetObjectType = "N",
					PollerType = pollerType
				});
			}

			var pd = new PollingDescription();
			pd.DescriptionID = descriptionID;
			pd.Entities = new[] { nodeID };
			pd.Data = new DataContext { Data = data.ToXmlString() };

			return pd;
		}

		public static PollingDescription CreatePollersDescription(string descriptionPrefix, NetObjectPollers netObjectPollers)
		{
			var data = new Orion.Collector.Plugins.Pollers.PollersPollingDescriptionDataContext();
			foreach (PollerAssignment pa in netObjectPollers.Pollers)
			{
			    data.Pollers.Add(new PollerAssignment
			                         {
			                             NetObjectID = pa.NetObjectID,
			                             NetObjectType = pa.NetObjectType,
                                         PollerType = pa.PollerType
			                         });
			}

			var pd = new PollingDescription();
			// The ID has the form prefix:E:id because key values and group ID are passed as null,
			// and the net object is the only entity.
			pd.DescriptionID = ComposePollingDescriptionID(descriptionPrefix, new[] {netObjectPollers.NetObjectID},
			                                               null, null);
			pd.Entities = new[] {netObjectPollers.NetObjectID};
			pd.Data = new DataContext {Data = data.ToXmlString()};

			return pd;
		}

        public static PollingDescription CreateGroupPollersDescription(string descriptionPrefix, GroupNetObjectPollers groupPollers)
        {
            var data = new Orion.Collector.Plugins.Pollers.PollersPollingDescriptionDataContext();
			// Enumerating Pollers here runs the deferred sort set up by the grouping method, so
			// the XML lists pollers by net object type, then net object ID, then poller type.
			foreach (var pa in groupPollers.Pollers)
			{
			    data.Pollers.Add(new PollerAssignment
			                         {
			                             NetObjectID = pa.NetObjectID,
			                             NetObjectType = pa.NetObjectType,
			                             PollerType = pa.PollerType
			                         });
			}

			// The ID includes entities, key values and GroupID, so chunks of one key run differ
			// both in their entity list and in their GroupID.
			return new PollingDescription
			           {
			               DescriptionID = ComposePollingDescriptionID(descriptionPrefix, groupPollers.NetObjectIDs, groupPollers.GroupKeyValues, groupPollers.GroupID),
			               Entities = groupPollers.NetObjectIDs.ToArray(),
			               Data = new DataContext {Data = data.ToXmlString()}
			           };
        }

        #region Description ID composition

        /// <summary>
        /// Joins the parts that are present as prefix, E:ids, K:values and G:id, each followed by a
        /// colon, then drops the final colon. Example: prefix P, entities 1 and 2, key x and group
        /// 3 give P:E:1,2:K:x:G:3. An empty entity or key sequence adds nothing, and when every
        /// input is null or empty the result is an empty string.
        /// </summary>
        public static string ComposePollingDescriptionID(string prefix, IEnumerable<int> entityIDs, IEnumerable<object> groupKeyValues, int? groupID)
        {
            var sb = new StringBuilder();
            if (!string.IsNullOrEmpty(prefix))
            {
                sb.Append(prefix);
                sb.Append(':');
            }
		    if (entityIDs != null)
		    {
		        bool first = true;
		        foreach (var entityID in entityIDs)
		        {
		            if (first)
		            {
		                first = false;
		                sb.Append("E:");
		                sb.Append(entityID);
		            }
		            else
		            {
		                sb.Append(',');
		                sb.Append(entityID);
		            }
		        }
		        if (!first)
		        {
		            sb.Append(':');
		        }
		    }
		    if (groupKeyValues != null)
		    {
		        bool first = true;
		        foreach (var keyValue in groupKeyValues)
		        {
		            if (first)
		            {
		                first = false;
		                sb.Append("K:");
		                sb.Append(keyValue);
		            }
		            else
		            {
		                sb.Append(',');
		                sb.Append(keyValue);
		            }
		        }
		        if (!first)
		        {
		            sb.Append(':');
		        }
		    }
		    if (groupID.HasValue)
		    {
		        sb.Append("G:");
                sb.Append(groupID.Value);
                sb.Append(':');
		    }

		    // Every appended part ends with a colon, so removing one character drops only that
		    // trailing separator; a nonempty builder always ends with that colon.
		    if (sb.Length > 0)
		    {
		        return sb.ToString(0, sb.Length - 1);
		    }
		    return string.Empty;
        }

        #endregion
    }
}
