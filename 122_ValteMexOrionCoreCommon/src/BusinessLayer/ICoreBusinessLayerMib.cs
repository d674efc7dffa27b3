/*
 * Declares the WCF contract for browsing a MIB database: checking availability, resolving an OID
 * string to an Oid, listing child OIDs, searching by description or name, fetching icons as
 * MemoryStream data, and cancelling a running command. OIDs go in as strings and come back as the
 * Oid or Oids model types.
 */
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using ValteMex.Orion.Core.Common.Models.Mib;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    /// <exclude />
    [ServiceContract(Name = "CoreBusinessLayerMib", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [AuditAttribute]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerMib
    {
        [OperationContract(Name = "GetOid")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Oid GetOid(string oidValue);

        /// <summary>
        /// The wire name isMIBDatabaseAvailable differs in case from the C# method name; clients
        /// and metadata see the Name value, so renaming the method leaves the contract intact but
        /// changing Name breaks existing clients.
        /// </summary>
        [OperationContract(Name = "isMIBDatabaseAvailable")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool IsMibDatabaseAvailable();

        [OperationContract(Name = "GetChildOids")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Oids GetChildOids(string parentOid);

        [OperationContract(Name = "GetIcon")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        MemoryStream GetIcon(string oid);

        /// <summary>
        /// Returns icons in one dictionary keyed by string, whereas GetIcon returns a single stream
        /// for the OID it is given.
        /// </summary>
        [OperationContract(Name = "GetIcons")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Dictionary<string, MemoryStream> GetIcons();

        /// <summary>
        /// The second string narrows which MIBs are searched; GetSearchingOidsByName has no such
        /// parameter.
        /// </summary>
        [OperationContract(Name = "GetSearchingOidsByDescription")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Oids GetSearchingOidsByDescription(string searchCriteria, string searchMIBsCriteria);

        [OperationContract(Name = "GetSearchingOidsByName")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        Oids GetSearchingOidsByName(string searchCriteria);

        /// <summary>
        /// Takes no identifier, so the call cannot say which command it means to cancel.
        /// </summary>
        [OperationContract(Name = "CancelRunningCommand")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void CancelRunningCommand();
    }
}
