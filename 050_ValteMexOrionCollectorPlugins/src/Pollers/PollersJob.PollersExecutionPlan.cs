using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.Orion.Collector.Plugins.Pollers
{
    /// <summary>
    /// Execution plan for Collector Job used internally to associate poller instance created by PollerFactory with PollerConfigurations.
    /// With PollersJobAsync supported for ExtendedPollers and Asynchronous Pollers, it removes the need of going to database
    /// multiple times to get the assignment properties.
    /// Besides, this class ensures that Pollers of type GroupedPoller(GroupedPollerAttribute) are not re-used and expected to be in a group.
    /// </summary>
    internal class PollersExecutionPlan
    {
        private static readonly Log log = new Log();

        /// <summary>
        /// Instance with poller instance created by PollerFactory and associated PollerConfigurations.
        /// Managed single/multiple poller.
        /// </summary>
        public class ExecutionRecord
        {
            /// <summary>
            /// Created Poller instance by PollerFactory.
            /// </summary>
            public PollerExecutor Poller { get; private set; }

            /// <summary>
            /// Pollers with the same behavior can use a generic poller type as configured by user in the UI.
            /// It results into 2 or more PollerConfigurations.
            /// PollersExecutionPlan ensures we are retaining the list of PollerConfigurations associated to the poller instance.
            /// </summary>
            public List<PollerConfiguration> PollerConfigs { get; private set; }

            /// <summary>
            /// A record without a first configuration has no UniqueID entries until one is added.
            /// </summary>
            public ExecutionRecord(IPoller poller) : this(poller, null) { }
            public ExecutionRecord(IPoller poller, PollerConfiguration firstPollerConfig)
            {
                Poller = new PollerExecutor(poller);
                // Capacity 1 because most records are ungrouped; grouped records grow as further
                // configurations join.
                PollerConfigs = new List<PollerConfiguration>(1);
                if (firstPollerConfig != null) PollerConfigs.Add(firstPollerConfig);
            }

            /// <summary>
            /// Unique ID for poller related with grouped poller and associated PollerConfigurations
            /// </summary>
            public string UniqueID
            {
                get
                {
                    // Joins every configuration's "PollerType:SettingID" with '|', e.g. types A
                    // with settings 3 and 7 give "A:3|A:7".
                    return string.Join("|", PollerConfigs.Select(n => ComposeUniqueID(n)));
                }
            }
        }


        private static string ComposeUniqueID(PollerConfiguration config)
        {
            return string.Format("{0}:{1}", config.Assignment.PollerType, config.SettingID);
        }
        /// <summary>
        /// A creation failure is logged and yields null, so the record is still built and the null
        /// surfaces when the executor is constructed.
        /// </summary>
        private static IPoller CreatePoller(PollerConfiguration pollerConfig)
        {
            try
            {
                return PollerFactory.GetInstance().CreatePoller(pollerConfig.Assignment.PollerType);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error Creating PollerObject:{0} for Entity:{1} exception:{2}", pollerConfig.Assignment.PollerType, pollerConfig.Assignment.ComposeNetObjectIdentifier(), ex.ToString());
            }
            return null;
        }
        private static ExecutionRecord CreateExecutionRecord(PollerConfiguration pollerConfig)
        {
            return new ExecutionRecord(CreatePoller(pollerConfig), pollerConfig);
        }

        /// <summary>
        /// Returns a record only for ungrouped pollers or on failure; grouped records stay in the
        /// map and return null so Build adds each group once.
        /// </summary>
        private static ExecutionRecord CreatePollerEntry(PollerConfiguration pollerConfig, Dictionary<string, ExecutionRecord> groupPollerRecordsMap)
        {
            ExecutionRecord pollerEntry = null;
            try
            {
                string uniqueID = ComposeUniqueID(pollerConfig);
                // Configurations with the same poller type and setting ID join the existing group
                // record instead of creating a new poller.
                if (!groupPollerRecordsMap.TryGetValue(uniqueID, out pollerEntry))
                {
                    // first group or single (not grouped) poller
                    pollerEntry = CreateExecutionRecord(pollerConfig);
                    if (pollerEntry.Poller.SupportGroupedPoller)
                    {
                        groupPollerRecordsMap.Add(uniqueID, pollerEntry);
                    }
                    else
                    {
                        return pollerEntry;
                    }
                }
                else
                {
                    // next element of grouped poller
                    pollerEntry.PollerConfigs.Add(pollerConfig);
                }
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Error Creating PollerEntry:{0} for Entity:{1} exception:{2}", pollerConfig.Assignment.PollerType, pollerConfig.Assignment.ComposeNetObjectIdentifier(), ex.ToString());

                // On failure a record is still returned so the job can report an error outcome for
                // this configuration.
                if (pollerEntry == null)
                {
                    pollerEntry = CreateExecutionRecord(pollerConfig);
                }
                return pollerEntry;
            }
            return null;
        }

        public static List<ExecutionRecord> Build(IEnumerable<PollerConfiguration> configs)
        {
            var result = new List<ExecutionRecord>(configs.Count());
            // group poller key contains assignment Poller Type + pollerID
            var groupPollerRecordsMap = new Dictionary<string, ExecutionRecord>();

            foreach (var config in configs)
            {
                var pollerEntry = CreatePollerEntry(config, groupPollerRecordsMap);

                if (pollerEntry != null)
                {
                    result.Add(pollerEntry);
                }
            }

            // Grouped records are appended after all ungrouped ones, so they always run last, in
            // dictionary order.
            foreach (var entry in groupPollerRecordsMap)
            {
                result.Add(entry.Value);
            }

            return result;
        }
    }
}
