/*
 * Service contract for MIB lookups: the configuration directory, whether the MIB database is
 * available, the primary OID set, and string-to-string maps fetched for an enumerated argument or
 * an OID string. Return types are concrete HashSet and Dictionary, so callers receive mutable
 * collections.
 */
using System.Collections.Generic;
using System.ServiceModel;
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.LogMgmt.Contract
{
    /// <summary>
    /// As in the business-layer contract, each operation has an explicit wire name and declares
    /// CoreFaultContract faults.
    /// </summary>
    [ServiceContract(Name = "OLM.MibPlugin", Namespace = "http://schemas.valtemex.com/2018/05/OLM/MibPlugin")]
    public interface IMibPluginService
    {
        [OperationContract(Name = "MibConfigDirectory"), NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        string MibConfigDirectory();

        [OperationContract(Name = "IsMibDatabaseAvailable"), NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		bool IsMibDatabaseAvailable();

        [OperationContract(Name = "GetPrimaryOidsHashset"), NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		HashSet<string> GetPrimaryOidsHashset();

        [OperationContract(Name = "GetOidEnumCache"), NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		Dictionary<string, string> GetOidEnumCache(string enumerated);

        [OperationContract(Name = "GetOidFromDb"), NetDataContractFormat]
		[FaultContract(typeof(CoreFaultContract))]
		Dictionary<string, string> GetOidFromDb(string oidString);
    }
}
