/*
 * Data-contract carrier for the flows database's server and database names, returned by
 * GetFlowsDatabaseInfo.
 */
using System.Runtime.Serialization;

namespace ValteMex.Netflow.Contracts
{
    [DataContract]
    public class FlowsDatabaseInfo
    {
        [DataMember]
        public string ServerName { get; set; }
        [DataMember]
        public string DatabaseName { get; set; }
    }
}
