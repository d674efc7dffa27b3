using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.Pollers
{
    /// <summary>
    /// Polling part of a job: the global settings of each protocol and the planner parts to run,
    /// by their names (KnownPollingPlanners).
    /// </summary>
    [DataContract(Name = "PollingConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class PollingConfiguration
    {
        public PollingConfiguration()
        {
            GlobalSettings = new List<GlobalSettingsBase>();
            PollingPlanners = new List<string>();
        }

        [DataMember(Name = "GlobalSettings")]
        public List<GlobalSettingsBase> GlobalSettings { get; set; }

        [DataMember(Name = "PollingPlanners")]
        public List<string> PollingPlanners { get; set; }
    }
}
