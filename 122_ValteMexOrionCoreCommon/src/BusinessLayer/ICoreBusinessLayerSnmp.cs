/*
 * Declares the WCF service contract for running SNMP queries against nodes and testing SNMP
 * settings. A query can target a stored node by ID or a Node object sent in full. It returns a
 * bool and passes the response dictionary back as an out parameter, which WCF carries in the reply
 * message. A table OID is read as nested string dictionaries. Three validation operations take the
 * same flat list of settings.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.Collections.Generic;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerSnmp", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerSnmp
    {
        /// <summary>
        /// Each Name value is the operation's wire name, so changing it breaks clients built
        /// against the contract, even if the C# method name stays the same.
        /// </summary>
        [OperationContract(Name = "SNMPQuery")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool SNMPQuery(int nodeId, string oid, string snmpGetType, out Dictionary<string, string> response);

        [OperationContract(Name = "NodeSNMPQuery")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool NodeSNMPQuery(Node node, string oid, string snmpGetType, out Dictionary<string, string> response);

        [OperationContract(Name = "GetColumns")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, Dictionary<string, string>> GetColumns(string tableOID, int nodeId);

        /// <summary>
        /// The list spans all SNMP versions. Following SNMP itself, community belongs to v1/v2c,
        /// and the auth, privacy, context and username values belong to v3.
        /// </summary>
        [OperationContract(Name = "ValidateSNMP")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool ValidateSNMP(SNMPVersion snmpVersion, string ip, uint snmpPort, string community, string authKey, bool authKeyIsPwd, SNMPv3AuthType authType, SNMPv3PrivacyType privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username);

        /// <summary>
        /// Same inputs as ValidateSNMP, plus an out string that travels back with the bool.
        /// </summary>
        [OperationContract(Name = "ValidateSNMPWithErrorMessage")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool ValidateSNMPWithErrorMessage(SNMPVersion snmpVersion, string ip, uint snmpPort, string community, string authKey, bool authKeyIsPwd, SNMPv3AuthType authType, SNMPv3PrivacyType privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username, out string localizedErrorMessage);

        [OperationContract(Name = "ValidateReadWriteSNMP")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool ValidateReadWriteSNMP(SNMPVersion snmpVersion, string ip, uint snmpPort, string community, string authKey, bool authKeyIsPwd, SNMPv3AuthType authType, SNMPv3PrivacyType privacyType, string privacyPassword, bool privKeyIsPwd, string context, string username);
    }
}
