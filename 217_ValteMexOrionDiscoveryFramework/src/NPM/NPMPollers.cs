using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NPM.Pollers
{
    /// <summary>
    /// Settings of an interface poller of the interface monitoring module: the interface it polls.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class NPMPollerSetting : PollerSettingsBase
    {
        [DataMember]
        public int InterfaceIndex { get; set; }
    }

    /// <summary>
    /// What an interface poller of the interface monitoring module returns: the interface's index and
    /// its polled values by property name.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.valtemex.com/2008/Pollers")]
    public class NPMPollerResult : PollerResultBase
    {
        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public Dictionary<string, object> Properties { get; set; } = new Dictionary<string, object>();

        public IEnumerable<KeyValuePair<string, object>> GetProperties()
        {
            return Properties;
        }
    }
}
